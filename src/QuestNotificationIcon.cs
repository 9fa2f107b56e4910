/*
 * Counts achievements and character quests whose status contains "complete", ignoring case, so
 * "completed" and "complete" count but "claimed" does not. It puts the count on the label and
 * shows the icon only when the count is above zero. The two managers are looked up once, under
 * Game_System_Manager.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using System.Linq;

public class QuestNotificationIcon : MonoBehaviour
{
    public GameObject       notiIcon;
    public UILabel          notiLable;

    CharacterManager characterManager;
    UserDataManager userManager;
    bool            isGetComponent;
    int             count_allQuestComplete = 0;

    void GetAllComponent()
    {
        if(!isGetComponent)
        {
            userManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
            characterManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager> ();
            isGetComponent = true;
        }
    }

    public void ShowNotiIcon(bool haveCompleteQuest = false)
    {
        GetAllComponent();

        bool showIcon = haveCompleteQuest;
        // The count is a field, so it is reset on each call before the lists are counted again.
        count_allQuestComplete = 0;

        if(userManager.GetCurrentUserData()._achievementList != null)
            count_allQuestComplete = userManager.GetCurrentUserData()._achievementList.FindAll(x=> !string.IsNullOrEmpty(x.getStatus()) && (x.getStatus().ToLower().Contains("complete"))).Count;

        // When haveCompleteQuest is true, the character quest list is skipped and only
        // achievements are counted; the icon still depends on that count alone.
        if(!showIcon && characterManager.GetCurrentPlayerCharacter()._questList != null)
            count_allQuestComplete += characterManager.GetCurrentPlayerCharacter()._questList.FindAll(x=> !string.IsNullOrEmpty(x.getStatus()) && (x.getStatus().ToLower().Contains("complete"))).Count;

        showIcon = count_allQuestComplete > 0;
        
        notiLable.text = count_allQuestComplete.ToString();
        notiIcon.SetActive(showIcon);
    }
}
