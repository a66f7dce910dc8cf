/*
 * Runs the sprite animator only while the coin is visible, and disables this component if no
 * animator is assigned.
 */
using UnityEngine;

public class tk2dTileMapDemoCoin : MonoBehaviour {
	public tk2dSpriteAnimator animator;
	
	void Awake()
    {
		if (animator == null)
		{
			Debug.LogError("Coin - Assign animator in the inspector before proceeding.");
			enabled = false;
		}
		else
		{
			// The animation stays paused until the coin is first seen.
			animator.enabled = false;
		}
	}
	
	void OnBecameInvisible()
    {
        if (animator.enabled) {
			animator.enabled = false;
		}
    }
	
	void OnBecameVisible() { 
		if (!animator.enabled) {
			animator.enabled = true;
		}
	}
}
