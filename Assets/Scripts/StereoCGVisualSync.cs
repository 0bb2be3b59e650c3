using UnityEngine;

//Script used to mantain correct parallax and motion over CG objects
public class StereoCGVisualSync : MonoBehaviour {

	//We're using a method to keep track of the parent object movement so the siblings can stay at correct depth and position
	public GameObject[] SyncObjects;
	Vector3[] SyncObjectsPos;

	public GameObject CameraHeadVR;
	public GameObject CameraHeadCB;
	GameObject CameraHead;

	// Use this for initialization
	void Start () {
		// The cardboard head wins only while it is active in the hierarchy; otherwise the VR head
		// is used.
		if (CameraHeadCB.activeInHierarchy)
			CameraHead = CameraHeadCB;
		else
			CameraHead = CameraHeadVR;

		SyncObjectsPos = new Vector3[SyncObjects.Length];

		for (int i = 0; i < SyncObjects.Length; i++) {
			// Start positions are kept as offsets from the head, not as world positions.
			SyncObjectsPos[i] = SyncObjects [i].transform.position - CameraHead.transform.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < SyncObjects.Length; i++) {
			// Every frame each object is moved to its offset plus the head position, so it follows
			// head movement and keeps its depth.
			SyncObjects [i].transform.position = SyncObjectsPos[i] + CameraHead.transform.position;
		}
	}
}
