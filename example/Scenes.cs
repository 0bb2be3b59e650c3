// The game's scenes, built in code as the Unity editor would have saved them: each builder
// creates the objects that the scripts look up, wires the serialized references and the events,
// and Fill gives every other unassigned reference a plain new object of its type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The builders share the static fields below, so each build replaces the previous build's Master,
/// Sphere, Audio, Rig and root list.
/// </summary>
public static class Scenes
{
    /// <summary>Seconds that the clips made up for unassigned audio references last.</summary>
    public static float ClipLength = 20f;

    /// <summary>
    /// This list holds the objects made with no parent during the current build. Fill walks only
    /// these and their children, and Add empties the list before each build so that objects from
    /// earlier scenes are not filled again.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Set once by Register and read by Scene3D in every 3D build.
    /// </summary>
    static bool gearVR;

    public static void Register(bool gearVRBuild)
    {
        gearVR = gearVRBuild;
        Add("AndroidPermissions", AndroidPermissionsScene);
        Add("PreloadCB", PreloadCB);
        Add("Menu2D", Menu2D);
        Add("Credits2D", Credits2D);
        // Obj returns the GameObject, so the component is added and its Loading3D tween is wired
        // in one expression. The tween starts closed.
        Add("Loading3D", () => Obj("LoadingAnimation").AddComponent<LoadingAnimation>().Loading3D = Tween("Loading3D", null, false));
        Add("Blank", () => Obj("Blank").AddComponent<BlankTransition>());
        Add("Preload3D", Preload3D);
        Add("Main", MainScene);
        // Both names use one builder. The starting scene decides which of its two roots starts
        // active.
        Add("SceneOpeningSequence", () => Opening(MasterController.Scene.OpeningSequence));
        Add("SceneOfficeExamination", () => Opening(MasterController.Scene.Examination));
        Add("SceneConversationShort", Conversation);
        // The lambda reads Sphere and Master only when the scene is built, after Montage has run
        // Scene3D, so it wires this build's objects and not those of the build before.
        Add("SceneWalkingMontage", () => Montage<WalkingMontageManager>(MasterController.Scene.WalkingMontage, m =>
        {
            m.VideoSphere = Sphere;
            m.OnSceneEnd = Event<SceneEvent>(Master.EndWalkingMontage);
            Master.SceneWalkingMontage = m.gameObject;
        }));
        Add("SceneRooftopObservation", Rooftop);
        Add("SceneWalkingMontage2", () => Montage<WalkingMontageManager2>(MasterController.Scene.WalkingMontage2, m =>
        {
            m.VideoSphere = Sphere;
            m.OnSceneEnd = Event<SceneEvent>(Master.EndWalkingMontage2);
            Master.SceneWalkingMontage2 = m.gameObject;
        }));
        Add("SceneApartmentSearch", Apartment);
        // The outro also gets the AudioManager object that Scene3D keeps in Audio.
        Add("SceneOutro", () => Montage<OutroManager>(MasterController.Scene.Outro, m =>
        {
            m.VideoSphere = Sphere;
            m.audioManager = Audio;
            m.OnSceneEnd = Event<SceneEvent>(Master.EndOutro);
            Master.SceneOutro = m.gameObject;
        }));
    }

    /// <summary>
    /// The order inside the registered action matters. Roots is emptied, then the builder runs,
    /// then Fill runs. Because Fill sets only null fields, anything the builder wired by hand is
    /// kept.
    /// </summary>
    static void Add(string name, Action build)
    {
        Host.RegisterScene(name, () =>
        {
            roots.Clear();
            build();
            Fill();
        });
    }

    // ---- the scenes ----

    static void AndroidPermissionsScene()
    {
        GameObject go = Obj("AndroidPermissions");
        // PreloadOBBCheck sits on the same object as AndroidPermissions and is wired to it
        // directly.
        go.AddComponent<AndroidPermissions>().PreloadOBBCheck = go.AddComponent<PreloadOBBCheck>();
    }

