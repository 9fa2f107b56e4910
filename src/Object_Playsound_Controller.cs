/*
 * Plays an inspector-assigned clip through a Game_Sound_Manager found by object name, both on
 * enable and on click. The enum chooses which manager method is used.
 */
using UnityEngine;
public class Object_Playsound_Controller : MonoBehaviour {
	
	private Game_Sound_Manager SoundManager;
	public AudioClip clip;
	public bool isAutoplay;
	public bool isOnClick;
	public bool isFirstTime;
	public PlayAudioType SFXType;

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        if (SoundManager == null)
        {
            // The manager is looked up once and cached. This throws if the scene has no object
            // with that exact name, or if that object has no such component.
            SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
        }

        // When isFirstTime starts false, the first enable only flips it to true without playing.
        // Autoplay therefore begins from the second enable onward.
        if (isFirstTime)
        {
            if (isAutoplay)
            {
                if (SFXType == PlayAudioType.PlaySFX_Battle_Interactive)
                {
                    SoundManager.PlaySFX_Battle_Interactive(clip);
                }
                else if (SFXType == PlayAudioType.PlaySFX_Heart_Crystal)
                {
                    SoundManager.PlaySFX_Heart_Crystal(clip);
                }
                else if (SFXType == PlayAudioType.PlaySFX_Monster_dead)
                {
                    SoundManager.PlaySFX_Monster_dead(clip);
                }
            }
        }
        else
        {
            isFirstTime = true;
        }
    }

    // Update is called once per frame
    void Update () {
	
	}

	void OnClick(){
		// Clicks play a sound only for the Battle_Interactive type; the other two types ignore
		// isOnClick.
		if(isOnClick && SFXType == PlayAudioType.PlaySFX_Battle_Interactive)
			SoundManager.PlaySFX_Battle_Interactive(clip);
	}

	public enum PlayAudioType {

		PlaySFX_Battle_Interactive,
		PlaySFX_Heart_Crystal,
		PlaySFX_Monster_dead
	}

}
