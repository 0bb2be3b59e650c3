/*
 * Boots the app and keeps device and settings state in static fields. On the first Start it starts
 * the Facebook SDK, records device info and storage paths, and runs the InitFileManager coroutine.
 * That coroutine runs an optional video test, then loads the config XML from the live server, a
 * cached copy or the bundled copy, in that order. It reads the low-device list from the XML and
 * fires OnInitComplete. Because isReady is static, a later Start after a scene reload skips
 * straight to OnInitComplete, and the static *Invoke methods raise the inspector-wired events
 * through the last-started instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Zendeto;
using System;
using UnityEngine.Events;
using Facebook;
using Facebook.Unity;

/// <summary>
/// Parameterless UnityEvent subclass, marked serializable so its listeners can be wired in the
/// inspector on the event fields below.
/// </summary>
[System.Serializable]
public class MainControllerEvent : UnityEvent
{
}

/// <summary>
/// Static members serve callers that hold no reference; the private instance field is the last
/// MainController whose Start ran, and it is what the static *Invoke relays use.
/// </summary>
public class MainController : MonoBehaviour
{   
    private static MainController instance;

    /// <summary>
    /// Within this class only Undefined, GearVR and Android are ever assigned to platform, all of
    /// them by the Platform getter.
    /// </summary>
    public enum Platforms
    {
        Undefined,
        IOS,
        Android,
        GearVR,
        Rift,
        SteamRift,
        Vive
    }

    public enum VRPublishModes
    {
        Undefined,
        GearVR,
        Cardboard,
        Rift,
        Vive
    }

    public enum VRDisplayModes
    {
        None,        
        Display2D,
        Display3D
    }

    public enum SteamVRModes
    {
        Undefined,
        None,
        Vive,
        Rift
    }

    /// <summary>
    /// Filled from SystemInfo on the first Start; DeviceModel is the value DeviceIsLow compares
    /// against the XML list.
    /// </summary>
    public static string DeviceModel;
    public static string DeviceOS;

    private static string basePath;
    private static string cachePath;
    private static NetworkReachability networkReachability;

    /// <summary>
    /// Accumulators for the frame-rate sample in Update, reset after every 150 frames.
    /// </summary>
    private static float FrameRateTime = 0;
    private static int FrameRateCounter = 0;
    public static int FrameRate = 0;

    /// <summary>
    /// Set after VideoTester.RunTest in InitFileManager; stays None when this GameObject has no
    /// VideoTester component.
    /// </summary>
    public static VideoTester.VideoTestModes VideoTestResult = VideoTester.VideoTestModes.None;
    /// <summary>
    /// Replaced during InitFileManager with the models listed under the first lowdevices element of
    /// the loaded XML.
    /// </summary>
    private static List<string> LowDevices = new List<string>();

    /// <summary>
    /// Undefined means not yet resolved; the Platform and VRPublishMode getters fill these lazily
    /// on first read.
    /// </summary>
    private static VRPublishModes vrPublishMode = VRPublishModes.Undefined;
    private static Platforms platform = Platforms.Undefined;
    private static SteamVRModes steamVRMode = SteamVRModes.Undefined;

    private static int connectivityCheckRate = 1000;
    private static int lastConnectivityCheck = 0;
    /// <summary>
    /// Consumed by the first read of IsFirstRun.
    /// </summary>
    private static bool firstRun = true;
    private static bool isLoadingIntroRequired = false;

    public static SteamVRModes SteamVRMode
    {
        get { return steamVRMode; }
        set { steamVRMode = value; }
    }

    /// <summary>
    /// An XML list, when present, overrides the video test. With LowDevices = ["X1"], a device
    /// whose model is "X1" is low and any other is not, whatever VideoTestResult says. With an
    /// empty list, the device is low only if the test result was Low. Before InitFileManager
    /// finishes, the list is empty.
    /// </summary>
    public static bool DeviceIsLow
    {
        get
        {
            if (LowDevices.Count > 0)
                return LowDevices.IndexOf(DeviceModel) > -1;
            else
                return (VideoTestResult == VideoTester.VideoTestModes.Low);
        }
    }

    /// <summary>
    /// Resolved on first read from whether Unity VR is enabled, then cached, so a later change to
    /// VRSettings is not seen. This getter only ever yields GearVR or Android.
    /// </summary>
    public static Platforms Platform
    {
        get
        {
            if (platform == Platforms.Undefined)
            {
                if (UnityEngine.VR.VRSettings.enabled)
                    platform = Platforms.GearVR;
                else
                    platform = Platforms.Android;
            }

            return platform;
        }
    }

    /// <summary>
    /// Same lazy, cached rule as Platform: VR enabled gives GearVR, otherwise Cardboard.
    /// </summary>
    public static VRPublishModes VRPublishMode
    {
        get
        {
            if (vrPublishMode == VRPublishModes.Undefined)
            {
                if (UnityEngine.VR.VRSettings.enabled)
                    vrPublishMode = VRPublishModes.GearVR;
                else
                    vrPublishMode = VRPublishModes.Cardboard;
            }

            return vrPublishMode;
        }
        
    }

    /// <summary>
    /// Only Cardboard builds honour the stored choice, which defaults to 0 (None) when nothing has
    /// been saved; every other publish mode reports Display3D. The setter persists the value
    /// whatever the publish mode.
    /// </summary>
    public static VRDisplayModes VRDisplayMode
    {
        get
        {
            if (VRPublishMode == VRPublishModes.Cardboard)
                return (VRDisplayModes)PlayerPrefs.GetInt("VRDisplayMode", 0);
            else
                return VRDisplayModes.Display3D;
        }
        set
        {
            PlayerPrefs.SetInt("VRDisplayMode", (int)value);
        }
    }

    /// <summary>
    /// Flags persisted in PlayerPrefs. Each getter reports whether its key holds 1, and assigning
    /// any value through the setter stores 1, so these flags only move from false to true.
    /// </summary>
    public static bool HasSwitchToVRPopupShown
    {
        get
        {
            return (PlayerPrefs.GetInt("switchToVRPopupShown", 0) == 1);
        }
        set
        {
            PlayerPrefs.SetInt("switchToVRPopupShown", 1);
        }
    }

    public static bool HasVideoControls2DPopupShown
    {
        get
        {
            return (PlayerPrefs.GetInt("videoControls2DPopupShown", 0) == 1);
        }
        set
        {
            PlayerPrefs.SetInt("videoControls2DPopupShown", 1);
        }
    }

    public static bool HasAndroidPermissionsBeenShown
    {
        get
        {
            return (PlayerPrefs.GetInt("androidPermissionsBeenShown", 0) == 1);
        }
        set
        {
            PlayerPrefs.SetInt("androidPermissionsBeenShown", 1);
        }
    }

    /// <summary>
    /// Persistent data path with a trailing separator, so file names are appended directly; null
    /// until the first Start.
    /// </summary>
    public static string BasePath
    {
        get { return basePath; }
    }

    /// <summary>
    /// Reading the getter consumes the flag: the first read returns true and clears it, and every
    /// later read returns false until true is assigned again.
    /// </summary>
    public static bool IsFirstRun
    {
        get
        {
            if (firstRun)
            {
                firstRun = false;
                return true;
            }
            else
                return false;
        }
        set
        {
            firstRun = value;
        }
    }
    public static bool IsLoadingIntroRequired
    {
        get
        {
            return isLoadingIntroRequired;
            }
        set
        {
            isLoadingIntroRequired = value;
        }
    }

    public GameObject[] Scenes;

    /// <summary>
    /// Raised once startup finishes, both after the first XML load and on every later Start once
    /// isReady is set.
    /// </summary>
    [SerializeField]
    public MainControllerEvent OnInitComplete;

    [SerializeField]
    public MainControllerEvent OnConnectionError;

    [SerializeField]
    public MainControllerEvent OnNoConnection;

    [SerializeField]
    public MainControllerEvent OnDownloadOverCarier;

    [SerializeField]
    public MainControllerEvent OnDownloadWithInsufficientStorage;

    [SerializeField]
    public MainControllerEvent OnCancelDownload;

    [SerializeField]
    public MainControllerEvent OnRemoveFile;

    [SerializeField]
    public MainControllerEvent OnConnectionDowngradeWhileDownloading;

    [SerializeField]
    public MainControllerEvent OnPlayVideo;

    [SerializeField]
    public MainControllerEvent OnViewDetails;

    public static List<DynamicLayoutElement> Credits;
    public static List<DynamicLayoutElement> About;
    public static List<DynamicLayoutElement> Legals;
    public static List<DynamicLayoutElement> Disclaimer;

    /// <summary>
    /// isReady is static, so it survives scene reloads and keeps the XML load from running again.
    /// initComplete is checked by InitFileManager before the network fetch.
    /// </summary>
    private static bool isReady = false;
    private static bool initComplete = false;

    /// <summary>
    /// Each static relay raises an event on instance. A MainController must have run Start first;
    /// otherwise instance is null and the call throws.
    /// </summary>
    public static void OnRemoveFileInvoke()
    {
        instance.OnRemoveFile.Invoke();
    }

    public static void OnCancelDownloadInvoke()
    {
        instance.OnCancelDownload.Invoke();
    }

    public static void OnDownloadOverCarierInvoke()
    {
        instance.OnDownloadOverCarier.Invoke();
    }

    public static void OnDownloadWithInsufficientStorageInvoke()
    {
        instance.OnDownloadWithInsufficientStorage.Invoke();
    }

    public static void OnConnectionErrorInvoke()
    {
        instance.OnConnectionError.Invoke();
    }

    public static void OnNoConnectionInvoke()
    {
        instance.OnNoConnection.Invoke();
    }

    public static void OnViewDetailsInvoke()
    {
        instance.OnViewDetails.Invoke();
    }

    // Use this for initialization
    void Start () {
        // Set before anything else, so the static relays and InitComplete target this component on
        // a reload too.
        instance = this;

        Debug.Log("MainController Start");

        // First load only: the device info, paths and XML results are static and kept from earlier
        // runs.
        if (!isReady)
        {
            // If the SDK is already initialised from an earlier Start, only the app activation is
            // sent again; otherwise FBStart runs as the init callback.
            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                FB.Init(() =>
                {
                    FBStart();
                });

            } else
            {
                FB.ActivateApp();
            }

            DeviceModel = SystemInfo.deviceModel;
            DeviceOS = SystemInfo.operatingSystem;
            // Both paths end with a separator so file names can be appended directly.
            basePath = Application.persistentDataPath + Path.DirectorySeparatorChar;
            cachePath = Application.temporaryCachePath + Path.DirectorySeparatorChar;

            Debug.Log("persistentDataPath: " + basePath);
            Debug.Log("temporaryCachePath: " + cachePath);

            networkReachability = Application.internetReachability;

            // Both coroutines run on this component, so disabling or destroying it stops them.
            StartCoroutine(LogStartup());

            StartCoroutine(InitFileManager());
        }
        else
            InitComplete();
    }

    /// <summary>
    /// Runs as the FB.Init callback. When init succeeded it activates the app and logs platform,
    /// device model and device OS as three separate app events, each with one parameter of the same
    /// name.
    /// </summary>
    private void FBStart()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            FB.LogAppEvent("Platform", null, new Dictionary<string, object>() { { "Platform", Platform.ToString() } });
            FB.LogAppEvent("Device Model", null, new Dictionary<string, object>() { { "Device Model", DeviceModel } });
            FB.LogAppEvent("Device OS", null, new Dictionary<string, object>() { { "Device OS", DeviceOS } });
        }
        else
        {
            Debug.Log("Facebook SDK did not Initialize");
        }
    }

    /// <summary>
    /// Waits one scaled second before logging startup analytics.
    /// </summary>
    private IEnumerator LogStartup()
    {
        yield return new WaitForSeconds(1);
        CustomUnityAnalytics.LogStartup();
    }

    private void InitComplete()
    {
        OnInitComplete.Invoke();
    }

    /// <summary>
    /// The video test runs before any XML work, so VideoTestResult is already set when InitComplete
    /// fires.
    /// </summary>
    private IEnumerator InitFileManager()
    {
        // Initialize Video Tester
        VideoTester videoTester = gameObject.GetComponent<VideoTester>();
        if (videoTester != null)
        {
            yield return videoTester.RunTest();
            VideoTestResult = videoTester.Result;
        }

        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
        // document.
        xmlDoc.XmlResolver = null;

        bool liveError = false;
        bool cachedError = false;
        bool baseError = false;

        // This early exit leaves isReady false and skips InitComplete.
        if (initComplete)
            yield break;

        // Live Online XML
        string url = MainConfig.baseUrl + MainConfig.XMLScript;
        WWW www = new WWW(url);

        yield return www;

        // A network error or a body that fails to parse both fall through to the cached copy. A
        // body that parses overwrites the cache file with its raw bytes, so a later run without
        // network gets the latest good XML.
        if (www.error != null)
        {
            Debug.Log("Live XML not available");
            liveError = true;
        }
        else
        {
            try
            {
                xmlDoc.LoadXml(www.text);
            }
            catch
            {
                liveError = true;
                Debug.Log("Invalid Live XML");
            }

            if (!liveError)
            {
                File.WriteAllBytes(basePath + MainConfig.XMLfile, www.bytes);
                Debug.Log("Updated Live XML");
            }
        }

        // Each WWW is disposed as soon as its text has been consumed.
        if (www != null)
            www.Dispose();

        www = null;

        // Second tier, tried only after the live fetch failed. A missing file, a read error or a
        // parse error all set cachedError and fall through to the bundled copy.
        if (liveError)
        {
            // Cached Online XML
            if (File.Exists(basePath + MainConfig.XMLfile))
            {
                www = new WWW("file:///" + basePath + MainConfig.XMLfile);
                yield return www;

                if (www.error != null)
                {
                    cachedError = true;
                }
                else
                {
                    try
                    {
                        xmlDoc.LoadXml(www.text);
                    }
                    catch
                    {                        
                        cachedError = true;
                        Debug.Log("Invalid Cached XML");
                    }

                    if (!cachedError)
                        Debug.Log("Loaded Cahced XML");
                }

                if (www != null)
                    www.Dispose();

                www = null;

            }
            else
            {
                cachedError = true;
                Debug.Log("Cached XML not available");
            }
        }

        // Third tier, the copy in StreamingAssets. If this fails too, baseError is only logged,
        // and parsing and InitComplete still go ahead.
        if (cachedError)
        {
            // Internal base XML
            www = new WWW(Application.streamingAssetsPath + Path.DirectorySeparatorChar + MainConfig.XMLfile);
            yield return www;

            if (www.error != null)
            {
                baseError = true;
                Debug.Log("Base XML not available");
            }
            else
            {
                try
                {
                    xmlDoc.LoadXml(www.text);
                }
                catch
                {
                    baseError = true;
                    Debug.Log("Invalid Base XML");
                }

                if (!baseError)
                    Debug.Log("Loaded Base XML");
            }

            if (www != null)
                www.Dispose();

            www = null;
        }
        
        // Parse other data

        LowDevices = new List<string>();

        // LowDevices was replaced just above even when nothing loaded, so a failed load leaves
        // DeviceIsLow falling back to the video test. Only the first lowdevices element counts,
        // and each child's inner text becomes one model name:
        // <lowdevices><m>X1</m><m>X2</m></lowdevices> gives ["X1", "X2"].
        XmlNodeList lowDevicesRoot = xmlDoc.GetElementsByTagName("lowdevices");
        if (lowDevicesRoot.Count > 0)
        {
            XmlNodeList low = lowDevicesRoot[0].ChildNodes;

            foreach (XmlNode node in low)
            {
                LowDevices.Add(node.InnerText);
            }
        }

        // Set before InitComplete, so listeners and later Starts see a finished load. The data
        // collector is started inactive; MasterController switches it on when the menu or credits
        // begin.
        isReady = true;
        DataCollector.Start(MainConfig.ZendetoID, MainConfig.ZendetoSecret);
        DataCollector.Active = false;

        InitComplete();

        if (www != null)
            www.Dispose();

        www = null;
        // Frees assets left unreferenced after the loads.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Samples every 150 frames: if those frames took 2.5 s, FrameRate = floor(150 / 2.5) = 60. The
    /// division is done in float because FrameRateTime is a float.
    /// </summary>
    public void Update()
    {
        FrameRateTime += Time.deltaTime;
        FrameRateCounter++;

        if (FrameRateCounter == 150)
        {
            FrameRate = Mathf.FloorToInt(FrameRateCounter / FrameRateTime);
            FrameRateCounter = 0;
            FrameRateTime = 0;
        }

    }
}