    static void PreloadCB()
    {
        GameObject go = Obj("PreloadCB");
        PreloadCBManager preload = go.AddComponent<PreloadCBManager>();
        // The intro tween starts opened, and the video tester gets the MediaPlayer child as its
        // prefab.
        preload.Intro = Tween("Intro", go, true).gameObject;
        GameObject player = Obj("MediaPlayer", go);
        player.AddComponent<MediaPlayerCtrl>();
        go.AddComponent<VideoTester>().MediaPlayerPrefab = player;
        Starter(go, preload.Init);
    }

    static void Menu2D()
    {
        GameObject go = Obj("Menu2D");
        SceneManager2D menu = go.AddComponent<SceneManager2D>();
        go.AddComponent<ProgressController>();
        menu.Menu = Tween("Menu", go, false).gameObject;
        menu.CoverOut = Tween("CoverOut", go, false).gameObject;
        menu.ExitPopup = Tween("ExitPopup", go, false).gameObject;
        // The popup's background is a tween of its own under ExitPopup, and it also starts closed.
        Tween("BG", menu.ExitPopup, false);
        menu.StartObj = Obj("Start", go, false);
        // New comes first and Continue second. Both start inactive, as do the start, chapter and
        // debug objects.
        menu.New_ResumeObj = new[] { Obj("New", go, false), Obj("Continue", go, false) };
        menu.ChapterSelectObj = new[] { Obj("Chapters", go, false) };
        menu.DebugMenu = Obj("DebugMenu", go, false);
        Starter(go, menu.StartScene);
    }

    static void Credits2D()
    {
        GameObject go = Obj("Credits2D");
        SceneManager2DCredits credits = go.AddComponent<SceneManager2DCredits>();
        credits.Credits = Tween("Credits", go, false).gameObject;
        Starter(go, credits.StartScene);
    }

    static void Preload3D()
    {
        GameObject go = Obj("Preload3D");
        TransitionManager transition = go.AddComponent<TransitionManager>();
        // This TransitionManager gets a cover of its own but no camera heads, unlike the one
        // Scene3D builds.
        transition.Cover3D = Cover();
        Starter(go, go.AddComponent<Preload3DManager>().Init);
    }

    static void MainScene()
    {
        // Scene3D runs first so that Master exists. The menu and credits then replace the inactive
        // NoMenu object that Scene3D gave both fields.
        Scene3D(MasterController.Scene.IntroMenu);
        IntroMenuManager menu = Root<IntroMenuManager>("IntroMenu", false);
        menu.Start = Obj("Start", menu.gameObject, false);
        menu.Continue_Resume = Obj("Continue", menu.gameObject, false);
        menu.Chapter = Obj("Chapter", menu.gameObject, false);
        menu.DebugGO = Obj("DebugGO", menu.gameObject, false);
        menu.gameObject.AddComponent<ProgressController>();
        Master.IntroMenu = menu.gameObject;
        Master.Credits = Root<CreditsManager>("Credits", false).gameObject;
        // Master.Scenes lists only this build's roots, and every 3D builder sets it again.
        Master.Scenes = new[] { Master.IntroMenu, Master.Credits };
        // The Main scene starts from Master.StartIntroMenu once its MainController raises
        // OnInitComplete.
        Starter(Master.gameObject, Master.StartIntroMenu);
    }

    static void Opening(MasterController.Scene starting)
    {
        Scene3D(starting);
        // Only the root that matches the starting scene is active. For example, building
        // SceneOfficeExamination makes the opening root inactive and SceneExamination active.
        OpeningSequenceManager opening = Root<OpeningSequenceManager>("SceneOpeningSequence", starting == MasterController.Scene.OpeningSequence);
        opening.VideoSphere = Sphere;
        opening.DebugGO = WithText("DebugGO", opening.gameObject);
        opening.OnSceneEnd = Event<SceneEvent>(Master.EndOpeningSequence);

        OfficeExaminationManager office = Root<OfficeExaminationManager>("SceneExamination", starting == MasterController.Scene.Examination);
        office.VideoSphere = Sphere;
        office.OnSceneEnd = Event<SceneEvent>(Master.EndExamination);
        office.LocationWindow = Obj("LocationWindow", office.gameObject, false);
        office.LocationBookshelf = Obj("LocationBookshelf", office.gameObject, false);
        // Newspaper and photo go under the window location, and camera and books go under the
        // bookshelf. Each item gets a holder of its own.
        office.ItemNewspaper = Item(office, OfficeExaminationManager.Items.Newspaper, office.LocationWindow);
        office.ItemPhoto = Item(office, OfficeExaminationManager.Items.Photo, office.LocationWindow);
        office.ItemCamera = Item(office, OfficeExaminationManager.Items.Camera, office.LocationBookshelf);
        office.ItemBooks = Item(office, OfficeExaminationManager.Items.Books, office.LocationBookshelf);
        office.deskLocationMarker = Obj("deskLocationMarker", office.gameObject, false);

        Master.SceneOpeningSequence = opening.gameObject;
        Master.SceneExamination = office.gameObject;
        Master.Scenes = new[] { opening.gameObject, office.gameObject };
    }

