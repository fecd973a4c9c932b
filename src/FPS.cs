/*
 * Displays a smoothed frame rate in the attached Text, updated from Time.deltaTime in LateUpdate
 * on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Calcolo FPS
/// </summary>
[RequireComponent(typeof(Text))]
public class FPS : MonoBehaviour {
	private Text text;
	
	/// <summary>
	/// FPS default 60
	/// </summary>
	private float fps = 60f;
	
	private void Awake() {
		text = GetComponent<Text>();
	}
	
	private void LateUpdate() {
		// The weight grows with frame time: a 0.1 s frame gives 0.1/0.6 ≈ 0.17, moving 60 toward
		// 10 to about 52, which is shown as "52fps".
		var lerp = Time.deltaTime / (0.5f + Time.deltaTime);
		var currentFPS = 1f / Time.deltaTime;
		fps = Mathf.Lerp(fps, currentFPS, lerp);
		text.text = Mathf.RoundToInt(fps) + "fps";
	}
}
