/// <summary>
/// Gaze targets implement these three callbacks, none of which take arguments.
/// </summary>
public interface ICardboardGazeResponder {
  // Tells the responder that the user's gaze has entered it.
  void OnGazeEnter();

  // Tells the responder that the user's gaze has exited it.
  void OnGazeExit();

  // Tells the responder that the user clicked the trigger in its bounds.
  void OnGazeTrigger();
}
