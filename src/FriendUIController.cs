/*
 * Drives the friend screen: it fills three scroll-view tabs (current friends, characters to add
 * from a random pick or a name search, and incoming requests) and sends each slot's button actions
 * to FriendSystem_Service. Each Get_ method reads GAME_MODE from PlayerPrefs. "CLIENT" or an empty
 * value builds canned data with TempFriendList and calls the matching Set_ method at once; any
 * other value sends a request through the service, and the public Set_ and ...Result methods take
 * the data back. Cached lists are paired with isGet flags that mark them as current, and the flags
 * are cleared on disable and after accept or delete. Slot objects are pooled per tab and parked
 * under BackupList when not needed, and GetAllComponent must run before any of this.
 */
using UnityEngine;
using System.Collections.Generic;

using com.pelroFen.chaosSphere.common.networkObject;

public class FriendUIController : MonoBehaviour
{
    /// <summary>
    /// Slot prefab loaded from Resources; AddItemToListAndGrid instantiates it only when a tab's
    /// pool has no spare slot.
    /// </summary>
    GameObject FRIENDSLOT;

    private FriendSystem_Service friend_service;

    private UILabel friendAmount;
    /// <summary>
    /// Both labels show the service's incoming-request count. friendIncomingNoti is found by a
    /// global scene path outside this object, and friendRequestNoti is found under this object.
    /// </summary>
    private UILabel friendIncomingNoti,friendRequestNoti;
    private GameObject friendListPanel,friendAddPanel,friendRequestPanel;

    /// <summary>
    /// Parent for pooled slots the current list does not need, so they are kept for reuse instead
    /// of being destroyed.
    /// </summary>
    Transform backupList;

    /// <summary>
    /// Data shown in the three tabs; each has a matching slot pool on the next line where slot i
    /// displays entry i.
    /// </summary>
    private	List<FriendCharacter> friendList,searchCharacterList,incomingFriendList;
    private	List<FriendDetailSetting> friendListInGrid,searchCharacterInGrid,incomingFriendInGrid;

    private int friendListInGridIndex;

    private bool isGetComponent;

    /// <summary>
    /// True means the cached list counts as current and Get_ redraws it without a request; false
    /// forces a new fetch.
    /// </summary>
    private bool isGetFriendList,isGetIncomingFriendList;
    /// <summary>
    /// Set by Get_SearchCharacterList; TempFriendList(2) filters on it.
    /// </summary>
    private string searchName;

    /// <summary>
    /// The isGetComponent guard makes GetAllComponent run once, whichever of OnEnable or Start
    /// comes first. A repeated Set_FriendList reuses the same pooled slots, so it only refreshes
    /// them.
    /// </summary>
    void Start()
    {
        if(isGetComponent!=true)
        {
            GetAllComponent();
        }

        if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT"||PlayerPrefs.GetString("GAME_MODE")==string.Empty)
        {
            Set_FriendList(TempFriendList(0));
        }
    }

    /// <summary>
    /// Client mode shows demo set 0. Server mode fetches the friend list, or redraws the cache if
    /// the flag is still set. The panel is then moved back to its parent's origin.
    /// </summary>
    void OnEnable()
    {
        if(isGetComponent!=true)
        {
            GetAllComponent();
        }

        if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT"||PlayerPrefs.GetString("GAME_MODE")==string.Empty)
        {
            Set_FriendList(TempFriendList(0));
        }
        else
        {
            Get_FriendList();
        }

        transform.localPosition=Vector3.zero;
    }

    /// <summary>
    /// Clearing both flags makes the next opening fetch fresh lists from the service. Search
    /// results are dropped.
    /// </summary>
    void OnDisable()
    {
        isGetFriendList=false;
        isGetIncomingFriendList=false;
        searchCharacterList=new List<FriendCharacter>();
    }