    static ItemOffice Item(OfficeExaminationManager office, OfficeExaminationManager.Items kind, GameObject location)
    {
        // Names come from the enum value; for example, Newspaper gives HolderNewspaper with
        // ItemNewspaper under it.
        GameObject holder = Obj("Holder" + kind, location);
        ItemOffice item = Obj("Item" + kind, holder).AddComponent<ItemOffice>();
        item.officeExaminationManager = office;
        item.Holder = holder;
        item.Item = kind;
        return item;
    }

    static void Conversation()
    {
        Scene3D(MasterController.Scene.Conversation);
        ConversationManagerShort conversation = Root<ConversationManagerShort>("SceneConversationShort", true);
        GameObject go = conversation.gameObject;
        conversation.VideoSphere = Sphere;
        conversation.OnSceneEnd = Event<SceneEvent>(Master.EndConversation);
        conversation.Progress = WithText("Progress", go);
        conversation.DebugGO = WithText("DebugGO", go);
        // The choice holder starts opened, and the four choices under it start inactive.
        conversation.ChoiceHolder = Tween("ChoiceHolder", go, true).gameObject;
        conversation.Choice1A = Obj("Choice1A", go, false);
        conversation.Choice1B = Obj("Choice1B", go, false);
        conversation.Choice3A = Obj("Choice3A", go, false);
        conversation.Choice3B = Obj("Choice3B", go, false);
        Master.SceneConversationShort = go;
        Master.Scenes = new[] { go };
    }

    /// <summary>A scene of one video: the montages and the outro.</summary>
    static void Montage<T>(MasterController.Scene starting, Action<T> wire) where T : MonoBehaviour
    {
        Scene3D(starting);
        // The root is named after the enum value, for example WalkingMontage2, rather than the
        // scene name, and it starts active.
        T manager = Root<T>(starting.ToString(), true);
        // wire runs after Scene3D, so the Sphere, Audio and Master it reads belong to this build.
        wire(manager);
        Master.Scenes = new[] { manager.gameObject };
    }

