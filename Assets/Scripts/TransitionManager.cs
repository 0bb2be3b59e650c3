/*
 * Fades a shared full-view cover between clear and black for scene transitions. The static methods
 * run on the instance whose Awake ran last. The first instance detaches Cover3D and keeps it
 * across scene loads, and later instances reuse that cover. Fades step the alpha once per end of
 * frame using clamped unscaled time, so they run in real time. While the cover is active, Update
 * keeps it positioned on the current camera head.
 */
using UnityEngine;
using System.Collections;
using System;

public class TransitionManager : MonoBehaviour
{
    public GameObject Cover3D;
    public GameObject CameraVRHead;
    public GameObject CameraCBHead;
    static TransitionManager Instance;
    GameObject CurrentCameraHead;
    static GameObject Cover;

    void Awake()
    {
        if (Cover == null)
        {
            Cover = Cover3D;
            Cover.transform.parent = null;
            DontDestroyOnLoad(Cover);
        }
        Instance = this;
    }

    public static void FadeToBlack(Action Callback, float Duration = 1f)
    {
        Instance.StartCoroutine(Instance.DoFadeToBlack(Callback, Duration));
    }

    public static void FadeToBlack(float Duration, Action Callback, MediaPlayerCtrl Video, float Delay)
    {
        Instance.StartCoroutine(Instance.DoFadeToBlackVideoSync(Duration, Callback, Video, Delay));
    }

    IEnumerator DoFadeToBlackVideoSync(float Duration, Action Callback, MediaPlayerCtrl Video, float Delay)
    {
        // A null Video skips the wait and fades at once. Otherwise Delay is multiplied by 1000
        // before it is compared with the seek position.
        while (Video != null && Video.GetSeekPosition() < Delay * 1000f)
            yield return null;

        Instance.StartCoroutine(Instance.DoFadeToBlack(Callback, Duration));
    }

    IEnumerator DoFadeToBlack(Action Callback, float Duration)
    {
        float t = 0;
        // The cover is made fully transparent before it is activated, so it never appears at an
        // old alpha.
        Color aColor = new Color(0f, 0f, 0f, 0f);
        aColor.a = t;

        setColorInchildren(Cover, aColor);

        yield return new WaitForEndOfFrame();

        Cover.SetActive(true);

        while (t < 1f)
        {
            yield return new WaitForEndOfFrame();
            // Each step adds the unscaled delta divided by Duration. At 60 fps with Duration 1
            // that is about 0.0167 per frame, so it takes roughly 60 frames to turn fully black.
            t = Mathf.Clamp01(t + unscaledClampedDT() / Duration);
            aColor.a = t;
            setColorInchildren(Cover, aColor);
        }

        aColor.a = 1f;
        setColorInchildren(Cover, aColor);
        // The callback runs only after the alpha has reached exactly 1.
        Callback();
    }

    public static void FadeFromBlack(float Delay, float Duration = 1f)
    {
        Instance.StartCoroutine(Instance.DoFadeFromBlack(Delay, Duration));
    }

    IEnumerator DoFadeFromBlack(float Delay, float Duration)
    {
        float t = 1;
        Color aColor = new Color(0f, 0f, 0f, 0f);
        aColor.a = t;

        setColorInchildren(Cover, aColor);

        Cover.SetActive(true);

        yield return new WaitForSeconds(Delay);

        while (t > 0f)
        {
            yield return new WaitForEndOfFrame();
            t = Mathf.Clamp01(t - unscaledClampedDT() / Duration);
            aColor.a = t;
            setColorInchildren(Cover, aColor);
        }

        aColor.a = 0f;
        setColorInchildren(Cover, aColor);
        // Deactivating the cover once it is fully transparent also stops Update from moving it.
        Cover.SetActive(false);
    }

    void Start()
    {
        if (CameraVRHead && CameraVRHead.activeInHierarchy)
            CurrentCameraHead = CameraVRHead;
        else if (CameraCBHead && CameraCBHead.activeInHierarchy)
            CurrentCameraHead = CameraCBHead;
    }

    void Update()
    {
        if (Cover.activeSelf)
        {
            if (CurrentCameraHead)
                Cover.transform.position = CurrentCameraHead.transform.position;
            else
                Cover.transform.position = new Vector3();
        }
    }

    void setColorInchildren(GameObject parent, Color color)
    {
        MaterialManager[] Materials = parent.GetComponentsInChildren<MaterialManager>();
        foreach (var M in Materials)
        {
            M.Color = color;
        }
    }
    float unscaledClampedDT()
    {
        // The upper bound stops a long hitch from advancing the fade by more than 0.3 s. The lower
        // bound keeps t moving on every step.
        return Mathf.Clamp(Time.unscaledDeltaTime, 0.00001f, 0.3f);
    }
}
