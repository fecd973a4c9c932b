// Example host: does the engine's part for the scripts in src/. It takes the host app's preferences
// as key=value arguments, loads scene 0, builds scenes 1 and 2 as the scripts expect them, runs
// their frames, turns the commands read from standard input into taps and looks, and prints a
// status line after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	public static dynamic loader;

	static int scene;
	static AppManager app;
	static Text fps;
	static Camera viewport;
	static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
	static bool tapReachedScreen;

	public static void Main(string[] args) {
		Start(args);
		string line;
		while ((line = Console.ReadLine()) != null) Console.WriteLine(Run(line));
	}

	/// <summary>
	/// Sets the host app's preferences from key=value arguments and runs scene 0's frame, which
	/// loads the player's scene, and that scene's first frame.
	/// </summary>
	public static void Start(string[] args) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		AndroidJavaObject.preferences.Clear();
		foreach (string arg in args) {
			int equals = arg.IndexOf('=');
			AndroidJavaObject.preferences[arg.Substring(0, equals)] = arg.Substring(equals + 1);
		}
		Load(0);
		Frame(1f / 60f);
		Frame(1f / 60f);
	}

	/// <summary>
	/// Runs one command and its frames, and returns the status line.
	/// </summary>
	public static string Run(string line) {
		string[] words = line.Split(' ');
		float frameRate = 60f;
		int frames = 1;
		string saved = null;
		VideoLoaderYoutube stream = loader as VideoLoaderYoutube;
		try {
			switch (words[0]) {
			case "play": loader.SetPausa(); break;
			case "audio": loader.SetAudio(); break;
			case "next": if (stream == null || stream.bNext.interactable) loader.NextVideo(); break;
			case "prev": if (stream == null || stream.bPrev.interactable) loader.PrevVideo(); break;
			case "seek":
				loader.PuntoDoun();
				loader.mSlider.value = Number(words[1]);
				loader.PuntoUp();
				break;
			case "seekfix":
				loader.PuntoDoun();
				loader.mSliderFix.value = Number(words[1]);
				loader.PuntoUpFix();
				break;
			case "save":
				loader.SetPreferenceString(words[1], words[2]);
				saved = loader.GetPreferenceString(words[1]);
				break;
			case "tap":
				Input.mousePosition = new Vector3(Number(words[1]), Screen.height - Number(words[2]), 0f);
				Input.mouseUp = true;
				break;
			case "look": Camera.main.transform.forward = new Vector3(Number(words[1]), Number(words[2]), Number(words[3])).normalized; break;
			case "sphere": app.HitSfera(); break;
			case "back": Cardboard.SDK.OnBackButton(); break;
			case "wait":
				if (words.Length > 2) frameRate = Number(words[2]);
				frames = (int)Math.Round(Number(words[1]) * frameRate);
				break;
			}
		} catch (Exception e) {
			Debug.Log(e.Message);
		}
		for (int i = 0; i < frames; i++) Frame(1f / frameRate);
		return Status() + (saved == null ? "" : " | saved=" + saved);
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	/// <summary>
	/// One frame as the engine runs it: Start once, then Update, LateUpdate and OnGUI; a scene that
	/// LoadLevel asked for replaces this one at the end of the frame.
	/// </summary>
	static void Frame(float deltaTime) {
		Time.deltaTime = deltaTime;
		foreach (string message in new[] { "Start", "Update", "LateUpdate", "OnGUI" }) {
			MonoBehaviour[] scripts = GameObject.all.Where(go => go.activeSelf).SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(script => script.enabled).ToArray();
			foreach (MonoBehaviour script in scripts)
				if (message != "Start" || started.Add(script)) script.SendMessage(message);
		}
		if (Input.mouseUp) tapReachedScreen = BtnVRInputManager.SingleTappedOnScreen;
		Input.mouseUp = false;
		if (Application.levelToLoad >= 0) Load(Application.levelToLoad);
	}

	static void Load(int level) {
		Application.levelToLoad = -1;
		GameObject.all.Clear();
		started.Clear();
		scene = level;
		if (level == 0) {
			Add<ScenaManager>("ScenaManager", null);
			return;
		}
		GameObject head = new GameObject("Main Camera");
		Camera.main = head.AddComponent<Camera>();
		head.AddComponent<CardboardHead>();
		head.AddComponent<StereoController>();
		new GameObject("Cardboard").AddComponent<Cardboard>();
		GameObject target = new GameObject("GazeTarget");
		target.layer = 9;
		target.transform.position = new Vector3(0f, -6f, 8f);
		target.AddComponent<SphereCollider>().radius = 1f;
		app = Add<AppManager>("AppManager", manager => { manager.myCamera = Camera.main; manager.Testa = head.transform; });
		Add<BtnVRmodeManager>("BtnVRmodeManager", null);
		fps = Add<FPS>("FPS", null).GetComponent<Text>();
		viewport = Add<UIViewport>("UIViewport", camera => {
			camera.sourceCamera = Camera.main;
			camera.topLeft = Anchor(-4.4444f, 2.5f);
			camera.bottomRight = Anchor(4.4444f, -2.5f);
		}).GetComponent<Camera>();
		if (level == 1) loader = Add<VideoLoader>("VideoLoader", null);
		else loader = Add<VideoLoaderYoutube>("VideoLoaderYoutube", null);
	}

	static Transform Anchor(float x, float y) {
		GameObject anchor = new GameObject("Anchor");
		anchor.transform.position = new Vector3(x, y, 10f);
		return anchor.transform;
	}

	/// <summary>
	/// Adds a script on a new object and, as a scene does before Awake, fills its public references
	/// that set leaves empty: a new object for each component, blank sprites for the missing art.
	/// </summary>
	static T Add<T>(string name, Action<T> set) where T : MonoBehaviour {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T script = go.AddComponent<T>();
		if (set != null) set(script);
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (field.GetValue(script) != null) continue;
			if (typeof(Component).IsAssignableFrom(field.FieldType)) field.SetValue(script, new GameObject(field.Name).AddComponent(field.FieldType));
			else if (field.FieldType == typeof(GameObject)) field.SetValue(script, new GameObject(field.Name));
			else if (field.FieldType == typeof(Sprite)) field.SetValue(script, new Sprite { name = field.Name });
		}
		go.SetActive(true);
		return script;
	}

	static string Status() {
		if (scene == 0) return "scene=0";
		MediaPlayerCtrl player = loader.scrMedia;
		string status = "scene=" + scene + " | state=" + player.GetCurrentState() + " | file=" + player.m_strFileName + " | volume=" + player.volume
			+ " | title=" + loader.mVideoTitolo.text + "/" + loader.mTitoloFix.text
			+ " | time=" + loader.mVideoTempo.text + "/" + loader.mTimeCorFix.text
			+ " | duration=" + loader.mVideoDurata.text + "/" + loader.mTimeDurFix.text
			+ " | slider=" + loader.mSlider.value + " of " + loader.mSlider.maxValue + " | sliderfix=" + loader.mSliderFix.value;
		if (scene == 2)
			status += " | buffer=" + loader.mSliderBuffer.value + "/" + loader.mSliderFixbuf.value
				+ " | next=" + loader.bNext.interactable + "/" + loader.bNextFix.state + " | prev=" + loader.bPrev.interactable + "/" + loader.bPrevFix.state;
		string hud = app.myHud.activeSelf ? "gaze at " + app.myHud.transform.position + " facing " + app.myHud.transform.forward : app.myHudFix.activeSelf ? "fixed" : "hidden";
		return status + " | play=" + loader.mImagePlay.overrideSprite?.name + "/" + loader.mUIbtnStop.spriteName
			+ " | audio=" + loader.mImageAudio.overrideSprite?.name + "/" + loader.mUIbtnAudio.spriteName
			+ " | vr=" + Cardboard.SDK.VRModeEnabled + " button=" + BtnVRmodeManager.myActiveVR
			+ " settings=" + Cardboard.SDK.EnableSettingsButton + " marker=" + Cardboard.SDK.EnableAlignmentMarker
			+ " | hud=" + hud + " | tap=" + tapReachedScreen + " | fps=" + fps.text
			+ " | viewport=" + viewport.rect + " size " + viewport.orthographicSize;
	}
}
