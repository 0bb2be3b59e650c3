/// <summary>
/// Backing values run 0, 1, 2 in declaration order, so reordering changes stored numbers.
/// </summary>
public enum PlaybackMode : int {
  Material,
  LegacyGUI,
  uGUI
}
