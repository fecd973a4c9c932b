// Stand-in for the UI kit's controls: a plain replacement with only the members the scripts call.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISlider : MonoBehaviour {
	public float value;
}

public class UISprite : MonoBehaviour {
	public string spriteName;
}

public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Disabled }

	public State state = State.Normal;

	public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor {
}
