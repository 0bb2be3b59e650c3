using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Blank scene: it loads nextLevel, so that a scene can be restarted from itself.
/// </summary>
public class BlankTransition : MonoBehaviour
{
    /// <summary>
    /// Set before this scene starts, and cleared once the load is requested.
    /// </summary>
    public static string nextLevel = string.Empty;

    void Start()
    {
        SceneManager.LoadScene(nextLevel);
        nextLevel = string.Empty;
    }
}
