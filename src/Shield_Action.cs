using UnityEngine;

/// <summary>
/// The block button of the battle UI: a block raises the shield, after which the button waits
/// blockCooldown seconds before it can block again; an attack puts the weapon back up.
/// </summary>
public class Shield_Action : MonoBehaviour {

	public UISprite shieldSprite;
	public float blockCooldown = 1.0f;
	private float readyTime = 0.0f;

	public bool CanBlock () {
		return Time.time >= readyTime;
	}

	public void UseShield () {
		readyTime = Time.time + blockCooldown;
		if (shieldSprite != null) {
			shieldSprite.spriteName = "Button_Shield_Use";
		}
	}

	public void UseWeapon () {
		if (shieldSprite != null) {
			shieldSprite.spriteName = "Button_Shield";
		}
	}
}
