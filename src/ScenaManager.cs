/*
 * Chooses the first content scene from an Android preference. Awake reads the "type" string from
 * the current Unity activity through JNI. Start then loads scene 2 for "streaming" and scene 1 for
 * any other value. SetPreferenceString writes a value back through the same activity.
 */
using UnityEngine;

/// <summary>
/// Gestione contenuto: streaming/video locale
/// </summary>
public class ScenaManager : MonoBehaviour {
	
	private string _typevideo = string.Empty;
	
	public string Typevideo {
		get { return _typevideo; }
		set { _typevideo = value; }
	}
	
	void Awake () {

		
		// The value is read in Awake so that Typevideo is already set when Start compares it.
		Typevideo = GetPreferenceString("type");

	}
	
	// Use this for initialization
	void Start () {

		
		if (Typevideo.Equals("streaming")) {
			Debug.Log ("streaming");
			// Scene indices follow the order in the build settings.
			Application.LoadLevel(2);
		} else {
			Debug.Log ("local");
			Application.LoadLevel(1);
		}
		
	}
	
	public string GetPreferenceString(string prefKey)
    {
        AndroidJavaObject currActivity;
        // The lookup is done by the activity's own Java method getPreferenceString, and its result
        // comes back as a C# string.
        using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            currActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

            if (currActivity == null)
                Debug.Log("Something is wrong here!");
            else
                return currActivity.Call<string>("getPreferenceString", prefKey);
        }
		
		Debug.Log (currActivity.Call<string>("getPreferenceString", prefKey));
		return currActivity.Call<string>("getPreferenceString", prefKey);
    }
	
	public void SetPreferenceString(string prefKey, string prefValue)
    {

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        try {
            AndroidJavaObject	currActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
            if (currActivity == null) {
                Debug.Log("Something is wrong here!");
            } else {
                using(AndroidJavaClass actualActivity = new AndroidJavaClass("com.vrplayer.utopia"))
                {
                }

                // Passes key and value to the activity's setPreferenceString. The finally block
                // disposes the UnityPlayer class handle even if the call throws.
                currActivity.Call("setPreferenceString", prefKey, prefValue);
            }
        } finally {
            if (unityPlayer != null) {
                unityPlayer.Dispose();
            }
        }
    }
}
