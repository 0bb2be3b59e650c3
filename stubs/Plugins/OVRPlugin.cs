// Stand-in for the Oculus runtime's OVRPlugin: whether the headset is worn, and the values that
// FPSGraph shows, for a stand-in phone.
public static class OVRPlugin
{
    /// <summary>The host's "headset on|off".</summary>
    public static bool userPresent = true;

    public static int cpuLevel = 2;
    public static int gpuLevel = 2;
    public static float ipd = 0.064f;
    public static float batteryTemperature = 31.5f;
    public static float batteryLevel = 0.8f;
    public static System.Version nativeSDKVersion = new System.Version(1, 0, 0);
    public static float systemVolume = 0.5f;
    public static int vsyncCount = 1;
    public static string latency = "render: 0.011,timewarp: 0.004";
}
