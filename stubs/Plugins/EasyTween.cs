// Stand-in for the EasyTween UI tween plug-in: no animation, only the panel's opened state.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    /// <summary>Whether the panel starts opened.</summary>
    public bool StartOpened;

    bool opened;

    void Awake() { opened = StartOpened; }

    public void OpenCloseObjectAnimation()
    {
        opened = !opened;
        System.Console.WriteLine("[tween] " + name + (opened ? " opened" : " closed"));
    }

    public bool IsObjectOpened() { return opened; }
}
