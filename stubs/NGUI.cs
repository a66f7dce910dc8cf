// Stand-in for NGUI (the UI library): the label's text, and the sprite and button types. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISprite : MonoBehaviour { }

public class UIButton : MonoBehaviour { }
