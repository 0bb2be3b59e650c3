/*
 * Fades the credits in when the scene starts and pauses or resumes only the soundtrack; it
 * supplies no pause handler.
 */
using UnityEngine;

public class CreditsManager : MonoBehaviour, ISceneBehavior
{
    public void StartScene()
    {
        TransitionManager.FadeFromBlack(0.5F, 1f);
    }

    public void OnPauseHandler()
    {
        AudioManager.PauseSoundTrack();
    }

    public void OnResumeHandler()
    {
        AudioManager.ResumeSoundTrack();
    }

    public PauseScene GetPauseHandler()
    {
        return null;
    }
}
