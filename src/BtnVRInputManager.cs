/*
 * Draws one VR toggle button in the top-right corner with Unity's immediate-mode GUI and raises
 * TappedOnVR or TappedOffVR when it is clicked. A click also sets a static flag.
 * SingleTappedOnScreen reads that flag, so a tap that lands on the button is not also counted as a
 * tap on the screen. DrawButtons must run inside OnGUI, and the flag only has an effect if it is
 * set before the property is read.
 */
using System;
using UnityEngine;

public class BtnVRInputManager
{
    private GUIStyle m_buttonOnVR;
    private GUIStyle m_buttonOffVR;
    /// <summary>
    /// Static because the static property reads it; any read of SingleTappedOnScreen that does not
    /// report a tap clears it.
    /// </summary>
    private static bool m_guiInput;

    public BtnVRInputManager ()
    {
        m_buttonOnVR = new GUIStyle();
        m_buttonOffVR = new GUIStyle();

        m_buttonOnVR.normal.background  = Resources.Load ("SpritesUI/VRmodeOff") as Texture2D;
        m_buttonOnVR.active.background  = Resources.Load ("SpritesUI/VRmodeOff") as Texture2D;
        m_buttonOnVR.onActive.background  = Resources.Load ("SpritesUI/VRmodeOff") as Texture2D;

        m_buttonOffVR.normal.background = Resources.Load ("SpritesUI/VRmodeOn") as Texture2D;
        m_buttonOffVR.active.background = Resources.Load ("SpritesUI/VRmodeOn") as Texture2D;
        m_buttonOffVR.onActive.background = Resources.Load ("SpritesUI/VRmodeOn") as Texture2D;
    }

    public static bool SingleTappedOnScreen
    {
        get 
        {
            bool _singleTap = false;

            // True only for a left-button release while the flag is clear; if the flag is set,
            // this read clears it and returns false, so one suppressed tap costs one read.
            if (!m_guiInput && Input.GetMouseButtonUp(0))
            {
                _singleTap = true;
            }
            else 
            {
                m_guiInput = false;
            }
            return _singleTap;
        }
    }

    public void DrawButtons(BUTTON_SWAP message) 
    {
        // The size is twice the texture, scaled by screen width against a 1920-pixel reference,
        // with the height kept in proportion: a 64x32 texture gives 128x64, and on a 960-wide
        // screen that becomes 64x32.
        float buttonWidth = m_buttonOnVR.normal.background.width * 2;
        float buttonHeight = m_buttonOnVR.normal.background.height * 2;
        float normalizedWidth = buttonWidth * Screen.width / 1920f;
        float normalizedHeight = (normalizedWidth / buttonWidth) * buttonHeight;
        float offsetHeight = 10;
        // Places the button 10 pixels in from the right edge and 10 from the top.
        float offsetWidth = Screen.width - (normalizedWidth + 10);

        // BT_VROFF draws the off button; every other value draws the on button.
        if (message == BUTTON_SWAP.BT_VROFF) 
        {
            if (GUI.Button(new Rect(offsetWidth, offsetHeight, normalizedWidth, normalizedHeight), string.Empty, m_buttonOffVR)) {

                // The null check skips raising the event when nothing has subscribed.
                if (TappedOffVR != null) { TappedOffVR(); } 
                m_guiInput = true;
            }
        } 
        else 
        {
            if (GUI.Button(new Rect(offsetWidth, offsetHeight, normalizedWidth, normalizedHeight), string.Empty, m_buttonOnVR)) {

                if (TappedOnVR != null) { TappedOnVR(); }
                m_guiInput = true;
            }
        }
    }

    public event Action TappedOnVR; 
    public event Action TappedOffVR; 
}
