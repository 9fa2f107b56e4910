/*
 * Fills one quest entry from a network quest object, a Quest detail and a target amount: the name,
 * the description, the progress label and bar, the completion marker and the click callbacks.
 * Set_Quest sets up a regular entry, with its name, description and reward button, and then its
 * progress. Set_DailyQuest sets up only the progress. Both store their arguments in fields first,
 * because the display methods read only those fields. isGetComponent makes the child lookups run
 * once, and the daily path looks under Reward_Box rather than Progress. The collect callback is
 * attached only for a completed status.
 */
using UnityEngine;

public class QuestDetailSetting : MonoBehaviour
{
	com.pelroFen.chaosSphere.common.networkObject.Quest		    currentQuest;

	// Button
	EventDelegate.Callback	    rewardButtonEvent;
	EventDelegate.Callback	    collectButtonEvent;

	
	Quest	currentQuestDetail;
	
	UIButton		        questRewardButton;
	UIButton		        questCollectButton;
	UISprite		        questCompleteSprite;
    UISprite		        questProgressBar;
    UILabel		            questName;
	UILabel		            questDesc;
	UILabel		            questProgress;
	
	bool			        isGetComponent;
	/// <summary>
	/// The target amount; it is the divisor for progress and replaces "*" in the description.
	/// </summary>
	int			            completeAmount;
    void GetAllComponent()
	{

		questName = transform.Find ("Inner_Frame/Quest_Name").GetComponent<UILabel>();
		questDesc = transform.Find ("Inner_Frame/Quest_Description").GetComponent<UILabel>();
		questProgress = transform.Find ("Inner_Frame/Progress/Button/Progress_Bar/Label").GetComponent<UILabel>();
		
		questProgressBar = transform.Find ("Inner_Frame/Progress/Button/Progress_Bar/Bar").GetComponent<UISprite>();
		questCompleteSprite = transform.Find ("CompleteSprite").GetComponent<UISprite>();
		
		questCollectButton = transform.Find ("Inner_Frame/Progress/Button").GetComponent<UIButton>();
		questRewardButton = transform.Find ("Inner_Frame/Rewards").GetComponent<UIButton>();

		isGetComponent = true;
	}
		
	/// <summary>
	/// Clears every delegate already in the button's onClick list before adding the new callback,
	/// so only the new callback stays active when an entry is set up again.
	/// </summary>
	void Set_EventDelegate(UIButton newButton,EventDelegate.Callback newEvent)
	{
		for(int i = 0; i < newButton.onClick.Count; i++)
		{
			newButton.onClick[i].Clear();
		}
		EventDelegate.Add (newButton.onClick, newEvent);
	}

    void Set_QuestDetail()
	{
		if(!isGetComponent)
			GetAllComponent();

		questName.text = Localization.Get ("qst_name_"+currentQuest.getQuestId());
		questDesc.text = Localization.Get (""+currentQuestDetail._name);
		// "*" in the localized description stands for the target amount; "Win * battles" with
		// completeAmount 5 becomes "Win 5 battles".
		if(questDesc.text.IndexOf("*") != -1)
		{
			questDesc.text = questDesc.text.Replace("*",completeAmount.ToString());
		}

		Set_EventDelegate(questRewardButton,rewardButtonEvent);

		Set_DailyQuestDetail ();

	}

	void Set_DailyQuestDetail()
	{
		if(!isGetComponent)
		{
		    // Daily entries keep their progress widgets under Reward_Box, so these paths differ
		    // from GetAllComponent.
		    questProgress = transform.Find ("Inner_Frame/Reward_Box/Button/Progress_Bar/Label").GetComponent<UILabel>();
            questProgressBar = transform.Find ("Inner_Frame/Reward_Box/Button/Progress_Bar/Bar").GetComponent<UISprite>();
            questCompleteSprite = transform.Find ("CompleteSprite").GetComponent<UISprite>();
            questCollectButton = transform.Find ("Inner_Frame/Reward_Box/Button").GetComponent<UIButton>();
			isGetComponent = true;
		}

		// Quest 2001 shows both numbers divided by 60: progress 150 gives 2.5, which rounds away
		// from zero to 3, and target 600 gives 10 by integer division, so the label reads "3/10".
		if(currentQuest.getQuestId().ToString() == "2001")
		{
			questProgress.text = System.Math.Round(currentQuest.getProgressAmount() / 60f, System.MidpointRounding.AwayFromZero) + "/" + completeAmount/60;
		}
		else
		{
			questProgress.text = currentQuest.getProgressAmount() + "/" + completeAmount;
		}
		
		// At 100 percent while still accepted, the bar uses the raw ratio instead of the percent;
		// progress 45 of target 50 gives 0.9.
		if(currentQuest.getProgressPercent() == 100f && currentQuest.getStatus() == "accepted")
		{
			questProgressBar.fillAmount = ((float)currentQuest.getProgressAmount() / (float)completeAmount);
		}
		else
		{
			// Maps percent 0–100 to fill 0–1; for example, 40 gives 0.4.
			questProgressBar.fillAmount = currentQuest.getProgressPercent() / 100f;
		}

		SetCollectButton(currentQuest.getStatus());
	}

    void SetCollectButton(string status)
	{
		// Claimed: the marker is shown, the progress bar stays visible and collect clicks are
		// removed.
		if(status == "claimed" || status == "claim")
		{
			TweenAlpha.Begin(questCompleteSprite.gameObject,0f,1f);
            questProgress.transform.parent.gameObject.SetActive(true);
            questCollectButton.onClick.Clear();
        }
		else if(status == "completed"  || status == "complete")
		{
            TweenAlpha.Begin(questCompleteSprite.gameObject,0f,0f);
            questProgress.transform.parent.gameObject.SetActive(false);
            Set_EventDelegate(questCollectButton,collectButtonEvent);
		}
		else
		{
            // Any other status, such as "accepted", keeps progress visible with no collect action.
            TweenAlpha.Begin(questCompleteSprite.gameObject,0f,0f);
            questProgress.transform.parent.gameObject.SetActive(true);
            questCollectButton.onClick.Clear();
        }
	}

     /// <summary>
     /// Leaves rewardButtonEvent unchanged; only the progress part is set up.
     /// </summary>
     public void Set_DailyQuest(com.pelroFen.chaosSphere.common.networkObject.Quest newQuest,Quest newQuestDetail,int newCompleteAmount,EventDelegate.Callback newCollectButtonEvent)
	{
		currentQuest = newQuest;
		currentQuestDetail = newQuestDetail;
		completeAmount = newCompleteAmount;
		
        collectButtonEvent = newCollectButtonEvent;

		Set_DailyQuestDetail ();
	}

     public void Set_Quest(com.pelroFen.chaosSphere.common.networkObject.Quest newQuest, Quest newQuestDetail, int newCompleteAmount,EventDelegate.Callback newCollectButtonEvent, EventDelegate.Callback newRewardButtonEvent)
	{
		currentQuest = newQuest;
		currentQuestDetail = newQuestDetail;
		completeAmount = newCompleteAmount;
		
        collectButtonEvent = newCollectButtonEvent;
        rewardButtonEvent = newRewardButtonEvent;
        
		Set_QuestDetail ();
	}
}
