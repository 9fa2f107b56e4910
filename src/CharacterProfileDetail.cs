/*
 * Fills a character profile card from the given character and user data, putting a tag chosen from
 * the LoginType preference in front of the user ID name. The profile picture comes from the
 * UserDataManager's current user rather than from the userData argument, and its renderer is
 * hidden when that user has no sprite.
 */
using UnityEngine;

public class CharacterProfileDetail : MonoBehaviour
{
	[SerializeField] private SpriteRenderer FBProfileSprite;
	[SerializeField]
	private UISprite characterSprite;
	[SerializeField]
	private UILabel characterName;
	[SerializeField]
	private UILabel characterPower;

	[SerializeField]
	private UILabel userIDName;
	[SerializeField]
	private UILabel characterLV;

    public void SetCharacterProfile(PlayerCharacter characterData, UserData userData)
	{
		// For example, gender 1 and job 2 give the sprite name Player_icon_1_2.
		characterSprite.spriteName = "Player_icon_" + characterData._gender + "_" + characterData._job;
        var loginType = PlayerPrefs.GetString("LoginType");
        if (loginType == "im") {
			userIDName.text = "[iM] ";
		} else if (loginType == "facebook") {
			userIDName.text = "[FB] ";
		} else {
			userIDName.text = string.Empty;
		}

		// Only the first 14 characters of the ID name are appended after the tag.
		if (userData._userIDName.Length > 14)
		{
			userIDName.text =  userIDName.text + userData._userIDName.Substring(0, 14);
		}
		else
		{
			userIDName.text =  userIDName.text + userData._userIDName;
		}

		characterName.text = characterData._name;
		characterLV.text = "[LV." + characterData._lv + "]";
		characterPower.text = characterData.characterPower.ToString();

        var userDataManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
        if (userDataManager.GetCurrentUserData().FBProfileSprite != null)
        {
            FBProfileSprite.gameObject.SetActive(true);
            FBProfileSprite.sprite = userDataManager.GetCurrentUserData().FBProfileSprite;
        }
        else
        {
            FBProfileSprite.gameObject.SetActive(false);
        }
	}
}
