/*
 * Runs the guild screen. At start it works out whether the player is visiting another guild,
 * already belongs to one, or has none, and shows the matching panel by fading panels with
 * TweenAlpha. Most actions register this component with GuildSystem_Service through
 * SetGuildController and then send a request; the public methods ending in Result read the data
 * the service holds and fill the UI. Every list tab uses one row-pooling scheme: a List plus an
 * index, rows reused in order, new rows made from a slot prefab, and extra rows moved under a
 * backup transform. The isGet flags record which lists were already fetched, so reopening a tab
 * redraws from the service's copy instead of sending again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;

public class Guild_Controller : MonoBehaviour
{
    public GameObject GUILDHISTORYSLOT;
    public GameObject GUILDMEMBERSLOT;
    public GameObject GUILDREQUESTSLOT;
    public GameObject GUILDRANKINGSLOT;
    public GameObject GUILDBOSSINFOSLOT;

    public GameObject Guild_Option_Panel;
    public GameObject Create_Guild_Panel;
    public GameObject Create_Emblem_Panel;
    public GameObject Main_Guild_Panel;
    public GameObject Join_Guild_Panel;
    public GameObject Ranking_Panel;

    public GuildIconDetailSetting SP_Emblem;
    public UILabel Input_Name;

    public QuestRewardUIController guildBossRewardUI;
    public GuildRankingDetailSetting myGuildInRanking;
    public GuildIconDetailSetting Emblem;

    public UIPanel guildHistoryPanel;
    public UIPanel guildMemberPanel;
    public UIPanel guildRequestPanel;
    public UIPanel guildBossPanel;
    public UIPanel guildJoinSearchPanel;
    public UIPanel guildJoinRankingPanel;

    public UIPanel guildHistoryScrollPanel;
    public UIPanel guildMemberScrollPanel;
    public UIPanel guildRequestScrollPanel;
    public UIPanel guildJoinSearchScrollPanel;
    public UIPanel guildJoinRankingScrollPanel;
    public UIPanel guildRankingScrollPanel;
    public UIPanel guildBossMemberScrollPanel;

    public UIGrid guildHistoryGrid;
    public UIGrid guildMemberGrid;
    public UIGrid guildRequestGrid;
    public UIGrid guildJoinSearchGrid;
    public UIGrid guildJoinRankingGrid;
    public UIGrid guildRankingGrid;
    public UIGrid guildBossMemberGrid;

    public UISprite Emblem_BG;
    public UISprite autoAccept;
    public UISprite guildBossScoreBar;

    public UILabel Guild_Name;
    public UILabel Guild_Master_Name;
    public UILabel Guild_Level;
    public UILabel Guild_Member;
    public UILabel Guild_Power;
    public UILabel Guild_Notice;
    public UILabel Guild_Rank;
    public UILabel guildBossAttemptText;
    public UILabel guildBossScoreText;

    public GameObject Guild_Info_Panel;
    public GameObject guildHistoryButton;
    public GameObject guildRequestButton;
    public GameObject guildBackFromVisitButton;
    public GameObject guildEditEmblemButton;
    public GameObject guildManageButton;
    public GameObject guildNoticeButton;
    public GameObject guildRankingButton;
    public GameObject guildRequestNoticeIcon;
    public GameObject guildBossButton;

    public Transform historyBackupList;
    public Transform memberBackupList;
    public Transform requestBackupList;

    public Transform joinBackupList;

    public Transform rankingBackupList;
    public Transform guildBossMemberBackupList;

    /// <summary>
    /// Pairs a pooled history row with the time and message text written on it when the row was
    /// created. It is a struct, so the elements of historyListInGrid are copies, and changing a
    /// field on one read from the list would not change the stored element.
    /// </summary>
    public struct GuildHistory
    {
        public GameObject historyObject;
        public string historyTime;
        public string historyText;

        public GuildHistory(GameObject newObj, string newTime, string newText)
        {
            this.historyObject = newObj;
            this.historyTime = newTime;
            this.historyText = newText;
        }
    }

    /// <summary>
    /// Service and manager references looked up by scene object name in GetAllComponent; most
    /// methods below assume they are set.
    /// </summary>
    GuildSystem_Service guild_service;
    CharacterManager characterManager;
    UserDataManager userManager;
    RewardManager rewardManager;
    PopupPanel_Setting Popup_Setting;
    Atlas_Guild_Controller atlasGuild_controller;
    Emblem_Setting_Controller Emblem_Controller;

    /// <summary>
    /// Slot whose join request was sent last, so RequestJoinGuildResult can hide that slot's join
    /// button once the reply arrives.
    /// </summary>
    GuildRankingDetailSetting selectRequestJoinGuild;

    ShowMoneyAndDiamond moneyTab; 
    ShowMoneyAndDiamond diamondTab;

    /// <summary>
    /// Pools of row components, one per list tab. Each list grows but never shrinks; its matching
    /// index field tells how many leading entries the last fill used.
    /// </summary>
    List<GuildHistory> historyListInGrid;
    List<GuildMemberDetailSetting> memberListInGrid;
    List<GuildRequestDetailSetting> requestListInGrid;
    List<GuildRankingDetailSetting> joinSearchListInGrid;
    List<GuildRankingDetailSetting> joinRankListInGrid;
    List<GuildRankingDetailSetting> rankingListInGrid;
    /// <summary>
    /// Reward-tier markers on the boss tab, in tier order; Set_GuildBossPageResult sets their alpha
    /// from the current tier.
    /// </summary>
    public UISprite[] guildBossRewardCollectedSpriteList;
    List<GuildBossInfoDetailSetting> guildBossMemberListInGrid;
    /// <summary>
    /// Reward ids per boss tier, in tier order, taken from the last boss info; ShowGuildBossReward
    /// indexes into it.
    /// </summary>
    private ArrayList guildBossRewardIdList; 

    /// <summary>
    /// The first two are counts passed to the history and random-guild requests. The last two are
    /// gem costs checked with CanMinusGem and written into the confirmation messages.
    /// </summary>
    int MAXHISTORYGUILDAMOUNT = 100;
    int MAXRANDOMGUILDAMOUNT = 10;
    int USECREATEGUILDDIAMONDS = 300;
    int USEEDITEMBLEMDIAMONDS = 50;

    string beforeVisitMode;
    /// <summary>
    /// Values waiting on an edit request: the auto-accept flag ("y" or "n") and the notice text.
    /// EditGuildResult writes them into the service's guild copy.
    /// </summary>
    string editAutoAccept;
    string editNotice;

    /// <summary>
    /// Row counts in use after the last fill of each pool. Each fill resets its index to 0 and the
    /// Add...ToListAndGrid helpers raise it by one per row.
    /// </summary>
    int historyListInGridIndex;
    int memberListInGridIndex;
    int requestListInGridIndex;
    int joinSearchListInGridIndex;
    int joinRankListInGridIndex;
    int guildRankingListInGridIndex; 
    int guildBossMemberListInGridIndex;

    int masterId;
    /// <summary>
    /// Which edit is pending. 0 means the emblem editor updates the new-guild sample, 1 an emblem
    /// edit of the current guild, 2 an auto-accept toggle and 3 a notice change. EditGuildResult
    /// resets it to 0.
    /// </summary>
    int editGuildType;

    /// <summary>
    /// The player's own guild rank for each ranking type, stored the first time that type's ranking
    /// arrives and reused for myGuildInRanking afterwards.
    /// </summary>
    int guildPowerRank;
    int guildPvpRank;
    int guildTowerRank;

    /// <summary>
    /// Entries left and entry limit for the guild boss, copied from the last boss info and shown as
    /// "Ready [left/max]".
    /// </summary>
    int guildBossAttempt;
    int guildBossMaxAttempt;

    /// <summary>
    /// Set true only in CheckAlreadyHaveGuild once the character has a guild. Only GetAllComponent
    /// sets it false, so within one scene load it never goes back to false.
    /// </summary>
    bool isInGuild;
    /// <summary>
    /// Set once a random or text search has been sent. Together with isGetJoinGuildRanking it makes
    /// CheckAlreadyHaveGuild return a guildless player to the join panel instead of the option
    /// panel.
    /// </summary>
    bool isFirstRandomJoinGuild;
    bool isGetJoinGuildRanking;
    /// <summary>
    /// Fetch-once flags. History and boss set theirs before sending. Request, member and the
    /// ranking types set theirs when the result is applied.
    /// </summary>
    bool isGetHistory;
    bool isGetRequest;
    bool isGetPowerRanking;
    bool isGetPvpRanking;
    bool isGetTowerRanking;

    /// <summary>
    /// Member cache flag. SetGuildData and ReplyJoinGuildResult clear it so the next Member tab
    /// open asks the server again.
    /// </summary>
    bool isGetGuildMember;
    bool isGetGuildBoss;

	/// <summary>
	/// GetAllComponent must run first, because CheckVisitGuild and everything it reaches use the
	/// services and lists set up there.
	/// </summary>
	private void Start()
    {
        GetAllComponent();
        CheckVisitGuild();
    }

    /// <summary>
    /// Looks up collaborators with GameObject.Find, which only finds active objects. If any named
    /// object is missing or inactive, the component call after it throws a NullReferenceException.
    /// It also creates the empty row pools and prepares the emblem editor.
    /// </summary>
    void GetAllComponent()
    {
        guild_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<GuildSystem_Service>();
        characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        userManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
        rewardManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<RewardManager>();

        atlasGuild_controller = GameObject.Find("Camera").GetComponent<Atlas_Guild_Controller>();

        moneyTab = GameObject.Find("Left_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>(); 
        diamondTab = GameObject.Find("Left_Panel/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();

        Emblem_Controller = Create_Emblem_Panel.GetComponent<Emblem_Setting_Controller>();

        historyListInGrid = new List<GuildHistory>();
        memberListInGrid = new List<GuildMemberDetailSetting>();
        requestListInGrid = new List<GuildRequestDetailSetting>();
        joinSearchListInGrid = new List<GuildRankingDetailSetting>();
        joinRankListInGrid = new List<GuildRankingDetailSetting>();
        rankingListInGrid = new List<GuildRankingDetailSetting>();
        guildBossMemberListInGrid = new List<GuildBossInfoDetailSetting>();

        // Emblem_Controller must be assigned on the line above before the editor is prepared for
        // creating an emblem.
        Emblem_Controller.SettingCreateEmblem();

        // Needs moneyTab and diamondTab found above; the money and diamond labels refresh from the
        // same call after any gem-spending result.
        UpdateCurrency();

        isInGuild = false;
    }

    /// <summary>
    /// Refreshes the money and diamond tabs; called at start and after results that spend gems
    /// (guild creation, emblem edit).
    /// </summary>
    void UpdateCurrency()
    {
        this.moneyTab.SetValue();
        this.diamondTab.SetValue(); 
    }

    /// <summary>
    /// Configures the main guild panel either for visiting another guild (isVisit true) or for the
    /// player's own guild, then asks the service for that guild's info. Own-guild buttons such as
    /// history, requests, edit and manage are hidden while visiting, and the back-from-visit button
    /// is shown only then.
    /// </summary>
    void SetGuildData(bool isVisit)
    {
        guildHistoryButton.SetActive((!isVisit));
        guildRequestButton.SetActive((!isVisit));
        guildBackFromVisitButton.SetActive(isVisit);

        // The member list belongs to whichever guild is shown, so it must be fetched again after
        // switching between own and visited guild.
        isGetGuildMember = false;

        if (isVisit)
        {
            guildEditEmblemButton.SetActive(false);
            guildManageButton.SetActive(false);
            guildNoticeButton.SetActive(false);
            guildRankingButton.SetActive(false);

            // A duration of 0 applies the alphas at once: only the main panel stays visible, and
            // the join and ranking panels are hidden behind it.
            TweenAlpha.Begin(Main_Guild_Panel, 0f, 1f);
            TweenAlpha.Begin(Join_Guild_Panel, 0f, 0f);
            TweenAlpha.Begin(Ranking_Panel, 0f, 0f);

            guild_service.SetGuildController(this);
            guild_service.sendGetVisitGuildInfo();
        }
        else
        {
            guildRankingButton.SetActive(true);

            // The service may hold no request list yet; in that case the notice icon is hidden
            // instead of reading Count from null.
            if (guild_service.GetGuildRequest() == null)
            {
                guildRequestNoticeIcon.SetActive(false);
            }
            else
            {
                guildRequestNoticeIcon.SetActive(guild_service.GetGuildRequest().Count > 0);
            }

            guild_service.SetGuildController(this);
            // Uses the guild id on the player's character, so this branch assumes that character
            // has a guild object.
            guild_service.sendGetGuildInfo(characterManager.GetCurrentPlayerCharacter()._guild.getGuildId());
        }
    }

    /// <summary>
    /// Entry point for deciding the screen mode. A visit set on the service wins; otherwise the
    /// player's own guild state decides. VisitGuild, BackFromVisit and CreateGuildResult all route
    /// through here.
    /// </summary>
    void CheckVisitGuild()
    {
        if (guild_service.IsVisitGuild())
        {
            SetGuildData(true);
        }
        else
        {
            CheckAlreadyHaveGuild();
        }
    }

    /// <summary>
    /// Three outcomes: in a guild, show the main panel with own data. Guildless with join lists
    /// already loaded, show the join panel. Otherwise show the create/join option panel.
    /// </summary>
    void CheckAlreadyHaveGuild()
    {
        if (characterManager.GetCurrentPlayerCharacter()._guild != null)
        {
            isInGuild = true;
        }

        if (isInGuild == true)
        {
            SetGuildData(false);

            TweenAlpha.Begin(Guild_Option_Panel, 0f, 0f);
            TweenAlpha.Begin(Main_Guild_Panel, 0f, 1f);
        }
        else
        {
            // These flags are only true once the join panel was used in this scene load, for
            // example after returning from a visit started from the join list.
            if (isFirstRandomJoinGuild == true || isGetJoinGuildRanking == true)
            {
                TweenAlpha.Begin(Main_Guild_Panel, 0f, 0f);
                TweenAlpha.Begin(Join_Guild_Panel, 0f, 1f);
            }
            else
            {
                TweenAlpha.Begin(Guild_Option_Panel, 0f, 1f);
                TweenAlpha.Begin(Main_Guild_Panel, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Opens the create panel with a default emblem on the sample and preset emblem colours in the
    /// editor. Each Color has alpha 1, since the three-argument constructor sets alpha to 1.
    /// </summary>
    public void Create_Guild()
    {
        SP_Emblem.SetDefaultEmblem();

        Emblem_Controller.OrnamentColor = new Color(1f, 0.98f, 0.785f);
        Emblem_Controller.SymbolColor = new Color(0.235f, 0.196f, 0.158f);
        Emblem_Controller.FrameColor = new Color(0.588f, 0.55f, 0.352f);
        Emblem_Controller.BGColor = new Color(0.785f, 0.705f, 0.51f);

        // Opens the editor on its ornament tab, the same starting tab Edit_Emblem uses.
        Emblem_Controller.SelectTab("Ornament_Button");

        // Shrinks the option panel's x scale to 0 over 0.1 s while the create panel fades in.
        // Cancel_Guild restores the scale to 1.
        TweenScale.Begin(Guild_Option_Panel, 0.1f, new Vector3(0f, 1f, 1f));
        TweenAlpha.Begin(Create_Guild_Panel, 0.1f, 1f);
    }

    /// <summary>
    /// Checks run in order: enough gems for the creation cost, character level of at least 10, and
    /// no current guild. Only the first failing check shows its popup, and only when all pass does
    /// the confirmation popup appear. _lv is stored as text and parsed here.
    /// </summary>
    public void Confirm_CreateGuild()
    {
        if (userManager.CanMinusGem(USECREATEGUILDDIAMONDS) == false)
        {
            PopupLog(string.Empty + Localization.Get("label_msg_notenoughdiamond"));
        }
        else if (int.Parse(characterManager.GetCurrentPlayerCharacter()._lv) < 10)
        {
            PopupLog(string.Empty + Localization.Get("label_msg_leveltoolow"));
        }
        else if (characterManager.GetCurrentPlayerCharacter()._guild != null)
        {
            PopupLog(string.Empty + Localization.Get("label_msg_alreadyinguild"));
        }
        else
        {
            // The message puts the cost between two localized parts; choosing OK calls
            // CreateGuildConfirm, which sends the request.
            PopupEvent(Localization.Get("label_msg_doyouwanttouse") + " " + USECREATEGUILDDIAMONDS + " " + Localization.Get("label_msg_diamondforcreateguild"), delegate
            {
                CreateGuildConfirm();
            });
        }
    }

    /// <summary>
    /// Sends the typed name and the emblem currently built in the editor; the editor keeps whatever
    /// the player last chose in Update_Sample_Emblem.
    /// </summary>
    public void CreateGuildConfirm()
    {
        guild_service.SetGuildController(this);
        guild_service.sendCreateGuild(Input_Name.text, Emblem_Controller.Get_CreateGuildEmblem());
    }

    /// <summary>
    /// Reached after creation. CheckVisitGuild re-runs the mode decision, which needs the player's
    /// character to have a guild set by now. Set_InfoPage then fills the info tab from the guild
    /// info held by the service.
    /// </summary>
    public void CreateGuildResult()
    {
        UpdateCurrency(); 

        CheckVisitGuild();
        Set_InfoPage(guild_service.GetGuildInfo());

        TweenAlpha.Begin(Create_Guild_Panel, 0.1f, 0f);
        TweenAlpha.Begin(Main_Guild_Panel, 0.1f, 1f);
    }

    /// <summary>
    /// Reverses Create_Guild: restores the option panel's scale and fades the create panel out over
    /// 0.1 s.
    /// </summary>
    public void Cancel_Guild()
    {
        TweenScale.Begin(Guild_Option_Panel, 0.1f, new Vector3(1f, 1f, 1f));
        TweenAlpha.Begin(Create_Guild_Panel, 0.1f, 0f);
    }

    /// <summary>
    /// Same collapse as Create_Guild but toward the join panel, which loads random guilds the first
    /// time only.
    /// </summary>
    public void Join_Guild()
    {
        TweenScale.Begin(Guild_Option_Panel, 0.1f, new Vector3(0f, 1f, 1f));
        TweenAlpha.Begin(Join_Guild_Panel, 0.1f, 1f);

        Set_JoinSearchGuildPage();
    }

    /// <summary>
    /// Reverses Join_Guild, restoring the option panel and hiding the join panel.
    /// </summary>
    public void Cancel_Join()
    {
        TweenScale.Begin(Guild_Option_Panel, 0.1f, new Vector3(1f, 1f, 1f));
        TweenAlpha.Begin(Join_Guild_Panel, 0.1f, 0f);
    }

    public void Open_Emblem_Setting()
    {
        TweenAlpha.Begin(Create_Emblem_Panel, 0.1f, 1f);
    }

    public void Close_Emblem_Setting()
    {
        TweenAlpha.Begin(Create_Emblem_Panel, 0.1f, 0f);
    }

    /// <summary>
    /// Opening the ranking view starts on power ranking. Ranking_Panel itself only fades in once
    /// SetRankingGuildInTab runs for a non-join list.
    /// </summary>
    public void Open_Ranking()
    {
        Set_PowerRankingPage();
    }

    /// <summary>
    /// Fades the ranking panel out over 0.1 s; the cached ranking lists and rows are kept.
    /// </summary>
    public void Close_Ranking()
    {
        TweenAlpha.Begin(Ranking_Panel, 0.1f, 0f);
    }

    /// <summary>
    /// Matches button object names. The five guild tabs show one panel and hide the other four
    /// instantly, then fill that tab. The two join buttons swap the join sub-panels. The three
    /// ranking buttons each load one ranking type.
    /// </summary>
    public void SelectTab(string obj_name)
    {
        if (obj_name == "Info_Button")
        {
            //Show Info
            TweenAlpha.Begin(Guild_Info_Panel, 0f, 1f);

            TweenAlpha.Begin(guildHistoryPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildMemberPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildRequestPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildBossPanel.gameObject, 0f, 0f);

            Set_InfoPage(guild_service.GetGuildInfo());
        }
        else if (obj_name == "History_Button")
        {
            //Show History
            TweenAlpha.Begin(Guild_Info_Panel, 0f, 0f);

            TweenAlpha.Begin(guildHistoryPanel.gameObject, 0f, 1f);
            TweenAlpha.Begin(guildMemberPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildRequestPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildBossPanel.gameObject, 0f, 0f);

            Set_HistoryPage();
        }
        else if (obj_name == "Member_Button")
        {
            //Show Member
            TweenAlpha.Begin(Guild_Info_Panel, 0f, 0f);

            TweenAlpha.Begin(guildHistoryPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildMemberPanel.gameObject, 0f, 1f);
            TweenAlpha.Begin(guildRequestPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildBossPanel.gameObject, 0f, 0f);

            Set_MemberPage();
        }
        else if (obj_name == "Request_Button")
        {
            //Show Request
            TweenAlpha.Begin(Guild_Info_Panel, 0f, 0f);

            TweenAlpha.Begin(guildHistoryPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildMemberPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildRequestPanel.gameObject, 0f, 1f);
            TweenAlpha.Begin(guildBossPanel.gameObject, 0f, 0f);


            Set_RequestPage();
        }
        else if (obj_name == "Boss_Button")
        {
            TweenAlpha.Begin(Guild_Info_Panel, 0f, 0f);

            TweenAlpha.Begin(guildHistoryPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildMemberPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildRequestPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildBossPanel.gameObject, 0f, 1f);

            Set_GuildBossPage();
        }
        else if (obj_name == "Join_Random_Button")
        {
            //Show Join - Random
            TweenAlpha.Begin(guildJoinSearchPanel.gameObject, 0f, 1f);
            TweenAlpha.Begin(guildJoinRankingPanel.gameObject, 0f, 0f);
        }
        else if (obj_name == "Join_Ranking_Button")
        {
            //Show Join - Join Ranking
            TweenAlpha.Begin(guildJoinSearchPanel.gameObject, 0f, 0f);
            TweenAlpha.Begin(guildJoinRankingPanel.gameObject, 0f, 1f);

            // Only the ranking side of the join panel loads on tab change. The random list is
            // loaded by Join_Guild through Set_JoinSearchGuildPage.
            Set_JoinRankGuildPage();
        }
        else if (obj_name == "Ranking_Power_Button")
        {
            //Show Power
            Set_PowerRankingPage();
        }
        else if (obj_name == "Ranking_PVP_Button")
        {
            //Show PVP
            Set_PvpRankingPage();
        }
        else if (obj_name == "Ranking_TOWER_Button")
        {
            //Show Tower
            Set_TowerRankingPage();
        }

        // Every click is logged, including names that match no branch and so change nothing.
        Debug.Log("Click :" + obj_name);
    }

    #region Panel_CreateGuild

    /// <summary>
    /// Loads the current guild's emblem into the editor and marks the pending edit as type 1, so
    /// the editor's confirm goes through the paid edit path in Update_Sample_Emblem.
    /// </summary>
    public void Edit_Emblem()
    {
        editGuildType = 1;

        GuildEmblem currentEmblem = guild_service.GetGuildInfo().getGuild().getGuildEmblem();

        Emblem_Controller.SP_Ornament.color = atlasGuild_controller.ConvertColorFromIntToColor(currentEmblem.getOrnamentColor());
        // Each part's id becomes a sprite name through the atlas controller; the string argument
        // chooses which part's sprites are searched.
        Emblem_Controller.SP_Ornament.spriteName = atlasGuild_controller.SelectGuildIconComponentSpriteName(currentEmblem.getOrnamentId(), "ornament");

        Emblem_Controller.SP_Symbol.color = atlasGuild_controller.ConvertColorFromIntToColor(currentEmblem.getSymbolColor());
        Emblem_Controller.SP_Symbol.spriteName = atlasGuild_controller.SelectGuildIconComponentSpriteName(currentEmblem.getSymbolId(), "symbol");

        Emblem_Controller.SP_Frame.color = atlasGuild_controller.ConvertColorFromIntToColor(currentEmblem.getFrameColor());
        Emblem_Controller.SP_Frame.spriteName = atlasGuild_controller.SelectGuildIconComponentSpriteName(currentEmblem.getFrameId(), "frame");

        Emblem_Controller.SP_BG.color = atlasGuild_controller.ConvertColorFromIntToColor(currentEmblem.getBackgroundColor());
        // The background sprite is copied from the one shown in Emblem_BG, not looked up from the
        // stored emblem; only its colour comes from the stored data.
        Emblem_Controller.SP_BG.spriteName = Emblem_BG.spriteName;

        // Copies the sprite colours into the editor's working colours. Building a Color from r, g
        // and b sets alpha to 1, so any alpha on the sprites is dropped.
        Emblem_Controller.OrnamentColor = new Color(Emblem_Controller.SP_Ornament.color.r, Emblem_Controller.SP_Ornament.color.g, Emblem_Controller.SP_Ornament.color.b);
        Emblem_Controller.SymbolColor = new Color(Emblem_Controller.SP_Symbol.color.r, Emblem_Controller.SP_Symbol.color.g, Emblem_Controller.SP_Symbol.color.b);
        Emblem_Controller.FrameColor = new Color(Emblem_Controller.SP_Frame.color.r, Emblem_Controller.SP_Frame.color.g, Emblem_Controller.SP_Frame.color.b);
        Emblem_Controller.BGColor = new Color(Emblem_Controller.SP_BG.color.r, Emblem_Controller.SP_BG.color.g, Emblem_Controller.SP_BG.color.b);

        // Selects the editor items whose names match the current sprites, so the editor opens with
        // the existing emblem highlighted.
        Emblem_Controller.SelectOrnamentObjectWithName(Emblem_Controller.SP_Ornament.spriteName);
        Emblem_Controller.SelectSymbolObjectWithName(Emblem_Controller.SP_Symbol.spriteName);
        Emblem_Controller.SelectFrameObjectWithName(Emblem_Controller.SP_Frame.spriteName);

        Emblem_Controller.SelectTab("Ornament_Button");

        Open_Emblem_Setting();
    }

    /// <summary>
    /// Handles the editor's confirm. During creation (type 0) it only copies the emblem to the
    /// sample and closes the editor, with no charge. For an edit (type 1) it checks the gem cost,
    /// then asks for confirmation before sending. Types 2 and 3 do nothing here.
    /// </summary>
    public void Update_Sample_Emblem()
    {
        if (editGuildType == 0)
        {
            SP_Emblem.SetEmblem(Emblem_Controller.Get_CreateGuildEmblem());
            Close_Emblem_Setting();
        }
        else if (editGuildType == 1)
        {
            if (userManager.CanMinusGem(USEEDITEMBLEMDIAMONDS) == false)
            {
                PopupLog(string.Empty + Localization.Get("label_msg_notenoughdiamond"));
            }
            else
            {
                PopupEvent(Localization.Get("label_msg_doyouwanttouse") + " " + USEEDITEMBLEMDIAMONDS + " " + Localization.Get("label_msg_diamondforeditebblem"), delegate
                {
                    EditGuildConfirm();
                });
            }
        }
    }

    /// <summary>
    /// Sends only the emblem; null for the auto-accept and notice arguments leaves those fields out
    /// of this edit.
    /// </summary>
    public void EditGuildConfirm()
    {
        guild_service.SetGuildController(this);
        guild_service.sendEditGuild(null, null, Emblem_Controller.Get_CreateGuildEmblem());
    }

    public void EditGuildResult()
    {
        // The stored guild takes only the value that this edit changed, so the service copy matches
        // the screen.
        Guild storedGuild = guild_service.GetGuildInfo().getGuild();
        guild_service.SetEditCurrentGuild(editGuildType == 2 ? editAutoAccept : storedGuild.getAutoAccept(), editGuildType == 3 ? editNotice : storedGuild.getNotice(), editGuildType == 1 ? Emblem_Controller.Get_CreateGuildEmblem() : storedGuild.getGuildEmblem());

        // UI follow-up depends on the pending edit type. Type 3 needs nothing here because the
        // notice text was not redrawn by this method.
        if (editGuildType == 1)
        {
            Emblem.SetEmblem(Emblem_Controller.Get_CreateGuildEmblem());
            Close_Emblem_Setting();
            UpdateCurrency();
        }
        else if (editGuildType == 2)
        {
            if (editAutoAccept == "y")
            {
                // The auto-accept marker is shown by giving it a non-zero scale and hidden by
                // scaling it to zero, here and in Set_InfoPage.
                autoAccept.transform.localScale = new Vector3(2.5f, 2.5f, 1);
            }
            else
            {
                autoAccept.transform.localScale = Vector3.zero;
            }
        }

        // After this, an emblem editor confirm counts as new-guild sample editing again until
        // Edit_Emblem sets type 1.
        editGuildType = 0;
    }

    /// <summary>
    /// Toggles from the stored guild value: "y" becomes "n", and any other value, including null,
    /// becomes "y". The new value is kept in editAutoAccept for EditGuildResult.
    /// </summary>
    void Edit_AutoAccept()
    {
        editGuildType = 2;

        //ToggleAutoAccept
        if (guild_service.GetGuildInfo().getGuild().getAutoAccept() == "y")
        {
            editAutoAccept = "n";
        }
        else
        {
            editAutoAccept = "y";
        }

        guild_service.SetGuildController(this);
        guild_service.sendEditGuild(editAutoAccept, null, null);
    }

    public void ToggleAutoAccept()
    {
        Edit_AutoAccept();
    }

    /// <summary>
    /// Stores the new notice as a type 3 edit and sends it with the other fields null.
    /// </summary>
    public void EditNotice(string newNotice)
    {
        editGuildType = 3;
        editNotice = newNotice;

        guild_service.SetGuildController(this);
        guild_service.sendEditGuild(null, editNotice, null);

        // EditGuildResult runs straight after the send, so the service's guild copy takes the new
        // notice at once and editGuildType goes back to 0.
        EditGuildResult(); 
    }

    /// <summary>
    /// Disbanding is offered only when the member count is at most 1; otherwise a popup explains
    /// the guild is not empty.
    /// </summary>
    public void DisbandGuild()
    {
        if (guild_service.GetGuildInfo().getGuild().getMemberCount() > 1)
        {
            PopupLog(string.Empty + Localization.Get("label_msg_guildnotempty"));
        }
        else
        {
            PopupEvent(string.Empty + Localization.Get("label_msg_disbandguild"), delegate
            {
                DisbandGuildConfirm();
            });
        }
    }

    public void DisbandGuildConfirm()
    {
        guild_service.SetGuildController(this);
        guild_service.sendDeleteGuild();
    }

    /// <summary>
    /// Clears any visit state and reloads the Guild scene, so Start runs again and the player, now
    /// guildless, gets the option panel.
    /// </summary>
    public void DisbandGuildResult()
    {
        guild_service.SetCancelVisitGuild();
        GameSceneUtility.LoadScene("Guild");
    }

    /// <summary>
    /// Fills the info tab from a GuildRank: guild fields from getGuild() and rank from getRank().
    /// Edit, manage and notice buttons show only when the player is the master.
    /// </summary>
    void Set_InfoPage(GuildRank guildInfo)
    {
        Emblem.SetEmblem(guildInfo.getGuild().getGuildEmblem());

        Guild_Name.text = guildInfo.getGuild().getName();
        Guild_Master_Name.text = guildInfo.getGuild().getMaster();
        Guild_Level.text = "Lv." + guildInfo.getGuild().getLevel();
        Guild_Member.text = guildInfo.getGuild().getMemberCount() + "/" + guildInfo.getGuild().getMaxMemberCount();
        // The custom format groups thousands with the current culture's separator, for example
        // 1234567 becomes "1,234,567" and 0 stays "0".
        Guild_Power.text = string.Format("{0:#,###0}", guildInfo.getGuild().getPower());
        Guild_Notice.text = guildInfo.getGuild().getNotice();
        Guild_Rank.text = guildInfo.getRank().ToString();

        // Master status is decided by comparing names, not ids.
        bool isYouIsMaster = CheckYouIsMaster();

        guildEditEmblemButton.SetActive(isYouIsMaster);
        guildManageButton.SetActive(isYouIsMaster);
        guildNoticeButton.SetActive(isYouIsMaster);

        if (guildInfo.getGuild().getAutoAccept() == "y")
        {
            autoAccept.transform.localScale = new Vector3(2.5f, 2.5f, 1);
        }
        else
        {
            autoAccept.transform.localScale = Vector3.zero;
        }
    }

    #endregion

    #region History
    /// <summary>
    /// The flag is set before the request goes out, so later opens redraw from whatever history the
    /// service holds, even before the first reply.
    /// </summary>
    void Set_HistoryPage()
    {
        if (isGetHistory)
        {
            Set_HistoryPageResult();
        }
        else
        {
            isGetHistory = true;

            guild_service.SetGuildController(this);
            // Asks for up to MAXHISTORYGUILDAMOUNT entries; the empty string is passed as the
            // second argument.
            guild_service.sendGetGuildHistoryList(MAXHISTORYGUILDAMOUNT, string.Empty);
        }
    }

    public void Set_HistoryPageResult()
    {
        SetHistorySlotInTab(guild_service.GetGuildHistory());
    }

    /// <summary>
    /// Fills the history grid from the service's list using the pool. Example: with 5 pooled rows
    /// and 3 entries, rows 0 to 2 are reused and rows 3 and 4 go to historyBackupList. With 7
    /// entries, all 5 are reused and 2 new rows are created.
    /// </summary>
    void SetHistorySlotInTab(List<com.pelroFen.chaosSphere.common.networkObject.GuildHistory> historyList)
    {
        historyListInGridIndex = 0;

        // The returned row is not used further; the call is made for its effect on the pool and
        // the grid.
        for (int i = 0; i < historyList.Count; i++)
        {
            GuildHistory history = AddHistorySlotItemToListAndGrid(historyList[i].getMessage(), historyList[i].getTime());
        }

        // Rows past the last used index are moved under the backup transform so the grid lays out
        // only the rows in use.
        for (int i = historyListInGridIndex; i < historyListInGrid.Count; i++)
        {
            historyListInGrid[i].historyObject.transform.parent = historyBackupList;
            historyListInGrid[i].historyObject.transform.localPosition = Vector3.zero;
        }

        guildHistoryGrid.enabled = true;
        // Puts the scroll panel back at y -15 with a zero clip offset on y, so the list is shown
        // from its start after each fill.
        guildHistoryScrollPanel.transform.localPosition = new Vector3(guildHistoryScrollPanel.transform.localPosition.x, -15f, guildHistoryScrollPanel.transform.localPosition.z);
        guildHistoryScrollPanel.clipOffset = new Vector2(guildHistoryScrollPanel.clipOffset.x, 0f);
    }

    /// <summary>
    /// Returns the next row in the pool. A pooled row is renamed and moved back under the grid.
    /// When the pool is exhausted, a row is made from the prefab, its message and date labels are
    /// set from the arguments, and it is added to the pool.
    /// </summary>
    GuildHistory AddHistorySlotItemToListAndGrid(string msgText, string timeText)
    {
        GuildHistory guildHistoryRow;

        if (historyListInGridIndex < historyListInGrid.Count)
        {
            historyListInGrid[historyListInGridIndex].historyObject.name = "History-" + historyListInGridIndex;
            historyListInGrid[historyListInGridIndex].historyObject.transform.parent = guildHistoryGrid.transform;
            guildHistoryRow = historyListInGrid[historyListInGridIndex++];
        }
        else
        {
            GuildHistory newGuildHistoryRow;

            // NGUITools.AddChild creates the prefab as a child of the grid object.
            GameObject newHistory = NGUITools.AddChild(guildHistoryGrid.gameObject, GUILDHISTORYSLOT);
            newHistory.transform.localScale = new Vector3(1f, 1f, 1f);
            newHistory.name = "History-" + historyListInGridIndex++;

            UILabel HistoryMessageText = newHistory.transform.Find("Message").GetComponent<UILabel>();
            // The message label joins the name part (type 0) and the localized action part (type
            // 1) with a space.
            HistoryMessageText.text = GetHistoryText(msgText, 0) + " " + GetHistoryText(msgText, 1);

            UILabel HistoryDate = newHistory.transform.Find("Date").GetComponent<UILabel>();
            HistoryDate.text = GetHistoryText(timeText, 2); 

            newGuildHistoryRow.historyText = HistoryMessageText.text;
            newGuildHistoryRow.historyTime = HistoryDate.text;
            newGuildHistoryRow.historyObject = newHistory;

            historyListInGrid.Add(newGuildHistoryRow);

            guildHistoryRow = newGuildHistoryRow;
        }

        return guildHistoryRow;
    }

    /// <summary>
    /// Splits a raw history message at its first colon. Type 0 returns the part before it with any
    /// of the three action phrases removed; type 1 maps the part after it to a localized label in
    /// an NGUI colour tag closed by "[-]"; type 2 returns the text unchanged. Example: "Hero:has
    /// joined the guild" gives "Hero" for type 0 and the coloured localized joined label for type
    /// 1.
    /// </summary>
    string GetHistoryText(string newText, int textType)
    {
        string resultText = string.Empty;

        if (textType == 0)
        {
            // Without a colon the whole text is used as the name part.
            if (newText.IndexOf(":") != -1)
            {
                resultText = newText.Substring(0, newText.IndexOf(":"));
            }
            else
            {
                resultText = newText;
            }

            if (resultText.Contains("has joined the guild"))
            {
                resultText = resultText.Replace("has joined the guild", string.Empty);
            }
            else if (resultText.Contains("has been kicked"))
            {
                resultText = resultText.Replace("has been kicked", string.Empty);
            }
            else if (resultText.Contains("has left the guild"))
            {
                resultText = resultText.Replace("has left the guild", string.Empty);
            }
        }
        else if (textType == 1)
        {
            // With no colon, IndexOf returns -1, so the substring starts at 0 and the whole text
            // is searched. If no action phrase matches, the empty string set at the start is
            // returned.
            newText = newText.Substring(newText.IndexOf(":") + 1, newText.Length - (newText.IndexOf(":") + 1));

            if (newText.Contains("has joined the guild"))
            {
                resultText = "[929292FF]" + Localization.Get("label_msg_hasjointheguild") + "[-]";
            }
            else if (newText.Contains("has been kicked"))
            {
                resultText = "[D20000FF]" + Localization.Get("label_msg_hasbeenkicked") + "[-]";
            }
            else if (newText.Contains("has left the guild"))
            {
                resultText = "[FFE300FF]" + Localization.Get("label_msg_hasleftguild") + "[-]";
            }
        }
        else if (textType == 2)
        {
            resultText = newText;
        }
        return resultText; 
    }

    #endregion

    #region Member
    /// <summary>
    /// After the first successful load the member tab redraws from the service's list; otherwise it
    /// asks for a refreshed list.
    /// </summary>
    void Set_MemberPage()
    {
        if (isGetGuildMember)
        {
            Set_MemberPageResult();
        }
        else
        {
            //first time get member! refresh it
            guild_service.sendGetGuildMemberList(true);
        }
    }

    /// <summary>
    /// Marks members as loaded and redraws the grid from the service's current member list.
    /// </summary>
    public void Set_MemberPageResult()
    {
        isGetGuildMember = true; 
        SetMemberInTab(guild_service.GetGuildMember());
    }

    /// <summary>
    /// Kick looks up the member by character id in the service's member list so the confirmation
    /// can show the name. An id not in the list shows a not-in-guild popup instead. Leave needs no
    /// lookup and goes straight to confirmation.
    /// </summary>
    public void LeaveGuild(bool isKick, int memberId)
    {
        if (isKick == true)
        {
            GuildMember currentMember = guild_service.GetGuildMember().Find(x => x.getBriefCharacter().getCharacterId() == memberId);

            if (currentMember == null)
            {
                PopupLog(string.Empty + Localization.Get("label_msg_notinguild"));
            }
            else
            {
                PopupEvent(Localization.Get("label_msg_doyouwanttokick") + " " + currentMember.getBriefCharacter().getName() + " " + Localization.Get("label_msg_fromtheguild"), delegate
                {
                    KickGuildMemberConfirm(memberId);
                });
            }
        }
        else
        {
            PopupEvent(string.Empty + Localization.Get("label_msg_leaveguild"), delegate
            {
                LeaveGuildConfirm();
            });
        }
    }

    public void KickGuildMemberConfirm(int memberId)
    {
        guild_service.sendKickOutOfGuild(memberId);
    }

    /// <summary>
    /// Redraws from the service's member list, so the removed member disappears only if the
    /// service's list has already dropped them.
    /// </summary>
    public void KickGuildMemberResult()
    {
        Set_MemberPageResult();
    }

    public void LeaveGuildConfirm()
    {
        guild_service.sendLeaveGuild();
    }

    /// <summary>
    /// Clears the guild on the player's character before reloading, so the reloaded scene takes the
    /// guildless path.
    /// </summary>
    public void LeaveGuildResult()
    {
        characterManager.editPlayerCharacterGuildData(null);

        guild_service.SetCancelVisitGuild();
        GameSceneUtility.LoadScene("Guild");
    }

    /// <summary>
    /// Looks up the friend service on each call and registers this controller with it before asking
    /// for the member's character data.
    /// </summary>
    public void VisitMember(int memberId)
    {
        FriendSystem_Service friend_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<FriendSystem_Service>();

        friend_service.SetGuildController(this);
        friend_service.sendGetFriendCharacterData(memberId);
    }

    /// <summary>
    /// Loads the Visit scene and passes Guild as the scene to return to.
    /// </summary>
    public void VisitMemberResult()
    {
        GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Visit", "Guild");
    }

    /// <summary>
    /// Compares by name with the master stored on the current guild info, which is the visited
    /// guild while visiting.
    /// </summary>
    bool CheckMemberIsMaster(string characterName)
    {
        return guild_service.GetGuildInfo().getGuild().getMaster() == characterName;
    }

    /// <summary>
    /// True when the current guild's master name equals the player's character name.
    /// </summary>
    bool CheckYouIsMaster()
    {
        return guild_service.GetGuildInfo().getGuild().getMaster() == characterManager.GetCurrentPlayerCharacter()._name;
    }

    /// <summary>
    /// The character id is stored as a string, so the int id is converted before comparing.
    /// </summary>
    bool CheckIsOwn(int characterId)
    {
        return characterManager.GetCurrentPlayerCharacter()._id == characterId.ToString();
    }

    
    /// <summary>
    /// Builds each member row with the actions allowed for it. As master: own row gets kick only,
    /// others get kick then visit. As non-master: own row gets leave only, others get visit only.
    /// SetMemberDetail receives the flags along with the callbacks.
    /// </summary>
    public void SetMemberInTab(List<GuildMember> memberList)
    {
        memberListInGridIndex = 0;

        bool isYouIsMaster = CheckYouIsMaster();

        for (int i = 0; i < memberList.Count; i++)
        {
            GuildMemberDetailSetting member = AddMemberItemToListAndGrid();

            GuildMember newMemeberData = memberList[i];
            List<EventDelegate.Callback> memberDelegateList = new List<EventDelegate.Callback>();

            bool isMemberIsMaster = CheckMemberIsMaster(newMemeberData.getBriefCharacter().getName());
            bool isOwn = CheckIsOwn(newMemeberData.getBriefCharacter().getCharacterId());

            // Declared inside the loop, so each callback captures its own memberId rather than the
            // last one in the list.
            int memberId = newMemeberData.getBriefCharacter().getCharacterId();

            if (isYouIsMaster == true)
            {
                memberDelegateList.Add(delegate
                {
                    LeaveGuild(true, memberId);//kick
                });
            }

            if (isOwn == true && isYouIsMaster == false)
            {
                memberDelegateList.Add(delegate
                {
                    LeaveGuild(false, memberId);//leave
                });
            }
            else if (isOwn == false)
            {
                memberDelegateList.Add(delegate
                {
                    VisitMember(memberId);
                });
            }
            member.SetMemberDetail(isMemberIsMaster, isYouIsMaster, isOwn, newMemeberData, memberDelegateList); 
        }

        // Same tail as the history pool: unused rows are parked in memberBackupList and the scroll
        // panel is reset to its start at y -15.
        for (int i = memberListInGridIndex; i < memberListInGrid.Count; i++)
        {
            memberListInGrid[i].transform.parent = memberBackupList;
            memberListInGrid[i].transform.localPosition = Vector3.zero;
        }

        guildMemberGrid.enabled = true;
        guildMemberScrollPanel.transform.localPosition = new Vector3(guildMemberScrollPanel.transform.localPosition.x, -15f, guildMemberScrollPanel.transform.localPosition.z);
        guildMemberScrollPanel.clipOffset = new Vector2(guildMemberScrollPanel.clipOffset.x, 0f);
    }

    /// <summary>
    /// Same pooling as the history rows, but the row's text is left to SetMemberDetail, which the
    /// caller runs on every returned row.
    /// </summary>
    GuildMemberDetailSetting AddMemberItemToListAndGrid()
    {
        GuildMemberDetailSetting guildMemberRow;

        if (memberListInGridIndex < memberListInGrid.Count)
        {
            memberListInGrid[memberListInGridIndex].gameObject.name = "Member-" + memberListInGridIndex;
            memberListInGrid[memberListInGridIndex].transform.parent = guildMemberGrid.transform;

            guildMemberRow = memberListInGrid[memberListInGridIndex++];
        }
        else
        {
            GuildMemberDetailSetting newGuildMemberRow;

            GameObject newMember = NGUITools.AddChild(guildMemberGrid.gameObject, GUILDMEMBERSLOT);
            newMember.transform.localScale = new Vector3(1f, 1f, 1f);
            newMember.name = "Member-" + memberListInGridIndex++;
            newGuildMemberRow = newMember.GetComponent<GuildMemberDetailSetting>();

            memberListInGrid.Add(newGuildMemberRow);

            guildMemberRow = newGuildMemberRow;
        }

        return guildMemberRow;
    }

    #endregion

    #region Request
    /// <summary>
    /// Uses the service's request list once it has been loaded; otherwise asks for the requester
    /// list.
    /// </summary>
    void Set_RequestPage()
    {
        if (isGetRequest)
        {
            Set_RequestPageResult();
        }
        else
        {
            guild_service.sendGetGuildRequesterList();
        }
    }

    /// <summary>
    /// Marks requests as loaded and redraws them from the service's list; also used after each
    /// reply to refresh the tab.
    /// </summary>
    public void Set_RequestPageResult()
    {
        isGetRequest = true; 
        SetRequestInTab(guild_service.GetGuildRequest());
    }


    /// <summary>
    /// Rejects approval when the current member count has already reached the maximum, so a full
    /// guild never sends an accept.
    /// </summary>
    public void ApproveGuildMember(int memberId)
    {
        if(guild_service.GetGuildInfo().getGuild().getMemberCount() >= guild_service.GetGuildInfo().getGuild().getMaxMemberCount())
        {
            PopupLog(string.Empty + Localization.Get("label_msg_guildfull"));
        }
        else
        {
            ReplyJoinGuild(memberId, true);
        }
    }

    public void RejectGuildMember(int memberId)
    {
        ReplyJoinGuild(memberId, false);
    }

    /// <summary>
    /// Builds request rows. The master gets reject, approve and visit callbacks in that order;
    /// anyone else gets only visit. The pool tail parks unused rows and resets the scroll panel to
    /// y -15.
    /// </summary>
    void SetRequestInTab(List<GuildMember> requestList)
    {
        requestListInGridIndex = 0;

        bool isYouIsMaster = CheckYouIsMaster();

        for (int i = 0; i < requestList.Count; i++)
        {
            GuildRequestDetailSetting request = AddRequestItemToListAndGrid();

            List<EventDelegate.Callback> requestDelegateList = new List<EventDelegate.Callback>();

            // Captured per iteration, so each row's callbacks act on its own requester.
            int requestId = requestList[i].getBriefCharacter().getCharacterId();

            if (isYouIsMaster == true)
            {
                requestDelegateList.Add(delegate
                {
                    RejectGuildMember(requestId);
                });

                requestDelegateList.Add(delegate
                {
                    ApproveGuildMember(requestId);
                });
            }

            requestDelegateList.Add(delegate
            {
                VisitMember(requestId);
            });

            request.SetRequestDetail(isYouIsMaster, requestList[i], requestDelegateList);
        }

        for (int i = requestListInGridIndex; i < requestListInGrid.Count; i++)
        {
            requestListInGrid[i].transform.parent = requestBackupList;
            requestListInGrid[i].transform.localPosition = Vector3.zero;
        }

        guildRequestGrid.enabled = true;
        guildRequestScrollPanel.transform.localPosition = new Vector3(guildRequestScrollPanel.transform.localPosition.x, -15f, guildRequestScrollPanel.transform.localPosition.z);
        guildRequestScrollPanel.clipOffset = new Vector2(guildRequestScrollPanel.clipOffset.x, 0f);
    }

    /// <summary>
    /// Same pooling as the member rows, naming reused rows "Request-n" and new ones "RequestSlotn".
    /// </summary>
    GuildRequestDetailSetting AddRequestItemToListAndGrid()
    {
        GuildRequestDetailSetting guildRequestRow;

        if (requestListInGridIndex < requestListInGrid.Count)
        {
            requestListInGrid[requestListInGridIndex].gameObject.name = "Request-" + requestListInGridIndex;
            requestListInGrid[requestListInGridIndex].transform.parent = guildRequestGrid.transform;

            guildRequestRow = requestListInGrid[requestListInGridIndex++];
        }
        else
        {
            GuildRequestDetailSetting newGuildRequestRow;

            GameObject newRequest = NGUITools.AddChild(guildRequestGrid.gameObject, GUILDREQUESTSLOT);
            newRequest.transform.localScale = new Vector3(1f, 1f, 1f);
            newRequest.name = "RequestSlot" + requestListInGridIndex++;
            newGuildRequestRow = newRequest.GetComponent<GuildRequestDetailSetting>();

            requestListInGrid.Add(newGuildRequestRow);

            guildRequestRow = newGuildRequestRow;
        }

        return guildRequestRow;
    }
    #endregion


    #region Join
    /// <summary>
    /// Random guilds are fetched only on the first visit to the join panel. Later visits keep the
    /// last random or search results.
    /// </summary>
    void Set_JoinSearchGuildPage()
    {
        if (isFirstRandomJoinGuild == false)
        {
            RandomGuild();
        }
    }

    /// <summary>
    /// Join-side ranking is fetched once per scene load; isGetJoinGuildRanking is set in
    /// GetGuildRankResult.
    /// </summary>
    void Set_JoinRankGuildPage()
    {
        if (isGetJoinGuildRanking == false)
        {
            GetGuildRank("join");
        }
    }

    /// <summary>
    /// Asks for MAXRANDOMGUILDAMOUNT random guilds and marks the join search list as used.
    /// </summary>
    public void RandomGuild()
    {
        isFirstRandomJoinGuild = true;
        guild_service.SetGuildController(this);
        guild_service.sendRandomGuild(MAXRANDOMGUILDAMOUNT);
    }

    /// <summary>
    /// Search words shorter than 3 characters are refused with a popup and not sent.
    /// </summary>
    public void SearchGuild(string word)
    {
        if (word.Length < 3)
        {
            PopupLog(string.Empty + Localization.Get("label_msg_invalidsearchstring"));
        }
        else
        {
            isFirstRandomJoinGuild = true;

            guild_service.SetGuildController(this);
            guild_service.sendSearchText(word);
        }
    }

    /// <summary>
    /// Puts the guilds returned by a random or text search into the join search grid.
    /// </summary>
    public void SearchGuildResult(List<Guild> guildList)
    {
        SetSearchGuildInTab(guildList);
    }

    /// <summary>
    /// Refuses when the character already has a guild. Otherwise remembers the slot and sends a
    /// join request for its guild id.
    /// </summary>
    public void RequestJoinGuild(GuildRankingDetailSetting requestJoinGuildDetail)
    {
        if (characterManager.GetCurrentPlayerCharacter()._guild != null)
        {
            PopupLog(string.Empty + Localization.Get("label_msg_alreadyinguild"));
        }
        else
        {
            selectRequestJoinGuild = requestJoinGuildDetail;

            guild_service.sendJoinRequestGuild(selectRequestJoinGuild.GetGuildInfo().getGuildId());
        }
    }

    /// <summary>
    /// Both steps run only while the Guild scene is current. If the character now has a guild, the
    /// scene is reloaded so it opens on the player's own guild.
    /// </summary>
    public void RequestJoinGuildResult()
    {
        if (GameSceneUtility.GetCurrentSceneName() == "Guild" && selectRequestJoinGuild != null)
        {
            selectRequestJoinGuild.HideJoinButton();
        }

        if (characterManager.GetCurrentPlayerCharacter()._guild != null && GameSceneUtility.GetCurrentSceneName() == "Guild")
        {
            guild_service.SetCancelVisitGuild();
            GameSceneUtility.LoadScene("Guild");
        }
    }

    /// <summary>
    /// Shows the info panel and hides whichever list the visit came from: the join panel when
    /// isJoin, otherwise the ranking panel. The visit is then stored on the service and
    /// CheckVisitGuild switches the screen to visit mode.
    /// </summary>
    public void VisitGuild(int guildId, bool isJoin)
    {
        if (isJoin)
        {
            TweenAlpha.Begin(Guild_Info_Panel, 0f, 1f);
            TweenAlpha.Begin(Join_Guild_Panel, 0f, 0f);
        }
        else
        {
            TweenAlpha.Begin(Guild_Info_Panel, 0f, 1f);
            TweenAlpha.Begin(Ranking_Panel, 0f, 0f);
        }

        guild_service.SetVisitGuild(guildId);
        CheckVisitGuild();
    }

    /// <summary>
    /// Clears the visit so CheckVisitGuild falls back to the player's own guild state.
    /// </summary>
    public void BackFromVisit()
    {
        guild_service.SetCancelVisitGuild();
        CheckVisitGuild();
    }

    /// <summary>
    /// False when the character has no guild; otherwise true only if its guild id matches.
    /// </summary>
    bool CheckIsOwnGuild(int guildId)
    {
        bool isOwnGuild = false;

        if (characterManager.GetCurrentPlayerCharacter()._guild != null && characterManager.GetCurrentPlayerCharacter()._guild.getGuildId() == guildId)
        {
            isOwnGuild = true;
        }

        return isOwnGuild;
    }

    /// <summary>
    /// Fills the join search grid. Every row is drawn as a non-ranking, join-style row with rank 0
    /// and type "power". The player's own guild gets no callbacks; others get visit then
    /// join-request.
    /// </summary>
    void SetSearchGuildInTab(List<Guild> guildList)
    {
        joinSearchListInGridIndex = 0;

        for (int i = 0; i < guildList.Count; i++)
        {
            // guildId and rankingSlot are loop locals, so each row's callbacks use that row's
            // guild and slot.
            GuildRankingDetailSetting rankingSlot = AddJoinItemToListAndGrid(guildJoinSearchGrid.gameObject, joinSearchListInGrid, ref joinSearchListInGridIndex);
            int guildId = guildList[i].getGuildId();
            Guild currentGuild = guildList[i];

            if (CheckIsOwnGuild(guildId))
            {
                rankingSlot.SetRankingDetail(false, true, guildList[i], 0, "power", null);
            }
            else
            {
                List<EventDelegate.Callback> callbackList = new List<EventDelegate.Callback>();

                callbackList.Add(delegate
                {
                    VisitGuild(guildId, true);
                });

                callbackList.Add(delegate
                {
                    RequestJoinGuild(rankingSlot);
                });

                rankingSlot.SetRankingDetail(false, true, guildList[i], 0, "power", callbackList);
            }
        }

        for (int i = joinSearchListInGridIndex; i < joinSearchListInGrid.Count; i++)
        {
            joinSearchListInGrid[i].transform.parent = joinBackupList;
            joinSearchListInGrid[i].transform.localPosition = Vector3.zero;
        }

        guildJoinSearchGrid.enabled = true;
        // The join lists reset their scroll panels to y -58 rather than the -15 used by the tabs
        // of the guild panel.
        guildJoinSearchScrollPanel.transform.localPosition = new Vector3(guildJoinSearchScrollPanel.transform.localPosition.x, -58f, guildJoinSearchScrollPanel.transform.localPosition.z);
        guildJoinSearchScrollPanel.clipOffset = new Vector2(guildJoinSearchScrollPanel.clipOffset.x, 0f);
    }

    /// <summary>
    /// Shared filler for the join-side ranking list and the ranking panel. isJoin chooses the
    /// backup transform, the scroll reset and whether a join-request callback is added. The
    /// non-join path also fades in Ranking_Panel. Gridindex is passed by ref so the caller's pool
    /// index is updated.
    /// </summary>
    void SetRankingGuildInTab(List<GuildRank> guildList, List<GuildRankingDetailSetting> rankingList, UIGrid grid, ref int Gridindex, bool isJoin, string type)
    {
        Gridindex = 0;

        for (int i = 0; i < guildList.Count; i++)
        {
            GuildRankingDetailSetting rankingSlot = AddJoinItemToListAndGrid(grid.gameObject, rankingList, ref Gridindex);
            int guildId = guildList[i].getGuild().getGuildId();
            Guild currentGuild = guildList[i].getGuild();

            // The player's own guild appears with its rank but no callbacks.
            if (CheckIsOwnGuild(guildId))
            {
                rankingSlot.SetRankingDetail(true, isJoin, guildList[i].getGuild(), guildList[i].getRank(), type, null);
            }
            else
            {
                List<EventDelegate.Callback> callbackList = new List<EventDelegate.Callback>();

                callbackList.Add(delegate
                {
                    VisitGuild(guildId, isJoin);
                });

                // Ranking rows outside the join panel get only the visit callback.
                if (isJoin)
                {
                    callbackList.Add(delegate
                    {
                        RequestJoinGuild(rankingSlot);
                    });
                }

                rankingSlot.SetRankingDetail(true, isJoin, guildList[i].getGuild(), guildList[i].getRank(), type, callbackList);
            }
        }

        // Unused rows go to joinBackupList or rankingBackupList depending on which pool they
        // belong to.
        for (int i = Gridindex; i < rankingList.Count; i++)
        {
            if (isJoin)
            {
                rankingList[i].transform.parent = joinBackupList;
            }
            else
            {
                rankingList[i].transform.parent = rankingBackupList;
            }

            rankingList[i].transform.localPosition = Vector3.zero;
        }

        grid.enabled = true;

        if (isJoin)
        {
            guildJoinRankingScrollPanel.transform.localPosition = new Vector3(guildJoinRankingScrollPanel.transform.localPosition.x, -58f, guildJoinRankingScrollPanel.transform.localPosition.z);
            guildJoinRankingScrollPanel.clipOffset = new Vector2(guildJoinRankingScrollPanel.clipOffset.x, 0f);
        }
        else
        {
            guildRankingScrollPanel.transform.localPosition = new Vector3(guildRankingScrollPanel.transform.localPosition.x, -75f, guildRankingScrollPanel.transform.localPosition.z);
            guildRankingScrollPanel.clipOffset = new Vector2(guildRankingScrollPanel.clipOffset.x, 0f);

            TweenAlpha.Begin(Ranking_Panel, 0.1f, 1f);
        }
    }

    /// <summary>
    /// Pool helper for every GuildRankingDetailSetting list; the caller chooses the grid, the pool
    /// and its index. Reused rows are named "Join-n" and new ones "Joinn".
    /// </summary>
    GuildRankingDetailSetting AddJoinItemToListAndGrid(GameObject grid, List<GuildRankingDetailSetting> rankingList, ref int index)
    {
        GuildRankingDetailSetting guildJoinRow;

        if (index < rankingList.Count)
        {
            rankingList[index].gameObject.name = "Join-" + index;
            rankingList[index].transform.parent = grid.transform;

            guildJoinRow = rankingList[index++];
        }
        else
        {
            GuildRankingDetailSetting newGuildJoinRow;

            GameObject newJoinSLot = NGUITools.AddChild(grid, GUILDRANKINGSLOT);
            newJoinSLot.transform.localScale = new Vector3(1f, 1f, 1f);
            newJoinSLot.name = "Join" + index++;
            newGuildJoinRow = newJoinSLot.GetComponent<GuildRankingDetailSetting>();

            rankingList.Add(newGuildJoinRow);

            guildJoinRow = newGuildJoinRow;
        }

        return guildJoinRow;
    }

    #endregion

    #region Reply
    /// <summary>
    /// Maps the boolean to the "accept" or "decline" reply string the service sends for the
    /// requester.
    /// </summary>
    public void ReplyJoinGuild(int requesterId, bool isAccept)
    {
        if (isAccept)
        {
            guild_service.sendReplyRequestGuild(requesterId, "accept"); 
        }
        else
        {
            guild_service.sendReplyRequestGuild(requesterId, "decline");
        }
    }

    /// <summary>
    /// Accepting may change the member list, so the member cache is cleared. The request tab is
    /// redrawn from the service's list, and the notice icon is shown only while requests remain.
    /// </summary>
    public void ReplyJoinGuildResult(string result)
    {
        isGetGuildMember = false;
        Set_RequestPageResult();
        if (guild_service.GetGuildRequest() == null)
        {
            guildRequestNoticeIcon.SetActive(false);
        }
        else
        {
            guildRequestNoticeIcon.SetActive(guild_service.GetGuildRequest().Count > 0);
        }
    }

    #endregion

    #region Ranking
    //RankSystem
    void GetGuildRank(string rankType)
    {
        // Uses cached data only for power, pvp and tournament once each has been loaded. "join"
        // always goes to the server here; its own fetch-once check is in Set_JoinRankGuildPage.
        if ((rankType == "power" && isGetPowerRanking == true) || (rankType == "pvp" && isGetPvpRanking == true) || (rankType == "tournament" && isGetTowerRanking == true))
        {
            GetGuildRankResult(rankType, guild_service.GetGuildInfo(), guild_service.GetGuildRank(rankType));
        }
        else
        {
            guild_service.SetGuildController(this);
            guild_service.sendGetGuildRankList(rankType);
        }
    }

    /// <summary>
    /// "join" results fill the join panel's ranking list and are always shown as power ranking.
    /// Other types fill the ranking panel, and the own-guild row at the top shows the rank stored
    /// for that type.
    /// </summary>
    public void GetGuildRankResult(string rankType, GuildRank myRank, List<GuildRank> guildRankList)
    {
        if (rankType == "join")
        {
            isGetJoinGuildRanking = true;
            SetRankingGuildInTab(guildRankList, joinRankListInGrid, guildJoinRankingGrid, ref joinRankListInGridIndex, true, "power");
        }
        else
        {
            // The own guild's rank is taken from myRank only the first time a type arrives; later
            // calls, including cached redraws, reuse the stored number.
            if (rankType == "power" && isGetPowerRanking == false)
            {
                guildPowerRank = myRank.getRank();

                isGetPowerRanking = true;
            }
            else if (rankType == "pvp" && isGetPvpRanking == false)
            {
                guildPvpRank = myRank.getRank();

                isGetPvpRanking = true;
            }
            else if (rankType == "tournament" && isGetTowerRanking == false)
            {
                guildTowerRank = myRank.getRank();

                isGetTowerRanking = true;
            }

            SetRankingGuildInTab(guildRankList, rankingListInGrid, guildRankingGrid, ref guildRankingListInGridIndex, false, rankType);

            // myGuildInRanking always shows the player's guild from myRank with no callbacks. An
            // unknown type fills the list but leaves this row unchanged.
            if (rankType == "power")
            {
                myGuildInRanking.SetRankingDetail(true, false, myRank.getGuild(), guildPowerRank, rankType, null);
            }
            else if (rankType == "pvp")
            {
                myGuildInRanking.SetRankingDetail(true, false, myRank.getGuild(), guildPvpRank, rankType, null);
            }
            else if (rankType == "tournament")
            {
                myGuildInRanking.SetRankingDetail(true, false, myRank.getGuild(), guildTowerRank, rankType, null);
            }
        }
    }

    /// <summary>
    /// "tournament" is the type string used for the tower ranking button.
    /// </summary>
    void Set_PowerRankingPage()
    {
        GetGuildRank("power");
    }

    void Set_PvpRankingPage()
    {
        GetGuildRank("pvp");
    }

    void Set_TowerRankingPage()
    {
        GetGuildRank("tournament");
    }
    #endregion

    #region Guild Boss
    /// <summary>
    /// The flag is set before sending, so later opens redraw from the service's boss info, which
    /// may be null until the first reply.
    /// </summary>
    void Set_GuildBossPage()
    {
        if (isGetGuildBoss)
        {
            Set_GuildBossPageResult();
        }
        else
        {
            isGetGuildBoss = true;

            guild_service.SetGuildController(this);
            guild_service.sendGetGuildBossInfo();
        }
    }

    /// <summary>
    /// Does nothing if the service has no boss info. Otherwise it fills the entry count, score text
    /// and bar, tier markers and reward ids, then the member list if present.
    /// </summary>
    public void Set_GuildBossPageResult()
    {
        GuildBossInfo guildBossInfo = guild_service.GetGuildBossInfo();

        if (guildBossInfo != null)
        {
            guildBossAttempt = guildBossInfo.getEnterTimeLeft();
            guildBossMaxAttempt = guildBossInfo.getMaxEnterTime();
            guildBossAttemptText.text = "Ready [" + guildBossAttempt + "/" + guildBossMaxAttempt + "]";

            guildBossScoreText.text = "Current score " + guildBossInfo.getCurrentGuildScore() + " / " + guildBossInfo.getMaxGuildScore();
            // Fill is current score over max score as floats, for example 250 of 1000 gives 0.25.
            guildBossScoreBar.fillAmount = (float)guildBossInfo.getCurrentGuildScore() / (float)guildBossInfo.getMaxGuildScore();

            for(int i = 0; i < guildBossRewardCollectedSpriteList.Length; i++)
            {
                // Markers with index below current tier minus 1 are shown. Example: tier 3 shows
                // markers 0 and 1 and hides the rest; tier 1 or lower hides all.
                if(i < guildBossInfo.getCurrentTier() - 1)
                {
                    guildBossRewardCollectedSpriteList[i].alpha = 1;
                }
                else
                {
                    guildBossRewardCollectedSpriteList[i].alpha = 0;
                }
            }

            guildBossRewardIdList = guildBossInfo.getRewardListId();

            if (guildBossInfo.getGuildBossCharacter() != null)
            {
                SetGuildBossSLotInTab(guildBossInfo.getGuildBossCharacter());
            }
        }
    }

    /// <summary>
    /// Fills the boss member grid with the same pooling; each ArrayList element is cast to
    /// GuildBossCharacterData. The scroll panel resets to y 0.
    /// </summary>
    void SetGuildBossSLotInTab(ArrayList memberList)
    {
        guildBossMemberListInGridIndex = 0;

        for (int i = 0; i < memberList.Count; i++)
        {
            GuildBossInfoDetailSetting member = AddGuildBossInfoSlotItemToListAndGrid();

            GuildBossCharacterData newMemeberData = (GuildBossCharacterData)memberList[i];
            bool isMemberIsMaster = CheckMemberIsMaster(newMemeberData.getName());
            member.SetMemberDetail(isMemberIsMaster, newMemeberData); 
        }

        for (int i = guildBossMemberListInGridIndex; i < guildBossMemberListInGrid.Count; i++)
        {
            guildBossMemberListInGrid[i].transform.parent = guildBossMemberBackupList;
            guildBossMemberListInGrid[i].transform.localPosition = Vector3.zero;
        }

        guildBossMemberGrid.enabled = true;
        guildBossMemberScrollPanel.transform.localPosition = new Vector3(guildBossMemberScrollPanel.transform.localPosition.x, 0f, guildBossMemberScrollPanel.transform.localPosition.z);
        guildBossMemberScrollPanel.clipOffset = new Vector2(guildBossMemberScrollPanel.clipOffset.x, 0f);
    }

    /// <summary>
    /// Same pooling as the member rows, naming every row "GuildBossMember-n".
    /// </summary>
    GuildBossInfoDetailSetting AddGuildBossInfoSlotItemToListAndGrid()
    {
        GuildBossInfoDetailSetting guildMemberRow;

        if (guildBossMemberListInGridIndex < guildBossMemberListInGrid.Count)
        {
            guildBossMemberListInGrid[guildBossMemberListInGridIndex].gameObject.name = "GuildBossMember-" + guildBossMemberListInGridIndex;
            guildBossMemberListInGrid[guildBossMemberListInGridIndex].transform.parent = guildBossMemberGrid.transform;

            guildMemberRow = guildBossMemberListInGrid[guildBossMemberListInGridIndex++];
        }
        else
        {
            GuildBossInfoDetailSetting newGuildBossInfoRow;

            GameObject newMember = NGUITools.AddChild(guildBossMemberGrid.gameObject, GUILDBOSSINFOSLOT);
            newMember.transform.localScale = Vector3.one;
            newMember.name = "GuildBossMember-" + guildBossMemberListInGridIndex++;
            newGuildBossInfoRow = newMember.GetComponent<GuildBossInfoDetailSetting>();

            guildBossMemberListInGrid.Add(newGuildBossInfoRow);

            guildMemberRow = newGuildBossInfoRow;
        }

        return guildMemberRow;
    }

    /// <summary>
    /// Takes the single character right after the first underscore in the chest name as a 1-based
    /// tier, for example "Chest_2" gives tier 2 and list index 1. With no underscore, IndexOf
    /// returns -1 and the first character is used. A non-digit character makes int.Parse throw.
    /// </summary>
    public void ShowGuildBossReward(string showChest)
    {
        string chestType = showChest.Substring(showChest.IndexOf("_") + 1, 1);

        int chestRewardId = (int)guildBossRewardIdList[int.Parse(chestType) - 1];
        
        // Reward ids are stored as strings in the reward manager, so the id is converted before
        // matching. With no match, nothing is shown.
        Reward guildBossReward = rewardManager._list.Find(x => x._id == chestRewardId.ToString());

        if (guildBossReward != null)
        {
            List<string> tempTypeList = new List<string>();
            List<string> tempAmountList = new List<string>();

            if (guildBossReward != null)
            {
                // Gold, gem and energy are listed only when both their amount and weight are not
                // "0". Types and amounts are added in matching order as two parallel lists.
                if (guildBossReward._gold != "0" && guildBossReward._gold_weight != "0")
                {
                    tempTypeList.Add("gold");
                    tempAmountList.Add(guildBossReward._gold);
                }

                if (guildBossReward._gem != "0" && guildBossReward._gem_weight != "0")
                {
                    tempTypeList.Add("gem");
                    tempAmountList.Add(guildBossReward._gem);
                }

                if (guildBossReward._energy != "0" && guildBossReward._energy_weight != "0")
                {
                    tempTypeList.Add("energy");
                    tempAmountList.Add(guildBossReward._energy);
                }

                // Item ids and amounts are appended as a block when the first item id is not
                // empty; the type list then holds item ids after any currency names.
                if (guildBossReward._reward_item_id.Count > 0 && guildBossReward._reward_item_id[0] != string.Empty)
                {
                    tempTypeList.AddRange(guildBossReward._reward_item_id);
                    tempAmountList.AddRange(guildBossReward._reward_item_amount);
                }
            }

            // The reward popup gets the two lists and is scaled up to full size over 0.05 s.
            guildBossRewardUI.Set_RewardList(tempTypeList, tempAmountList);
            TweenScale.Begin(guildBossRewardUI.gameObject, 0.05f, Vector3.one);
        }
    }

    /// <summary>
    /// Looks up the dungeon service on each call and asks it to enter the guild boss stage.
    /// </summary>
    public void EnterGuildBossDungeon()
    {
        DungeonSystem_Service dungeon_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();

        dungeon_service.sendEnterGuildBossStage(); 
    }

    #endregion

    /// <summary>
    /// Shows an information popup. The popup component is found once and kept in Popup_Setting. The
    /// text goes through Notification_Popup_Message.CheckMessage before display.
    /// </summary>
    void PopupLog(string description)
    {
        if (Popup_Setting == null)
        {
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
        }

        Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
        Popup_Setting.PlayTweenScale(true);
    }

    /// <summary>
    /// Shows a confirmation popup whose OK button runs newEvent. Unlike PopupLog, the message is
    /// shown as given.
    /// </summary>
    void PopupEvent(string msg, EventDelegate.Callback newEvent)
    {
        if (Popup_Setting == null)
        {
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
        }

        Popup_Setting.SettingPopup(string.Empty, msg, true, false);
        Popup_Setting.PlayTweenScale(true);
        Popup_Setting.SettingOKButton_OnClickEvent(newEvent);
    }
}
