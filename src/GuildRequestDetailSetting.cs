/*
 * Renders one guild member or join-request row, showing the name, level, power, last-active time
 * and a portrait. SetRequestDetail stores the member, the master flag and the callbacks, then
 * calls SetDetail, which fills the labels and sprite before SetButton wires the buttons. The
 * master flag decides both which buttons appear and how the callback list is indexed.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;

public class GuildRequestDetailSetting : MonoBehaviour
{
    public UILabel memberNameText;
    public UILabel memberLevelText;
    public UILabel memberPowerText;
    public UILabel memberActiveTimeText;

    public UILabel rejectButtonText;
    public UILabel approveButtonText;
    public UILabel visitButtonText;

    public UISprite memberSprite;

    public UIButton rejectButton;
    public UIButton approveButton;
    public UIButton visitButton;

    private List<EventDelegate.Callback> eventList = null;

    private GuildMember currentRequest;
    bool isMaster = false;

    void SetDetail()
    {
        memberNameText.text = currentRequest.getBriefCharacter().getName();
        memberLevelText.text = Localization.Get("label_lv") + " " + currentRequest.getBriefCharacter().getLevel();
        memberPowerText.text = Localization.Get("label_power") + " " + currentRequest.getPower();

        memberActiveTimeText.text = GameWordingUtility.Get_NormalLocalize("label_lastactive") + " : " + currentRequest.getLastActiveTime();
        // The portrait sprite name joins the character's gender and job, giving a name of the form
        // "Player_icon_<gender>_<job>".
        memberSprite.spriteName = "Player_icon_" + currentRequest.getBriefCharacter().getGender() + "_" + currentRequest.getBriefCharacter().getJob();

        SetButton();
    }

    private void SetButton()
    {
        // For a master, eventList must hold three callbacks in the order reject, approve, visit.
        // Otherwise it needs only one, which goes to the visit button. A shorter list makes the
        // List indexer throw ArgumentOutOfRangeException.
        if (isMaster)
        {
            rejectButton.gameObject.SetActive(true);
            // Each button's handlers are cleared before the new one is added, so a reused row
            // fires only the current member's callback.
            rejectButton.onClick.Clear();
            EventDelegate.Add(rejectButton.onClick, eventList[0]);
            rejectButtonText.text = Localization.Get("bt_reject");

            approveButton.gameObject.SetActive(true);
            approveButton.onClick.Clear();
            EventDelegate.Add(approveButton.onClick, eventList[1]);
            approveButtonText.text = Localization.Get("bt_approve");

            visitButton.gameObject.SetActive(true);
            visitButton.onClick.Clear();
            EventDelegate.Add(visitButton.onClick, eventList[2]);
            visitButtonText.text = Localization.Get("bt_visit");
        }

        else
        {
            rejectButton.gameObject.SetActive(false);
            approveButton.gameObject.SetActive(false);

            visitButton.gameObject.SetActive(true);
            visitButton.onClick.Clear();
            EventDelegate.Add(visitButton.onClick, eventList[0]);
            visitButtonText.text = Localization.Get("bt_visit");
        }
    }

    /// <summary>
    /// The callback order in newEvent must match _isMaster, as SetButton expects.
    /// </summary>
    public void SetRequestDetail(bool _isMaster, GuildMember value, List<EventDelegate.Callback> newEvent)
    {
        isMaster = _isMaster;

        currentRequest = value;

        eventList = newEvent;

        SetDetail();
    }
}
