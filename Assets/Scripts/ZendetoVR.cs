/*
 * Starts a data collector with AppID and AccountKey each time the component is enabled.
 */
using UnityEngine;

public class ZendetoVR : MonoBehaviour {
    public string AppID; 
    public string AccountKey;

    void OnEnable () {
        Debug.Log("Start Zendeto");
        Zendeto.DataCollector.Start(AppID, AccountKey);
    }
}
