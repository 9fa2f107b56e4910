/*
 * Swaps the face material's main texture among four textures (Normal, Blink, Pain and Action) to
 * match what the character is doing. CallAction is the single entry point: it maps an action
 * string to one coroutine. SetAction then stops whatever face coroutine is running before it
 * starts the new one, so at most one sequence drives the face at a time through currentFace. The
 * public flags record the active state and decide which requests are honoured, and idle blinking
 * loops because each EyeBlink ends with another CallAction("eyeblink"). CurrentClass and
 * CurrentSex must be set before any action that reads them, since calling ToLower on a null string
 * throws.
 */
using System;
using System.Collections;
using UnityEngine;

public class Character_Face_Expression : MonoBehaviour
{
	public Material Face;

	public Texture Normal;

	public Texture Blink;

	public Texture Pain;

	public Texture Action;

	/// <summary>
	/// Set to "Normal" in Start and reset to it by Revive. EyeBlink only blinks while it is exactly
	/// "Normal"; otherwise it shows Pain and schedules no further blink.
	/// </summary>
	public string Character_Condition;

	/// <summary>
	/// SetAction clears isAttacking, isBlock and isHit before the next coroutine sets its own
	/// flags. It leaves isVictory and isDead alone, so once set they keep refusing eyeblink and hit
	/// requests until something else clears them; Revive clears isDead at its end.
	/// </summary>
	public bool isAttacking;

	public bool isHit;

	public bool isVictory;

	public bool isDead;

	public bool isBlock;

	public string CurrentClass;

	public string CurrentSex;

	/// <summary>
	/// Seconds EyeBlink waits before the next blink. It starts at 1.5 and is re-rolled after every
	/// blink.
	/// </summary>
	private float Blink_delay = 1.5f;

	/// <summary>
	/// Iterator of the face coroutine now running, kept so SetAction can stop it before starting
	/// another.
	/// </summary>
	private IEnumerator currentFace;

	private void Start()
	{
		// AlwaysAnimate keeps the Animation component on this object updating even when it is off
		// screen.
		base.gameObject.GetComponent< Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
		// A zero-duration iTween ColorTo sets the object's colour to white at once.
		iTween.ColorTo(this.gameObject, new Color(1f, 1f, 1f), 0f);
		// Takes the material of the first child renderer whose name contains "face" in any letter
		// case. Reading renderer.material gives that renderer its own material instance, so
		// texture swaps affect only this character. If no renderer matches, Face keeps the value
		// assigned in the Inspector.
		foreach (Renderer renderer in this.gameObject.GetComponentsInChildren<Renderer>())
		{
			if (renderer.name.ToLower().Contains("face"))
			{
				this.Face = renderer.material;
				break;
			}
		}
		this.Face.mainTexture = this.Normal;
		this.Character_Condition = "Normal";
		// Starts the idle blink loop. This goes through the eyeblink guard, so it only runs if no
		// flag has been set in the Inspector.
		this.CallAction("eyeblink");
	}

	/// <summary>
	/// Stopping first matters: without it two coroutines could write Face.mainTexture at once, and
	/// the older one would overwrite the newer expression.
	/// </summary>
	private void SetAction(IEnumerator newAction)
	{
		this.StopCurrentAction();
		this.currentFace = newAction;
		base.StartCoroutine(this.currentFace);
	}

	/// <summary>
	/// Clears the transient flags here because a stopped coroutine never reaches its own lines that
	/// would reset them.
	/// </summary>
	private void StopCurrentAction()
	{
		this.isAttacking = false;
		this.isBlock = false;
		this.isHit = false;
		if (this.currentFace != null)
		{
			base.StopCoroutine(this.currentFace);
		}
	}

