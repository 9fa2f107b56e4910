/*
 * Renders one guild row in a guild ranking or search list using the NGUI label and button
 * components. A caller passes everything through SetRankingDetail, which stores the values and
 * runs SetDetail. SetDetail fills the labels and emblem, then calls SetPos to shift the layout and
 * SetButton to wire the callbacks. The row can be reused, because every call re-applies the text,
 * visibility, positions and click handlers from the new values.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;

public class GuildRankingDetailSetting : MonoBehaviour
{
    public UILabel rankingText;
    public UILabel guildNameText;
    public UILabel guildLevelText;
    public UILabel guildPowerText;
    public UILabel guildMemberText;
    public UILabel guildConditionText;

    public UILabel approveButtonText;
    public UILabel infoButtonText;

    public GuildIconDetailSetting guildEmblem;

    public UIButton approveButton;
    public UIButton infoButton;

    /// <summary>
    /// Callbacks supplied by the caller: index 0 goes to the info button and index 1 to the request
    /// button. Null means the row has no buttons.
    /// </summary>
    private List<EventDelegate.Callback> eventList = null;

    private Guild guildInfo;
    private int guildRank;
    private bool isRanking = false;
    private bool isJoin = false;

    /// <summary>
    /// Selects which score goes in guildPowerText: "power", "pvp" or "tournament".
    /// </summary>
    private string rankingType;

    void SetDetail()
    {
        // Setting alpha to 0 hides the rank label without deactivating its GameObject.
        if (!isRanking)
            rankingText.alpha = 0;

        else
        {
            rankingText.text = guildRank.ToString();
            rankingText.alpha = 1;
        }

        guildNameText.text = guildInfo.getName();
        guildLevelText.text = Localization.Get("label_guildlevel") + " " + guildInfo.getLevel();

        guildMemberText.text = Localization.Get("label_guildmember") + " " + guildInfo.getMemberCount() + "/" + guildInfo.getMaxMemberCount();

        // For any other rankingType, guildPowerText keeps whatever text it had before. The format
        // groups thousands, so 1234567 shows as "1,234,567" with the current culture's separator.
        if (rankingType == "power")
            guildPowerText.text = string.Format(Localization.Get("label_guildpower") + " {0:#,###0}", guildInfo.getPower());

        else if (rankingType == "pvp")
            guildPowerText.text = string.Format(Localization.Get("label_guildpvpscore") + " {0:#,###0}", guildInfo.getPvpScore());

        else if (rankingType == "tournament")
            guildPowerText.text = string.Format(Localization.Get("label_guildtowerscore") + " {0:#,###0}", guildInfo.getTournamentScore());

        // The join condition shows only when joining is possible. Auto-accept "y" gets the first
        // colour, and any other value gets the second, using NGUI colour markup closed by [-].
        if (isJoin)
        {
            if (guildInfo.getAutoAccept() == "y")
                guildConditionText.text = "[1EFF00FF]" + Localization.Get("label_freelyaccept") + "[-]";

            else
                guildConditionText.text = "[FF8E00FF]" + Localization.Get("label_requireapproval") + "[-]";

            guildConditionText.alpha = 1;
        }

        else
            guildConditionText.alpha = 0;

        guildEmblem.SetEmblem(guildInfo.getGuildEmblem());

        SetPos();
        SetButton();
    }

    private void SetPos()
    {
        // In ranking mode the emblem moves 99 units right and the texts move 90 units right,
        // making room for the rank number on the left.
        if (isRanking)
        {
            guildEmblem.transform.localPosition = new Vector3(-280f, 1f, 0f);
            guildNameText.transform.localPosition = new Vector3(-230f, 25f, 0f);
            guildLevelText.transform.localPosition = new Vector3(-230f, 0f, 0f);
            guildPowerText.transform.localPosition = new Vector3(-230f, -25f, 0f);
        }

        else
        {
            guildEmblem.transform.localPosition = new Vector3(-379f, 1f, 0f);
            guildNameText.transform.localPosition = new Vector3(-320f, 25f, 0f);
            guildLevelText.transform.localPosition = new Vector3(-320f, 0f, 0f);
            guildPowerText.transform.localPosition = new Vector3(-320f, -25f, 0f);
        }
    }

    private void SetButton()
    {
        // With callbacks, the info button is always shown, while the request button follows
        // isJoin. Without callbacks, both buttons are hidden.
        if (eventList != null)
        {
            approveButton.gameObject.SetActive(isJoin);
            infoButton.gameObject.SetActive(true);

            infoButtonText.text = Localization.Get("bt_info");

            // Clear runs before Add so a reused row does not keep the previous guild's handlers
            // alongside the new ones.
            infoButton.onClick.Clear();
            EventDelegate.Add(infoButton.onClick, eventList[0]);

            // Only in this branch is eventList[1] read, so the list needs two entries when isJoin
            // is true and one entry otherwise.
            if (isJoin)
            {
                approveButtonText.text = Localization.Get("bt_request");

                approveButton.onClick.Clear();
                EventDelegate.Add(approveButton.onClick, eventList[1]);
            }
        }

        else
        {
            approveButton.gameObject.SetActive(false);
            infoButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Must be called before the row shows anything, because SetDetail reads guildInfo directly.
    /// </summary>
    public void SetRankingDetail(bool _isRanking, bool _isJoin, Guild value, int rank, string _type, List<EventDelegate.Callback> newEvent)
    {
        isRanking = _isRanking;
        isJoin = _isJoin;

        guildInfo = value;
        guildRank = rank;
        rankingType = _type;

        eventList = newEvent;

        SetDetail();
    }

    public Guild GetGuildInfo()
    {
        return guildInfo;
    }

    /// <summary>
    /// Hides only the request button. The next SetRankingDetail call shows it again if _isJoin is
    /// true.
    /// </summary>
    public void HideJoinButton()
    {
        approveButton.gameObject.SetActive(false);
    }
}
