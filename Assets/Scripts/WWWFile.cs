/*
 * Loads a file through WWW from the local cache path if it exists there, otherwise from
 * StreamingAssets, and failing that from the remote base path. A copy fetched from either of the
 * last two is written into the cache. On success, OnLoadComplete lets a subclass such as
 * WWWFileImage turn the loaded data into assets. On failure, IsValid is set to false and the error
 * is logged.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class WWWFile
{
    public WWW www;
    public bool Downloaded;
    public bool IsValid = true;
    /// <summary>
    /// WWWFile is not a MonoBehaviour, so the coroutine runs on the one passed in. Yielding this
    /// method waits for the whole load.
    /// </summary>
    public IEnumerator Load(string file, string wwwpath, string cachepath, MonoBehaviour Mono)
    {
        yield return Mono.StartCoroutine(DoLoad(file, wwwpath, cachepath));
    }

    IEnumerator DoLoad(string file, string wwwpath, string cachepath)
    {
        if (File.Exists(cachepath + file))
        {
            Debug.Log(file + " Loaded From Cache");
            www = new WWW("file:///" + cachepath + file);
            yield return www;
        }
        else
        {
            www = new WWW(Application.streamingAssetsPath + Path.DirectorySeparatorChar + file);
            yield return www;
            if (www.error == null)
            {
                Debug.Log(file + " Loaded From Base");
                File.WriteAllBytes(cachepath + file, www.bytes);
                // Downloaded is set only when a new copy is written to the cache, never on a cache
                // hit.
                Downloaded = true;
            }
            else
            {
                www = new WWW(wwwpath + file);
                yield return www;
                if (www.error == null)
                {
                    Debug.Log(file + " Loaded From Live");
                    File.WriteAllBytes(cachepath + file, www.bytes);
                    Downloaded = true;
                }
            }
        }
        if (www.error == null)
        {
            OnLoadComplete();
        }
        else
        {
            Debug.Log(file + ":" + www.error);
            IsValid = false;
        }
    }

    protected virtual void OnLoadComplete()
    {
    }
}

public class WWWFileImage : WWWFile
{
    public Texture2D texture;
    public Sprite sprite;

    protected override void OnLoadComplete()
    {
        texture = www.texture;
        // The sprite covers the whole texture and has its pivot at the centre.
        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
