/*
 * A scene exposes its PauseScene handler, a start entry point, and pause and resume reactions.
 */
using UnityEngine;
using UnityEngine.UI;

public interface ISceneBehavior
{
	PauseScene GetPauseHandler();
	void StartScene();
	void OnPauseHandler();
  	void OnResumeHandler();
}
