/// <summary>
/// Values rise in steps of ten, so later save points compare greater as integers.
/// </summary>
public enum SavePoints {
	NO_PROGRESS = 0,
	OFFICE_SCENE = 20,
	ROOFTOP_CINEMATIC = 30,
	ROOFTOP_SCENE = 40,
	APPARTMENT_CINEMATIC = 50,
	APPARTMENT_SCENE = 60
}
