/// <summary>
/// Which VR button BtnVRInputManager draws: BT_VROFF the off button, BT_VRON the on button.
/// </summary>
public enum BUTTON_SWAP {
	BT_VRON,
	BT_VROFF
}
