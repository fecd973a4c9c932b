/*
 * Plays local .mp4 files from a folder named in Android preferences and keeps two parallel sets of
 * player controls in step with playback. Awake reads the preferences. Start subscribes to the end
 * event, lists the folder and loads the file whose name was passed in. Update then refreshes
 * elapsed time and sliders, and reads the duration once after each load. Previous and next step
 * through the listing with wrap-around. OnEnd only raises m_bFinish, which the next Update turns
 * into a SetPausa toggle.
 */
using UnityEngine;
using System.Collections;
using System.IO;

using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
 
/// <summary>
/// Holds an integer ratio; converting to double divides as doubles, so 30000/120000 gives 0.25, and
/// a zero denominator yields infinity or NaN instead of throwing.
/// </summary>
class Fraction
{
    int num;
    int den;

    public Fraction(int num, int den)
    {
        this.num = num;
        this.den = den;
    }

    public static implicit operator double(Fraction f)
    {
        return (double)f.num / (double)f.den;
    }
}

public class VideoLoader : MonoBehaviour {
	public const string MP4_EXTENSION = ".mp4";

	public UILabel mTitoloFix;
	public UILabel mTimeDurFix;
	public UILabel mTimeCorFix;
	public UISlider mSliderFix;
	public UISprite mUIbtnAudio;
	public UISprite mUIbtnStop;

	private List<string> mLocalVideoFileNames = new List<string>();

	/// <summary>
	/// Static, so the position in mLocalVideoFileNames is shared by every instance and outlives
	/// this object.
	/// </summary>
	public static int VideoIndex;


	public MediaPlayerCtrl scrMedia;

	/// <summary>
	/// Set by OnEnd when playback finishes and cleared by SetPausa, which Update calls while it is
	/// set.
	/// </summary>
	public bool m_bFinish = false;
	public Sprite mSpriteStop;
	public Sprite mSpritePlay;
	public Sprite mSpriteAudioOff;
	public Sprite mSpriteAudioOn;
	public UnityEngine.UI.Image mImagePlay;
	public UnityEngine.UI.Image mImageAudio;
	private string mTitolo;
	public UnityEngine.UI.Text mVideoTitolo;
	public UnityEngine.UI.Text mVideoDurata;
	public UnityEngine.UI.Text mVideoTempo;
	public UnityEngine.UI.Slider mSlider;

	float secondi;
	float minuti;
	int minutiInt;
	float restsecondi;
	float restsecondipos;

	float Csecondi;
	float Cminuti;
	int CminutiInt;
	float Crestsecondi;
	float Crestsecondipos;
	private string NomePlay;

	bool isPlay = false;
	bool isAudio = false;
	/// <summary>
	/// Raised on each load so that Update reads the duration and slider range once the player
	/// reaches PLAYING.
	/// </summary>
	bool cambiaVideo = false;

	public string _videoPassato;
	public string VideoPassato  {
		get{ return _videoPassato;}
		set{ _videoPassato = value;}
	}

	private string _namevideo = string.Empty;
	public string Namevideo {

		get{ return _namevideo;}
		set{ _namevideo = value;}
	}

	private string _pathVideos = string.Empty;
	public string PathVideos {

		get{ return _pathVideos;}
		set{ _pathVideos = value;}
	}

	void Awake(){
		
		VideoPassato = GetPreferenceString("video");
		Namevideo = GetPreferenceString("name");
		PathVideos = GetPreferenceString ("path");
		// Strips the file URL prefix to get a directory path; file paths are built by appending a
		// name directly, so the stored path must end with a directory separator.
		mLocalStorageDirPath = PathVideos.Replace ("file:///", string.Empty);
		pathDir = mLocalStorageDirPath;
		// The name preference replaces the video preference here, so NomePlay, the file name
		// matched against the listing, comes from the name key.
		_videoPassato = Namevideo;
		NomePlay = _videoPassato;
		isPlay = false;
		isAudio = false;
	}
		
    public string mLocalStorageDirPath = string.Empty;
    string pathDir = string.Empty;

	void Start () {

		// Subscribed before any load, so the end of the first video also sets m_bFinish.
		scrMedia.OnEnd += OnEnd;
		// The listing must be filled first: GetIndexVideo searches it by name, and finding nothing
		// leaves the player unloaded.
		readVideoFileNames();
		GetIndexVideo(NomePlay);
		GetNomeVideo(NomePlay);

	}

