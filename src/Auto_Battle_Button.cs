/*
 * Drives the on-screen auto-battle toggle and the 2x-speed toggle. It gets the AutoPlayController
 * from the object named "Game_System_Manager" and registers itself with it. At start it hides the
 * button, waits until the controller reports the player is available, and then shows it and starts
 * or stops auto play, depending on whether the tutorial is passed and auto is enabled. The
 * sprite's alpha also serves as display state: 0 means hidden, 0.5 means visible but off, 1 means
 * on.
 */
using UnityEngine;
using System.Collections;

public class Auto_Battle_Button : MonoBehaviour {
	public UISprite autoButton;
    public UISprite speed2XButton;
	public UILabel Auto_Text;
	public GameObject Active_Particle;
	public GameObject AutoCollider;
	public GameObject chatButton;
	public GameObject PotionIcon;
	
	private AutoPlayController autoController;
	private bool isActive;
	/// <summary>
	/// False while the button is unusable and during the 3-second cooldown after each toggle, so
	/// repeated clicks are dropped.
	/// </summary>
	private bool canClick;

	/// <summary>
	/// Lets GetAllComponent run its lookup only once, even though both Start and CheckActiveAuto
	/// call it.
	/// </summary>
	private bool isGetComponent = false;

	void Start (){
		GetAllComponent();

		StartCoroutine("CheckButton");
	}
	void GetAllComponent(){
		if(!isGetComponent){
			autoController = GameObject.Find("Game_System_Manager").GetComponent<AutoPlayController>();

            autoController.SetButton(this);
            
			isGetComponent = true;
		}
	}
	void OnClick(){
		if(canClick){
			ToggleButton();
		}
	}
	IEnumerator CheckButton(){
		HideButton();
		yield return new WaitUntil(() => autoController.CheckPlayerIsAvailable() == true);

		if(autoController.Get_PassTutorial() && autoController.Get_EnableAuto()){
			canClick = true;

			if(autoController.Get_ButtonOn()){
				// When auto was left on, the button appears after a 1-second delay and auto play
				// restarts.
				yield return new WaitForSeconds(1f);

				ShowButton();

				autoController.StartAuto();
			}
			else{
				ShowButton();

				autoController.StopOldAuto(false);
			}
		}
		else{
			canClick = false;

			autoController.StopOldAuto(false);
		}
	}
	void ToggleButton(){
		if(!isActive){
			autoController.StartAuto();
		}
		else{
			autoController.StopOldAuto(false);
		}

		StartCoroutine("ButtonCooldown");
	}
    /// <summary>
    /// Flips the controller's speed flag and shows the button at full alpha when it is on and at
    /// half alpha when it is off.
    /// </summary>
    public void ToggleSpeed2XButton()
    {
        bool toggle = !autoController.isSpeed2X;
        autoController.SetSpeed2X(toggle, true);
        if (toggle)
        {
            speed2XButton.alpha = 1;
        }
        else
        {
            speed2XButton.alpha = 0.5f;
        }
    }
    public void Button_On(){
		isActive = true;

		// Only changes the sprite's look when the button is visible, so a hidden button stays
		// hidden while its state still becomes on.
		if(autoButton.alpha > 0f){
			autoButton.alpha = 1f;
            chatButton.SetActive(true);

            // The potion icon is shown when the autopotion setting is "on" or has no stored value.
            if (PlayerPrefs.GetString("autopotion") == "on" || PlayerPrefs.GetString("autopotion") == string.Empty){
				if(PotionIcon != null){
					PotionIcon.SetActive(true);
                    Debug.Log("button_on");
				}
			}
		}
		
		Active_Particle.SetActive(true);
		AutoCollider.SetActive(true);
		
		autoController.Set_ButtonOn(true);

        // A stored ButtonSpeed2X of 0 dims the speed button. Any other value shows it at full
        // alpha and re-applies 2x speed.
        if (PlayerPrefs.GetInt("ButtonSpeed2X") == 0)
        {
            speed2XButton.alpha = 0.5f;
        }
        else
        {
            speed2XButton.alpha = 1;
            autoController.SetSpeed2X(true, false);
        }
    }
	public void Button_Off(){
		isActive = false;

		if(autoButton.alpha > 0f){
			autoButton.alpha = 0.5f;

			if (PlayerPrefs.GetString("autopotion") == "on" || PlayerPrefs.GetString("autopotion") == string.Empty){
				if(PotionIcon != null){
					PotionIcon.SetActive(false);
				}
			}
		}
		
		Active_Particle.SetActive(false);
		AutoCollider.SetActive(false);
		
		autoController.Set_ButtonOn(false);
        // The speed button is always hidden while auto is off.
        speed2XButton.alpha = 0;
    }
	public void HideButton(){
		if(autoButton.alpha != 0f){
			autoButton.alpha = 0f;
			Auto_Text.alpha = 0f;
			Active_Particle.SetActive(false);
			AutoCollider.SetActive(false);
			chatButton.SetActive(false);

			if(PotionIcon != null){
				PotionIcon.SetActive(false);
			}
		}

        speed2XButton.alpha = 0;
    }
	public void ShowButton(){
		// Skips the update if the button is already at full alpha or auto is not available.
		if(autoController.Get_PassTutorial() && autoController.Get_EnableAuto() && autoButton.alpha != 1f){
			if(isActive){
				autoButton.alpha = 1f;
			}
			else{
				autoButton.alpha = 0.5f;
			}
			Auto_Text.alpha = 1f;
			Active_Particle.SetActive(isActive);
			AutoCollider.SetActive(isActive);
            chatButton.SetActive(true);
        }
	}
	IEnumerator ButtonCooldown(){
		canClick = false;
		yield return new WaitForSeconds(3f);
		canClick = true;
	}
	public bool CheckActiveAuto(){
		// Makes sure the controller has been fetched, because Attack_Controller can call this
		// before this object's Start has run.
		GetAllComponent();
		
		return autoController.Get_ActiveAuto();
	}
	public bool Get_ButtonActive(){
		return isActive;
	}
}
