/*
 * Turns horizontal mouse or touch swipes into attack and block commands for the player character
 * assigned through SetComponent, which must be called before Update does anything. Update records
 * the press position and the release position, then the two area checks classify the gesture.
 * Attack and Block check the character's state and the sphere generator before acting, so a swipe
 * at the wrong moment does nothing. When the character is winning, holding the button instead sets
 * the character's skip flag.
 */
using UnityEngine;

public class Attack_Controller : MonoBehaviour {
	public Auto_Battle_Button autoButton;
	public GenSphere genSphere;
	public Sphere_Combo_Num combo_num;
	public Shield_Action shield;
    public GameObject UndoButton;
	/// <summary>
	/// Stays null until SetComponent is called, and Update does nothing while it is null.
	/// </summary>
	private Character_Action Character;
	
	/// <summary>
	/// Screen-pixel positions of the last press (start) and release (last) that Update recorded.
	/// </summary>
	private float startX;
	private float startY;
	private float lastX;
	private float lastY;
	/// <summary>
	/// Set by SetComponent's caller through SetStopAttack; while true, Update ignores swipes and
	/// Attack refuses to run.
	/// </summary>
	private bool isStopAttack;
	
	// Use this for initialization
	void Start () {
	
	}
	public void SetComponent(Character_Action newCharacter){
		this.Character = newCharacter;
	}
	// Update is called once per frame
	void Update () {
		if(Character != null){
			if(!Character.isWinning){
				if(!isStopAttack){
					if(Input.GetMouseButtonDown(0)){
						startX = Input.mousePosition.x;
						startY = Input.mousePosition.y;
					}
					else if(Input.GetMouseButtonUp(0)){
						lastX = Input.mousePosition.x;
						lastY = Input.mousePosition.y;
						
						if(CheckAttackPositionArea()){
							Attack();
						}
						else if(CheckBlockkPositionArea()){
							Block();
						}
					}
				}
			}
			else{
				if(Input.GetMouseButton(0)){
					// Skipping only happens when no boss type is set.
					if(Character.Boss_Type == string.Empty){
						Character.isSkip = true;
					}
				}
			}
		}
	}
	/// <summary>
	/// Both ends must be above y 100 and the release must be more than 100 px right of the press;
	/// for example, a press at x 200 and a release at x 350 gives 200 - 350 = -150, which is below
	/// -100. Swipes are ignored while auto battle is active.
	/// </summary>
	bool CheckAttackPositionArea(){
		return startY > 100 && lastY > 100 && startX - lastX < -100 && !autoButton.CheckActiveAuto();
	}
	/// <summary>
	/// Mirror of the attack check: the release must be more than 100 px left of the press.
	/// </summary>
	bool CheckBlockkPositionArea(){
		return startY > 100 && lastY > 100 && startX - lastX > 100 && !autoButton.CheckActiveAuto();
	}
	public void Attack(){
		// Needs at least one monster left and at least one sphere, and the character must be idle
		// and allowed to attack by its buffs.
		if(!isStopAttack && !Character.isDead && !Character.isWinning && !Character.isAttacking && genSphere.Character.remainingMonsters > 0 && genSphere.currentSphereNum > 0 && Character.buff_controller.CanAttack()){
			if(genSphere.isUseCombo && Character.buff_controller.CanUseCombo()){
				Character.character_manager.editPlayerCharacterLearnSkillCountWithSkillId(Character.currentAttackID);

				Character.UseCombo();
			}
			else{
				Character.Attack();
			}

			shield.UseWeapon();

			// After any attack, sphere creation is switched off, the combo state is set to 2 and
			// the combo counter is cleared, then the undo button slides to y 243 and fades out
			// over 0.1 s.
			genSphere.setIsCreate(false);
			genSphere.SetCurrentCombo(2);
			combo_num.currentComboNum = 0;

			HideCombGuide();

            TweenPosition.Begin(UndoButton, 0.1f, new Vector3(0, 243, 0));
            TweenAlpha.Begin(UndoButton, 0.1f, 0);
        }
	}
	public void Block(){
		if(CanBlock()){
			shield.UseShield();
			Character.Block();
		}
	}

    public bool CanBlock(){
		return Character.buff_controller.CanDefend() && !Character.isDead && !Character.isWinning && !Character.isAttacking && Character.isMonsterStart && genSphere.Character.remainingMonsters > 0
			&& shield.CanBlock();
	}
	/// <summary>
	/// Only returns spheres when a combo has been built and no attack is running; the combo state
	/// then becomes 4.
	/// </summary>
	public void ResetSphere(){
		if(!Character.isAttacking && combo_num.currentComboNum > 0){
			genSphere.ReturnSphere();
			genSphere.SetCurrentCombo(4);
		}
    }
    public void HideCombGuide(){
		genSphere.HideComboGuide();
	}
	public void SetStopAttack(bool newValue){
		isStopAttack = newValue;
	}
}
