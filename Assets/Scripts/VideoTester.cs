using UnityEngine;
using System.Collections;

//Test the video codec to see if a given format will play correctly
public class VideoTester : MonoBehaviour {

	/// <summary>
	/// Order must match Videos, because each array index is cast to this enum.
	/// </summary>
	public enum VideoTestModes : int
	{
		High = 0,
		Medium,
		Low,
		None
	}
	public GameObject MediaPlayerPrefab;
	MediaPlayerCtrl MediaPlayer;
	float StartTime;
	float MasterStartTime;
	public VideoTestModes Result = VideoTestModes.None;
	
	float VideoInitErrorLimit = 3.0f;
	string[] Videos = {"_H.mp4", "_M.mp4", "_L.mp4"};
	/// <summary>
	/// Shared by all formats; once exceeded, each remaining format gets one check, then fails.
	/// </summary>
	float MasterTimeOut = 20.0f;
	public IEnumerator RunTest()
	{
		MasterStartTime = Time.time;
		int counter = 0;
		while(counter < Videos.Length)
		{
			Debug.Log("Vid Test:" + counter);
			MediaPlayer = Instantiate(MediaPlayerPrefab).GetComponent<MediaPlayerCtrl>();
			MediaPlayer.Load(Videos[counter]);
			// Gives the player a frame after Load before its state is polled.
			yield return null;
			
			// 0 means waiting, 1 passed, 2 failed.
			int pass = 0;
			StartTime = Time.time;		
			//Wait for the video to play, or error
			while(pass == 0)
			{
				if(MediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING )
				{
					//The file plays and the dimentsions are set after certian amount of time even if we move it off screen - Must be an AV error
					if(MediaPlayer.GetVideoHeight() > 0 && MediaPlayer.GetVideoWidth() > 0 && MediaPlayer.GetSeekPosition () > 0)
					{
						pass = 1; //YES!
					}
					else if(Time.time - StartTime > VideoInitErrorLimit)
					{
						// Playing with no size or seek progress after three seconds counts as
						// failure.
						pass = 2;		
					}
				}
				else if(MediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
				{
					pass = 2;	
				}
				if(Time.time - MasterStartTime > MasterTimeOut)
				{
					break;	
				}
				yield return null;
			}
			
			//Clean up
			Destroy(MediaPlayer.gameObject);
			
			//On pass, break loop
			if(pass == 1)
			{
				CustomUnityAnalytics.LogVideoOk(counter);
				Debug.Log("Pass " + (VideoTestModes)counter);
				Result = (VideoTestModes)counter;
				break;	
			}
			
			//On fail, record result and try the next one until we are done
			CustomUnityAnalytics.LogVideoError(counter);
			Debug.Log("Fail " + (VideoTestModes)counter);
			// The result becomes None only when the lowest quality also fails.
			if(counter == Videos.Length - 1)
			{
				Debug.Log("Fail All");
				CustomUnityAnalytics.LogVideoFail();
				Result = VideoTestModes.None;
				break;	
			}
			pass = 0;
			counter++;
		}
		Debug.Log("Vid Test Complete: " + Result);
		yield return null;
	}
}