    static void Rooftop()
    {
        Scene3D(MasterController.Scene.Observation);
        ObservationMananger rooftop = Root<ObservationMananger>("SceneRooftopObservation", true);
        GameObject go = rooftop.gameObject;
        rooftop.OnSceneEnd = Event<SceneEvent>(Master.EndObservation);
        // The sound manager goes on the rooftop root itself rather than on a child.
        rooftop.ObservationSoundManager = go.AddComponent<ObservationSoundManager>();
        rooftop.CameraCB = Rig.CB;
        rooftop.CameraVR = Rig.VR;
        rooftop.CameraCBHead = Rig.CBHead;
        rooftop.CameraVRHead = Rig.VRHead;
        // Scene3D creates LeftEye and RightEye directly under VRHead, so these Find calls locate
        // them by name.
        rooftop.CameraVRHeadL = Rig.VRHead.transform.Find("LeftEye").gameObject;
        rooftop.CameraVRHeadR = Rig.VRHead.transform.Find("RightEye").gameObject;
        // Each head gets its own binoculars, with both zoom levels inactive.
        rooftop.binocularsCB = Binoculars(Rig.CBHead);
        rooftop.binocularsVR = Binoculars(Rig.VRHead);
        rooftop.WindowView1 = Obj("WindowView1", go).AddComponent<MediaPlayerCtrl>().gameObject;
        rooftop.WindowView2 = Obj("WindowView2", go).AddComponent<MediaPlayerCtrl>().gameObject;
        rooftop.WindowView3 = Obj("WindowView3", go).AddComponent<MediaPlayerCtrl>().gameObject;
        rooftop.WindowView4 = Obj("WindowView4", go).AddComponent<MediaPlayerCtrl>().gameObject;
        rooftop.Windows = Obj("Windows", go, false);
        // Four windows are made under the inactive Windows object. Windows (1) to (3) are active,
        // and window (4) is inactive because i = 4 fails i < 4.
        GameObject[] windows = Enumerable.Range(1, 4).Select(i => Obj("window (" + i + ")", rooftop.Windows, i < 4)).ToArray();
        // Each window points back at the rooftop manager. Its Video string is not set here, and
        // Fill leaves strings null.
        foreach (GameObject window in windows) window.AddComponent<ItemWindow>().ObservationMananger = rooftop;
        rooftop.Window1 = windows[0];
        rooftop.Window2 = windows[1];
        rooftop.Window3 = windows[2];
        rooftop.Window4 = windows[3];
        Master.SceneObservation = go;
        Master.Scenes = new[] { go };
    }

    static GameObject Binoculars(GameObject head)
    {
        BinocularsManager binoculars = Obj("Binoculars", head).AddComponent<BinocularsManager>();
        binoculars.Zoom0 = Obj("Zoom0", binoculars.gameObject, false);
        binoculars.Zoom1 = Obj("Zoom1", binoculars.gameObject, false);
        return binoculars.gameObject;
    }

    static void Apartment()
    {
        Scene3D(MasterController.Scene.Search);
        // clue is reset at the start of each build, so numbering starts again at DNA1.
        clue = 0;
        ApartmentSearchManager search = Root<ApartmentSearchManager>("SceneApartmentSearch", true);
        GameObject go = search.gameObject;
        search.VideoSphere = Sphere;
        search.OnSceneEnd = Event<SceneEvent>(Master.EndSearch);
        search.DebugGO = WithText("DebugGO", go);
        search.CameraCB = Rig.CB;
        search.CameraVR = Rig.VR;
        search.DNAProgressCB = DNAProgress(Rig.CBHead);
        search.DNAProgressVR = DNAProgress(Rig.VRHead);
        // Root added a PauseScene to this same object, so GetComponent finds it. It is given the
        // same two meters as the search manager.
        go.GetComponent<PauseScene>().DNAReticelCB = search.DNAProgressCB;
        go.GetComponent<PauseScene>().DNAReticelGVR = search.DNAProgressVR;
        // The entrance and window locations get two clues each and the table gets one. Each
        // location's end button is returned through the out argument.
        search.LocationEntrance = Location(search, "LocationEntrance", 2, out search.LocationEntranceEndButton);
        search.LocationWindow = Location(search, "LocationWindow", 2, out search.LocationWindowEndButton);
        search.LocationTable = Location(search, "LocationTable", 1, out search.LocationTableEndButton);
        Master.SceneSearch = go;
        Master.Scenes = new[] { go };
    }

    /// <summary>The DNA meter under a head; its image is hidden until the first clue.</summary>
    static GameObject DNAProgress(GameObject head)
    {
        DNAProgressManager progress = Obj("DNAProgress", head).AddComponent<DNAProgressManager>();
        // The image's object starts inactive, so nothing shows until ShowProgress activates it.
        progress.Progress = Obj("Progress", progress.gameObject, false).AddComponent<Image>();
        return progress.gameObject;
    }

    /// <summary>
    /// A running count of the DNA items made in the current Apartment build.
    /// </summary>
    static int clue;

