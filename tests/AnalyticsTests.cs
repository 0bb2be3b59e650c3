/*
 * Tests the analytics SDK through DataCollector, Factory, MetricPool and EventManager, and check
 * the results in two places: the printed text in Out and the file NativeOutput that the native
 * side appends to. The SDK sends from timers, so the helpers poll instead of reading once. Sent
 * reads the file from the byte offset mark, and Printed watches Out. Each tries up to 100 times,
 * 50 ms apart, which is about 5 s. Tests that change the environment variable or the culture set
 * it back in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;
using Zendeto;
using Zendeto.Device;
using Zendeto.Metric;

/// <summary>The analytics SDK through its public DataCollector and the native stand-in's output.</summary>
public class AnalyticsTests : GameTest
{
    /// <summary>
    /// xUnit builds a new test object for each test, so this is the file length when that test
    /// began and each test reads only what was appended after it; a missing file counts as length
    /// 0.
    /// </summary>
    long mark = File.Exists(NativeOutput) ? new FileInfo(NativeOutput).Length : 0;

    /// <summary>What the native side wrote since the test began, once it holds the text (the SDK sends from timers).</summary>
    string Sent(string expected)
    {
        string text = "";
        // The loop stops as soon as the expected text shows up; otherwise it gives back whatever
        // was read after 100 tries, so a failing Assert.Contains shows the real output.
        for (int i = 0; i < 100 && !text.Contains(expected); i++)
        {
            Thread.Sleep(50);
            // FileShare.ReadWrite lets this read while the native side may still hold the file
            // open for writing.
            using (FileStream f = new FileStream(NativeOutput, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
            {
                f.Seek(mark, SeekOrigin.Begin);
                text = new StreamReader(f).ReadToEnd();
            }
        }
        return text;
    }

    bool Printed(string expected)
    {
        // Uses the same waiting scheme as Sent, but on the printed text, which is never reset, so
        // text printed by an earlier call in the same test also counts.
        for (int i = 0; i < 100 && !Out.Contains(expected); i++) Thread.Sleep(50);
        return Out.Contains(expected);
    }

    [Fact]
    public void StartSendsTheStaticMetricsConnectsAndOnlyWithCredentials()
    {
        // Holding the console keeps the connection waiting past the next 5 s check.
        lock (Console.Out)
        {
            // The 6 s sleep runs while the console is still held, so the SDK's check runs during
            // the wait.
            DataCollector.Start("app-id", "secret");
            Thread.Sleep(6000);
        }
        Assert.True(Printed("ZendetoVR : native: connected as app-id"));
        Assert.Contains("metric static d.gpu/model=" + SystemInfo.graphicsDeviceName, Sent("d.gpu/model"));
        Assert.Contains("metric static d.gpu/gdram=1024 (numeric)", Sent("d.gpu/gdram"));
        // Exactly one match shows that waiting past the check did not lead to a second connection.
        Assert.Single(Regex.Matches(Out, "connected as app-id"));

        // With an empty app id the complaint goes only into the logger's queue of entries to send;
        // the two asserts below check that nothing was printed as a warning or debug line.
        DataCollector.Start("", "secret");
        Assert.Contains(Zendeto.Log.Logger.Instance.getLogToSend().ToList(), l => l.Message.StartsWith("App ID is not defined"));
        Assert.DoesNotContain("<Warning>", Out);
        Assert.DoesNotContain("<Debug>", Out);
    }

    [Theory]
    [InlineData("OculusDk1", "OculusHMD", "kind", "DK1")]
    [InlineData("OculusDk2", "OculusHMD", "kind", "DK2")]
    [InlineData("OculusVc1", "OculusHMD", "kind", "CV1")]
    [InlineData("Vive", "ViveHMD", "model", "HTC Vive")]
    [InlineData("GearVR", "GearVRHMD", "kind", "GearVR")]
    [InlineData("Cardboard", "CardboardHMD", "model", "Google Cardboard")]
    [InlineData("", "CardboardHMD", "model", "Google Cardboard")]
    [InlineData("-", "DummyHMD", "kind", "Unknown")]
    public void EachKitNameGivesItsHeadsetAndItsMetrics(string kit, string headset, string key, string value)
    {
        // The kit "-" means an empty variable on LinuxPlayer, while "" keeps the Android platform.
        // That is why "" gives CardboardHMD with model Google Cardboard and "-" gives DummyHMD
        // with kind Unknown.
        setenv("ZENDETO_VR_SDK", kit == "-" ? "" : kit, 1);
        if (kit == "-") Application.platform = RuntimePlatform.LinuxPlayer;
        try
        {
            HMD hmd = new Factory().Hmd;
            Assert.Equal(headset, hmd.GetType().Name);
            hmd.CreateMetrics();
            // Only the last three static metrics are searched, so a headset metric left in the
            // shared pool by an earlier case cannot satisfy this one; with 10 metrics in the pool,
            // entries 7 to 9 are checked.
            Assert.Contains(MetricPool.Instance.GetListOfStaticMetrics().Skip(MetricPool.Instance.GetListOfStaticMetrics().Count - 3),
                m => m.Path == "d.headset" && m.Key == key && m.Value == value);
        }
        finally
        {
            // Clearing the variable in finally keeps a failed case from changing which headset
            // later tests get.
            setenv("ZENDETO_VR_SDK", "", 1);
        }
    }

    [Fact]
    public void ActivePausesAndResumesAndTheDynamicMetricsCarryContextTimeAndCamera()
    {
        DataCollector.Active = false;
        DataCollector.Start("app-id", "secret");
        Assert.True(Printed("connected as app-id"));
        // Because Sent returns only after it gives up, this check waits the full 5 s while
        // collection is inactive.
        Assert.DoesNotContain("metric dynamic", Sent("metric dynamic"));
        DataCollector.Active = true;
        DataCollector.Active = false;
        Assert.Contains("[zendeto] pause", Sent("pause"));
        DataCollector.Active = true;
        Assert.Contains("[zendeto] resume", Sent("resume"));

        GameObject camera = new GameObject("Tracked");
        camera.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        // The three overrides replace the camera, context and clock the SDK would read. The
        // camera's eulerAngles of (0, 90, 0) and the time 42 come back as metric values.
        DataCollector.CameraOverride = camera.AddComponent<Camera>();
        DataCollector.ContextOverride = "TestContext";
        DataCollector.TimeOverride = true;
        DataCollector.SetCurrentTime(42f);
        Run("wait 0.1");
        string sent = Sent("orientation=(0, 90, 0)");
        Assert.Contains("metric dynamic g.state/context=TestContext", sent);
        Assert.Contains("metric dynamic g.state/time=42 (numeric)", sent);
        Assert.Contains("metric dynamic g.camera/orientation=(0, 90, 0)", sent);
        DataCollector.TimeOverride = false;
        DataCollector.CameraOverride = null;

        // Moving the mark to the current end keeps the pause and resume lines from the Active
        // toggles above from satisfying the checks below.
        mark = new FileInfo(NativeOutput).Length;
        // These game commands must produce the same pause and resume messages as setting Active.
        Run("app pause");
        Assert.Contains("[zendeto] pause", Sent("pause"));
        Run("app resume");
        Assert.Contains("[zendeto] resume", Sent("resume"));
    }

    [Fact]
    public void AFloatEventIsSentWithAPointInACommaCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // French uses a comma as its decimal separator, so the expected "1.5" shows that the event
        // value is formatted without the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try { EventManager.TrackEvent("Score", 1.5f); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Contains("event Score=1.5 (type 4)", Sent("event Score"));
    }

    [Fact]
    public void ZendetoVRStartsCollectionWhenEnabled()
    {
        StartEmpty();
        GameObject go = new GameObject("Zendeto");
        // The object is inactive while the component is added, so the component is not woken
        // before AppID and AccountKey are set; activating it afterwards is what starts collection.
        go.SetActive(false);
        ZendetoVR zendeto = go.AddComponent<ZendetoVR>();
        zendeto.AppID = "vr-app";
        zendeto.AccountKey = "key";
        go.SetActive(true);
        Assert.True(Printed("connected as vr-app"));
    }
}
