// Stand-in for the VR viewer SDK, a device SDK that can't run here: a plain replacement with only
// the members the scripts call. The head looks along its transform; the host raises OnBackButton.
using System;
using UnityEngine;

public class Cardboard : MonoBehaviour {
	public static Cardboard SDK;

	public bool VRModeEnabled = true;
	public bool EnableSettingsButton = true;
	public bool EnableAlignmentMarker = true;

	public Action OnBackButton;

	void Awake() {
		SDK = this;
	}
}

public class CardboardHead : MonoBehaviour {
	public Ray Gaze { get { return new Ray(transform.position, transform.forward); } }
}

public class StereoController : MonoBehaviour {
	public CardboardHead Head { get { return GetComponent<CardboardHead>(); } }
}