	void Update () {
		if(cambiaVideo == true  &&  scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING){
			GetDurataVideo ();
			// The slider range is in milliseconds, which matches the seek position written to it
			// below.
			mSlider.maxValue = scrMedia.GetDuration ();
			cambiaVideo = false;
		}

		if (scrMedia.GetCurrentState () == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			GetTempoVideo ();
			mSlider.value = scrMedia.GetSeekPosition ();
            // Ratio of position to duration in milliseconds; for example, 45000 of 180000 puts the
            // fixed slider at 0.25.
            Fraction rapporto = new Fraction(scrMedia.GetSeekPosition(), scrMedia.GetDuration());
            mSliderFix.value = (float)rapporto;
        }

		if (m_bFinish) {
			// SetPausa toggles isPlay and clears m_bFinish, so this runs once per end; with isPlay
			// true it pauses and shows the stop sprite.
			SetPausa ();
		}
	}
    private void readVideoFileNames()
    {
	   // With no folder the list stays empty, so no video loads and prev/next do nothing.
	   if (!string.IsNullOrEmpty(mLocalStorageDirPath)  &&  Directory.Exists(mLocalStorageDirPath))
	   {
		  foreach (FileInfo file in GetFilesWithExtensions(new DirectoryInfo(mLocalStorageDirPath), MP4_EXTENSION))
		  {
			  mLocalVideoFileNames.Add (file.Name);
		  }
	    }
	   else
	   {
		  Debug.Log ("mLocalStorageDirPath doesn't exist or the string is empty or null");
	   }
    }

    
    IEnumerable<System.IO.FileInfo> GetFilesWithExtensions(DirectoryInfo dir, params string[] extensions)
    {
        var files = dir.GetFiles();
        // Contains compares with ordinary ordinal string equality against FileInfo.Extension, so
        // the match is case-sensitive and a file ending in .MP4 is skipped.
        return files.Where(f => extensions.Contains(f.Extension));
    }

	void GetIndexVideo (string valpas)
	{
	
		// Each entry equal to the passed name is loaded and started; with no match, VideoIndex
		// keeps its earlier value and nothing plays.
		for (int i = 0; i <mLocalVideoFileNames.Count;i++) {
			Debug.Log (mLocalVideoFileNames [i]);
			if (mLocalVideoFileNames [i] == valpas) {
				VideoIndex = i;
                scrMedia.m_strFileName = pathDir + mLocalVideoFileNames[i];

                // The player gets a file URL, while m_strFileName above gets the plain path.
                scrMedia.Load ("file:///" + pathDir + mLocalVideoFileNames[i]);
				scrMedia.Play ();
				mImagePlay.overrideSprite = mSpritePlay;
				mImageAudio.overrideSprite = mSpriteAudioOn;
				isPlay = true;
				isAudio = true;
				cambiaVideo = true;
				m_bFinish = false;
			}
		}
	}

	void GetNomeVideo(string nome){
			mTitolo = string.Empty;
			var separator = new string[] {"_", MP4_EXTENSION};
			// Builds the title by splitting on underscores and the extension and joining the words
			// with spaces: my_trip_day1.mp4 becomes "my trip day1 " with a trailing space.
			var paroleTitolo = nome.Split (separator,System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < paroleTitolo.Length; i++) {
				
				mTitolo = mTitolo + paroleTitolo[i]+" ";
			
			}
			mVideoTitolo.text = mTitolo;
			mTitoloFix.text = mTitolo;
	}


	void GetTempoVideo(){

		// The position fits Fraction's int parameters, so dividing by 1000 is integer division and
		// drops the milliseconds: 754000 ms gives 754 s, then 12.57 min, so 12 minutes and 34
		// seconds, shown as 12:34.
		Csecondi = scrMedia.GetSeekPosition()/1000;
		Cminuti = Csecondi/60;
		CminutiInt = (int)Cminuti;
		Crestsecondi = Cminuti-CminutiInt;
		Crestsecondipos = Crestsecondi*60;

		// Seconds are zero-padded: 65 s shows "1:05".
		mVideoTempo.text = CminutiInt +":"+ Mathf.Round(Crestsecondipos).ToString("00");
		mTimeCorFix.text = CminutiInt +":"+ Mathf.Round(Crestsecondipos).ToString("00");

	}

	void GetDurataVideo(){

		// Same conversion as GetTempoVideo, applied to the total duration.
		secondi = scrMedia.GetDuration()/1000;
		minuti = secondi/60;
		minutiInt = (int)minuti;
		restsecondi = minuti-minutiInt;
		restsecondipos = restsecondi*60;

		mVideoDurata.text = minutiInt +":"+ Mathf.Round(restsecondipos).ToString("00");
		mTimeDurFix.text = minutiInt +":"+ Mathf.Round(restsecondipos).ToString("00");
	}

	public void PrevVideo(){



		// Wraps to the last file; with an empty list there is nothing to step to.
		if (mLocalVideoFileNames.Count == 0) return;
		// With 3 files, index 0 steps to -1 and wraps to 2; the upper check resets an index
		// already past the end to 0.
		VideoIndex--;
		if (VideoIndex < 0) {
			VideoIndex = mLocalVideoFileNames.Count-1;
		}

		if (VideoIndex >  mLocalVideoFileNames.Count-1) {
			VideoIndex =  0;
		}

		// setVideo leaves isPlay alone, so the block below brings the play sprite and flag in line
		// with the playback it started.
		setVideo (VideoIndex);

		if(!isPlay){
			mImagePlay.overrideSprite = mSpritePlay;
			isPlay = !isPlay;
		}

	}

