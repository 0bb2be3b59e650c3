/*
 * Deletes all PlayerPrefs from Update, in edit mode too, once per ticked flag, or every frame
 * while EveryTime stays set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClearPrefsEditor : MonoBehaviour
{
    public bool ClearPlayerPrefs;
    public bool EveryTime;

    // Update is called once per frame
    void Update()
    {
        if (ClearPlayerPrefs)
        {
            PlayerPrefs.DeleteAll();
            Debug.LogWarning("Cleared Player Prefs");
            if (!EveryTime)
                ClearPlayerPrefs = false;
        }
    }
}