    /// <summary>A location with its clues and its end button, which completes it.</summary>
    static GameObject Location(ApartmentSearchManager search, string name, int clues, out GameObject endButton)
    {
        // Each location starts inactive.
        GameObject location = Obj(name, search.gameObject, false);
        for (int i = 0; i < clues; i++)
        {
            // Every holder shares the name HolderDNA; only the DNA children under them differ.
            GameObject holder = Obj("HolderDNA", location);
            // The pre-increment numbers items across locations, so the entrance gets DNA1 and
            // DNA2, the window DNA3 and DNA4, and the table DNA5.
            ItemDNA item = Obj("DNA" + ++clue, holder).AddComponent<ItemDNA>();
            item.Holder = holder;
            item.ApartmentSearchManager = search;
        }
        // The end button starts inactive and is its own Holder.
        endButton = Obj(name + "EndButton", location, false);
        ItemSearchLocationComplete complete = endButton.AddComponent<ItemSearchLocationComplete>();
        complete.Holder = endButton;
        complete.ApartmentSearchManager = search;
        return location;
    }

    // ---- what every 3D scene has ----

    static MasterController Master;
    /// <summary>
    /// Scene3D sets these at the start of each 3D build. Until the next Scene3D they still refer to
    /// the last build's objects.
    /// </summary>
    static GameObject Sphere, Audio;
    static (GameObject CB, GameObject VR, GameObject CBHead, GameObject VRHead) Rig;

    /// <summary>
    /// The scene's MasterController, transition cover, AudioManager, video sphere and camera rig
    /// with the gaze under each head.
    /// </summary>
    static void Scene3D(MasterController.Scene starting)
    {
        // A new MasterController per build; its StartingScene tells it which scene of this build
        // to begin with.
        Master = Obj("MasterController").AddComponent<MasterController>();
        Master.StartingScene = starting;
        // Only the Main scene has a menu and credits; elsewhere they are never shown.
        Master.IntroMenu = Master.Credits = Obj("NoMenu", Master.gameObject, false);
        Audio = Obj("AudioManager");
        Audio.AddComponent<AudioManager>();
        Sphere = Obj("VideoSphere");
        Sphere.AddComponent<MediaPlayerCtrl>();
        Sphere.AddComponent<MediaPlayerController>();

        GameObject cameras = Obj("Cameras");
        // Only the rig that matches the build starts active: CameraCB when --gearvr is absent, and
        // CameraVR when it is given.
        Rig.CB = Obj("CameraCB", cameras, !gearVR);
        // The CB head sits two levels down, under Head, while the VR head is a direct child of
        // CameraVR.
        Rig.CBHead = Obj("Main Camera", Obj("Head", Rig.CB));
        Rig.VR = Obj("CameraVR", cameras, gearVR);
        Rig.VRHead = Obj("Camera", Rig.VR);
        foreach (GameObject head in new[] { Rig.CBHead, Rig.VRHead })
        {
            head.AddComponent<Camera>();
            // Both heads get a Camera, the MainCamera tag, a gaze and an inactive FPS object.
            head.tag = "MainCamera";
            Gaze(head);
            GameObject fps = Obj("FPS", head, false);
            fps.AddComponent<FPSDisplay>();
            fps.AddComponent<FPSGraph>();
        }
        // The eye cameras are added after the loop, so they get no gaze or FPS objects.
        Obj("LeftEye", Rig.VRHead).AddComponent<Camera>();
        Obj("RightEye", Rig.VRHead).AddComponent<Camera>();
        Master.Cameras = cameras;

        // The TransitionManager goes on Master's object rather than a root of its own, and it
        // knows both heads.
        TransitionManager transition = Master.gameObject.AddComponent<TransitionManager>();
        transition.Cover3D = Cover();
        transition.CameraCBHead = Rig.CBHead;
        transition.CameraVRHead = Rig.VRHead;
    }

    static void Gaze(GameObject head)
    {
        // This builds the chain Gaze, Reticle, Default, with the four reticle images under
        // Default. The single reticle is paired with the tag Untagged.
        GazeInputModuleSpecialCrosshair crosshair = Obj("Gaze", head).AddComponent<GazeInputModuleSpecialCrosshair>();
        crosshair.Reticle = Obj("Reticle", crosshair.gameObject).transform;
        ReticleIconManager reticle = Obj("Default", crosshair.Reticle.gameObject).AddComponent<ReticleIconManager>();
        reticle.DefaultOuter = Obj("DefaultOuter", reticle.gameObject).AddComponent<Image>().gameObject;
        reticle.DefaultInner = Obj("DefaultInner", reticle.gameObject).AddComponent<Image>().gameObject;
        reticle.GazeBG = Obj("GazeBG", reticle.gameObject).AddComponent<Image>().gameObject;
        reticle.GazeFG = Obj("GazeFG", reticle.gameObject).AddComponent<Image>().gameObject;
        crosshair.Reticles = new[] { reticle };
        crosshair.ReticleTags = new[] { "Untagged" };
    }

