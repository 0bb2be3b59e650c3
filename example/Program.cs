// The example program: it does the engine's part. It registers the scenes, loads the first one,
// and turns the player's typed commands into frames and input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The --gearvr flag, anywhere in args, turns VR on and opens on Preload3D. Without it, VR
        // is off and the first scene is AndroidPermissions.
        bool gearVR = args.Contains("--gearvr");
        UnityEngine.VR.VRSettings.enabled = gearVR;
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");
        Application.persistentDataPath = Path.Combine(data, "persistent");
        Application.temporaryCachePath = Path.Combine(data, "cache");
        Directory.CreateDirectory(Application.persistentDataPath);
        Directory.CreateDirectory(Application.temporaryCachePath);

        // Register runs before the first load because it stores the flag that every 3D builder
        // reads to pick the active camera rig.
        Scenes.Register(gearVR);
        Host.LoadFirstScene(gearVR ? "Preload3D" : "AndroidPermissions");
        Console.WriteLine("Commands: wait SECONDS | call Component.Method [argument] | look NAME | key escape | back | headset on|off | app pause|resume | permission granted|denied|blocked | quit");
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>Carries out one typed command: the player's devices, nothing more.</summary>
    public static void Run(string line)
    {
        // A split limit of 2 keeps all text after the first word together. For example, "call A.B
        // some text" gives command "call" and rest "A.B some text". A blank line gives command "",
        // which does nothing.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (command)
        {
            case "": break;
            // A wait whose seconds don't parse fails the when clause and falls to default, so
            // "wait abc" prints Unknown command. The invariant culture makes "wait 0.5" parse
            // under any locale.
            case "wait" when float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds): Host.Run(seconds); break;
            case "call": Call(rest); break;
            case "look": Host.Look(rest); break;
            case "key" when rest == "escape": Host.PressKey(KeyCode.Escape); break;
            case "back": Cardboard.SDK.PressBackButton(); break;
            case "headset": OVRPlugin.userPresent = rest == "on"; break;
            case "app": Host.SendApplicationPause(rest == "pause"); break;
            case "permission":
                // Any word but granted or denied counts as blocked or never asked. Focus is then
                // sent so that the running scene sees the new state.
                AndroidJavaObject.PermissionState = rest == "granted" ? "PERMISSION_GRANTED" : rest == "denied" ? "PERMISSION_DENIED" : "PERMISSION_BLOCKED_OR_NEVER_ASKED";
                Host.SendApplicationFocus(true);
                break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("Unknown command: " + line); break;
        }
    }

    /// <summary>A button wired in the scene: that public method, on that component in the active scene.</summary>
    static void Call(string rest)
    {
        string[] words = rest.Split(' ', 2);
        string[] target = words[0].Split('.');
        Component component = target.Length == 2 ? Host.FindComponents(target[0]).FirstOrDefault() : null;
        // The text before the dot must name a component that Host.FindComponents finds, and the
        // first one found is used. If the target has no dot, more than one dot, or an unknown name
        // or method, the method is null and No such button is printed.
        MethodInfo method = component == null ? null : component.GetType().GetMethod(target[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        if (method == null)
        {
            Console.WriteLine("No such button: " + words[0]);
            return;
        }
        // Every parameter gets the same converted argument. For example, "call
        // AudioManager.FadeOutSoundTrack 2" passes 2 as both duration and delay. With no argument,
        // each parameter gets its declared default.
        object[] args = method.GetParameters().Select(p => words.Length > 1
            ? Convert.ChangeType(words[1], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)
            : p.DefaultValue).ToArray();
        // Exceptions thrown inside the method are unwrapped and printed, so the command loop
        // carries on.
        try { method.Invoke(method.IsStatic ? null : component, args); }
        catch (TargetInvocationException e) { Console.WriteLine("[Exception] " + e.InnerException); }
    }
}
