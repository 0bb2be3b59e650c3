// Stand-in for the Facebook SDK for Unity: it initialises on the next frame, as the SDK answers
// later than the call, and prints the app events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            GameObject sdk = new GameObject("UnityFacebookSDKPlugin");
            Object.DontDestroyOnLoad(sdk);
            sdk.AddComponent<FacebookSdk>().onInitComplete = onInitComplete;
        }

        public static void ActivateApp() { System.Console.WriteLine("[facebook] activate app"); }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string data = parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            System.Console.WriteLine("[facebook] " + logEvent + data);
        }

        class FacebookSdk : MonoBehaviour
        {
            public InitDelegate onInitComplete;

            void Update()
            {
                if (onInitComplete == null) return;
                IsInitialized = true;
                InitDelegate callback = onInitComplete;
                onInitComplete = null;
                callback();
            }
        }
    }
}
