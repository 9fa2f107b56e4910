/*
 * Stages combat effects on a test character and target. The effect_ methods each spawn one
 * assigned prefab above the target. The coroutines play a character animation and time loaded
 * effect prefabs, iTween moves and camera shakes against it using WaitForSeconds steps.
 */
using UnityEngine;
using System.Collections;

public class Test_Character_Effect : MonoBehaviour {

    public GameObject Character_Test;
    public GameObject Target;
    public GameObject Effect_A;
    public GameObject Effect_B;
    public GameObject Effect_C;
    public GameObject Effect_D;
    public GameObject Effect_E;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void effect_A ()
	{
		GameObject effect_A_Stage_Particle = (GameObject) Instantiate(Effect_A);
		// Only y is lifted, by 1.5, so the effect appears above the target's origin; the other
		// effect_ methods do the same.
		effect_A_Stage_Particle.transform.position = new Vector3(Target.transform.position.x, Target.transform.position.y+1.5f, Target.transform.position.z);
	}

	void effect_B ()
	{
		GameObject effect_A_Stage_Particle = (GameObject) Instantiate(Effect_B);
		effect_A_Stage_Particle.transform.position = new Vector3(Target.transform.position.x,Target.transform.position.y+1.5f,Target.transform.position.z);
	}
	
	void effect_C ()
	{
		GameObject effect_A_Stage_Particle = (GameObject) Instantiate(Effect_C);
		effect_A_Stage_Particle.transform.position = new Vector3(Target.transform.position.x,Target.transform.position.y+1.5f,Target.transform.position.z);
	}
	
	void effect_D ()
	{
		GameObject effect_A_Stage_Particle = (GameObject) Instantiate(Effect_D);
		effect_A_Stage_Particle.transform.position = new Vector3(Target.transform.position.x,Target.transform.position.y+1.5f,Target.transform.position.z);
	}
	
	void effect_E ()
	{
		GameObject effect_A_Stage_Particle = (GameObject) Instantiate(Effect_E);
		effect_A_Stage_Particle.transform.position = new Vector3(Target.transform.position.x,Target.transform.position.y+1.5f,Target.transform.position.z);
	}
	
    IEnumerator TestEffect()
    {		        
		Character_Test.GetComponent<Animation>().Play("Combo_A");
		// PlayQueued returns the character to Idle after Combo_A ends.
		Character_Test.GetComponent<Animation>().PlayQueued("Idle");
		
		yield return new WaitForSeconds(0.35f);
		// After 0.35 seconds the grenade is loaded and attached to the joint at
		// Male_Ranger/WeaponJt, so it follows the hand.
		GameObject Grenade = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/Ranger_Grenade", typeof(GameObject)));
		Grenade.transform.parent = GameObject.Find("Male_Ranger/WeaponJt").transform;
		Grenade.transform.localScale = new Vector3(1,1,1);
		Grenade.transform.localPosition = new Vector3(0,-0.017f,0);
		Grenade.transform.localEulerAngles = new Vector3(0,180,180);
       
		yield return new WaitForSeconds(0.8f);

		// Detaching lets the two world-space moves toss the grenade up 0.7 and back down; the fall
		// starts at 0.13 seconds, just after the 0.12-second rise.
		Grenade.transform.parent = null;
		
		iTween.MoveBy(Grenade,iTween.Hash("y",0.7f,"time",0.12f,"easetype",iTween.EaseType.easeOutQuad,"space","world"));
		iTween.MoveBy(Grenade,iTween.Hash("y",-0.7f,"time",0.12f,"easetype",iTween.EaseType.easeInQuad,"delay",0.13f,"space","world"));

        yield return new WaitForSeconds(0.3f);

		// The toss ends at 0.13 + 0.12 = 0.25 seconds, inside the 0.3 wait, before the grenade is
		// reattached.
		Grenade.transform.parent = GameObject.Find("Male_Ranger/WeaponJt").transform;

        		
        yield return new WaitForSeconds(0.755f);
		// The parent carries the forward move to z 6.5 while its first child gets its own arc,
		// bounce and spin for the height.
		iTween.MoveTo(Grenade,iTween.Hash("z",6.5f,"time",0.6f,"easetype",iTween.EaseType.easeOutQuad));		
		
		iTween.MoveBy(Grenade.transform.GetChild(0).gameObject,iTween.Hash("y",0.5f,"time",0.2f,"easetype",iTween.EaseType.easeOutQuad,"space","world"));
		
		iTween.MoveBy(Grenade.transform.GetChild(0).gameObject,iTween.Hash("y",-1.79f,"time",0.4f,"delay",0.12f,"easetype",iTween.EaseType.easeOutBounce,"space","world"));
		// Snaps the child to y 0.1 at 0.61 seconds, after the 0.12 delay plus 0.4 bounce (0.52)
		// has ended.
		iTween.MoveTo(Grenade.transform.GetChild(0).gameObject,iTween.Hash("y",0.1f,"time",0.1f,"delay",0.61f));
		iTween.RotateBy(Grenade.transform.GetChild(0).gameObject,iTween.Hash("x",1.5f,"time",0.62f,"easetype","linear"));
        
		Grenade.transform.parent = null;
        // The grenade is detached again and destroyed 2 seconds later.
        Destroy(Grenade, 2.0f);

        yield return new WaitForSeconds(1.25f);
		// The target is launched 25 up over 1 second, then falls from 1.1 seconds with a bounce
		// while it tumbles.
		iTween.MoveBy(Target,iTween.Hash("y",25,"time",1,"easetype",iTween.EaseType.easeOutQuint,"space","world"));
		iTween.MoveBy(Target,iTween.Hash("y",-25,"time",1.5f,"easetype",iTween.EaseType.easeOutBounce,"delay",1.1f,"space","world"));
		iTween.RotateBy(Target,iTween.Hash("x",10,"time",1.85f,"easetype",iTween.EaseType.easeOutQuad));

		// 2.7 seconds covers the 1.1 delay plus the 1.5 fall (2.6) before the death animation
		// plays.
		yield return new WaitForSeconds(2.7f);
		Target.GetComponent<Animation>().Play("Die");
    }
	
