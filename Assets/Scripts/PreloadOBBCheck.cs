/*
 * CheckOBB loads the PreloadCB scene, then asks Unity to unload assets that are no longer
 * referenced.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadOBBCheck : MonoBehaviour 
{

    public GameObject ButtonDownload;

    private string expPath;
    private string mainPath;

    public void CheckOBB()
    {
        SceneManager.LoadScene("PreloadCB");
        Resources.UnloadUnusedAssets();
    }
}
