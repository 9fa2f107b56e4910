/*
 * Drains the sprite's fill by one fifth per second, emptying it in five seconds.
 */
using UnityEngine;

public class Shield_GuageReduction : MonoBehaviour {
  public UISprite Shield;
  
	void Start () {
	  
  }
	
	void Update () {
		if (Shield.fillAmount > 0)
		{
    	Shield.fillAmount -= Time.deltaTime/5;
		}
	}
}
