/*
 * Handles the wave-result button: a click while no wave is running moves its parent far off
 * screen, then spins the roulette for the next wave, or ends the tower when the player is dead or
 * no waves remain.
 */
using UnityEngine;

public class TOC_Wave : MonoBehaviour {

	private int score;
	public UISprite Digit1;
	public UISprite Digit2;
	public UISprite Digit3;
	public UISprite Digit4;
	public UISprite Digit5;
	public UISprite Digit6;
	
	private Character_Action Player;
	
	private TowerOfChampion_Controller TOC; 
	// Use this for initialization
	void Start () {
        TOC = GameObject.Find("UI/Camera").GetComponent<TowerOfChampion_Controller>();
	}
	
	void OnClick(){
		ContinueWave();
	}
	
	void ToMap(){
		GameSceneUtility.LoadScene("Map");
	}
	
 public void ContinueWave()
 {
   
    if(TOC.isStartWave == false)
     {
     
	// The main character is looked up on first use only.
	if(Player == null)
	{
    Player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
	}
	
	this.transform.parent.transform.position = new Vector3(-1000f,0,-10f);

      if(Player.isDead == false)
	      {
	          if(TOC.haveNextWave() == true)
	          {	
                  TOC.SpinRoulette();
	          }else{
                  TOC.EndTower();
	          }
	      }else{
          TOC.EndTower();
          }
     }
 }
 
	
}
