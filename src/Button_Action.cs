using UnityEngine;

/// <summary>
/// One element sphere of the battle bar (made by GenSphere). A tap while the player may use combos
/// sends it to the combo arc (GenSphere.CheckDestroySphere) and checks the picks for a combo. The
/// attack fields describe the hit a monster reads from a sphere.
/// </summary>
public class Button_Action : MonoBehaviour {

	public int id;
	public int index;
	public string type;
	public string animatename;
	public int attack_hit;
	public float attack_hit_delay;
	public float attack_hit_period;
	public int damage;
	public int damage_error;
	public int percent;
	public bool canUse;
	public Vector3 newScale;
	public UISprite sphereSprite;

	private Character_Action character;
	private GenSphere generator;
	private Sphere_Combo_Num comboNum;
	private GameObject undoButton;

	public void SetSphereComponent (Character_Action newCharacter, GenSphere newGenerator, Sphere_Combo_Num newComboNum, GameObject newUndoButton) {
		character = newCharacter;
		generator = newGenerator;
		comboNum = newComboNum;
		undoButton = newUndoButton;
		if (sphereSprite == null) {
			sphereSprite = GetComponent<UISprite>();
		}
	}

	public void ScaleSphere () {
		transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		TweenScale.Begin(gameObject, 0.2f, newScale);
	}

	public void SetSphereSprite (string spriteName) {
		if (sphereSprite == null) {
			sphereSprite = GetComponent<UISprite>();
		}
		sphereSprite.spriteName = spriteName;
	}

	void OnClick () {
		SelectSphere();
	}

	public void SelectSphere () {
		if (!canUse || character.isAttacking || !character.buff_controller.CanUseCombo()) {
			return;
		}
		canUse = false;
		generator.CheckDestroySphere(id, index);
		// The run of same-element spheres is the combo number shown (and sets the attack's element);
		// the picks so far are then matched against the learned combos.
		comboNum.currentComboNum = generator.countSelectElement();
		generator.CheckCombination();
		if (undoButton != null) {
			undoButton.SetActive(true);
		}
	}
}
