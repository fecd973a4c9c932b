using UnityEngine;

/// <summary>
/// Gestione bottoni swap VR/noVR all'avvio dell'app
/// </summary>
public class BtnVRmodeManager : MonoBehaviour{

	public enum ViewType {		//Enum for the different View.
	VRON, VROFF
	};

	public static ViewType myActiveVR;		//Active view type.
	private BtnVRInputManager m_uiInputBtnVR;

	/// <summary>
	/// Awake
	/// </summary>
	void Awake ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		AppManager.FixPosHud = false;
		m_uiInputBtnVR = new BtnVRInputManager();
		
		//register tapped handler
		m_uiInputBtnVR.TappedOnVR += OnTappedOnVR;
		m_uiInputBtnVR.TappedOffVR += OnTappedOffVR;
				
		myActiveVR = ViewType.VRON;
	}
	
	void OnDestroy()
	{
		//remove tapped handler
		m_uiInputBtnVR.TappedOnVR -= OnTappedOnVR;
		m_uiInputBtnVR.TappedOffVR -= OnTappedOffVR;
	}

	
	/// <summary>
	/// OnGUI can run several times per frame. It draws only the button for the current state.
	/// </summary>
	void OnGUI()	// Called for rendering and handling GUI events.
	{
		switch (myActiveVR)//Depend upon active view.
		{
		
		case ViewType.VRON:
			m_uiInputBtnVR.DrawButtons(BUTTON_SWAP.BT_VRON);
			break;

		case ViewType.VROFF:
			m_uiInputBtnVR.DrawButtons(BUTTON_SWAP.BT_VROFF);
			break;

		}
	}
	// Update is called once per frame
	void Update ()
	{
	}
	
	
	/// <summary>
	/// Tapped Button ON
	/// </summary>
	void OnTappedOnVR()
	{
		// The button shows the opposite of the current state. The label and the SDK toggle stay in
		// step only if VR mode is on when Start runs.
		myActiveVR = ViewType.VROFF;
		SwitchVRmode();
	}
	
	/// <summary>
	/// Tapped Button OFF
	/// </summary>
	void OnTappedOffVR()
	{
		myActiveVR = ViewType.VRON;
		SwitchVRmode();
	}

	/// <summary>
	/// Switch VRon/off
	/// </summary>
	public void SwitchVRmode() {
		// This flips the mode rather than setting it, so every call inverts it. The settings
		// button, alignment marker and fixed HUD follow the new state.
		Cardboard.SDK.VRModeEnabled = !Cardboard.SDK.VRModeEnabled;
		if (!Cardboard.SDK.VRModeEnabled) {
			Cardboard.SDK.EnableSettingsButton = false;
			Cardboard.SDK.EnableAlignmentMarker = false;
			
			AppManager.FixPosHud = true;
		} else {
			Cardboard.SDK.EnableSettingsButton = true;
			Cardboard.SDK.EnableAlignmentMarker = true;
			
			AppManager.FixPosHud = false;
		}
	}
}
