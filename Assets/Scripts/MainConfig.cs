/*
 * Static string settings grouped by concern: content server and XML sources, project identifiers,
 * version, per-platform app and bundle identifiers, Android manifest names for live and test
 * builds, iOS signing, and sharing text. None of the fields is readonly, so any code can reassign
 * them at runtime.
 */
using UnityEngine;

public static class MainConfig
{

    //
    /*BEFORE BUILD*/
    //

    public static string Project = "NORSAFEN020-VRNoir";
    /// <summary>
    /// baseUrl and host hold the same server separately, so changing one does not update the other.
    /// </summary>
    public static string baseUrl = "http://content.example/";
    public static string host = "content.example";
    public static string XMLfile = "content.xml";
    /// <summary>
    /// The query string is part of the stored value.
    /// </summary>
    public static string XMLScript = "content.php?v=1";

    public static string UnityProjectID = "YOUR_UNITY_PROJECT_ID";

    public static string UnityProjectID_CB = "YOUR_UNITY_PROJECT_ID"; 
    public static string UnityProjectID_OVR = "YOUR_UNITY_PROJECT_ID_OVR";
    public static string GooglePlayAppKey = "YOUR_GOOGLE_PLAY_APP_KEY";


    //
    /*VERSION*/
    //

    public static string Version = "1.9";


    //
    /*FACEBOOK*/
    //

    public static string FacebookAppId_CB_iOS = "YOUR_FACEBOOK_APP_ID_CB_IOS";

    public static string FacebookAppId_GVR = "YOUR_FACEBOOK_APP_ID_GVR";



    //
    /*BUNDLE ID*/
    //

    public static string ACBBundleID = "co.fenvimex.vrnoircb";
    /// <summary>
    /// ICBBundleID and OVRBundleID hold the same identifier; only ACBBundleID differs.
    /// </summary>
    public static string ICBBundleID = "co.fenvimex.vrnoir";

    public static string OVRBundleID = "co.fenvimex.vrnoir"; // GP



    //
    /*MANIFEST*/
    //

    public static string ManifestOVRLive = "AndroidManifestOVR-Live.xml";
    /// <summary>
    /// Manifest names come in Live and Test pairs, one pair per build flavour.
    /// </summary>
    public static string ManifestOVRTest = "AndroidManifestOVR-Test.xml";

    public static string ManifestSideloadOVRLive = "AndroidManifestSideloadOVR-Live.xml";
    public static string ManifestSideloadOVRTest = "AndroidManifestSideloadOVR-Test.xml";

    public static string ManifestACBLive = "AndroidManifestACB-Live.xml";
    public static string ManifestACBTest = "AndroidManifestACB-Test.xml";



    //
    /*ZENDETO*/
    //
    public static string ZendetoID = "YOUR_ZENDETO_ID";
    public static string ZendetoSecret = "YOUR_ZENDETO_SECRET";



    //
    /*APPBOY*/
    //
    public static string AppboyGCMID = "YOUR_APPBOY_GCM_ID";

    public static string AppboyAndroidAPIKey = "YOUR_APPBOY_ANDROID_API_KEY";
    public static string AppboyIOSAPIKey = "YOUR_APPBOY_IOS_API_KEY";



    //
    /*XCODE*/
    //

    public static string AppleProvisioningDistribution = "Automatic";
    public static string AppleProvisioningDevelopment = "Automatic";
    public static string AppleCodeSigningDistribution = "iOS Developer";
    public static string AppleCodeSigningDevelopment = "iOS Distribution";



    //
    /*SHARING CONTENT*/
    //
    public static string shareTitle = "VR Noir";
    /// <summary>
    /// shareText starts with the same link that shareUrl holds, so changing the link means editing
    /// both fields.
    /// </summary>
    public static string shareText = "http://share.example Check out our interactive cinematic crime drama - VR Noir!";
    public static string shareUrl = "http://share.example";
}