	public void NextVideo(){


		if (mLocalVideoFileNames.Count == 0) return;
		// With 3 files, index 2 steps to 3 and wraps to 0.
		VideoIndex++;

		if (VideoIndex < 0) {
			VideoIndex = mLocalVideoFileNames.Count-1;
		}

		if (VideoIndex >  mLocalVideoFileNames.Count-1) {
			VideoIndex =  0;
		}


		setVideo (VideoIndex);
		if(!isPlay){
			mImagePlay.overrideSprite = mSpritePlay;
			isPlay = !isPlay;
		}

	}

	public void SetAudio(){

		// Switches between full and zero volume and swaps the icons in both control sets; setVideo
		// turns audio back on for each new video.
		isAudio = !isAudio;
		if (isAudio) {
			mImageAudio.overrideSprite = mSpriteAudioOn;
			mUIbtnAudio.spriteName = "audioOn - Copia";
			scrMedia.SetVolume (1f);
		} else {
			mImageAudio.overrideSprite = mSpriteAudioOff;
			mUIbtnAudio.spriteName = "audioOff - Copia";
			scrMedia.SetVolume (0f);
		}

	}

	public void SetPausa()
	{
		m_bFinish = false;
		// Toggles from the stored flag, not the player's state, so every method that starts
		// playback has to keep isPlay in step.
		isPlay = !isPlay;
		if (isPlay) {
			mImagePlay.overrideSprite = mSpritePlay;
			mUIbtnStop.spriteName = "play - Copia";
			scrMedia.Play ();
		} else {
			mImagePlay.overrideSprite = mSpriteStop;
			mUIbtnStop.spriteName = "stop - Copia";
			scrMedia.Pause ();
		}
	}

	public void PuntoDoun(){

		// Pauses while the slider is dragged; PuntoUp then seeks and resumes.
		scrMedia.Pause ();
	}

	public void PuntoUp(){

		// The slider value is in milliseconds because Update sets its range to the duration.
		int pos = (int)mSlider.value;
		scrMedia.SeekTo (pos);
		scrMedia.Play ();
		GetTempoVideo ();
		if (!isPlay) {
			mImagePlay.overrideSprite = mSpritePlay;
			isPlay = !isPlay;
		}

	}

	public void PuntoUpFix() {
        float pos = mSliderFix.value;
        Debug.Log(pos);
        // The fixed slider runs from 0 to 1, so 0.25 on a 200000 ms video seeks to 50000 ms.
        float duration = scrMedia.GetDuration() * pos;
        scrMedia.SeekTo((int)duration);
        scrMedia.Play();
        GetTempoVideo();
        if (!isPlay)
        {
            mImagePlay.overrideSprite = mSpritePlay;
            isPlay = !isPlay;
        }
    }

    void OnEnd() {
        m_bFinish = true;
    }

    /// <summary>
    /// Sets the video.
    /// </summary>
    /// <param name="punto">Punto.</param>
	public void setVideo(int punto){

        // Loads the file, then calls Play, Pause, SetVolume and Play so it ends at full volume
        // with Play as the last call; isAudio is set to match, and cambiaVideo makes Update reread
        // the duration.
        scrMedia.m_strFileName = pathDir + mLocalVideoFileNames[punto];

		scrMedia.Load("file:///" + pathDir + mLocalVideoFileNames[punto]);

        scrMedia.Play ();
        mImagePlay.overrideSprite = mSpritePlay;
		mImageAudio.overrideSprite = mSpriteAudioOn;
        scrMedia.Pause ();
        scrMedia.SetVolume (1f);
        scrMedia.Play ();
        isAudio = true;
		GetNomeVideo (mLocalVideoFileNames [punto]);
		cambiaVideo = true;

	}


    /// <summary>
    /// Reads a string preference by calling getPreferenceString on the current Android activity
    /// through JNI, so it needs an activity that defines that method.
    /// </summary>
    public string GetPreferenceString(string prefKey)
	{
		AndroidJavaObject playerActivity;
		using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			if (playerActivity == null)
				Debug.Log ("Something is wrong here!");
			else
				return playerActivity.Call<string> ("getPreferenceString", prefKey);
		}
		Debug.Log(playerActivity.Call<string>("getPreferenceString", prefKey));
		return playerActivity.Call<string>("getPreferenceString", prefKey);
	}


	/// <summary>
	/// Writes a preference the same way through setPreferenceString; the finally block disposes the
	/// UnityPlayer class handle whether or not the call succeeds.
	/// </summary>
	public void SetPreferenceString(string prefKey, string prefValue)
	{
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		try
		{
			AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

			if (playerActivity == null)
				Debug.Log ("Something is wrong here!");
			else
			{
				using (AndroidJavaClass playerActivityORIG = new AndroidJavaClass("com.drarovex.utopia"))
				{
					playerActivity.Call ("setPreferenceString", prefKey, prefValue);
				}

			}
		}
		finally
		{
			if (playerClass != null)
			{
				playerClass.Dispose();
			}
		}
	}


}