	/// <summary>
	/// Null and unknown strings do nothing and leave the current expression running. "hit" is
	/// refused while attacking, blocking, dead or in victory; "eyeblink" is also refused while
	/// being hit, so a blink cannot cut short a pain, attack or skill face. Every other known
	/// action replaces the current coroutine unconditionally. For example, CallAction("hit") during
	/// Attack is ignored, while CallAction("attack") during CharGetHit stops the hit and clears
	/// isHit.
	/// </summary>
	public void CallAction(string newAction)
	{
		if (newAction != null)
		{
			if (!(newAction == "eyeblink"))
			{
				if (!(newAction == "hit"))
				{
					if (!(newAction == "attack"))
					{
						if (!(newAction == "block"))
						{
							if (!(newAction == "dead"))
							{
								if (!(newAction == "revive"))
								{
									if (!(newAction == "victory"))
									{
										if (!(newAction == "warriorskilla"))
										{
											if (!(newAction == "warriorskillb"))
											{
												if (!(newAction == "warriorskillc"))
												{
													if (!(newAction == "mageskilla"))
													{
														if (!(newAction == "mageskillb"))
														{
															if (!(newAction == "thiefskillb"))
															{
																if (!(newAction == "otherskill"))
																{
																	// "endskill" starts EyeBlink directly and skips the
																	// eyeblink guard. SetAction has already cleared the
																	// isAttacking left set by a skill coroutine, so
																	// later hit and eyeblink requests are accepted again
																	// unless isDead or isVictory is set.
																	if (newAction == "endskill")
																	{
																		this.SetAction(this.EyeBlink());
																		return;
																	}
																}
																else
																{
																	this.SetAction(this.OtherSkill());
																}
															}
															else
															{
																this.SetAction(this.Thief_Skill_B());
															}
														}
														else
														{
															this.SetAction(this.Mage_Skill_B());
														}
													}
													else
													{
														this.SetAction(this.Mage_Skill_A());
													}
												}
												else
												{
													this.SetAction(this.Warrior_Skill_C());
												}
											}
											else
											{
												this.SetAction(this.Warrior_Skill_B());
											}
										}
										else
										{
											this.SetAction(this.Warrior_Skill_A());
										}
									}
									else
									{
										this.SetAction(this.Victory());
									}
								}
								else
								{
									this.SetAction(this.Revive());
								}
							}
							else
							{
								this.SetAction(this.CharDead());
							}
						}
						else
						{
							this.SetAction(this.Block());
						}
					}
					else
					{
						this.SetAction(this.Attack());
					}
				}
				else if (!this.isAttacking && !this.isVictory && !this.isDead && !this.isBlock)
				{
					this.SetAction(this.CharGetHit());
				}
			}
			else if (!this.isVictory && !this.isDead && !this.isAttacking && !this.isHit && !this.isBlock)
			{
				this.SetAction(this.EyeBlink());
			}
		}
	}

