/*
 * Decorates a dungeon map tile according to its eventType string, but only in the Dungeon scene.
 * It adds looping motion, scale, alpha or sprite-swap components, and can spawn a particle prefab
 * drawn just above the tile's sprite. It then attaches a Dungeon_Event_Description and an 80×80
 * box collider. All of this runs from one coroutine started in Start, which waits for the tile's
 * UISprite to get a draw call because the particle step reads its render queue. compassDir only
 * matters for crossroad particles, and eventObject only for the mystery type. Shadow tiles get no
 * description or collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventBlock_Setting : MonoBehaviour {
	public List<string> compassDir;
	public bool isCreateParticle;
	public string eventType;
	public GameObject eventObject;

	bool isFinish;
	
	void Start(){
		
		// Outside the Dungeon scene the tile is left undecorated.
		if(GameSceneUtility.GetCurrentSceneName() == "Dungeon")
			StartCoroutine(SelectEvent());
	}
	
	IEnumerator SelectEvent ()
	{
		// Waits until the UISprite has a draw call, since SetRenderQ reads drawCall.renderQueue;
		// mystery tiles skip the wait because their path never reaches SetRenderQ.
		yield return new WaitUntil(() => this.transform.GetComponent<UISprite>().drawCall != null || eventType == "mystery");
		
		// Battle, boss, shrine, warp and crossroad tiles all share the same vertical bob.
		if(eventType == "battle" || eventType == "boss" || eventType == "mini_boss" || eventType == "shrine" || eventType == "warp" 
		   || eventType == "fix_crossroad" || eventType == "crossroad"){
			Set_BattleEvent(this.gameObject);		
		}
		else if(eventType == "battlestop"){
			Set_BattleStopEvent(this.gameObject);		
		}
		else if(eventType == "shadow"){
			Set_Shadow(this.gameObject);
		}
		else if(eventType == "halt"){
			Set_Halt(this.gameObject);
		}
		else if (eventType == "special_event")
		{
			Set_SpecialEvent(this.gameObject);
		}
		else if(eventType == "mystery"){
			Set_MysteryEvent(eventObject);
		}
		
		// The particle types only partly overlap the motion types above: a warp or crossroad tile
		// gets both the bob and a particle, while treasure, mana shrine, fishing, mining, regen
		// well and trap types get only a particle.
		if(isCreateParticle){
			if(eventType == "treasure_chest")
				Create_Particle_Chest();
			else if(eventType == "fix_crossroad" || eventType == "crossroad")
				Create_Particle_Crossroad();
			else if(eventType == "mana_shrine")
				Create_Particle_ManaShrine();
			else if(eventType == "fishing_game")
				Create_Particle_Fishing();
			else if(eventType == "mining_game")
				Create_Particle_Mining();
			else if(eventType == "regen_well")
				Create_Particle_RegenWell();
			else if(eventType == "warp")
				Create_Particle_Warp();
			else if(eventType == "sticky_glue")
				Create_Particle_Sticky_glue();
			else if(eventType == "spike")
				Create_Particle_Spike();
			else if(eventType == "toxic_swamp")
				Create_Particle_toxicSwamp();
		}
		
		if(eventType != "shadow"){
			Set_EventDescription(this.gameObject);
		}
		
	}
	
	void Set_EventDescription(GameObject currentEvent){
		Dungeon_Event_Description descController = currentEvent.AddComponent<Dungeon_Event_Description>();
		// The chest tier is read from the sprite name in order: a "1" or "_common" gives common
		// before "2"/"_uncommon" or "3"/"_rare" are tried, so any name containing "1" is common.
		// If none match, Event_Type is not assigned here.
		if(eventType == "treasure_chest"){
			UISprite sprite = currentEvent.GetComponent<UISprite>();
			if(sprite.spriteName.Contains("1") || sprite.spriteName.Contains("_common"))
				descController.Event_Type = eventType + "_common";
			else if(sprite.spriteName.Contains("2") || sprite.spriteName.Contains("_uncommon"))
				descController.Event_Type = eventType + "_uncommon";
			else if(sprite.spriteName.Contains("3") || sprite.spriteName.Contains("_rare"))
				descController.Event_Type = eventType + "_rare";
		}else if (eventType.Contains("battle")){
			descController.Event_Type = "battle";
		}else{
			descController.Event_Type = eventType;
		}
		
		// collider 설정
		BoxCollider collider = currentEvent.AddComponent<BoxCollider>();
		// The collider is flat (zero depth) and 80 by 80 in the tile's local space.
		collider.size = new Vector3(80f, 80f, 0f);
	}
	
	/// <summary>
	/// A 0.75 s ping-pong bob of 0.02 on Y with ease-in-out.
	/// </summary>
	void Set_BattleEvent(GameObject battleEvent){
		SM_tweenObject tweenObject = battleEvent.AddComponent<SM_tweenObject>();
		tweenObject.MoveTime = 0.75f;
		tweenObject.MoveRange_Y = 0.02f;
		tweenObject.easeType = SM_tweenObject.EaseType.easeInOutQuad;
		tweenObject.loopType = SM_tweenObject.LoopType.pingpong;
	}
	
	void Set_BattleStopEvent (GameObject battleEvent)
	{
		SM_tweenObject tweenObject = battleEvent.AddComponent<SM_tweenObject>();
		tweenObject.MoveTime = 0.75f;
		tweenObject.MoveRange_Y = 0.02f;
		tweenObject.easeType = SM_tweenObject.EaseType.easeInOutQuad;
		tweenObject.loopType = SM_tweenObject.LoopType.pingpong;

		// Adds a periodic swap to the "halt" sprite on top of the bob, with times 0.8 and 0.4.
		ChangeSpriteLoop spriteLoop = battleEvent.AddComponent<ChangeSpriteLoop>();
		spriteLoop.SpriteObject = tweenObject.GetComponent<UISprite>();
		spriteLoop.ChangeName = "halt";
		spriteLoop.Time1 = 0.8f;
		spriteLoop.Time2 = 0.4f;
	}
	
	void Set_Shadow (GameObject shadow)
	{
		SM_tweenScaleObject tweenObject = shadow.AddComponent<SM_tweenScaleObject>();
		tweenObject.MoveTime = 0.75f;
		tweenObject.Scale_X = 0.75f;
		tweenObject.Scale_Y = 0.75f;
		tweenObject.easeType = SM_tweenScaleObject.EaseType.easeInOutQuad;
		tweenObject.loopType = SM_tweenScaleObject.LoopType.pingpong;

		// The alpha bounces between its current value and 0.45 every 0.78 s, alongside a scale
		// pulse to 0.75.
		TweenAlpha tweenAlpha = TweenAlpha.Begin(this.gameObject, 0.78f, 0.45f);
		tweenAlpha.method = UITweener.Method.BounceOut;
		tweenAlpha.style = UITweener.Style.PingPong;
	}
	
	void Set_Halt(GameObject halt){		
		TweenAlpha tweenAlpha = TweenAlpha.Begin(this.gameObject, 0.5f, 0f);
		// The curve stays at 0 until 60% of each 0.5 s pass and then jumps to 1, so the alpha
		// snaps between its starting value and 0 instead of fading, blinking back and forth in
		// ping-pong.
		tweenAlpha.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.6f, 0f, 0f, 0f), new Keyframe(0.6f, 1f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));
		tweenAlpha.style = UITweener.Style.PingPong;
	}

	/// <summary>
	/// Same setup as Set_BattleStopEvent: the bob plus the "halt" sprite swap.
	/// </summary>
	void Set_SpecialEvent (GameObject specialEvent)
	{
		SM_tweenObject tweenObject = specialEvent.AddComponent<SM_tweenObject>();
		tweenObject.MoveTime = 0.75f;
		tweenObject.MoveRange_Y = 0.02f;
		tweenObject.easeType = SM_tweenObject.EaseType.easeInOutQuad;
		tweenObject.loopType = SM_tweenObject.LoopType.pingpong;

		ChangeSpriteLoop spriteLoop = specialEvent.AddComponent<ChangeSpriteLoop>();
		spriteLoop.SpriteObject = tweenObject.GetComponent<UISprite>();
		spriteLoop.ChangeName = "halt";
		spriteLoop.Time1 = 0.8f;
		spriteLoop.Time2 = 0.4f;

	}

	void Set_MysteryEvent(GameObject mysteryEvent){
		// Reparents eventObject under this tile before adding an Animator whose controller is
		// loaded from Resources.
		mysteryEvent.transform.parent = this.transform;
		Animator animator = mysteryEvent.gameObject.AddComponent<Animator> ();
		animator.runtimeAnimatorController = Resources.Load("2D_Object_Animation/Dungeon_Event/MysteriousEgg(-1,2)") as RuntimeAnimatorController;
	}

	void SetRenderQ(GameObject obj){
		SetRenderQueue setRenderQ = obj.GetComponent<SetRenderQueue>();
		// Two above the sprite's queue, so the particle and all its children draw over the tile.
		setRenderQ.SetRenderQueueWithAllChild( this.transform.GetComponent<UISprite>().drawCall.renderQueue + 2 );
	}

	void Create_Particle_Chest(){
		// Each particle creator follows one pattern: load a prefab from Resources, parent it under
		// the tile, set a per-effect offset and zero rotation, then raise its render queue.
		GameObject chestParticle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_Chest", typeof(GameObject)));
		chestParticle.transform.parent = this.transform;
		chestParticle.transform.localPosition = new Vector3(6f, -9f, 0f);
		chestParticle.transform.localEulerAngles = Vector3.zero;

		SetRenderQ(chestParticle);
	}
	
	void Create_Particle_Crossroad(){
		
		GameObject compassParticle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_Compass", typeof(GameObject)));
		compassParticle.transform.parent = this.transform;
		compassParticle.transform.localPosition = new Vector3(-1.5f, -4f, 0f);
		compassParticle.transform.localEulerAngles = Vector3.zero;
		
		// An arrow stays on only if some compassDir entry contains its direction word. Matching is
		// by substring, so ["left_top"] keeps N and W while S and E are hidden.
		if(compassDir.FindIndex(delegate(string x){ return x.Contains("top"); }) == -1) {
			compassParticle.transform.Find("N").gameObject.SetActive(false);
		}
		if(compassDir.FindIndex(delegate(string x){ return x.Contains("bottom"); }) == -1) {
			compassParticle.transform.Find("S").gameObject.SetActive(false);
		}
		if(compassDir.FindIndex(delegate(string x){ return x.Contains("right"); }) == -1) {
			compassParticle.transform.Find("E").gameObject.SetActive(false);
		}
		if(compassDir.FindIndex(delegate(string x){ return x.Contains("left"); }) == -1) {
			compassParticle.transform.Find("W").gameObject.SetActive(false);
		}
		
		SetRenderQ(compassParticle);
	}
	
	void Create_Particle_ManaShrine(){
		
		GameObject manaShrineParticle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_ManaShrine", typeof(GameObject)));
		manaShrineParticle.transform.parent = this.transform;
		manaShrineParticle.transform.localPosition = new Vector3(0f, -2f, 0f);
		manaShrineParticle.transform.localEulerAngles = Vector3.zero;
		
		SetRenderQ(manaShrineParticle);
	}
	
	void Create_Particle_Fishing(){
		
		GameObject manaShrineParticle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_Fishing", typeof(GameObject)));
		manaShrineParticle.transform.parent = this.transform;
		manaShrineParticle.transform.localPosition = new Vector3(0f, -6f, 0f);
		manaShrineParticle.transform.localEulerAngles = Vector3.zero;
		
		SetRenderQ(manaShrineParticle);
	}
	
	void Create_Particle_Mining(){
		
		GameObject manaShrineParticle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_Mining", typeof(GameObject)));
		manaShrineParticle.transform.parent = this.transform;
		manaShrineParticle.transform.localPosition = new Vector3(-3.5f, -1f, 0f);
		manaShrineParticle.transform.localEulerAngles = Vector3.zero;
		
		SetRenderQ(manaShrineParticle);
	}
	
	void Create_Particle_RegenWell(){
		
		GameObject regenwellParticle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_Regenwell", typeof(GameObject)));
		regenwellParticle.transform.parent = this.transform;
		regenwellParticle.transform.localPosition = new Vector3(0f, -6f, 0f);
		regenwellParticle.transform.localEulerAngles = Vector3.zero;
		
		SetRenderQ(regenwellParticle);
	}
	
	void Create_Particle_Warp(){
		
		GameObject warpParticle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_Shiftcircle", typeof(GameObject)));
		warpParticle.transform.parent = this.transform;
		warpParticle.transform.localPosition = new Vector3(0f, -8f, 0f);
		warpParticle.transform.localEulerAngles = Vector3.zero;
		
		SetRenderQ(warpParticle);
	}
	
	void Create_Particle_Sticky_glue(){
		
		// The sticky_glue type uses the quicksand trap effect.
		GameObject particle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_TrapQuicksand", typeof(GameObject)));
		particle.transform.parent = this.transform;
		particle.transform.localPosition = new Vector3(0f, -6f, 0f);
		particle.transform.localEulerAngles = Vector3.zero;
		
		SetRenderQ(particle);
	}
	
	void Create_Particle_Spike(){
		
		GameObject particle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_TrapSpike", typeof(GameObject)));
		particle.transform.parent = this.transform;
		particle.transform.localPosition = new Vector3(0f, -4f, 0f);
		particle.transform.localEulerAngles = Vector3.zero;
		
		SetRenderQ(particle);
	}
	
	void Create_Particle_toxicSwamp(){
		
		GameObject particle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_TrapToxicSwamp", typeof(GameObject)));
		particle.transform.parent = this.transform;
		// Unlike the other effects, this one sits at the tile's origin.
		particle.transform.localPosition = new Vector3(0f, 0f, 0f);
		particle.transform.localEulerAngles = Vector3.zero;
		
		SetRenderQ(particle);
	}
}