	IEnumerator BossAppear() {

	GameObject Appear = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Battle/Interaction/Boss_sign", typeof(GameObject)));
	// The boss sign sits at a fixed world position; the text is parented under the UI camera, so
	// its local position is in UI space, 70 units up.
	Appear.transform.position = new Vector3(1.49f, 1.29f, -12.8f);
	
	GameObject Text = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Battle/Interaction/Boss_Appear_Text", typeof(GameObject)));
	Text.transform.parent = GameObject.Find("UI/Camera").transform;
	Text.transform.localPosition = new Vector3(0,70,0);
	
	yield return new WaitForSeconds(3.5f);
	// After 3.5 seconds the text fades to transparent over 0.7 seconds.
	TweenAlpha.Begin(Text, 0.7f, 0f);
	
		}
	
	// Combo_C
	IEnumerator Flow()
	{
		Character_Test.GetComponent<Animation>().CrossFade("Combo_C",0.1f);
        Character_Test.GetComponent<Animation>().CrossFadeQueued("Idle",0);

        yield return new WaitForSeconds(0.4f);
        GameObject Charging = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Thief/Combo/Venom_Dart_Throw", typeof(GameObject)));
        Charging.transform.position = new Vector3(Character_Test.transform.position.x+1,Character_Test.transform.position.y + 1f,Character_Test.transform.position.z-0.8f);
		// Time 0 turns the dart toward the target at height 1 at once, before it flies to 1 unit
		// above the target.
		iTween.LookTo(Charging,iTween.Hash("looktarget",new Vector3(Target.transform.position.x,1,Target.transform.position.z),"time",0));
        
		iTween.MoveTo(Charging, iTween.Hash("position", new Vector3(Target.transform.position.x,Target.transform.position.y + 1f,Target.transform.position.z), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));
		
		yield return new WaitForSeconds(0.25f);
		// Halfway through the 0.5-second flight the dart is moved far away, and the smoke and hit
		// reaction play at the target.
		Charging.transform.position = new Vector3(1000,1000,1000);
		
        GameObject Smoke =(GameObject)Instantiate(Resources.Load("Prefabs/Effect/Thief/Combo/Venom_Dart_Smoke", typeof(GameObject)));
        Smoke.transform.position = Target.transform.position;
		Target.GetComponent<Animation>().Play("Hit");
		Target.GetComponent<Animation>().PlayQueued("Idle");
	}
	
	// Combo_B 
	IEnumerator GodPunish ()
	{
		Character_Test.GetComponent<Animation>().CrossFade("Combo_B",0.1f);        
		Character_Test.GetComponent<Animation>().CrossFadeQueued("Idle",0.1f);

        GameObject GodP = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Combo/Warrior_Combo_B", typeof(GameObject)));
        GodP.transform.position = Character_Test.transform.position;
		// LookTo with time 0 orients the effect toward the target at once.
		iTween.LookTo(GodP,Target.transform.position,0);

        yield return new WaitForSeconds(1.2f);
        GameObject Wave = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Combo/God_Punishment_Wave", typeof(GameObject)));
        Wave.transform.position = Character_Test.transform.position;
		iTween.LookTo(Wave,Target.transform.position,0);

		  // The shake moves only x and y.
		  iTween.ShakePosition(Camera.main.gameObject,new Vector3(0.8f,0.8f,0),0.3f);
		// The wave travels linearly for 0.4 seconds; the impact spawns at 0.28 seconds, before the
		// wave arrives.
		iTween.MoveTo(Wave,iTween.Hash("position",Target.transform.position,"time",0.4f,"easetype",iTween.EaseType.linear));
		  yield return new WaitForSeconds(0.28f);
        GameObject Impact = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Combo/God_Punishment_Impact", typeof(GameObject)));
        Impact.transform.position = new Vector3(Target.transform.position.x,Target.transform.position.y,Target.transform.position.z);
	}
	
	// Combo_E
	IEnumerator RagingBull ()
	{
		Character_Test.GetComponent<Animation>().CrossFade("Combo_E",0.1f);
        Character_Test.GetComponent<Animation>().CrossFadeQueued("Idle",0.1f);

        GameObject BraveS = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Combo/Warrior_Combo_E", typeof(GameObject)));
        BraveS.transform.position = Character_Test.transform.position;



        yield return new WaitForSeconds(1.2f);
        // The camera shake starts 1.2 seconds after the combo effect spawns.
        iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.8f, 0.8f, 0.8f), 1.2f);
	}
	
	// Combo_A
	IEnumerator IronSkin ()
	{
		Character_Test.GetComponent<Animation>().CrossFade("Combo_A",0.1f);   
        Character_Test.GetComponent<Animation>().CrossFadeQueued("Idle",0.1f);

        GameObject BraveS = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Combo/Iron_Skin", typeof(GameObject)));
        // Iron_Skin is placed at a fixed world position, not at the character.
        BraveS.transform.position = new Vector3(-4f,1f,-13f);
	
        yield return new WaitForSeconds(1.2f);
	}
}