	/// <summary>
	/// Waits Blink_delay and shows Blink for 0.05 s. It then schedules the next blink through
	/// CallAction, which stops this iterator and starts a fresh one, so the loop runs one coroutine
	/// per blink.
	/// </summary>
	private IEnumerator EyeBlink()
	{
		if (this.Character_Condition == "Normal")
		{
			yield return new WaitForSeconds(this.Blink_delay);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.05f);
			this.Face.mainTexture = this.Normal;
			// The integer Random.Range excludes its upper bound, so 0 comes up one time in ten. In
			// that case the next blink follows after only 0.1–0.2 s, giving a quick double blink;
			// otherwise it waits 4–6 s.
			if (UnityEngine.Random.Range(0, 10) == 0)
			{
				this.Blink_delay = UnityEngine.Random.Range(0.1f, 0.2f);
			}
			else
			{
				this.Blink_delay = UnityEngine.Random.Range(4f, 6f);
			}
			// Goes through the eyeblink guard, so the loop ends here if a refusing flag has been
			// set directly on the component during the wait.
			this.CallAction("eyeblink");
		}
		else
		{
			// Any condition other than "Normal" shows Pain and ends the loop without scheduling
			// another blink.
			this.Face.mainTexture = this.Pain;
		}
		yield break;
	}

	/// <summary>
	/// Shows Pain for a time that depends on class and sex, then returns to Normal and blinking.
	/// isHit stays true for that time, which is what makes the eyeblink guard refuse blinks
	/// meanwhile.
	/// </summary>
	private IEnumerator CharGetHit()
	{
		this.isHit = true;
		this.isAttacking = false;
		this.isBlock = false;
		this.Face.mainTexture = this.Pain;
		// Delays: warrior 0.5 s; mage 1.1 s female, 0.9 s otherwise; ranger 0.8 s female, 0.65 s
		// otherwise; thief 0.8 s. Any other class keeps 0, so the Pain face is replaced almost at
		// once.
		float delay = 0f;
		if (this.CurrentClass.ToLower() == "warrior")
		{
			delay = 0.5f;
		}
		else if (this.CurrentClass.ToLower() == "mage")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				delay = 1.1f;
			}
			else
			{
				delay = 0.9f;
			}
		}
		else if (this.CurrentClass.ToLower() == "ranger")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				delay = 0.8f;
			}
			else
			{
				delay = 0.65f;
			}
		}
		else if (this.CurrentClass.ToLower() == "thief")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				delay = 0.8f;
			}
			else
			{
				delay = 0.8f;
			}
		}
		yield return new WaitForSeconds(delay);
		this.isHit = false;
		this.Face.mainTexture = this.Normal;
		this.CallAction("eyeblink");
		yield break;
	}

	/// <summary>
	/// A ranger shows Normal for 0.6 s and then Action for 0.8 s, 1.4 s in all; both sex branches
	/// are the same. Every other class shows Action for 1.8 s. Each path clears isAttacking before
	/// calling eyeblink, because the guard would otherwise refuse the request.
	/// </summary>
	private IEnumerator Attack()
	{
		this.isAttacking = true;
		this.isHit = false;
		this.isBlock = false;
		if (this.CurrentClass.ToLower() == "ranger")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.6f);
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(0.8f);
				this.isAttacking = false;
				this.Face.mainTexture = this.Normal;
				this.CallAction("eyeblink");
			}
			else
			{
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.6f);
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(0.8f);
				this.isAttacking = false;
				this.Face.mainTexture = this.Normal;
				this.CallAction("eyeblink");
			}
		}
		else
		{
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(1.8f);
			this.isAttacking = false;
			this.Face.mainTexture = this.Normal;
			this.CallAction("eyeblink");
		}
		yield break;
	}

	/// <summary>
	/// A ranger holds Action for 2 s and any other class for 1.8 s. isBlock is cleared before the
	/// eyeblink request for the same reason as in Attack.
	/// </summary>
	private IEnumerator Block()
	{
		this.isBlock = true;
		this.isAttacking = false;
		this.isHit = false;
		if (this.CurrentClass.ToLower() == "ranger")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(2f);
				this.isBlock = false;
				this.Face.mainTexture = this.Normal;
				this.CallAction("eyeblink");
			}
			else
			{
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(2f);
				this.isBlock = false;
				this.Face.mainTexture = this.Normal;
				this.CallAction("eyeblink");
			}
		}
		else
		{
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(1.8f);
			this.isBlock = false;
			this.Face.mainTexture = this.Normal;
			this.CallAction("eyeblink");
		}
		yield break;
	}

	/// <summary>
	/// Sets isDead, which makes CallAction refuse both hit and eyeblink. It ends without scheduling
	/// a blink, so the face stays as left here until another action such as revive arrives. Only a
	/// male mage changes the face again, from Pain to Blink after 1.5 s.
	/// </summary>
	private IEnumerator CharDead()
	{
		this.isDead = true;
		this.isBlock = false;
		this.isAttacking = false;
		this.isHit = false;
		this.Face.mainTexture = this.Pain;
		if (this.CurrentClass.ToLower() == "mage" && this.CurrentSex.ToLower() == "male")
		{
			yield return new WaitForSeconds(1.5f);
			this.Face.mainTexture = this.Blink;
		}
		yield break;
	}

	/// <summary>
	/// Character_Condition is restored first so that the EyeBlink started at the end blinks instead
	/// of showing Pain. isDead stays true for the whole sequence and is cleared just before the
	/// eyeblink request, which would otherwise be refused. Totals: female warrior
	/// 2.6+0.65+0.2+0.18+0.14+2 = 5.77 s; male warrior 3.3+0.53+0.26 = 4.09 s; any other class
	/// 3.3+0.79 = 4.09 s.
	/// </summary>
	private IEnumerator Revive()
	{
		this.Character_Condition = "Normal";
		this.Face.mainTexture = this.Blink;
		if (this.CurrentClass.ToLower() == "warrior")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				yield return new WaitForSeconds(2.6f);
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.65f);
				this.Face.mainTexture = this.Blink;
				yield return new WaitForSeconds(0.2f);
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.18f);
				this.Face.mainTexture = this.Blink;
				yield return new WaitForSeconds(0.14f);
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(2f);
				this.isDead = false;
				this.Face.mainTexture = this.Normal;
				this.CallAction("eyeblink");
			}
			else
			{
				yield return new WaitForSeconds(3.3f);
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.53f);
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(0.26f);
				this.isDead = false;
				this.Face.mainTexture = this.Normal;
				this.CallAction("eyeblink");
			}
		}
		else
		{
			yield return new WaitForSeconds(3.3f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.79f);
			this.isDead = false;
			this.Face.mainTexture = this.Normal;
			this.CallAction("eyeblink");
		}
		yield break;
	}

	/// <summary>
	/// Sets isVictory and ends without an eyeblink request. StopCurrentAction does not clear
	/// isVictory, so hit and eyeblink stay refused afterwards and the branch's last texture
	/// remains. The final face is Action for a female mage and a male thief, Blink for a female
	/// thief, and Normal in every other case.
	/// </summary>
	private IEnumerator Victory()
	{
		this.isVictory = true;
		this.isBlock = false;
		this.isAttacking = false;
		this.isHit = false;
		yield return new WaitForSeconds(0.1f);
		if (this.CurrentClass.ToLower() == "mage")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				this.Face.mainTexture = this.Action;
			}
			else
			{
				this.Face.mainTexture = this.Blink;
				yield return new WaitForSeconds(1.3f);
				this.Face.mainTexture = this.Normal;
			}
		}
		else if (this.CurrentClass.ToLower() == "warrior")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.5f);
				this.Face.mainTexture = this.Blink;
				yield return new WaitForSeconds(0.21f);
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.75f);
				this.Face.mainTexture = this.Blink;
				yield return new WaitForSeconds(0.4f);
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(1.3f);
				this.Face.mainTexture = this.Blink;
				yield return new WaitForSeconds(0.55f);
				this.Face.mainTexture = this.Normal;
			}
			else
			{
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.25f);
				this.Face.mainTexture = this.Blink;
				yield return new WaitForSeconds(0.25f);
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(1f);
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.92f);
				this.Face.mainTexture = this.Blink;
				yield return new WaitForSeconds(0.2f);
				this.Face.mainTexture = this.Normal;
			}
		}
		else if (this.CurrentClass.ToLower() == "ranger")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(1f);
				this.Face.mainTexture = this.Normal;
			}
			else
			{
				this.Face.mainTexture = this.Normal;
			}
		}
		else if (this.CurrentClass.ToLower() == "thief")
		{
			if (this.CurrentSex.ToLower() == "female")
			{
				this.Face.mainTexture = this.Action;
				yield return new WaitForSeconds(1.7f);
				this.Face.mainTexture = this.Normal;
				yield return new WaitForSeconds(0.8f);
				this.Face.mainTexture = this.Blink;
			}
			else
			{
				this.Face.mainTexture = this.Action;
			}
		}
		else
		{
			this.Face.mainTexture = this.Normal;
		}
		yield break;
	}

	/// <summary>
	/// Each skill coroutine plays a fixed texture timeline and ends without clearing isAttacking or
	/// requesting a blink. The last texture therefore stays, and hit and eyeblink remain refused
	/// until another action, such as "endskill", replaces the coroutine. Female: 11.39 s, ending on
	/// Normal; any other value: 10.55 s, also ending on Normal.
	/// </summary>
	private IEnumerator Warrior_Skill_A()
	{
		this.isAttacking = true;
		this.isHit = false;
		this.isBlock = false;
		this.Face.mainTexture = this.Normal;
		if (this.CurrentSex.ToLower() == "female")
		{
			yield return new WaitForSeconds(0.8f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.42f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.41f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.8f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(1.2f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.3f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.28f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(2f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.6f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.35f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.3f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.16f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.62f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.15f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(3f);
			this.Face.mainTexture = this.Normal;
		}
		else
		{
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.9f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.21f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.51f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.3f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.3f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(1.4f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.15f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.18f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.2f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(2f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.6f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.4f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.4f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(3f);
			this.Face.mainTexture = this.Normal;
		}
		yield break;
	}

	/// <summary>
	/// Both branches last 7.5 s (3.3+0.35+0.85+3 and 3.2+0.5+0.8+3) and end on Normal. The female
	/// branch starts on Normal, the other on Action.
	/// </summary>
	private IEnumerator Warrior_Skill_B()
	{
		this.isAttacking = true;
		this.isHit = false;
		this.isBlock = false;
		this.Face.mainTexture = this.Normal;
		if (this.CurrentSex.ToLower() == "female")
		{
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(3.3f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.35f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.85f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(3f);
			this.Face.mainTexture = this.Normal;
		}
		else
		{
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(3.2f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.5f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.8f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(3f);
			this.Face.mainTexture = this.Normal;
		}
		yield break;
	}

	/// <summary>
	/// Female lasts 8.76 s and ends on Normal. Any other value lasts 8.25 s, includes a 1 s Pain
	/// frame near the end and ends on Action.
	/// </summary>
	private IEnumerator Warrior_Skill_C()
	{
		this.isAttacking = true;
		this.isHit = false;
		this.isBlock = false;
		this.Face.mainTexture = this.Normal;
		if (this.CurrentSex.ToLower() == "female")
		{
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.55f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.6f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.35f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.75f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.15f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.8f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.13f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(1f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.5f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.18f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.2f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(1.5f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.35f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(1.5f);
			this.Face.mainTexture = this.Normal;
		}
		else
		{
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.55f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.85f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.8f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.2f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.55f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.35f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(1.6f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.15f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(2.1f);
			this.Face.mainTexture = this.Pain;
			yield return new WaitForSeconds(1f);
			this.Face.mainTexture = this.Action;
		}
		yield break;
	}

	/// <summary>
	/// Female runs 6.36 s and any other value 5.63 s; both end on Action.
	/// </summary>
	private IEnumerator Mage_Skill_A()
	{
		this.isAttacking = true;
		this.isHit = false;
		this.isBlock = false;
		this.Face.mainTexture = this.Normal;
		if (this.CurrentSex.ToLower() == "female")
		{
			yield return new WaitForSeconds(1f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.08f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.08f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.4f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.95f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.95f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.4f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.3f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(1.2f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.8f);
			this.Face.mainTexture = this.Action;
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.6f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.5f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.08f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(2.4f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.55f);
			this.Face.mainTexture = this.Action;
		}
		yield break;
	}

	/// <summary>
	/// This test checks for "male", unlike Mage_Skill_A, so any other value takes the second
	/// branch. Male: 2.4+1.2+0.4+0.8 = 4.8 s with a Pain frame; other: 4.98 s. Both end on Action.
	/// </summary>
	private IEnumerator Mage_Skill_B()
	{
		this.isAttacking = true;
		this.isHit = false;
		this.isBlock = false;
		this.Face.mainTexture = this.Normal;
		if (this.CurrentSex.ToLower() == "male")
		{
			yield return new WaitForSeconds(2.4f);
			this.Face.mainTexture = this.Pain;
			yield return new WaitForSeconds(1.2f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.4f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.8f);
			this.Face.mainTexture = this.Action;
		}
		else
		{
			yield return new WaitForSeconds(2.1f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.3f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.15f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(0.4f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.85f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.08f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.2f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(0.5f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.2f);
			this.Face.mainTexture = this.Action;
		}
		yield break;
	}

	/// <summary>
	/// Only "male" gets a timeline: 7.3 s, ending on Action. Any other value sets Normal and
	/// finishes at once, still leaving isAttacking set.
	/// </summary>
	private IEnumerator Thief_Skill_B()
	{
		this.isAttacking = true;
		this.isHit = false;
		this.isBlock = false;
		this.Face.mainTexture = this.Normal;
		if (this.CurrentSex.ToLower() == "male")
		{
			yield return new WaitForSeconds(0.5f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.2f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(2.5f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Action;
			yield return new WaitForSeconds(2.9f);
			this.Face.mainTexture = this.Normal;
			yield return new WaitForSeconds(1f);
			this.Face.mainTexture = this.Blink;
			yield return new WaitForSeconds(0.1f);
			this.Face.mainTexture = this.Action;
		}
		yield break;
	}

	/// <summary>
	/// Holds Normal for 1 s and ends; isAttacking stays set, as with the other skills.
	/// </summary>
	private IEnumerator OtherSkill()
	{
		this.isAttacking = true;
		this.isHit = false;
		this.isBlock = false;
		this.Face.mainTexture = this.Normal;
		yield return new WaitForSeconds(1f);
		yield break;
	}
}
