/*
 * Plays a list of YouTube videos whose ids and names arrive as pipe-separated Android preferences,
 * with the same two control sets as the local-file player. Awake reads the preferences and
 * disables both pairs of previous and next buttons. Start splits the lists and picks the passed
 * id, and setVideo later loads others by list position. Each source comes from
 * YoutubeVideo.Instance.RequestVideo and reaches the player through m_strFileName. Update reads
 * the duration once the player is READY after a load, and refreshes time, position and buffer
 * sliders while playing or paused.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
 
/// <summary>
/// Same integer-ratio conversion as Fraction; Update here uses Fraction.
/// </summary>
class Fraction1
{
    int num;
    int den;

    public Fraction1(int num, int den)
    {
        this.num = num;
        this.den = den;
    }

    public static implicit operator double(Fraction1 f)
    {
        return (double)f.num / (double)f.den;
    }
}

public class VideoLoaderYoutube : MonoBehaviour {
	public const string MP4_EXTENSION = ".mp4";

	public UILabel mTitoloFix;
	public UILabel mTimeDurFix;
	public UILabel mTimeCorFix;
	public UISlider mSliderFix;
    public UISlider mSliderFixbuf;

    public UISprite mUIbtnAudio;
	public UISprite mUIbtnStop;
	public UIButton bNextFix;
	public UIButton bPrevFix;

	private List<string> mLocalVideoFileNames = new List<string>();
	private List<string> youtubeListId = new List<string>();
	private List<string> youtubeListName = new List<string>();

	/// <summary>
	/// Static indexes into youtubeListId and youtubeListName, shared by every instance and kept
	/// beyond this object.
	/// </summary>
	public static int VideoIndex;
	public static int NomeIndex;

	public MediaPlayerCtrl scrMedia;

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
	public UnityEngine.UI.Slider mSliderBuffer;
	public UnityEngine.UI.Button bNext;
	public UnityEngine.UI.Button bPrev;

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
	bool cambiaVideo = false;



	public string _videoYoutube;
	public string VideoYoutube {
		get{ return _videoYoutube;}
		set{ _videoYoutube = value;}
	}

	private string _youtubeNome = string.Empty;
	public string YoutubeNome {

		get{ return _youtubeNome;}
		set{ _youtubeNome = value;}
	}

	public string _videoPassato = string.Empty;
	private string _namevideo = string.Empty;
	private string _pathVideos = string.Empty;

	string listIdToSplit;
	string listNameToSplit;
	string[] listIDYoutub = new string[]{};
	string[] listNameYoutub = new string[]{};


	void Awake(){
		listIdToSplit = GetPreferenceString("list");
		listNameToSplit = GetPreferenceString("listNames");
		VideoYoutube = GetPreferenceString("video");
		YoutubeNome = GetPreferenceString("name");

		youtubeID = VideoYoutube;
		NomePlay = YoutubeNome;
		isPlay = false;
		isAudio = false;

		// Previous and next start disabled in both control sets.
		bNext.interactable = false;
		bPrev.interactable = false;

		bNextFix.SetState (UIButtonColor.State.Disabled,false);
		bPrevFix.SetState (UIButtonColor.State.Disabled,false);
	}

	string youtubeID = string.Empty;
	string pathDir = string.Empty;

    public string mLocalStorageDirPath = string.Empty;

	void Start () {

		// Ids and names must be split before GetIndexVideo and GetNomeVideo search them.
		scrMedia.OnEnd += OnEnd;
		readYoutubeIDs ();
		readYoutubeNames ();
		GetIndexVideo(youtubeID);
		GetNomeVideo(NomePlay);

	}

	void Update () {
        // The duration is read on READY rather than PLAYING, once per load, because cambiaVideo is
        // cleared after the read.
        if (cambiaVideo == true  && scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY) {
            Debug.Log("MEDIA PLAYER READY");
            GetDurataVideo ();
			mSlider.maxValue = scrMedia.GetDuration ();
			cambiaVideo = false;
		}

		if (scrMedia.GetCurrentState () == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING 
            || scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED) {
			GetTempoVideo ();
			mSlider.value = scrMedia.GetSeekPosition ();
            // The buffer percentage goes unchanged to mSliderBuffer and scaled to 0 to 1 for the
            // fixed buffer slider, so 40 becomes 0.4.
            mSliderBuffer.value = scrMedia.GetCurrentSeekPercent();
            Fraction rapporto = new Fraction(scrMedia.GetSeekPosition(), scrMedia.GetDuration());
            mSliderFix.value = (float)rapporto;
            mSliderFixbuf.value = scrMedia.GetCurrentSeekPercent() / 100f;
        }

		if (m_bFinish) {
			SetPausa ();
		}
	}
	/// <summary>
	/// Inserisce il numero youtube dei video passati dalla sas
	/// </summary>
	private void readYoutubeIDs()
	{
		youtubeListId = new List<string> ();
		// Empty pieces are skipped, so "a||b|" yields a and b; ids line up with youtubeListName by
		// position, so both preferences need the same non-empty items in the same order.
		listIDYoutub = listIdToSplit.Split (new char[]{ '|' });
		if(listIDYoutub.Count() > 0)
		{
			for (int i = 0; i <listIDYoutub.Count(); i++) 
			{
				if (listIDYoutub [i] != string.Empty) {
					youtubeListId.Add (listIDYoutub [i]);
					Debug.Log (listIDYoutub [i]);
				}
			}

		}
	}

	/// <summary>
	/// Inserisce i nomi i video presenti sulla sulla sas
	/// </summary>
	private void readYoutubeNames()
	{
		youtubeListName = new List<string> ();
		// Filtered the same way as the ids, because setVideo reads both lists with one index.
		listNameYoutub = listNameToSplit.Split (new char[]{ '|' });
		if(listNameYoutub.Count() > 0)
		{
			for (int i = 0; i <listNameYoutub.Count(); i++) 
			{
				if (listNameYoutub [i] != string.Empty) {
					youtubeListName.Add (listNameYoutub [i]);
					Debug.Log (listNameYoutub [i]);
				}
			}
		}
			
	}

	/// <summary>
	/// Verifica quale video è stato selezionato e usa il suo Index
	/// per caricarlo nel videoPlayer
	/// </summary>
	/// <param name="valpas">Valpas.</param>
	void GetIndexVideo (string valpas)
	{

		// Each matching id is requested; with no match, nothing is assigned and VideoIndex keeps
		// its earlier value.
		for (int i = 0; i <youtubeListId.Count;i++) {
			Debug.Log (youtubeListId [i]);
			if (youtubeListId [i] == valpas) {
				VideoIndex = i;

				// Only m_strFileName is set here, without the Pause, SetVolume and Play calls that
				// setVideo makes.
				scrMedia.m_strFileName = YoutubeVideo.Instance.RequestVideo (youtubeListId [i], 720);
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
		// Matches the name exactly; the last match wins, and with no match the title stays blank.
		for (int i = 0; i <youtubeListName.Count;i++) {
			Debug.Log (youtubeListName [i]);

			if (youtubeListName [i] == nome) {
				NomeIndex = i;
				mTitolo = youtubeListName [i];
			}
		}

		mVideoTitolo.text = mTitolo;
		mTitoloFix.text = mTitolo;
	}


	void GetTempoVideo(){

		// Same millisecond-to-minutes conversion as the local player: 95000 ms gives 1 minute 35
		// seconds, shown as 1:35.
		Csecondi = scrMedia.GetSeekPosition()/1000;
		Cminuti = Csecondi/60;
		CminutiInt = (int)Cminuti;
		Crestsecondi = Cminuti-CminutiInt;
		Crestsecondipos = Crestsecondi*60;

		mVideoTempo.text = CminutiInt +":"+ Mathf.Round(Crestsecondipos).ToString("00");
		mTimeCorFix.text = CminutiInt +":"+ Mathf.Round(Crestsecondipos).ToString("00");

	}

	void GetDurataVideo(){

		secondi = scrMedia.GetDuration()/1000;
		minuti = secondi/60;
		minutiInt = (int)minuti;
		restsecondi = minuti-minutiInt;
		restsecondipos = restsecondi*60;

		mVideoDurata.text = minutiInt +":"+ Mathf.Round(restsecondipos).ToString("00");
		mTimeDurFix.text = minutiInt +":"+ Mathf.Round(restsecondipos).ToString("00");
	}

	public void PrevVideo(){



		// With 4 ids, index 0 wraps to 3; setVideo takes the name by VideoIndex, not NomeIndex.
		VideoIndex--;
		NomeIndex--;
		if (VideoIndex < 0) {
			VideoIndex = youtubeListId.Count-1;
		}

		if (VideoIndex >  youtubeListId.Count-1) {
			VideoIndex =  0;
		}

		setVideo (VideoIndex);

		if(!isPlay){
			mImagePlay.overrideSprite = mSpritePlay;
			isPlay = !isPlay;
		}

	}

	public void NextVideo(){


		// With 4 ids, index 3 steps to 4 and wraps to 0.
		VideoIndex++;
		NomeIndex++;
		if (VideoIndex < 0) {
			VideoIndex = youtubeListId.Count-1;
		}

		if (VideoIndex >  youtubeListId.Count-1) {
			VideoIndex =  0;
		}


		setVideo (VideoIndex);
		if(!isPlay){
			mImagePlay.overrideSprite = mSpritePlay;
			isPlay = !isPlay;
		}

	}

	public void SetAudio(){
		// Clearing m_bFinish means an end flag not yet seen by Update no longer triggers SetPausa.
		m_bFinish = false;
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
		// Toggles from the stored flag rather than the player's state, the same as in the local
		// player.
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

		scrMedia.Pause ();
	}

	public void PuntoUp(){

		// Milliseconds, since Update sets the slider range to the duration.
		int pos = (int)mSlider.value;
		scrMedia.SeekTo (pos);
		scrMedia.Play ();
		GetTempoVideo ();
		if (!isPlay) {
			mImagePlay.overrideSprite = mSpritePlay;
			isPlay = !isPlay;
		}

	}

	public void PuntoUpFix(){
		float pos = mSliderFix.value;
		Debug.Log (pos);
		// The fixed slider runs from 0 to 1, so 0.5 on a 300000 ms video seeks to 150000 ms.
		float durata = scrMedia.GetDuration () * pos;
		scrMedia.SeekTo ((int)durata);
		scrMedia.Play ();
		GetTempoVideo ();
		if (!isPlay) {
			mImagePlay.overrideSprite = mSpritePlay;
			isPlay = !isPlay;
		}
	}

	void OnEnd(){
		
		m_bFinish = true;
	
	}
	/// <summary>
	/// Carichiamo un video
	/// </summary>
	/// <param name="punto">indice del video nella lista.</param>
	public void setVideo(int punto){

		// Requests the source for the id at punto and hands it to the player, then pauses, sets
		// full volume and plays; cambiaVideo lets Update reread the duration once the player is
		// READY.
		scrMedia.m_strFileName = YoutubeVideo.Instance.RequestVideo (youtubeListId [punto], 1440);

		mImagePlay.overrideSprite = mSpritePlay;
		mImageAudio.overrideSprite = mSpriteAudioOn;
		scrMedia.Pause ();
		scrMedia.SetVolume (1f);
		scrMedia.Play ();
		isAudio = true;
		// GetNomeVideo compares names, so it gets the name at the same index as the id.
		GetNomeVideo (youtubeListName [punto]);
		cambiaVideo = true;

	}


	/// <summary>
	/// Reads a string preference through getPreferenceString on the current Android activity, as in
	/// the local player.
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




}
