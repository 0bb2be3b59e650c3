// Stand-in for the Cardboard runtime: its back button, pressed by the host.
using UnityEngine;

public class Cardboard
{
    public static readonly Cardboard SDK = new Cardboard();

    int pressedFrame = -1;

    /// <summary>True in the frame after the host pressed the button.</summary>
    public bool BackButtonPressed { get { return Time.frameCount == pressedFrame; } }

    public void PressBackButton() { pressedFrame = Time.frameCount + 1; }
}

namespace GoogleVR.Demos
{
}