    static GameObject Cover()
    {
        // The cover is an inactive root with a MaterialManager on its Quad child.
        GameObject cover = Obj("Cover", null, false);
        Obj("Quad", cover).AddComponent<MaterialManager>();
        return cover;
    }

    /// <summary>A scene root with its manager and its PauseScene.</summary>
    static T Root<T>(string name, bool active) where T : MonoBehaviour
    {
        GameObject go = Obj(name, null, active);
        // PauseScene is added before the manager, and every scene root made through Root has one.
        go.AddComponent<PauseScene>();
        return go.AddComponent<T>();
    }

    // ---- helpers ----

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Parented objects are not added to roots, because Fill reaches them through their root's
        // children.
        if (parent != null) go.transform.parent = parent.transform;
        else roots.Add(go);
        // SetActive comes after parenting. An object made active under an inactive parent still
        // stays hidden with it.
        go.SetActive(active);
        return go;
    }

    static EasyTween Tween(string name, GameObject parent, bool opened)
    {
        // The tween's object is always created active; opened only sets StartOpened.
        EasyTween tween = Obj(name, parent).AddComponent<EasyTween>();
        tween.StartOpened = opened;
        return tween;
    }

    static GameObject WithText(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        Obj("Text", go).AddComponent<Text>();
        return go;
    }

    static T Event<T>(Action listener) where T : UnityEvent, new()
    {
        T e = new T();
        // The listener is added in code, as a persistent editor call would be.
        e.AddListener(listener);
        return e;
    }

    /// <summary>The scene's MainController, whose OnInitComplete starts the scene.</summary>
    static void Starter(GameObject go, Action start)
    {
        // The component is added to the given object, and its OnInitComplete calls start.
        go.AddComponent<MainController>().OnInitComplete = Event<MainControllerEvent>(start);
    }

    /// <summary>Gives every unassigned serialized reference a plain new object of its type.</summary>
    static void Fill()
    {
        // Both ToList calls take a snapshot. Components that Make adds during the loop are not
        // visited, so their own references stay as Make left them. A field counts when it is
        // public or marked SerializeField and not NonSerialized. It is set only when null, so a
        // private field without SerializeField is left alone.
        foreach (MonoBehaviour c in roots.ToList().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList())
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(c) == null)
                    f.SetValue(c, Make(f.FieldType, f.Name, c.gameObject));
    }

    /// <summary>
    /// Make builds a value from the field's type. A GameObject or a component becomes a new child
    /// named after the field under the component's object. Clips last ClipLength seconds. Events
    /// and curves are constructed empty. Every other type, strings included, gives null.
    /// </summary>
    static object Make(Type type, string name, GameObject parent)
    {
        if (type == typeof(GameObject)) return Obj(name, parent);
        if (type == typeof(AudioClip)) return new AudioClip(name, ClipLength);
        if (typeof(UnityEvent).IsAssignableFrom(type) || type == typeof(AnimationCurve)) return Activator.CreateInstance(type);
        if (typeof(Component).IsAssignableFrom(type))
        {
            Component c = Obj(name, parent).AddComponent(type);
            // A source made here also gets a clip of ClipLength seconds.
            if (c is AudioSource source) source.clip = new AudioClip(name, ClipLength);
            return c;
        }
        // An array gets one element, made the same way, and stays null when that element would be
        // null. For example, AudioSource[] becomes a one-item array, while string[] stays null.
        if (!type.IsArray || Make(type.GetElementType(), name, parent) is not object element) return null;
        Array array = Array.CreateInstance(type.GetElementType(), 1);
        array.SetValue(element, 0);
        return array;
    }
}
