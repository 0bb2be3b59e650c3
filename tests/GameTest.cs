using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game's scenes on the engine stand-in with fresh statics and folders, and drives them
/// with the example's typed commands. The engine and the game's singletons are shared by all tests.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly TextWriter console = Console.Out;
    protected static readonly string NativeOutput = Path.Combine(Path.GetTempPath(), "zendeto-tests-" + Environment.ProcessId + ".log");
    protected readonly StringWriter Output = new StringWriter();
    readonly List<HttpListener> servers = new List<HttpListener>();

    [DllImport("libc")]
    protected static extern int setenv(string name, string value, int overwrite);

    static GameTest() { setenv("ZENDETO_OUTPUT", NativeOutput, 1); }

    protected GameTest()
    {
        Console.SetOut(TextWriter.Synchronized(Output));
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        Application.persistentDataPath = Path.Combine(dir, "persistent");
        Application.temporaryCachePath = Path.Combine(dir, "cache");
        Directory.CreateDirectory(Application.persistentDataPath);
        Directory.CreateDirectory(Application.temporaryCachePath);
        Application.platform = RuntimePlatform.Android;
        SystemInfo.deviceModel = "Stand-in Phone";
        MainConfig.baseUrl = Serve("nothing", "");
        // The game starts analytics once a run, and its timers outlive a test's new start:
        // only the analytics tests start it, with credentials of their own.
        MainConfig.ZendetoID = "";
        Host.Exceptions.Clear();
        Host.LookTarget = null;
    }

    /// <summary>Loads a scene as the first one of a fresh start of the Cardboard or GearVR build.</summary>
    protected static void Start(string scene, bool gearVR = false)
    {
        SetStatic(typeof(MainController), "isReady", false);
        SetStatic(typeof(MainController), "platform", MainController.Platforms.Undefined);
        SetStatic(typeof(MainController), "vrPublishMode", MainController.VRPublishModes.Undefined);
        SetStatic(typeof(MainController), "LowDevices", new List<string>());
        SetStatic(typeof(MasterController), "debugMode", false);
        MainController.VideoTestResult = VideoTester.VideoTestModes.None;
        MasterController.SkipOpening = false;
        LoadingAnimation.nextLevel = BlankTransition.nextLevel = string.Empty;
        GazeInputModuleSpecialCrosshair.DisplayCrosshair = true;
        OVRPlugin.userPresent = true;
        AndroidJavaObject.PermissionState = "PERMISSION_BLOCKED_OR_NEVER_ASKED";
        AndroidJavaObject.Calls.Clear();
        MediaPlayerCtrl.Lengths.Clear();
        MediaPlayerCtrl.Undecodable.Clear();
        Time.timeScale = 1f;
        UnityEngine.VR.VRSettings.enabled = gearVR;
        Scenes.Register(gearVR);
        Host.LoadFirstScene(scene);
    }

    /// <summary>A scene with nothing in it, for objects that a test makes itself.</summary>
    protected static void StartEmpty()
    {
        Host.RegisterScene("Empty", () => { });
        Host.LoadFirstScene("Empty");
    }

    static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    /// <summary>Typed commands, as the player types them; no script may throw.</summary>
    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
            Assert.Empty(Host.Exceptions);
        }
    }

    protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    protected static T Find<T>() where T : Component { return (T)Host.FindComponents(typeof(T).Name).First(); }

    protected static GameObject Obj(string name) { return Host.Find(name); }

    protected static bool Active(string name) { return Obj(name).activeInHierarchy; }

    protected static EasyTween Tween(string name) { return Obj(name).GetComponent<EasyTween>(); }

    protected static SavePoints Progress { get { return ProgressManager.GetProgress(); } }

    protected string Out { get { return Output.ToString(); } }

    /// <summary>Serves one body at a path on this machine; returns the server's base address.</summary>
    protected string Serve(string path, string body)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string address = "http://127.0.0.1:" + port + "/";
        HttpListener server = new HttpListener();
        server.Prefixes.Add(address);
        server.Start();
        servers.Add(server);
        server.BeginGetContext(Answer, Tuple.Create(server, path, Encoding.UTF8.GetBytes(body)));
        return address;
    }

    static void Answer(IAsyncResult result)
    {
        var state = (Tuple<HttpListener, string, byte[]>)result.AsyncState;
        HttpListenerContext context;
        try { context = state.Item1.EndGetContext(result); } catch (Exception) { return; }
        state.Item1.BeginGetContext(Answer, state);
        bool found = context.Request.Url.PathAndQuery == "/" + state.Item2;
        context.Response.StatusCode = found ? 200 : 404;
        if (found) context.Response.OutputStream.Write(state.Item3, 0, state.Item3.Length);
        context.Response.Close();
    }

    public void Dispose()
    {
        foreach (HttpListener server in servers) server.Close();
        Console.SetOut(console);
    }
}
