/*
 * Shows a gaze HUD whenever the camera's forward ray hits a collider on the masked layers, and
 * swaps it for a fixed HUD while the static FixPosHud flag is set (BtnVRmodeManager sets it when
 * VR mode is turned off). Start hides both HUDs and registers the back-button handler. Update
 * recomputes visibility every frame, and HitSfera, called from outside, moves the gaze HUD in
 * front of the viewer.
 */
using UnityEngine;

/// <summary>
/// Classe principale
/// </summary>
public class AppManager : MonoBehaviour {
	
	public static bool FixPosHud;//flag posizione Bottone
	
	public GameObject screenBlack;
	public GameObject myHud;
	public GameObject myHudFix;
	public Camera myCamera;
	
	public Transform Testa;
	
	private bool scopriHud;
	/// <summary>
	/// Bit mask for Physics.Raycast: only colliders on the layers whose bits are set here can make
	/// the HUD appear.
	/// </summary>
	private int layerMask = 0x200;
	public float distanceFromCamera = 8f;
	
	void Start ()  {
		if (Cardboard.SDK != null)  {
			screenBlack.SetActive(false);
			Debug.Log("SDK OK");
		}  
		else {
			screenBlack.SetActive(false);
		}
		
		myHud.SetActive(false);
		myHudFix.SetActive(false);
		scopriHud = false;
		FixPosHud = false;
		
		Cardboard.SDK.OnBackButton += HandleOnBackButton;
	}
	
	void Update ()
	{
		//Calcolo intersezione
		if (!FixPosHud) {
			myHudFix.SetActive(false);
			RaycastHit hit;
			Ray ray = new Ray(myCamera.transform.position, myCamera.transform.forward);
			// The ray reaches up to 200 units. On a miss the HUD is hidden again every frame, so
			// it stays visible only while the gaze rests on a target.
			if (Physics.Raycast(ray, out hit, 200f, layerMask)) {
				Debug.DrawLine (ray.origin, hit.point);
				scopriHud = true;
				gestisciHud();
			} else {
				scopriHud = false;
				gestisciHud();
			}
		} else {
			myHud.SetActive(false);
			myHudFix.SetActive(true);
		}
		
	}
	
	private void gestisciHud() {
		if (scopriHud) {
			myHud.SetActive(true);
		} else {
			myHud.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hit sfera, richiamato
	/// </summary>
	public void HitSfera() {
		Debug.Log ("HIT SFERA");
		if (!FixPosHud) {
			CardboardHead head = myCamera.GetComponent<StereoController>().Head;
			// Places the HUD distanceFromCamera units along the gaze ray (8 units with the
			// default) and then turns it to face Testa.
			myHud.transform.position = head.Gaze.GetPoint(distanceFromCamera);
			myHud.transform.LookAt(Testa);
			myHud.SetActive(true);
		} else {
			myHud.SetActive(false);
		}
	}
	
	/// <summary>
	/// Tasto back: chiude l'app
	/// </summary>
	private void HandleOnBackButton() {
    	Application.Quit();
    	Debug.Log("Pres Back");
		// Kill ends the process right after Application.Quit has been requested.
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
}
