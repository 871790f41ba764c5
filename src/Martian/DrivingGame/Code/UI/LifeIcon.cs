/*
 * Switches the life sprite between animation 1 (lost) and 0 (reset).
 */
using UnityEngine;

public class LifeIcon : MonoBehaviour {
	
	private PackedSprite 	_sprite;
	
	void Awake() {
		_sprite = GetComponent<PackedSprite>();
	}

	public void SetLifeLost()
	{
		_sprite.PlayAnim(1);
	}
	
	public void Reset()
	{
		_sprite.PlayAnim(0);
	}
}
