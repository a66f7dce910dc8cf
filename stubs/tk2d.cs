// Stand-in for 2D Toolkit (tk2d): a sprite shows one name of its collection by id; the sprite animator is
// the type only. Nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	// The sprite names of this sprite's collection, in id order, as the scene sets them up.
	public string[] spriteNames = new string[0];
	public int spriteId;

	public int GetSpriteIdByName(string name) { return System.Array.IndexOf(spriteNames, name); }
}

public class tk2dSpriteAnimator : MonoBehaviour { }