    /// <summary>
    /// All lookups go by hierarchy path, so the scene and prefab names must match these strings.
    /// </summary>
    void GetAllComponent()
    {
        FRIENDSLOT=(GameObject)Resources.Load("Prefabs/UI/FriendSlot",typeof(GameObject));

        friend_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<FriendSystem_Service>();

        friendAmount=transform.Find("Header/FriendAmount").GetComponent<UILabel>();

        friendListPanel=transform.Find("FriendList_Panel").gameObject;
        friendAddPanel=transform.Find("FriendAdd_Panel").gameObject;
        friendRequestPanel=transform.Find("FriendRequest_Panel").gameObject;

        backupList = transform.Find("BackupList");
        friendRequestNoti=transform.Find("Ranking_Button_Panel/Request/Notice/Label").GetComponent<UILabel>();
        friendIncomingNoti=GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Friend/Notice/Label").GetComponent<UILabel>();

        friendListInGrid=new List<FriendDetailSetting>();
        searchCharacterInGrid=new List<FriendDetailSetting>();
        incomingFriendInGrid=new List<FriendDetailSetting>();

        isGetComponent=true;
    }

    /// <summary>
    /// Demo data chosen by id: 0 gives eight named characters, 1 gives eight class-named ones, 2
    /// gives both sets (16) filtered by searchName, 3 gives two, 4 gives four, and any other id
    /// gives an empty list. Random.Range with int bounds excludes the upper bound, so levels are 1
    /// to 40.
    /// </summary>
    List<FriendCharacter> TempFriendList(int id)
    {
        List<FriendCharacter> tempList=new List<FriendCharacter>();

        if(id==4)
        {
            tempList.Add(new FriendCharacter(new BriefCharacter(1, "Magnus","male","warrior",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(2, "Oswin","male","mage",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(3, "Wolfram","male","thief",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(4, "Gai","male","ranger",Random.Range(1,41)), System.DateTime.Now.ToString()));
        }

        if(id==0 || id==2)
        {
            tempList.Add(new FriendCharacter(new BriefCharacter(1, "Magnus","male","warrior",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(2, "Oswin","male","mage",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(3, "Wolfram","male","thief",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(4, "Gai","male","ranger",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(5, "Leonia","female","warrior",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(6, "Charlotte","female","mage",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(7, "Frey","female","thief",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(8, "Esmeralda","female","ranger",Random.Range(1,41)), System.DateTime.Now.ToString()));
        }

        if(id==1 || id==2)
        {
            tempList.Add(new FriendCharacter(new BriefCharacter(1, "MaleWarrior","male","warrior",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(2, "MaleMage","male","mage",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(3, "MaleThief","male","thief",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(4, "MaleRanger","male","ranger",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(5, "FemaleWarrior","female","warrior",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(6, "FemaleMage","female","mage",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(7, "FemaleThief","female","thief",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(8, "FemaleRanger","female","ranger",Random.Range(1,41)), System.DateTime.Now.ToString()));
        }

        if(id==2)
        {
            // Find returns the first exact, case-sensitive name match, or null. A null searchName
            // never matches, so the result is then empty.
            FriendCharacter temp=tempList.Find(x=>x.getBriefCharacter().getName().Equals(searchName));

            tempList=new List<FriendCharacter>();

            if(temp!=null)
            {
                tempList.Add(temp);
            }
        }

        if(id==3)
        {
            tempList.Add(new FriendCharacter(new BriefCharacter(1, "System","male","warrior",Random.Range(1,41)), System.DateTime.Now.ToString()));
            tempList.Add(new FriendCharacter(new BriefCharacter(8, "Admin","female","ranger",Random.Range(1,41)), System.DateTime.Now.ToString()));
        }

        return tempList;
    }

    void HideAllPanel()
    {
        // A duration of 0 sets alpha to 0 at once.
        TweenAlpha.Begin(friendListPanel,0,0);
        TweenAlpha.Begin(friendAddPanel,0,0);
        TweenAlpha.Begin(friendRequestPanel,0,0);
    }

    /// <summary>
    /// Hides all three tabs, then fades the given panel in over 0.01 seconds.
    /// </summary>
    public void ShowPanel(GameObject panel)
    {
        HideAllPanel();
        TweenAlpha.Begin(panel,0.01f,1);
    }

    /// <summary>
    /// Registers this controller with the service before sending, but only on the first fetch or
    /// after the flag was cleared.
    /// </summary>
    public void Get_FriendList()
    {
        if(friendList==null||!isGetFriendList)
        {
            isGetFriendList=true;
            friend_service.SetFriendController(this);
            friend_service.sendGetFriendList();
        }
        else
        {
            Set_FriendList(friendList);
        }
    }

    /// <summary>
    /// A null list is treated as empty and clears the flag so the next Get_FriendList asks again.
    /// The count is shown against a fixed 50, for example 12 friends gives "(12/50)". This always
    /// switches to the friend tab.
    /// </summary>
    public void Set_FriendList(List<FriendCharacter> newFriendList)
    {
        if(newFriendList==null)
        {
            friendList=new List<FriendCharacter>();
            isGetFriendList=false;

            friendAmount.text="(0/50)";
        }
        else
        {
            friendList=newFriendList;

            friendAmount.text="("+friendList.Count+"/50)";
        }

        SetFriendInTab(friendList,friendListInGrid,"FriendList");
        ShowPanel(friendListPanel);

        SetRequestFriendNoti();
    }

    public void Get_RandomCharacterList()
    {
        if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT"||PlayerPrefs.GetString("GAME_MODE")==string.Empty)
        {
            Set_RandomCharacterList(TempFriendList(1));
        }
        else
        {
            friend_service.sendGetRandomCharacterList();
        }
    }

    /// <summary>
    /// Shares searchCharacterList and the FriendAdd tab with Set_SearchCharacterList. It expects a
    /// non-null list.
    /// </summary>
    public void Set_RandomCharacterList(List<FriendCharacter> newFriendList)
    {
        searchCharacterList=newFriendList;

        SetFriendInTab(searchCharacterList,searchCharacterInGrid,"FriendAdd");
        ShowPanel(friendAddPanel);
    }

    public void Get_SearchCharacterList(string wording)
    {
        // Stored before the mode check so both the demo filter and the service request use the
        // same text.
        searchName=wording;

        if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT"||PlayerPrefs.GetString("GAME_MODE")==string.Empty)
        {
            Set_SearchCharacterList(TempFriendList(2));
        }
        else
        {
            friend_service.sendSearchPlayer(searchName);
        }
    }

    public void Set_SearchCharacterList(List<FriendCharacter> newFriendList)
    {
        searchCharacterList=newFriendList;

        SetFriendInTab(searchCharacterList,searchCharacterInGrid,"FriendAdd");
        ShowPanel(friendAddPanel);
    }

    /// <summary>
    /// Client mode always rebuilds demo set 3. Server mode uses the same cache-flag rule as
    /// Get_FriendList.
    /// </summary>
    public void Get_IncomingFriendList()
    {
        if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT"||PlayerPrefs.GetString("GAME_MODE")==string.Empty)
        {
            Set_IncomingFriendList(TempFriendList(3));
        }
        else
        {
            if(incomingFriendList==null||!isGetIncomingFriendList)
            {
                isGetIncomingFriendList=true;
                friend_service.sendGetInCommingFriendRequestList();
            }
            else
            {
                Set_IncomingFriendList(incomingFriendList);
            }
        }
    }

    /// <summary>
    /// A null list becomes empty and clears the flag. Both badges take their number from the
    /// service's count, not from incomingFriendList.Count, and a parent badge is hidden when the
    /// count is 0.
    /// </summary>
    public void Set_IncomingFriendList(List<FriendCharacter> newFriendList)
    {
        if(newFriendList==null)
        {
            incomingFriendList=new List<FriendCharacter>();
            isGetIncomingFriendList=false;
        }
        else
        {
            incomingFriendList=newFriendList;
        }

        SetFriendInTab(incomingFriendList,incomingFriendInGrid,"FriendRequest");
        ShowPanel(friendRequestPanel);

        friendIncomingNoti.text=friend_service.GetIncomingFriendListAmount().ToString();
        friendIncomingNoti.transform.parent.gameObject.SetActive(friend_service.GetIncomingFriendListAmount()==0?false:true);

        SetRequestFriendNoti();
    }

    /// <summary>
    /// PVP is gated on tutorial progress compared as integers. int.Parse("03201") is 3201, so
    /// "03202" passes and "03201" does not. Only SERVER mode sends the battle request; client mode
    /// only logs.
    /// </summary>
    public void BattleWithFriend(int friendCharacterId)
    {
        CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();

        if(int.Parse(characterManager.GetCurrentPlayerCharacter()._tutorialProgress)>int.Parse("03201"))
        {
            Debug.Log("PVP with Friend Id = "+friendCharacterId);

            if(PlayerPrefs.GetString("GAME_MODE")=="SERVER")
            {
                friend_service.sendStartBattlePvpFriend(friendCharacterId);
            }
        }
        else
        {
            PopupPanel_Setting popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            popup.SettingPopup(string.Empty, "You must unlock PVP.", false, false);
            popup.PlayTweenScale(true);
        }
    }

    /// <summary>
    /// Sets up the player's character for a PVP battle: it clears the place and battle type, sets
    /// play mode "pvp" before editPlayerCharacterBasicDataBeforeBattle, and stores the
    /// comma-separated resource steps before the Battle scene loads.
    /// </summary>
    public void BattleWithFriendResult()
    {
        PlayerPrefs.SetString("Place_name", string.Empty);

        CharacterManager cM = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        cM.GetCurrentPlayerCharacter()._currentBattleType = string.Empty;
        cM.GetCurrentPlayerCharacter()._currentPlayMode = "pvp";
        cM.editPlayerCharacterBasicDataBeforeBattle();

        PlayerPrefs.SetString("LoadResourceType", "clearPvpCharacterBattleEffect,loadCharacterBattleEffect,loadPvpCharacterBattleEffect");
        GameSceneUtility.LoadSceneWithLoading("Battle");
    }

    /// <summary>
    /// Only SERVER mode sends; other modes only log.
    /// </summary>
    public void AcceptFriend(int friendCharacterId)
    {
        Debug.Log("Accept Friend Id = "+friendCharacterId);

        if(PlayerPrefs.GetString("GAME_MODE")=="SERVER")
        {
            friend_service.sendAcceptFriend(friendCharacterId);
        }
    }

    /// <summary>
    /// Clearing the flag makes the next friend-list view refetch so it includes the accepted
    /// friend. This expects friendId to be in incomingFriendList, then redraws the request tab
    /// without it.
    /// </summary>
    public void AcceptFriendResult(int friendId)
    {
        isGetFriendList=false;

        int index=incomingFriendList.FindIndex(x=>x.getBriefCharacter().getCharacterId()==friendId);
        Debug.Log(friendId+" "+index);

        incomingFriendList.RemoveAt(index);

        Set_IncomingFriendList(incomingFriendList);
    }

    public void DeleteFriend(int friendCharacterId)
    {
        Debug.Log("Delete Friend Id = "+friendCharacterId);

        if(PlayerPrefs.GetString("GAME_MODE")=="SERVER")
        {
            friend_service.sendDeleteFriend(friendCharacterId);
        }
    }

    /// <summary>
    /// The same delete serves both declining a request and removing a friend. If the id is in the
    /// incoming list, that entry is removed and the request tab is redrawn. Otherwise
    /// Set_FriendList redraws the cached list unchanged, and the cleared flag makes the next
    /// Get_FriendList fetch a fresh one.
    /// </summary>
    public void DeleteFriendResult(int friendId)
    {
        isGetFriendList=false;

        int requestIndex=incomingFriendList==null?-1:incomingFriendList.FindIndex(x=>x.getBriefCharacter().getCharacterId()==friendId);
        if(requestIndex>=0)
        {
            incomingFriendList.RemoveAt(requestIndex);
            Set_IncomingFriendList(incomingFriendList);
            return;
        }

        Set_FriendList(friendList);
    }

    public void AddFriend(int friendCharacterId)
    {
        Debug.Log("Add Friend Id = "+friendCharacterId);

        if(PlayerPrefs.GetString("GAME_MODE")=="SERVER")
        {
            friend_service.sendAddFriend(friendCharacterId);
        }
    }

    /// <summary>
    /// Removes the added character from the shown results, then redraws the FriendAdd tab. It
    /// expects friendId to be present in searchCharacterList.
    /// </summary>
    public void AddFriendResult(int friendId)
    {
        int index=searchCharacterList.FindIndex(x=>x.getBriefCharacter().getCharacterId()==friendId);
        Debug.Log(friendId+" "+index);

        searchCharacterList.RemoveAt(index);

        Set_SearchCharacterList(searchCharacterList);
    }

    /// <summary>
    /// Client mode opens the Visit scene at once. Server mode first requests the friend's character
    /// data.
    /// </summary>
    public void VisitFriend(int friendCharacterId)
    {
        Debug.Log("Visit Friend Id = "+friendCharacterId);

        if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT"||PlayerPrefs.GetString("GAME_MODE")==string.Empty)
        {
            VisitFriendResult();
        }
        else
        {
            friend_service.sendGetFriendCharacterData(friendCharacterId);
        }
    }

    public void VisitFriendResult()
    {
        // Passes the current scene name so the Visit scene has a previous scene to go back to.
        GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Visit",GameSceneUtility.GetCurrentSceneName());
    }

    /// <summary>
    /// Binds one pooled slot per list entry and gives it callbacks in a fixed order: visit first,
    /// then delete and battle for FriendList, add for FriendAdd, or delete and accept for
    /// FriendRequest. Set_Friend receives them in that order. Leftover slots are parked; for
    /// example, a pool of 5 with 3 entries reuses slots 0 to 2 and parks 3 and 4. The scroll view
    /// is then reset to its top.
    /// </summary>
    void SetFriendInTab(List<FriendCharacter> newFriendList,List<FriendDetailSetting> newFriendListInGrid,string tabName)
    {
        int itemListInGridIndex=0;

        // tabName must match a child named "<tabName>_Panel/Scroll View".
        UIPanel scrollView=transform.Find(tabName+"_Panel/Scroll View").GetComponent<UIPanel>();
        UIScrollView scrollViewC=transform.Find(tabName+"_Panel/Scroll View").GetComponent<UIScrollView>();

        for (int i=0;i<newFriendList.Count;i++)
        {
            // Copied into a loop-local so each delegate captures its own id, not the loop
            // variable.
            int tempFriendId=newFriendList[i].getBriefCharacter().getCharacterId();

            FriendDetailSetting go=AddItemToListAndGrid(tempFriendId,ref itemListInGridIndex,newFriendListInGrid,scrollView.transform);

            List<EventDelegate.Callback> list=new List<EventDelegate.Callback>();

            list.Add(delegate {
                VisitFriend(tempFriendId);
            });

            if(tabName=="FriendList")
            {
                list.Add(delegate {
                    DeleteFriend(tempFriendId);
                });

                list.Add(delegate {
                    BattleWithFriend(tempFriendId);
                });

                go.Set_Friend(newFriendList[i],FriendDetailSetting.FriendType.friendList,list);
            }
            else if(tabName=="FriendAdd")
            {
                list.Add(delegate {
                    AddFriend(tempFriendId);
                });

                go.Set_Friend(newFriendList[i],FriendDetailSetting.FriendType.addFriend,list);
            }
            else if(tabName=="FriendRequest")
            {
                list.Add(delegate {
                    DeleteFriend(tempFriendId);
                });

                list.Add(delegate {
                    AcceptFriend(tempFriendId);
                });

                go.Set_Friend(newFriendList[i],FriendDetailSetting.FriendType.friendRequest,list);
            }

            go.Set_ScrollView(scrollViewC);
        }

        // Starts where the reuse loop stopped, so only slots beyond this list's length are parked.
        for (int i=itemListInGridIndex;i<newFriendListInGrid.Count;i++)
        {
            newFriendListInGrid[i].transform.parent = backupList;
            newFriendListInGrid[i].transform.localPosition = Vector3.zero;
        }

        // Re-enables the grid so it lays out the slots that were just re-parented.
        scrollView.GetComponent<UIGrid>().enabled=true;
        scrollViewC.Drag();

        if(scrollView.GetComponent<SpringPanel>()!=null)
        {
            // Stops any spring motion left running so it does not move the view after the position
            // is reset below.
            scrollView.GetComponent<SpringPanel>().enabled=false;
        }

        // Position and clip offset are set as a pair, with separate values for the FriendAdd tab
        // and the other two tabs.
        if(tabName=="FriendAdd")
        {
            scrollView.transform.localPosition=new Vector3(12,20,0);
            scrollView.clipOffset=new Vector2(0,-110);
        }
        else
        {
            scrollView.transform.localPosition=new Vector3(12,90,0);
            scrollView.clipOffset=new Vector2(0,90);
        }

        scrollView.Refresh();

        // Both parents gain or lose slots, so their widgets are told to find their panels again.
        NGUITools.MarkParentAsChanged(scrollView.gameObject);
        NGUITools.MarkParentAsChanged(backupList.gameObject);
    }

    /// <summary>
    /// Returns the slot at itemListInGridIndex from the pool, or creates one and adds it to the
    /// pool. Either way the ref index advances by one. Slots are named
    /// "FriendSlot&lt;index&gt;-&lt;id&gt;", for example index 2 and id 7 give "FriendSlot2-7".
    /// </summary>
    FriendDetailSetting AddItemToListAndGrid(int friendId,ref int itemListInGridIndex,List<FriendDetailSetting> newFriendListInGrid,Transform grid)
    {
        FriendDetailSetting go;

        if(itemListInGridIndex<newFriendListInGrid.Count)
        {
            newFriendListInGrid[itemListInGridIndex].gameObject.name="FriendSlot"+itemListInGridIndex+"-"+friendId;
            newFriendListInGrid[itemListInGridIndex].transform.parent = grid;
            go=newFriendListInGrid[itemListInGridIndex++];
        }
        else
        {
            GameObject tmp = NGUITools.AddChild(grid.gameObject, FRIENDSLOT);
            tmp.transform.localScale=new Vector3(0.49f,0.49f,1f);
            // Post-increment: the name uses the index before it advances.
            tmp.name = "FriendSlot"+itemListInGridIndex+++"-"+friendId;

            FriendDetailSetting newGo = tmp.GetComponent<FriendDetailSetting>();
            newFriendListInGrid.Add(newGo);

            go=newGo;
        }

        return go;
    }

    /// <summary>
    /// Unity sends this only to objects with a Renderer; it only logs.
    /// </summary>
    void OnBecameVisible()
    {
        Debug.Log("Seen");
    }

    /// <summary>
    /// Updates the request-tab badge from the service's count and hides it at 0.
    /// </summary>
    public void SetRequestFriendNoti()
    {
        friendRequestNoti.text=friend_service.GetIncomingFriendListAmount().ToString();
        friendRequestNoti.transform.parent.gameObject.SetActive(friend_service.GetIncomingFriendListAmount()==0?false:true);
    }
}
