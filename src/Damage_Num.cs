/*
 * Shows a floating damage number built from five digit sprites plus an optional text label.
 * SetDamage fills the digit slots right-aligned to a fixed layout, picks the label, then starts
 * staggered hop tweens whose start callbacks fade in only the slots the number uses. Those
 * callbacks read DamageString, so they rely on SetDamage having stored it first. Separately, Start
 * runs a one-second tween whose completion fades every sprite out.
 */
using UnityEngine;

public class Damage_Num : MonoBehaviour {
	
	public UISprite Digit_One;
	public UISprite Digit_Two;
	public UISprite Digit_Three;
	public UISprite Digit_Four;
	public UISprite Digit_Five;
	public UISprite TextBot;
	public UISprite TextOverlay;
	
	/// <summary>
	/// Unsigned text of the last damage value; the FadeIn callbacks use its length to decide which
	/// slots become visible.
	/// </summary>
	private string DamageString;
	private string Digit1;
	private string Digit2;
	private string Digit3;
	private string Digit4;
	private string Digit5;
	
	// Use this for initialization
	void Start () {
		// Scaling x by a factor of 1 leaves the size unchanged, so this tween acts as a one-second
		// timer that calls RemoveObject when it ends.
		iTween.ScaleBy(gameObject, iTween.Hash("x", 1, "time", 1, "oncomplete", "RemoveObject"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void SetDamage(int damage, float percentElement, bool isCritical, bool isBlock){
		// The sign is dropped here, so -250 and 250 give the same digits; only the colour below
		// tells them apart.
		DamageString = Mathf.Abs(damage).ToString();
		if(damage < 0){
			// Alpha starts at 0, so negative values show in this green tint only once the FadeIn
			// tweens raise alpha to 1.
			Digit_One.color = new Color(0.3f,1f,0f,0f);
			Digit_Two.color = new Color(0.3f,1f,0f,0f);
			Digit_Three.color = new Color(0.3f,1f,0f,0f);
			Digit_Four.color = new Color(0.3f,1f,0f,0f);
			Digit_Five.color = new Color(0.3f,1f,0f,0f);
		}
		// Slots form a fixed layout: five digits fill One to Five, four fill Two to Five, three
		// fill Two to Four, two fill Three and Four, one uses Three. For example 1234 puts num_1
		// to num_4 on Two to Five. Six or more digits match no branch and leave the sprite names
		// as they were.
		if(DamageString.Length == 5){
			Digit1 = DamageString.Substring(0,1);
			Digit2 = DamageString.Substring(1,1);
			Digit3 = DamageString.Substring(2,1);
			Digit4 = DamageString.Substring(3,1);
			Digit5 = DamageString.Substring(4,1);
			Digit_One.spriteName = "num_" + Digit1;
			Digit_Two.spriteName = "num_" + Digit2;
			Digit_Three.spriteName = "num_" + Digit3;
			Digit_Four.spriteName = "num_" + Digit4;
			Digit_Five.spriteName = "num_" + Digit5;
		}
		if(DamageString.Length == 4){
			Digit2 = DamageString.Substring(0,1);
			Digit3 = DamageString.Substring(1,1);
			Digit4 = DamageString.Substring(2,1);
			Digit5 = DamageString.Substring(3,1);
			Digit_Two.spriteName = "num_" + Digit2;
			Digit_Three.spriteName = "num_" + Digit3;
			Digit_Four.spriteName = "num_" + Digit4;
			Digit_Five.spriteName = "num_" + Digit5;
		}
		if(DamageString.Length == 3){
			Digit2 = DamageString.Substring(0,1);
			Digit3 = DamageString.Substring(1,1);
			Digit4 = DamageString.Substring(2,1);
			Digit_Two.spriteName = "num_" + Digit2;
			Digit_Three.spriteName = "num_" + Digit3;
			Digit_Four.spriteName = "num_" + Digit4;
		}
		if(DamageString.Length == 2){
			Digit3 = DamageString.Substring(0,1);
			Digit4 = DamageString.Substring(1,1);
			Digit_Three.spriteName = "num_" + Digit3;
			Digit_Four.spriteName = "num_" + Digit4;
		}
		if(DamageString.Length == 1){
			Digit3 = DamageString.Substring(0,1);
			Digit_Three.spriteName = "num_" + Digit3;
			// A zero still shows num_0 in slot Three; this branch adds nothing.
			if(damage == 0){
				//DAMAGE NUMBER ZERO
			}
		}
		// The block label is set independently of the chain below: a critical, weak or strong
		// result overwrites it and calls AnimateText again, while a neutral one keeps it because
		// AnimateText(true) does nothing.
		if(isBlock){
			TextBot.spriteName = "block_1";
			TextOverlay.spriteName = "block_0";
			AnimateText(false);
		}
		if(isCritical){
			TextBot.spriteName = "critical_1";
			TextOverlay.spriteName = "critical_0";
			AnimateText(false);
		}else if (percentElement < 0f){
			TextBot.spriteName = "weak_1";
			TextOverlay.spriteName = "weak_0";
			AnimateText(false);
		}else if (percentElement > 0f){
			TextBot.spriteName = "strong_1";
			TextOverlay.spriteName = "strong_0";
			AnimateText(false);
		}else{
			AnimateText(true);
		}
		AnimateDigit();
	}
	
	/// <summary>
	/// Every slot hops to local y 50 in 0.15s and drops back to 0, each starting 0.05s after the
	/// one to its left (0 to 0.2s), so the last lands at 0.5s. Unused slots still move but stay
	/// invisible because their FadeIn check fails.
	/// </summary>
	private void AnimateDigit(){
		iTween.MoveTo(Digit_One.gameObject, iTween.Hash("y", 50, "time", 0.15f, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "onstart", "FadeInDigitOne", "onstarttarget", gameObject));
		iTween.MoveTo(Digit_One.gameObject, iTween.Hash("y", 0, "time", 0.15f, "delay", 0.15f, "easetype", iTween.EaseType.easeInCirc, "islocal", true));
		iTween.MoveTo(Digit_Two.gameObject, iTween.Hash("y", 50, "time", 0.15f, "delay", 0.05f, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "onstart", "FadeInDigitTwo", "onstarttarget", gameObject));
		iTween.MoveTo(Digit_Two.gameObject, iTween.Hash("y", 0, "time", 0.15f, "delay", 0.2f, "easetype", iTween.EaseType.easeInCirc, "islocal", true));
		iTween.MoveTo(Digit_Three.gameObject, iTween.Hash("y", 50, "time", 0.15f, "delay", 0.1f, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "onstart", "FadeInDigitThree", "onstarttarget", gameObject));
		iTween.MoveTo(Digit_Three.gameObject, iTween.Hash("y", 0, "time", 0.15f, "delay", 0.25f, "easetype", iTween.EaseType.easeInCirc, "islocal", true));
		iTween.MoveTo(Digit_Four.gameObject, iTween.Hash("y", 50, "time", 0.15f, "delay", 0.15f, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "onstart", "FadeInDigitFour", "onstarttarget", gameObject));
		iTween.MoveTo(Digit_Four.gameObject, iTween.Hash("y", 0, "time", 0.15f, "delay", 0.3f, "easetype", iTween.EaseType.easeInCirc, "islocal", true));
		iTween.MoveTo(Digit_Five.gameObject, iTween.Hash("y", 50, "time", 0.15f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "onstart", "FadeInDigitFive", "onstarttarget", gameObject));
		iTween.MoveTo(Digit_Five.gameObject, iTween.Hash("y", 0, "time", 0.15f, "delay", 0.35f, "easetype", iTween.EaseType.easeInCirc, "islocal", true));
	}
	
	private void FadeInDigitOne(){
		if(DamageString.Length == 5){
			TweenAlpha.Begin(Digit_One.gameObject, 0.3f, 1f);
		}
	}
	private void FadeInDigitTwo(){
		// These length checks mirror the slot layout in SetDamage, so changing one requires
		// changing the other.
		if(DamageString.Length == 3 || DamageString.Length ==4 || DamageString.Length == 5){
			TweenAlpha.Begin(Digit_Two.gameObject, 0.3f, 1f);
		}
	}
	private void FadeInDigitThree(){
		TweenAlpha.Begin(Digit_Three.gameObject, 0.3f, 1f);
	}
	private void FadeInDigitFour(){
		if(DamageString.Length != 1){
			TweenAlpha.Begin(Digit_Four.gameObject, 0.3f, 1f);
		}
	}
	private void FadeInDigitFive(){
		if(DamageString.Length == 4 || DamageString.Length == 5){
			TweenAlpha.Begin(Digit_Five.gameObject, 0.3f, 1f);
		}
	}
	
	/// <summary>
	/// The label rises to y 140, then settles at 110; when the settle ends the overlay fades out,
	/// leaving only TextBot visible.
	/// </summary>
	private void AnimateText(bool isNoText){
		if(!isNoText){
			iTween.MoveTo(TextBot.gameObject, iTween.Hash("y", 140, "time", 0.15f, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "onstart", "FadeInText", "onstarttarget", gameObject));
			iTween.MoveTo(TextBot.gameObject, iTween.Hash("y", 110, "time", 0.15f, "delay", 0.15f, "easetype", iTween.EaseType.easeInCirc, "islocal", true, "onComplete", "FadeOutOverlay", "onCompletetarget", gameObject));
			iTween.MoveTo(TextOverlay.gameObject, iTween.Hash("y", 140, "time", 0.15f, "easetype", iTween.EaseType.easeOutCirc, "islocal", true));
			iTween.MoveTo(TextOverlay.gameObject, iTween.Hash("y", 110, "time", 0.15f, "delay", 0.15f, "easetype", iTween.EaseType.easeInCirc, "islocal", true));
		}
	}
	private void FadeInText(){
		TweenAlpha.Begin(TextBot.gameObject, 0.15f, 1f);
		TweenAlpha.Begin(TextOverlay.gameObject, 0.15f, 1f);
	}
	private void FadeOutOverlay(){
		TweenAlpha.Begin(TextOverlay.gameObject, 0.15f, 0f);
	}
	
	/// <summary>
	/// Fades all sprites to transparent over 0.3s without removing the game object.
	/// </summary>
	private void RemoveObject(){
		TweenAlpha.Begin(Digit_One.gameObject, 0.3f, 0f);
		TweenAlpha.Begin(Digit_Two.gameObject, 0.3f, 0f);
		TweenAlpha.Begin(Digit_Three.gameObject, 0.3f, 0f);
		TweenAlpha.Begin(Digit_Four.gameObject, 0.3f, 0f);
		TweenAlpha.Begin(Digit_Five.gameObject, 0.3f, 0f);
		TweenAlpha.Begin(TextBot.gameObject, 0.3f, 0f);
		TweenAlpha.Begin(TextOverlay.gameObject, 0.3f, 0f);
	}
}
