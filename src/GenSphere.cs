/*
 * Runs a battle's element-sphere input: a bar of MAX_NUMBERSPHERE tappable spheres, an eight-entry
 * queue of upcoming spheres, and a combo area where tapped spheres gather. CreateSphere fills the
 * bar and queue and builds the per-slot effect objects. The fill comes from fixed tutorial or
 * play-mode layouts, a saved digit string, or weighted random rolls. CheckDestroySphere moves a
 * tapped sphere into the combo area and records its element in tap order. CheckCombination then
 * matches those digits against learned skill patterns, and CheckElementCombo and
 * CheckElementAttack_New turn the selection and a monster element into a damage multiplier.
 * ClearSphere empties used slots, RefilSphereList fills slots holding -1 from the queue,
 * ReturnSphere undoes a selection, and SetRemainSphereList saves bar and queue as digit strings
 * for the next CreateSphere.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;

public class GenSphere : MonoBehaviour
{
	/// <summary>
	/// Number of bar slots, set in Start from the character manager with 5 when that returns 0; it
	/// sizes listSphere, the selection arrays and the per-slot effect arrays.
	/// </summary>
	int MAX_NUMBERSPHERE;
	/// <summary>
	/// SetComboParticle hides the first seven entries and shows the one at an element id or
	/// sphereEnum.ComboMatch, so this needs at least seven entries and one for each such index.
	/// </summary>
	public GameObject[] combo_element_particle;

	//Effects
	public GameObject[] shinyEffectList;
	public GameObject[] elementAbsorbList;
	public GameObject[] sphereCorrectEffectList;
	public GameObject[] strongElementEffectList;
	public GameObject[] weakElementEffectList;
	/// <summary>
	/// Per-slot "STRONG", "WEAK" or "NEUTRAL" cached by SetElementEffect so ToggleElementEffect can
	/// show the right effect again without re-evaluating the monster element.
	/// </summary>
	private string[] tempElementStatus;
	/// <summary>
	/// Prefabs indexed by element id; CreateSphereEffect instantiates the first six into
	/// elementAbsorbList.
	/// </summary>
	public GameObject[] ElementAbsorbEffect;
	/// <summary>
	/// Its local position anchors the bar layout in CalculateStartPosition and
	/// CalculateSpherePositionInBar.
	/// </summary>
	public GameObject BAR;
	/// <summary>
	/// Its local x anchors queue positions in MoveNextSphere, and its y sets the spawn height of
	/// queue spheres.
	/// </summary>
	public GameObject NEXT_BAR;
	public GameObject NEXT_BAR_PANEL;
	/// <summary>
	/// Sphere prefabs chosen by element in both CheckAndSetSphereNumber helpers: SP1 Water, SP2
	/// Earth, SP3 Wind, SP4 Fire, SP5 Dark, SP6 Light.
	/// </summary>
	public GameObject SP1;
	public GameObject SP2;
	public GameObject SP3;
	public GameObject SP4;
	public GameObject SP5;
	public GameObject SP6;
	//Effects
	public GameObject Sphere_Correct_Effect;
	public GameObject ShinyEffect;
	public GameObject UndoButton;
	public GameObject StrongEffect;
	public GameObject WeakEffect;

	public Character_Action Character;
	/// <summary>
	/// Scratch prefab reference: the CheckAndSetSphereNumber helpers set it, and CreateSphere and
	/// RefillNextSphereList read it right after to pick the prefab for the object they create.
	/// </summary>
	GameObject SPHERE;

	/// <summary>
	/// Shows the latest tapped element or, after a matched combo, the combo icon; its atlas
	/// switches between the two atlases loaded in Start.
	/// </summary>
	public UISprite CurrentCombo;
	public Collider currentComboCollider;
	string element;
	string currentSelectedElement;
	/// <summary>
	/// Bar sphere components in slot order, because each CreateSphereObject coroutine adds its
	/// entry before its first yield.
	/// </summary>
	public System.Collections.Generic.List<Button_Action> sphereDataList;
	public System.Collections.Generic.List<Button_Action> nextSphereDataList;
	/// <summary>
	/// Parallel lists rebuilt by each CheckCombination that passes the buff check; the same index
	/// in each refers to the same learned skill that the current input fits so far.
	/// </summary>
	public System.Collections.Generic.List<string> comboGuideList;
	public System.Collections.Generic.List<string> comboNameList;
	public System.Collections.Generic.List<string> comboIdList;
	public System.Collections.Generic.List<int> comboUseCountList;
	public System.Collections.Generic.List<int> comboMaxCountList;
	/// <summary>
	/// Element id per bar slot, or a sphereStatusEnum value while the sphere sits in the combo area
	/// or after it is cleared.
	/// </summary>
	public int[] listSphere;
	/// <summary>
	/// Elements of tapped spheres in tap order, with selectSphereList_Index holding the source slot
	/// at the same position; only the first currentSphereNum entries are live.
	/// </summary>
	public int[] selectSphereList;
	/// <summary>
	/// Eight upcoming element ids; index 0 is drawn first.
	/// </summary>
	public int[] listNextSphere;
	public int[] selectSphereList_Index;

	/// <summary>
	/// Count of tapped spheres in the current selection, which is also the next write position in
	/// the selection arrays and the combo-area position CheckPosition picks.
	/// </summary>
	public int currentSphereNum = 0;
	/// <summary>
	/// Read cursor into listNextSphere: RefilSphereList draws from it and RefillNextSphereList
	/// shifts from it, then resets it to 0. A value of 8 makes the next refill regenerate all eight
	/// entries.
	/// </summary>
	public int currentNextSphere = 0;
	public int comboNumber;
	/// <summary>
	/// Guards CreateSphere; set true once bar and queue are built and false by ClearSphere and
	/// ClearAllSphere.
	/// </summary>
	public bool isCreate = false;
	public bool isUseCombo;

	CharacterManager character_manager;
	Sphere_Combo_Num combo_num;
	ComboGuide_Controller comboGuideController;

	UIAtlas Batle_UI_Atlas;
	UIAtlas Combo_Atlas;

	// Use this for initialization
	void Start ()
	{
		// The combo atlas path below includes the current character's job, so the character
		// manager must already hold a current player character.
		character_manager = GameObject.Find ("Game_System_Manager/CharacterManager")
			.GetComponent<CharacterManager> ();
		combo_num = transform.Find ("Combination_Num_Panel").GetComponent<Sphere_Combo_Num> ();
		comboGuideController = GetComponent<ComboGuide_Controller> ();

		Batle_UI_Atlas = Resources.Load ("Texture/Battle_UI/Element_Sphere", typeof(UIAtlas)) as UIAtlas;
		Combo_Atlas = Resources.Load ("Texture/Combo_Icon/" + character_manager.GetCurrentPlayerCharacter ()._job + "/Combo_Sphere_" + character_manager.GetCurrentPlayerCharacter ()._job,
			typeof(UIAtlas)) as UIAtlas;

		MAX_NUMBERSPHERE = character_manager.GetCommandSphereAmount ();
		if (MAX_NUMBERSPHERE == 0) {
			MAX_NUMBERSPHERE = 5;
		}

		// With the cursor at 8, the first RefillNextSphereList shifts nothing and generates all
		// eight queue entries.
		currentNextSphere = 8;
		listNextSphere = new int[currentNextSphere];
		// All combo particles stay hidden until the first tap shows one.
		for (int i = 0; i < combo_element_particle.Length; i++) {
			combo_element_particle [i].SetActive (false);
		}
	}

	/// <summary>
	/// Must run before CreateSphere, which reads Character's monster element, transform and chance
	/// stats.
	/// </summary>
	public void SetComponent (Character_Action newCharacter)
	{
		Character = newCharacter;
	}

	public void CreateSphere ()
	{
		// Builds the bar once per isCreate cycle using fields set in Start; effect objects come
		// first because SetElementEffect at the end reads them for every slot.
		if (!isCreate) {
			CreateSphereEffect ();

			currentSelectedElement = Character.Monster.element;
			sphereDataList = new System.Collections.Generic.List<Button_Action> ();
			listSphere = new int[MAX_NUMBERSPHERE];
			selectSphereList = new int[MAX_NUMBERSPHERE];
			selectSphereList_Index = new int[MAX_NUMBERSPHERE];

			// Saved bar digits, used only when no play mode or tutorial layout applies.
			string remain_sphere_strig = character_manager.GetCurrentPlayerCharacter ()._remainSphereList;

			// Per-slot precedence: belphegor play mode, then tutorial steps 00204, 00206 and
			// 00701, then weighted random rolls when no saved string exists, else the saved digit
			// for that slot.
			for (int i = 0; i < listSphere.Length; i++) {
				if (character_manager.GetCurrentPlayerCharacter ()._currentPlayMode == playModeEnum.belphegor.ToString ()) {
					// For a 5-slot bar this gives 3, 0, 0, 5, 2; every slot past index 3 gets 2.
					if (i == 0) {
						listSphere [i] = 3;
					} else if (i == 2 || i == 1) {
						listSphere [i] = 0;
					} else if (i == 3) {
						listSphere [i] = 5;
					} else {
						listSphere [i] = 2;
					}
					SPHERE = CheckAndSetSphereNumberWithConstantNumber (listSphere [i]);

				} else if (character_manager.GetCurrentPlayerCharacter()._tutorialProgress == "00204") {

					// For a 5-slot bar this gives 3, 1, 0, 0, 0.
					if (i == 0) {
						listSphere [i] = 3;
					} else if (i == 1) {
						listSphere [i] = 1;
					} else {
						listSphere [i] = 0;
					}
					SPHERE = CheckAndSetSphereNumberWithConstantNumber (listSphere[i]);

				} else if (character_manager.GetCurrentPlayerCharacter()._tutorialProgress == "00206") {

					// For a 5-slot bar this gives 3, 3, 3, 5, 2.
					if (i < 3) {
						listSphere [i] = 3;
					} else if (i == 3) {
						listSphere [i] = 5;
					} else {
						listSphere [i] = 2;
					}
					SPHERE = CheckAndSetSphereNumberWithConstantNumber (listSphere[i]);

				} else if (character_manager.GetCurrentPlayerCharacter()._tutorialProgress == "00701") {
					
					// Leading slots are fixed by job and the rest are rolled uniformly from 0 to
					// 5, as Random.Range excludes its int upper bound; a job matching none of the
					// four leaves the slot at the array default 0.
					if (character_manager.GetCurrentPlayerCharacter()._job == "warrior") {

						if (i == 0) {
							listSphere [i] = 2;
						} else if (i < 3) {
							listSphere [i] = 5;
						} else {
							listSphere [i] = UnityEngine.Random.Range(0, 6);
						}

					} else if (character_manager.GetCurrentPlayerCharacter()._job == "mage") {

						if (i == 0) {
							listSphere [i] = 0;
						} else if (i == 1) {
							listSphere [i] = 3;
						} else {
							listSphere [i] = UnityEngine.Random.Range(0, 6);
						}

					} else if (character_manager.GetCurrentPlayerCharacter()._job == "ranger") {

						if (i == 0) {
							listSphere [i] = 1;
						} else if (i == 1) {
							listSphere [i] = 3;
						} else if (i == 2) {
							listSphere [i] = 1;
						} else {
							listSphere [i] = UnityEngine.Random.Range(0, 6);
						}

					} else if (character_manager.GetCurrentPlayerCharacter()._job == "thief") {

						// One roll is copied into slots 1 and 2, so the first three slots share an
						// element.
						if (i == 0) {
							listSphere [i] = UnityEngine.Random.Range(0, 6);
						} else if (i < 3) {
							listSphere [i] = listSphere[i-1];
						} else {
							listSphere [i] = UnityEngine.Random.Range(0, 6);
						}

					}
					SPHERE = CheckAndSetSphereNumberWithConstantNumber (listSphere[i]);

				} else if (remain_sphere_strig == string.Empty) {
					// The weighted helper also sets SPHERE, so no separate prefab lookup follows.
					listSphere [i] = RandomSphereWithMaxColor ();
					listSphere [i] = CheckAndSetSphereNumberWithMaxColor (listSphere [i]);

				} else {
					// Reads one character per slot, so the saved string needs at least
					// MAX_NUMBERSPHERE single-digit values or Substring throws.
					listSphere [i] = int.Parse (remain_sphere_strig.Substring (i, 1));
					SPHERE = CheckAndSetSphereNumberWithConstantNumber (listSphere [i]);
				}
				// StartCoroutine runs CreateSphereObject up to its first yield at once, so the
				// sphere is created with the SPHERE just set and added to sphereDataList in this
				// iteration.
				StartCoroutine (CreateSphereObject (i, SPHERE));
			}
			currentSphereNum = 0;
			setIsCreate (true);

			// The queue is built after the bar; when currentNextSphere is 8 all eight entries are
			// new and the saved queue string is read.
			RefillNextSphereList (true);
			SetElementEffect (Character.Monster.element);
		}
	}

	IEnumerator CreateSphereObject (int index, GameObject newSphere)
	{
		Vector3 newScale = new Vector3 (75.0f, 75.0f, 1.0f);
		float startPos = CalculateStartPosition (newScale);

		// Spawned as a child of this object so slot positions are local to it.
		GameObject tempSphere = NGUITools.AddChild (this.gameObject, newSphere);
		tempSphere.transform.localPosition = CalculateSpherePositionInBar(startPos, index, newScale);

		tempSphere.name = "Sphere" + index;
		Button_Action tempButtonAction = tempSphere.GetComponent<Button_Action> ();
		tempButtonAction.newScale = newScale;
		tempButtonAction.ScaleSphere ();
		tempButtonAction.SetSphereComponent (Character, this, combo_num, UndoButton);
		tempButtonAction.index = index;
		tempButtonAction.canUse = true;
		sphereDataList.Add (tempButtonAction);

		yield return null;
	}

	//Effects
	private void CreateSphereEffect ()
	{
		// Creates correct, strong and weak effect objects for each slot at the bar sphere
		// positions, hidden until toggled, plus six absorb effects; the repeated fallback gives
		// five slots if this runs with a zero count.
		if (MAX_NUMBERSPHERE == 0) {
			MAX_NUMBERSPHERE = 5;
		}

		sphereCorrectEffectList = new GameObject[MAX_NUMBERSPHERE];
		strongElementEffectList = new GameObject[MAX_NUMBERSPHERE];
		weakElementEffectList = new GameObject[MAX_NUMBERSPHERE];
		tempElementStatus = new string[MAX_NUMBERSPHERE];

		Vector3 SphereSize = new Vector3(75.0f, 75.0f, 1.0f);
		float startPos = CalculateStartPosition (SphereSize);

		for (int Index = 0; Index < sphereCorrectEffectList.Length; Index++) {
			sphereCorrectEffectList [Index] = Instantiate (Sphere_Correct_Effect) as GameObject;
			sphereCorrectEffectList [Index].transform.parent = this.transform;
			sphereCorrectEffectList [Index].transform.localPosition = CalculateSpherePositionInBar (startPos, Index, SphereSize);
			sphereCorrectEffectList [Index].SetActive (false);

			strongElementEffectList [Index] = Instantiate (StrongEffect) as GameObject;
			strongElementEffectList [Index].transform.parent = this.transform;
			strongElementEffectList [Index].transform.localPosition = CalculateSpherePositionInBar (startPos, Index, SphereSize);
			strongElementEffectList [Index].SetActive (false);

			weakElementEffectList [Index] = Instantiate (WeakEffect) as GameObject;
			weakElementEffectList [Index].transform.parent = this.transform;
			weakElementEffectList [Index].transform.localPosition = CalculateSpherePositionInBar (startPos, Index, SphereSize);
			weakElementEffectList [Index].SetActive (false);

		}
		
		// Transform.Find returns null when this joint path is missing, which leaves the absorb
		// effects without a parent.
		var characterRightHand = Character.transform.Find ("RootJt/BodyJt/ChestJt/RtClavicalJt/RtShoulderJt/RtArmJt/RtHandJt");

		// Six entries indexed by element id in SetElementAbsorbEffect, so ElementAbsorbEffect
		// needs at least six prefabs.
		elementAbsorbList = new GameObject[6];

		for (int Index = 0; Index < elementAbsorbList.Length; Index++) {

			elementAbsorbList [Index] = Instantiate (ElementAbsorbEffect[Index]) as GameObject;
			elementAbsorbList [Index].transform.parent = characterRightHand;
			elementAbsorbList [Index].transform.localPosition = new Vector3 (0, 0, 0);
			elementAbsorbList [Index].SetActive (false);
		}
	}

	void SetSphereCorrectEffect (bool isOn, int index)
	{
		sphereCorrectEffectList [index].SetActive (isOn);
	}

	// Element Effects
	void ToggleElementEffect (bool isOn, int index)
	{
		// Turning on restores only what SetElementEffect last cached for the slot; a NEUTRAL or
		// unset status hides both effects.
		if (isOn) {
			if (tempElementStatus [index] == "STRONG") {
				strongElementEffectList [index].SetActive (true);
			} else if (tempElementStatus [index] == "WEAK") {
				weakElementEffectList [index].SetActive (true);
			} else {
				strongElementEffectList [index].SetActive (false);
				weakElementEffectList [index].SetActive (false);
			}
		} else {
			strongElementEffectList [index].SetActive (false);
			weakElementEffectList [index].SetActive (false);
		}
	}

	// To be called when the sphere object is created and when is combo is used
	public void SetElementEffect (string element)
	{
		// The element is stored so refills and ReturnSphere can re-evaluate against it. Each slot
		// uses the same tables as GetWinElement and GetLoseElement: strong marks the sphere
		// element that beats the target, weak the element it resists, and dark and light have no
		// weak case. An element outside the six leaves both effects hidden and keeps the slot's
		// previous cached status.
		currentSelectedElement = element;
		for (int Index = 0; Index < sphereCorrectEffectList.Length; Index++) {

			if (strongElementEffectList [Index].activeSelf) {
				strongElementEffectList [Index].SetActive(false);
			}
			if (weakElementEffectList [Index].activeSelf) {
				weakElementEffectList [Index].SetActive(false);
			}

			if (element == "water") {

				// STRONG: Wind
				if (listSphere[Index] == (int)elementEnum.Wind) {
					strongElementEffectList [Index].SetActive(true);
					weakElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "STRONG";

				// WEAK: Fire
				} else if (listSphere[Index] == (int)elementEnum.Fire) {
					strongElementEffectList [Index].SetActive(false);
					weakElementEffectList [Index].SetActive(true);
					tempElementStatus [Index] = "WEAK";

				// NORMAL
				} else {
					weakElementEffectList [Index].SetActive(false);
					strongElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "NEUTRAL";
				}
			} else if (element == "earth") {

				// STRONG: Fire
				if (listSphere[Index] == (int)elementEnum.Fire) {
					strongElementEffectList [Index].SetActive(true);
					weakElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "STRONG";

				// WEAK: Wind
				} else if (listSphere[Index] == (int)elementEnum.Wind) {
					strongElementEffectList [Index].SetActive(false);
					weakElementEffectList [Index].SetActive(true);
					tempElementStatus [Index] = "WEAK";

				} else {
					weakElementEffectList [Index].SetActive(false);
					strongElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "NEUTRAL";
				}
			} else if (element == "wind") {

				// STRONG: Earth
				if (listSphere[Index] == (int)elementEnum.Earth) {
					strongElementEffectList [Index].SetActive(true);
					weakElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "STRONG";

				// WEAK: Water
				} else if (listSphere[Index] == (int)elementEnum.Water) {
					strongElementEffectList [Index].SetActive(false);
					weakElementEffectList [Index].SetActive(true);
					tempElementStatus [Index] = "WEAK";

				} else {
					weakElementEffectList [Index].SetActive(false);
					strongElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "NEUTRAL";
				}
			} else if (element == "fire") {

				// STRONG: Water
				if (listSphere[Index] == (int)elementEnum.Water) {
					strongElementEffectList [Index].SetActive(true);
					weakElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "STRONG";

				// WEAK: Earth
				} else if (listSphere[Index] == (int)elementEnum.Earth) {
					strongElementEffectList [Index].SetActive(false);
					weakElementEffectList [Index].SetActive(true);
					tempElementStatus [Index] = "WEAK";

				} else {
					weakElementEffectList [Index].SetActive(false);
					strongElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "NEUTRAL";
				}
			} else if (element == "dark") {

				// STRONG: Light
				if (listSphere[Index] == (int)elementEnum.Light) {
					strongElementEffectList [Index].SetActive(true);
					weakElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "STRONG";
				} else {
					weakElementEffectList [Index].SetActive(false);
					strongElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "NEUTRAL";
				}
			} else if (element == "light") {

				// STRONG: Dark
				if (listSphere[Index] == (int)elementEnum.Dark) {
					strongElementEffectList [Index].SetActive(true);
					weakElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "STRONG";
				} else {
					weakElementEffectList [Index].SetActive(false);
					strongElementEffectList [Index].SetActive(false);
					tempElementStatus [Index] = "NEUTRAL";
				}
			}
		}
	}

	//Element With Monster to Increage Power
	void SetElementAbsorbEffect (bool isOn, int id)
	{
		elementAbsorbList [id].SetActive (isOn);
	}

	int RandomSphereWithMaxColor ()
	{
		// Returns 0 up to the sum of the six chance stats minus one, since the int Random.Range
		// excludes its upper bound; with every chance at 0 it returns 0.
		return UnityEngine.Random.Range (0, Character.Stat_Fire_Chance + Character.Stat_Wind_Chance + Character.Stat_Water_Chance + Character.Stat_Earth_Chance + Character.Stat_Dark_Chance + Character.Stat_Light_Chance);
	}

	/// <summary>
	/// Maps a roll onto cumulative inclusive thresholds in Water, Earth, Wind, Fire, Dark, Light
	/// order, sets SPHERE and returns the element id. With every chance 10 the roll is 0 to 59:
	/// 0-10 Water, 11-20 Earth, 21-30 Wind, 31-40 Fire, 41-50 Dark, 51-59 Light. The last branch
	/// takes every value above the Dark threshold, so some branch always sets SPHERE.
	/// </summary>
	int CheckAndSetSphereNumberWithMaxColor (int value)
	{
		int ret = 0;
		if (value <= Character.Stat_Water_Chance) {
			SPHERE = SP1;
			ret = (int)elementEnum.Water;

		} else if (value <= Character.Stat_Water_Chance + Character.Stat_Earth_Chance) {
			SPHERE = SP2;
			ret = (int)elementEnum.Earth;

		} else if (value <= Character.Stat_Water_Chance + Character.Stat_Earth_Chance + Character.Stat_Wind_Chance) {
			SPHERE = SP3;
			ret = (int)elementEnum.Wind;

		} else if (value <= Character.Stat_Water_Chance + Character.Stat_Earth_Chance + Character.Stat_Wind_Chance + Character.Stat_Fire_Chance) {
			SPHERE = SP4;
			ret = (int)elementEnum.Fire;

		} else if (value <= Character.Stat_Water_Chance + Character.Stat_Earth_Chance + Character.Stat_Wind_Chance + Character.Stat_Fire_Chance + Character.Stat_Dark_Chance) {
			SPHERE = SP5;
			ret = (int)elementEnum.Dark;

		} else if (value > Character.Stat_Water_Chance + Character.Stat_Earth_Chance + Character.Stat_Wind_Chance + Character.Stat_Fire_Chance + Character.Stat_Dark_Chance) {
			SPHERE = SP6;
			ret = (int)elementEnum.Light;
		}
		return ret;
	}

	/// <summary>
	/// Maps an element id to its prefab; any other value falls back to SP1.
	/// </summary>
	GameObject CheckAndSetSphereNumberWithConstantNumber (int value)
	{
		GameObject ret = SP1;

		if (value == (int)elementEnum.Water) {
			ret = SP1;
		} else if (value == (int)elementEnum.Earth) {
			ret = SP2;
		} else if (value == (int)elementEnum.Wind) {
			ret = SP3;
		} else if (value == (int)elementEnum.Fire) {
			ret = SP4;
		} else if (value == (int)elementEnum.Dark) {
			ret = SP5;
		} else if (value == (int)elementEnum.Light) {
			ret = SP6;
		}
		return ret;
	}

	public void RefilSphereList ()
	{
		// Also resets the selection count for the next turn.
		currentSphereNum = 0;
		//check the empty space from back				
		for (int i = MAX_NUMBERSPHERE - 1; i >= 0; i--) {
			if (listSphere [i] == -1) {
				//move next list to the sphere list
				listSphere [i] = listNextSphere [currentNextSphere];
				// Each coroutine copies the queued sphere's sprite and id before its first yield,
				// so this happens before RefillNextSphereList overwrites those queue objects.
				StartCoroutine (CreateRefillSphereObject (nextSphereDataList [currentNextSphere], sphereDataList [i], i));
				currentNextSphere++;
			}
		}
		RefillNextSphereList (false);
	}

	/// <summary>
	/// Reuses the bar object of the slot: it jumps to the queued sphere's world position, takes its
	/// sprite and id, and slides home. The queued object is hidden until RefillNextSphereList
	/// reactivates it.
	/// </summary>
	IEnumerator CreateRefillSphereObject (Button_Action refSphere, Button_Action refilSphere, int index)
	{
		Vector3 newScale = new Vector3 (75.0f, 75.0f, 1.0f);
		float startPos = CalculateStartPosition (newScale);

		//Fix the sphere position with previous number sphere
		refilSphere.transform.position = refSphere.transform.position;
		refilSphere.transform.name = "Sphere" + index;

		refilSphere.SetSphereSprite (refSphere.sphereSprite.spriteName);
		refilSphere.id = refSphere.id;
		refilSphere.index = index;
		refilSphere.canUse = true;

		refilSphere.gameObject.SetActive (true);
		refSphere.gameObject.SetActive (false);
		MoveSphereToList (refilSphere.gameObject, CalculateSpherePositionInBar(startPos, index, newScale), index);
		yield return null;
	}

	/// <summary>
	/// Moves to the slot after 0.1 s, then scales to bar size 0.75 after 0.2 s; element effects are
	/// recomputed at once because the slot's element just changed.
	/// </summary>
	void MoveSphereToList (GameObject sphere, Vector3 pos, int index)
	{
		iTween.MoveTo (sphere, iTween.Hash ("position", pos, "time", 0.1f, "delay", 0.1f, "islocal", true));
		iTween.ScaleTo (sphere, iTween.Hash ("scale", new Vector3 (0.75f, 0.75f, 1.0f), "time", 0.1f, "delay", 0.2f));
		SetElementEffect (currentSelectedElement);
	}

	/// <summary>
	/// Compacts the queue and regenerates the drawn tail. With currentNextSphere at 3, entries 3 to
	/// 7 move to 0 to 4 and entries 5 to 7 are generated. The parameter shadows the isCreate field;
	/// only when it is true is the saved queue string read and are missing queue objects created.
	/// </summary>
	void RefillNextSphereList (bool isCreate)
	{
		string remain_sphere_string = string.Empty;
		int remainRandomSpehreAmount = 8 - currentNextSphere;
		// Ascending order matters: each write goes to an index lower than every source still to be
		// read, so no undrawn entry is overwritten before it moves.
		for (int Index = 0; Index < remainRandomSpehreAmount; Index++) {
			listNextSphere [Index] = listNextSphere [currentNextSphere + Index];
			StartCoroutine (MoveNextSphereObject (nextSphereDataList [currentNextSphere + Index], nextSphereDataList [Index], Index));
		}

		if (isCreate) {
			remain_sphere_string = character_manager.GetCurrentPlayerCharacter ()._remainNextSphereList;
		}

		// Fixed layouts are keyed by queue index, so on a partial refill only indices from
		// remainRandomSpehreAmount upward take their values.
		for (int Index = remainRandomSpehreAmount; Index < 8; Index++) {

			if (character_manager.GetCurrentPlayerCharacter ()._currentPlayMode == playModeEnum.belphegor.ToString ()) {
				if (Index == 0) {
					listNextSphere [Index] = (int)elementEnum.Water;
				} else if (Index == 1) {
					listNextSphere [Index] = (int)elementEnum.Dark;
				} else if (Index == 2) {
					listNextSphere [Index] = (int)elementEnum.Fire;
				} else if (Index == 3) {
					listNextSphere [Index] = (int)elementEnum.Earth;
				} else {
					listNextSphere [Index] = UnityEngine.Random.Range(0, 6);
				}
				SPHERE = CheckAndSetSphereNumberWithConstantNumber (listNextSphere [Index]);

			} else if (character_manager.GetCurrentPlayerCharacter ()._tutorialProgress == "00204") {

				if (Index == 1 || Index == 2) {
					listNextSphere [Index] = (int)elementEnum.Earth;
				} else {
					listNextSphere [Index] = (int)elementEnum.Fire;
				}
				SPHERE = CheckAndSetSphereNumberWithConstantNumber (listNextSphere [Index]);

			} else if (remain_sphere_string == string.Empty) {
				listNextSphere [Index] = RandomSphereWithMaxColor ();
				listNextSphere [Index] = CheckAndSetSphereNumberWithMaxColor (listNextSphere [Index]);

			} else {
				// Reads the digit at the queue index, so the saved queue string needs eight
				// single-digit values.
				listNextSphere [Index] = int.Parse (remain_sphere_string.Substring (Index, 1));
				SPHERE = CheckAndSetSphereNumberWithConstantNumber (listNextSphere [Index]);
			}

			// On creation new objects are instantiated and added to nextSphereDataList only for
			// indices that have no object yet. Otherwise the existing objects are reused by index.
			if (isCreate && nextSphereDataList.Count <= Index) {
				StartCoroutine (CreateRefillNextSphereObject (Index, SPHERE));
			} else {
				StartCoroutine (MoveRefillNextSphereObject (listNextSphere [Index], nextSphereDataList [Index], Index));
			}
		}
		// Every entry is undrawn again, so the cursor returns to 0.
		currentNextSphere = 0;
		setIsCreate (true);
	}

	/// <summary>
	/// Spawns a queue sphere under NEXT_BAR_PANEL at x 345, scaled 0.27 and not usable, then slides
	/// it to its queue spot; adding it before the first yield keeps list order equal to queue
	/// index.
	/// </summary>
	IEnumerator CreateRefillNextSphereObject (int numberMoveSphere, GameObject newSphere)
	{
		Vector3 startPos = new Vector3 (345f, NEXT_BAR.transform.localPosition.y * 0.99f, 0.0f);
		Vector3 newScale = new Vector3 (0.27f, 0.27f, 1.0f);

		var tempSphere = Instantiate (newSphere) as GameObject;
		tempSphere.transform.parent = NEXT_BAR_PANEL.transform;
		tempSphere.transform.localPosition = startPos;
		tempSphere.name = "NextSphere" + numberMoveSphere;
		Button_Action tempButtonAction = tempSphere.GetComponent<Button_Action> ();
		tempButtonAction.transform.localScale = newScale;
		tempButtonAction.SetSphereComponent (Character, this, combo_num, UndoButton);
		tempButtonAction.canUse = false;
		nextSphereDataList.Add (tempButtonAction);
		MoveNextSphere (tempSphere, numberMoveSphere);
		yield return null;
	}

	/// <summary>
	/// Moves one undrawn entry forward: the object at the new index takes the position, sprite and
	/// id of the object at the old index, then slides to its new spot.
	/// </summary>
	IEnumerator MoveNextSphereObject (Button_Action refSphere, Button_Action refilSphere, int index)
	{
		//Fix the sphere position with previous number sphere
		refilSphere.transform.position = refSphere.transform.position;
		refilSphere.transform.name = "NextSphere" + index;

		refilSphere.SetSphereSprite (refSphere.sphereSprite.spriteName);
		refilSphere.id = refSphere.id;
		refilSphere.index = index;
		refilSphere.canUse = false;
		refilSphere.gameObject.SetActive (true);
		MoveNextSphere (refilSphere.gameObject, index);
		yield return null;
	}

	/// <summary>
	/// Reuses a queue object for a newly generated entry: it resets to the spawn point, takes
	/// sprite "Button_" plus the element name and the new id, and slides in.
	/// </summary>
	IEnumerator MoveRefillNextSphereObject (int id, Button_Action refilSphere, int index)
	{
		refilSphere.transform.localPosition = new Vector3 (345f, NEXT_BAR.transform.localPosition.y * 0.99f, 0.0f);
		refilSphere.transform.name = "NextSphere" + index;
		refilSphere.SetSphereSprite ("Button_" + ConvertElementIdToString(id));
		refilSphere.id = id;
		refilSphere.index = index;
		refilSphere.canUse = false;
		refilSphere.gameObject.SetActive (true);
		MoveNextSphere (refilSphere.gameObject, index);
		yield return null;
	}

	/// <summary>
	/// Queue spots are 29 units apart starting 139.5 right of NEXT_BAR: index 0 goes to NEXT_BAR.x
	/// + 139.5 and index 7 to + 342.5. Each index waits 0.02 s longer, from 0.1 s to 0.24 s, so the
	/// spheres arrive one after another.
	/// </summary>
	void MoveNextSphere (GameObject sphere, int index)
	{
		float sphereSize = 29;
		float startPos = NEXT_BAR.transform.localPosition.x + 125f + (sphereSize / 2f);
		float pos = startPos + (sphereSize * index);
		iTween.MoveTo (sphere, iTween.Hash ("x", pos, "time", 0.1f, "delay", 0.1f + (index * 0.02f), "islocal", true));
	}

	/// <summary>
	/// Handles a tap on slot index holding element id, ignored while the character attacks.
	/// CheckPosition reads currentSphereNum before the selection write increments it, so the first
	/// tap goes to combo position 0. The slot is then marked Using_To_Attack for ClearSphere, and
	/// its element stays in selectSphereList for ReturnSphere. id also indexes the six absorb
	/// effects and the combo particles.
	/// </summary>
	public void CheckDestroySphere (int id, int index)
	{
		if (!Character.isAttacking) {
			MoveSphere (sphereDataList [index].gameObject, CheckPosition (), index);
			if (CurrentCombo.atlas != Batle_UI_Atlas) { 	// Change current combo atlas if currently not in use
				CurrentCombo.atlas = Batle_UI_Atlas;
			}
			element = ConvertElementIdToString(id);
			CurrentCombo.spriteName = "Button_" + element;
			SetCurrentCombo (1);
			SetElementAbsorbEffect (true, id);
			selectSphereList_Index [currentSphereNum] = index;
			selectSphereList [currentSphereNum++] = listSphere [index];
			listSphere [index] = (int) sphereStatusEnum.Using_To_Attack;
			SetComboParticle (id);
			ToggleElementEffect (false, index);
		}
	}

	void MoveSphere (GameObject obj, Vector3 pos, int index)
	{
		// The correct effect turns on for the slot while the sphere shrinks to 0.2, moves after
		// 0.1 s and grows to 0.3 after 0.2 s.
		SetSphereCorrectEffect (true, index);
		iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (0.2f, 0.2f, 1.0f), "time", 0.1f));
		iTween.MoveTo (obj, iTween.Hash ("position", pos, "time", 0.1f, "delay", 0.1f, "islocal", true));
		iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (0.3f, 0.3f, 1.0f), "time", 0.1f, "delay", 0.2f));
	}

	Vector3 CheckPosition ()
	{
		// Fixed combo-area positions for the first seven taps, chosen by currentSphereNum; any
		// later tap goes to (-414, -314.5).
		Vector3 pos;

		if (currentSphereNum == 0) {
			pos = new Vector3 (282.5f, -212, 0.0f);
		} else if (currentSphereNum == 1) {
			pos = new Vector3 (311, -185, 0.0f);
		} else if (currentSphereNum == 2) {
			pos = new Vector3 (348, -175f, 0.0f);
		} else if (currentSphereNum == 3) {
			pos = new Vector3 (386.5f, -185f, 0.0f);
		} else if (currentSphereNum == 4) {
			pos = new Vector3 (412.5f, -214f, 0.0f);
		} else if (currentSphereNum == 5) {
			pos = new Vector3 (420.5f, -250.5f, 0.0f);
		} else if (currentSphereNum == 6) {
			pos = new Vector3 (410.5f, -287f, 0.0f);
		} else {
			pos = new Vector3 (-414f, -314.5f, 0.0f);
		}

		return pos;
	}

	public void SetCurrentCombo (int step)
	{
		// Step 0 disables the icon collider; 1 shows the icon at (347, -248) full size and enables
		// it; 2 and 4 disable and shrink it, with 2 also clearing used spheres; 3 parks it at
		// (1000, 1000). In steps 2 and 4 the zero-distance MoveBy serves as a 0.15 s timer whose
		// oncomplete calls this method with 3, moving the icon away after the shrink.
		if (step == 0) {
			currentComboCollider.enabled = false;
		} else if (step == 1) {
			CurrentCombo.transform.localPosition = new Vector3 (347f, -248f, 0f);
			TweenScale.Begin (CurrentCombo.gameObject, 0.1f, new Vector3 (1.0f, 1.0f, 1.0f));
			currentComboCollider.enabled = true;
		} else if (step == 2) {
			currentComboCollider.enabled = false;
			TweenScale.Begin (CurrentCombo.gameObject, 0.1f, new Vector3 (0.001f, 0.001f, 1.0f));
			iTween.MoveBy (this.gameObject, iTween.Hash ("x", 0, "time", 0.15f, "oncomplete", "SetCurrentCombo", "oncompleteparams", 3));
			ClearSphere ();
		} else if (step == 3) {
			CurrentCombo.transform.localPosition = new Vector3 (1000f, 1000f, 0);
		} else if (step == 4) {
			currentComboCollider.enabled = false;
			TweenScale.Begin (CurrentCombo.gameObject, 0.1f, new Vector3 (0.001f, 0.001f, 1.0f));
			iTween.MoveBy (this.gameObject, iTween.Hash ("x", 0, "time", 0.15f, "oncomplete", "SetCurrentCombo", "oncompleteparams", 3));
		}
	}

	void SetComboParticle (int elementNum)
	{
		int eNum = elementNum;

		// The first seven are hidden first so exactly one shows afterwards; elementNum must index
		// an existing entry.
		for (int i = 0; i < 7; i++) {
			combo_element_particle [i].SetActive (false);
		}
			
		combo_element_particle [eNum].SetActive (true);

	}

	void ClearSphere ()
	{
		// Only slots sent to the combo area are emptied and hidden; spheres still in the bar are
		// untouched, then isCreate is cleared.
		for (int i = MAX_NUMBERSPHERE - 1; i >= 0; i--) {
			if (listSphere [i] == (int) sphereStatusEnum.Using_To_Attack) {
				listSphere [i] = (int) sphereStatusEnum.Empty;
				sphereDataList [i].gameObject.SetActive (false);
			}
		}
		setIsCreate (false);
	}

	public void ReturnSphere ()
	{
		Vector3 newScale = new Vector3 (75.0f, 75.0f, 1.0f);
		float startPos = CalculateStartPosition (newScale);

		// Undoes the selection from last tap to first: each slot gets its recorded element back,
		// slides home and becomes usable again. Effects are then recomputed and the combo counter
		// reset because every slot holds an element again.
		while (currentSphereNum > 0) {
			int i = currentSphereNum - 1;

			listSphere [selectSphereList_Index [i]] = selectSphereList [i];
			MoveSphereReturn (sphereDataList [selectSphereList_Index [i]].gameObject, CalculateSpherePositionInBar(startPos, selectSphereList_Index[i], newScale));
			sphereDataList [selectSphereList_Index [i]].canUse = true;
			currentSphereNum--;

		}
		SetElementEffect (currentSelectedElement);
		combo_num.currentComboNum = 0;
	}

	void MoveSphereReturn (GameObject obj, Vector3 pos)
	{
		// Same tween shape as MoveSphere but ending at bar scale 0.75.
		iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (0.2f, 0.2f, 1.0f), "time", 0.1f));
		iTween.MoveTo (obj, iTween.Hash ("position", pos, "time", 0.1f, "delay", 0.1f, "islocal", true));
		iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (0.75f, 0.75f, 1.0f), "time", 0.1f, "delay", 0.2f));
	}

	public void ClearAllSphere ()
	{
		// Empties and hides each slot still holding a bar sphere; spheres in the combo area keep
		// their Using_To_Attack mark.
		for (int i = MAX_NUMBERSPHERE - 1; i >= 0; i--) {
			if (listSphere [i] != (int) sphereStatusEnum.Using_To_Attack && listSphere [i] != (int) sphereStatusEnum.Empty) {
				listSphere [i] = (int) sphereStatusEnum.Empty;
				sphereDataList [i].gameObject.SetActive (false);
			}
		}
		setIsCreate (false);
	}

	public void ClearAllNextSphere ()
	{
		// Empties the whole queue and sets the cursor to 8 so the next RefillNextSphereList
		// regenerates all eight entries.
		for (int i = 8 - 1; i >= 0; i--) {
			if (listNextSphere [i] != (int) sphereStatusEnum.Using_To_Attack && listNextSphere [i] != (int) sphereStatusEnum.Empty) {
				listNextSphere [i] = (int)sphereStatusEnum.Empty;
				nextSphereDataList [i].gameObject.SetActive (false);
			}
		}
		currentNextSphere = 8;
	}

	public void ClearAllSphereEffect ()
	{
		// Hides strong and weak effects only; cached statuses stay, so ToggleElementEffect can
		// bring them back.
		for (int i = MAX_NUMBERSPHERE - 1; i >= 0; i--) {
			ToggleElementEffect (false, i);
		}
	}

	public float CheckElementCombo (string monsterElement, int monsterNumber)
	{
		// Multiplier from the first selected sphere against the lowercased monster element: 2 when
		// it beats the monster, 0.2 when it is resisted, else 1, with Character.winElement for
		// that monster set to 1, -1 or 0. A Water first sphere against "Fire" gives 2.
		float dmgPercent = 1;
		int MyElement = selectSphereList [0];
		int WinElement = -1;
		int LoseElement = -1;

		if (monsterElement != string.Empty) {
			monsterElement = monsterElement.ToLower ();
		}

		WinElement = GetWinElement (monsterElement);
		LoseElement = GetLoseElement (monsterElement);

		if (MyElement == WinElement) {
			dmgPercent *= 2f;
			Character.winElement [monsterNumber] = 1;
		} else if (MyElement == LoseElement) {
			dmgPercent *= 0.2f;
			Character.winElement [monsterNumber] = -1;
		} else {
			Character.winElement [monsterNumber] = 0;
		}
		GameLogUtility.Log_Battle ("Skill with Element PERCENT = " + dmgPercent, 1);
		return dmgPercent;
	}

	//count sphere with same element
	public float CheckElementAttack_New (string monsterElement, int monsterNumber)
	{
		// Uses the last selected sphere and the run of equal elements ending at it: GetPlusPercent
		// scales by run length, then advantage doubles and disadvantage multiplies by 0.2, with no
		// advantage for an empty monster element. Fire, Water, Water, Water against fire gives a
		// run of 3, so 1.0 times 2 = 2.0; a single resisted sphere gives 0.4 times 0.2 = 0.08.
		// Needs currentSphereNum of at least 1 and updates Character.current_element.
		float dmgPercent = 1;

		int MyElement = selectSphereList [currentSphereNum - 1];
		int MyElementCount = countSelectElement (true);
		int WinElement = 0;
		int LoseElement = 0;

		if (monsterElement != string.Empty) {
			monsterElement = monsterElement.ToLower ();
		}
		WinElement = GetWinElement (monsterElement);
		LoseElement = GetLoseElement (monsterElement);
		dmgPercent *= GetPlusPercent (MyElementCount);

		if (MyElement == WinElement && monsterElement != string.Empty) {
			dmgPercent *= 2f;
			Character.winElement [monsterNumber] = 1;
		} else if (MyElement == LoseElement && monsterElement != string.Empty) {
			dmgPercent *= 0.2f;
			Character.winElement [monsterNumber] = -1;
		} else {
			Character.winElement [monsterNumber] = 0;
		}

		return dmgPercent;
	}

	/// <summary>
	/// Returns the sphere element that beats the target: water beats fire, earth beats wind, wind
	/// beats water, fire beats earth, and light and dark beat each other. Unknown or empty names
	/// give -1.
	/// </summary>
	public int GetWinElement (string targetElement)
	{
		int element = -1; // -1 = Error
		if (targetElement == elementsStrEnum.fire.ToString()) {
			element = (int)elementEnum.Water;
		} else if (targetElement == elementsStrEnum.wind.ToString()) {
			element = (int)elementEnum.Earth;
		} else if (targetElement == elementsStrEnum.water.ToString()) {
			element = (int)elementEnum.Wind;
		} else if (targetElement == elementsStrEnum.earth.ToString()) {
			element = (int)elementEnum.Fire;
		} else if (targetElement == elementsStrEnum.dark.ToString()) {
			element = (int)elementEnum.Light;
		} else if (targetElement == elementsStrEnum.light.ToString()) {
			element = (int)elementEnum.Dark;
		}
		return element;
	}

	/// <summary>
	/// Returns the sphere element the target resists: earth for fire, water for wind, fire for
	/// water, wind for earth. Dark, light and unknown names give -1.
	/// </summary>
	public int GetLoseElement (string targetElement)
	{
		int element = -1; // -1 = Error
		if (targetElement == elementsStrEnum.fire.ToString()) {
			element = (int)elementEnum.Earth;
		} else if (targetElement == elementsStrEnum.wind.ToString()) {
			element = (int)elementEnum.Water;
		} else if (targetElement == elementsStrEnum.water.ToString()) {
			element = (int)elementEnum.Fire;
		} else if (targetElement == elementsStrEnum.earth.ToString()) {
			element = (int)elementEnum.Wind;
		} else if (targetElement == elementsStrEnum.dark.ToString()) {
			element = -1;
		} else if (targetElement == elementsStrEnum.light.ToString()) {
			element = -1;
		}
		return element;
	}

	/// <summary>
	/// Run length to multiplier: 1 gives 0.4, 2 gives 0.75, 3 gives 1.0, 4 gives 1.1, 5 gives 1.2,
	/// 6 gives 1.35, 7 gives 1.45, 8 gives 1.55; 0 or more than 8 gives 1.
	/// </summary>
	public float GetPlusPercent (int countMyElement)
	{
		float percentValue = 1;
		if (countMyElement == 1) {
			percentValue += -0.6f;
		} else if (countMyElement == 2) {
			percentValue += -0.25f;
		} else if (countMyElement == 3) {
			percentValue += 0f;
		} else if (countMyElement == 4) {
			percentValue += 0.1f;
		} else if (countMyElement == 5) {
			percentValue += 0.2f;
		} else if (countMyElement == 6) {
			percentValue += 0.35f;
		} else if (countMyElement == 7) {
			percentValue += 0.45f;
		} else if (countMyElement == 8) {
			percentValue += 0.55f;
		}
		return percentValue;
	}

	/// <summary>
	/// Counts the selections at the end of selectSphereList sharing the last one's element,
	/// stopping at the first different one; Fire, Water, Water gives 2. With no selection the
	/// element stays -1 and the result is 1. With isChangeElement the character's current element
	/// is set too, and -1 becomes light because ConvertElementIdToString maps unmatched ids to
	/// light.
	/// </summary>
	public int countSelectElement (bool isChangeElement = true)
	{
		int countNum = 1;
		int element = -1;

		if (currentSphereNum - 1 >= 0) {
			element = selectSphereList [currentSphereNum - 1];
		}

		if (isChangeElement) {
			Character.current_element = ConvertElementIdToString(element);
		}
			
		//back
		for (int i = currentSphereNum - 2; i >= 0; i--) {
			if (selectSphereList [i] == element) {
				countNum++;
			} else {
				break;
			}
		}
		return countNum;
	}


	// Gets the correct combo pattern.
	public bool CheckCombination ()
	{
		// The input string concatenates the selected ids, so selections 0, 0, 1 give "001". When
		// the buff controller forbids combos, nothing else is touched, including currentAttackID.
		isUseCombo = false;
		string check = string.Empty;
		for (int i = 0; i < currentSphereNum; i++) {
			check += selectSphereList.GetValue (i);
		}

		if (!Character.buff_controller.CanUseCombo ()) {
			isUseCombo = false;

		} else {
			// Stays empty unless a usable skill with uses left is found; it becomes
			// currentAttackID.
			string command = string.Empty;
			comboGuideList = new System.Collections.Generic.List<string> ();
			comboNameList = new System.Collections.Generic.List<string> ();
			comboIdList = new System.Collections.Generic.List<string> ();
			comboUseCountList = new System.Collections.Generic.List<int> ();
			comboMaxCountList = new System.Collections.Generic.List<int> ();

			// Each pattern is matched position by position: X accepts any digit, Y repeats the
			// previous input digit, Z accepts 4 or 5, E accepts 0 to 3, and any other character
			// must match exactly. Input longer than the pattern fails.
			for (int skill_index = 0; skill_index < character_manager.GetCurrentPlayerCharacter ()._learnSkillList.Count; skill_index++) {

				char[] pattern = character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._pattern.ToCharArray ();
				char[] inputPatten = check.ToCharArray ();

				bool usable = true;
				int patternCount = 0;

				if (inputPatten.Length > pattern.Length) {
					usable = false;
				}
				// When the input is shorter than the pattern, the loop stops past the input with
				// usable false, yet patternCount equals the input length, so the skill enters the
				// guide as a prefix match. Pattern "0YX" with input "00" is guided but not usable;
				// input "001" matches fully and is usable.
				for (int i = 0; i < pattern.Length && usable; i++) {
					if (i > inputPatten.Length - 1 || pattern.Length < inputPatten.Length) {
						usable = false;
						break;
					}
					if (pattern [i] == 'X') {
						patternCount++;
					} else if (pattern [i] == 'Y') {
						if (inputPatten [i] != inputPatten [i - 1]) {
							usable = false;
							break;
						}
						patternCount++;
					} else if (pattern [i] == 'Z') {
						if (inputPatten [i] != '4' && inputPatten [i] != '5') {
							usable = false;
							break;
						}
						patternCount++;
					} else if (pattern [i] == 'E') {
						if (inputPatten [i] != '0' && inputPatten [i] != '1' && inputPatten [i] != '2' && inputPatten [i] != '3') {
							usable = false;
							break;
						}
						patternCount++;
					} else {
						if (inputPatten [i] != pattern [i]) {
							usable = false;
							break;
						}
						patternCount++;
					}
				}

				// Ends true only when the loop breaks on a usable skill with uses left, because
				// every other usable case sets it back to false.
				isUseCombo = usable;
				if (patternCount > 0 && patternCount == inputPatten.Length) {
					comboGuideList.Add (character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._pattern);
					comboNameList.Add (GameWordingUtility.Get_NormalLocalize(character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._name));
					comboIdList.Add (character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._id);
					comboMaxCountList.Add (int.Parse (character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._use_count));

					// The guide's used count comes from the count entry sharing the skill's group
					// id.
					int usedCountSkillIndex = character_manager.GetCurrentPlayerCharacter ()
						._learnSkillCountList.FindIndex (x => x.getSkillGroupId ()
							.Equals (int.Parse (character_manager.GetCurrentPlayerCharacter ()
								._learnSkillList [skill_index]._skill_group_id)));
					comboUseCountList.Add (character_manager.GetCurrentPlayerCharacter ()._learnSkillCountList [usedCountSkillIndex].getUsedCount ());

				}
				// A full match counts only if its group's used count is below the skill's use
				// count; an unparsable use count is treated as 0.
				if (usable) {
					int useCount;
					if (!int.TryParse (character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._use_count, out useCount)) {
						useCount = 0;
					}
					int index = character_manager.GetCurrentPlayerCharacter ()
						._learnSkillCountList.FindIndex (x => x.getSkillGroupId ()
							.Equals (int.Parse (character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._skill_group_id)) 
							&& useCount > x.getUsedCount ());
					
					if (index != -1) {
						SetComboParticle ((int)sphereEnum.ComboMatch);
						command = character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._id;

						// Skills of group 3103 set the character's current element from the first
						// selected sphere.
						if (character_manager.GetCurrentPlayerCharacter ()._learnSkillList [skill_index]._group_id == "3103") {
							int myElement = selectSphereList [0];
							Character.current_element = ConvertElementIdToString (myElement);
						}
						// The first usable skill in learned order wins; later skills are neither
						// checked nor added to the guide.
						break;
					} else {
						isUseCombo = false;
					}
				}
			}
			// The guide receives every prefix or full match collected before the loop stopped,
			// plus the raw input.
			comboGuideController.Check_ComboGuide (comboIdList, comboNameList, comboGuideList, check, comboMaxCountList ,comboUseCountList);
			Character.currentAttackID = command;
		}

		// Update current combo atlas when combo pattern is activated
		if (isUseCombo) {
			CurrentCombo.atlas = Combo_Atlas;
			// The combo icon sprite is named by the first four characters of the attack id, so the
			// id needs at least four.
			CurrentCombo.spriteName = Character.currentAttackID.Substring (0, 4);
			
		}
		return isUseCombo;
	}

	public string Get_AttackPatternSphere ()
	{
		// Joins every stored selection value and keeps the first currentSphereNum characters; with
		// single-digit values this equals the input string CheckCombination builds.
		return string.Join (string.Empty, selectSphereList.Select (x => x.ToString ())
			.ToArray ()).Substring (0, currentSphereNum);
	}

	public void HideComboGuide ()
	{
		comboGuideController.Hide_ComboGuide ();
	}

	// Functions
	private string ConvertElementIdToString (int id) {
		// Any id other than the first five elements maps to light, including -1 and status values.
		if (id == (int)elementEnum.Water) {
			return elementsStrEnum.water.ToString ();
		} else if (id == (int)elementEnum.Earth) {
			return elementsStrEnum.earth.ToString ();
		} else if (id == (int)elementEnum.Wind) {
			return elementsStrEnum.wind.ToString();
		} else if (id == (int)elementEnum.Fire) {
			return elementsStrEnum.fire.ToString ();
		} else if (id == (int)elementEnum.Dark) {
			return elementsStrEnum.dark.ToString ();
		} else {
			return elementsStrEnum.light.ToString ();
		}
	}

	/// <summary>
	/// Inverse of ConvertElementIdToString; any unmatched name maps to Light.
	/// </summary>
	private int ConvertElementStringToId (string element) {
		if (element == elementsStrEnum.water.ToString()) {
			return (int)elementEnum.Water;
		} else if (element == elementsStrEnum.earth.ToString()) {
			return (int)elementEnum.Earth;
		} else if (element == elementsStrEnum.wind.ToString()) {
			return (int)elementEnum.Wind;
		} else if (element == elementsStrEnum.fire.ToString()) {
			return (int)elementEnum.Fire;
		} else if (element == elementsStrEnum.dark.ToString()) {
			return (int)elementEnum.Dark;
		} else {
			return (int)elementEnum.Light;
		}
	}

	/// <summary>
	/// Returns the x of slot 0, the rightmost slot: BAR's x plus half the bar width. With 5 slots
	/// and 75-unit spheres it is BAR.x + 150.
	/// </summary>
	float CalculateStartPosition (Vector3 newScale) {
		return BAR.transform.localPosition.x + (newScale.x * ((MAX_NUMBERSPHERE - 1) / 2.0f));
	}

	/// <summary>
	/// Slots step left by 74.25 units (75 times 0.99) from startPos, slightly above BAR's y; with 5
	/// slots, slot 4 sits at BAR.x + 150 - 297 = BAR.x - 147.
	/// </summary>
	Vector3 CalculateSpherePositionInBar (float startPos, int index, Vector3 newScale) {
		return new Vector3(startPos - (index * (newScale.x * 0.99f)),
			BAR.transform.localPosition.y * 1.04f,
			0.0f);
	}


	public bool getIsCreate ()
	{
		return isCreate;
	}

	public void setIsCreate (bool newValue)
	{
		isCreate = newValue;
	}

	/// <summary>
	/// Checks each frame until the character reports remaining monsters, then lets monsters start
	/// by setting isMonsterStart.
	/// </summary>
	public IEnumerator StartGameAfterCamera ()
	{
		yield return new WaitUntil (() => Character.remainingMonsters > 0);
		Character.isMonsterStart = true;
	}

	// ****** Save and Load
	public void SetRemainSphereList ()
	{
		// Saves bar and queue as digit strings on the player character for CreateSphere and
		// RefillNextSphereList(true) to read back; bar values are appended from the highest slot
		// down to slot 0, queue values from 0 to 7.
		string remain_sphere_string = string.Empty;
		string remain_nextsphere_string = string.Empty;

		for (int i = MAX_NUMBERSPHERE - 1; i >= 0; i--) {
			remain_sphere_string += listSphere [i];
		}
		for (int j = 0; j < 8; j++) {
			remain_nextsphere_string += listNextSphere [j];
		}

		character_manager.GetCurrentPlayerCharacter ()._remainSphereList = remain_sphere_string;
		character_manager.GetCurrentPlayerCharacter ()._remainNextSphereList = remain_nextsphere_string;
	}
}
