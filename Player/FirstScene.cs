/*
 * Builds the first scene's object tree in code and starts it as a scene load would. Load clears
 * stored prefs and the network client, installs a new GameServer as SmartFox.Server, then creates
 * the message popup, the service, system and update managers and the remaining managers. The three
 * manager roots stay inactive while their components and children are added. Wire fills the empty
 * script references across them, and only then are they switched on, so each Awake finds the whole
 * tree. Unload releases the server's web part and clears both static server references; Program
 * calls Load, runs frames, then calls Unload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.pelroFen.chaosSphere.client;
using Sfs2X;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The first scene, played as the Unity player would load it: the objects it holds, with the
    /// game's own components and the references the scene sets on them. No scene of the game is
    /// written; this is the host's part only.
    /// </summary>
    public static class FirstScene
    {
        /// <summary>
        /// Program.Main runs frames until the active scene has this name, and its exit code says
        /// whether that happened.
        /// </summary>
        public const string NEXT_SCENE = "Menu";

        /// <summary>The game server stand-in in SERVER mode, else null.</summary>
        public static GameServer.GameServer Server { get; private set; }

        /// <summary>
        /// Resolved under the program's base directory each time it is read; Load passes it to the
        /// GameServer constructor.
        /// </summary>
        public static string ResourcesPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); }
        }

        public static void Load(bool clientMode)
        {
            // PlayerPrefs.DeleteAll empties every stored key, so a later Load in the same process
            // starts without the host key or any value an earlier run saved.
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            // A new player process starts with no network client: drop one left by an earlier run.
            NetworkManager.getSingleton().initialize(true);
            SmartFox.Server = null;
            // CLIENT mode keeps its tables and results on the device, but the game still keeps its
            // connection to the server.
            Server = new GameServer.GameServer(ResourcesPath);
            // Both modes get a server object here; only SERVER mode goes on to start its content
            // host below.
            SmartFox.Server = Server;
            if (!clientMode)
            {
                // The returned value is saved under Game_Update_Manager.HOST_KEY. Prefs were
                // cleared above, so in CLIENT mode that key is absent.
                PlayerPrefs.SetString(Game_Update_Manager.HOST_KEY, Server.StartContentHost());
            }

            GameObject camera = new GameObject("Camera");
            // The popup sits under Camera as Message_Popup_Panel because Back_to_map finds it by
            // the path "Camera/Message_Popup_Panel". Its labels and buttons are added while it is
            // inactive, so they already exist when its components first run at the SetActive(true)
            // below.
            GameObject popup = Inactive("Message_Popup_Panel", camera.transform);
            Child<UILabel>(popup, "Title_Label");
            Child<UILabel>(popup, "Message_Label");
            Child<UIButton>(popup, "OK_Button");
            Child<UIButton>(popup, "Cancel_Button");
            popup.AddComponent<PopupPanel_Setting>();
            popup.SetActive(true);

            // Created inactive and at the root, so nothing on it wakes until the SetActive calls
            // at the end of Load, after Wire.
            GameObject service = Inactive("Game_Service_Manager", null);
            service.AddComponent<Game_Service_Manager>().game_mode = clientMode ? Game_Service_Manager.GAME_MODE.CLIENT : Game_Service_Manager.GAME_MODE.SERVER;
            service.GetComponent<Game_Service_Manager>().main_service = service.AddComponent<MainSystem_Service>();
            // Each service gets its own child object named after its type, so a
            // GetComponentInChildren search on the service root reaches every one of them.
            foreach (Type type in new Type[] {
                typeof(AccountSystem_Register_Service), typeof(AccountSystem_Login_Service), typeof(BattleSystem_Service),
                typeof(CharacterSystem_Service), typeof(ChatSystem_Service), typeof(CraftSystem_Service), typeof(DailyLogInSystem_Service),
                typeof(DungeonSystem_Service), typeof(EventSystem_Service), typeof(FileContentSystem_Service), typeof(FriendSystem_Service),
                typeof(GiftSystem_Service), typeof(GuildSystem_Service), typeof(ImmortalBossSystem_Service), typeof(InventorySystem_Service),
                typeof(ItemCodeSystem_Service), typeof(LearnSkillSystem_Service), typeof(NotificationSystem_Service), typeof(OfferingSystem_Service),
                typeof(QuestSystem_Service), typeof(ShopSystem_Service), typeof(TutorialSystem_Service), typeof(RequestServerStatusSystem_Service) })
            {
                new GameObject(type.Name).AddComponent(type).transform.SetParent(service.transform, false);
            }

            // The name matters: AddBuff_Manual and Atlas_SkillIcon_Controller look this object up
            // with GameObject.Find("Game_System_Manager").
            GameObject system = Inactive("Game_System_Manager", null);
            Game_System_Manager manager = system.AddComponent<Game_System_Manager>();
            manager.load_resource_manager = system.AddComponent<Load_Resource_Manager>();
            system.AddComponent<TutorialController>();
            AutoPlayController auto = system.AddComponent<AutoPlayController>();
            auto.enableAuto = true;
            system.AddComponent<Game_Time_Manager>();
            system.AddComponent<GameInstantiateUtility>();
            system.AddComponent<Atlas_Guild_Controller>();
            system.AddComponent<AddBuff_Manual>();
            manager.preload = system.AddComponent<Preload>();
            manager.monetize_manager = system.AddComponent<CompleteProject.Monetize_Manager>();
            // Each table manager lives on its own child of the system object. CharacterManager
            // reaches its siblings through its parent, so they must all share this parent.
            manager.pvpai_manager = Child<PvPAiManager>(system);
            manager.eventData_manager = Child<EventDataManager>(system);
            manager.quest_manager = Child<QuestManager>(system);
            manager.reward_manager = Child<RewardManager>(system);
            manager.treasure_manager = Child<TreasureManager>(system);
            manager.monsterGroup_manager = Child<MonsterGroupManager>(system);
            manager.dungeon_manager = Child<DungeonManager>(system);
            manager.statusEffect_manager = Child<StatusEffectManager>(system);
            manager.condition_manager = Child<ConditionManager>(system);
            manager.craft_manager = Child<CraftManager>(system);
            manager.talent_manager = Child<TalentManager>(system);
            manager.skill_manager = Child<SkillManager>(system);
            manager.item_manager = Child<ItemManager>(system);
            manager.character_manager = Child<CharacterManager>(system);
            // AutoPlayController was added before the character manager existed, so the link is
            // made once that manager has been created.
            auto.characterManager = manager.character_manager;
            manager.learnedSkill_manager = Child<LearnedSkillManager>(system);
            manager.learnedTalent_manager = Child<LearnedTalentManager>(system);
            manager.shop_manager = Child<ShopManager>(system);
            manager.itemPack_manager = Child<ItemPackManager>(system);
            manager.story_manager = Child<StoryManager>(system);
            Child<UserDataManager>(system);
            InventoryManager inventory = Child<InventoryManager>(system);
            // Prefab gives an inactive object outside the scene; the manager keeps its component
            // as the template it copies.
            inventory._prototype = Prefab<InventoryItem>();
            inventory._itemManager = manager.item_manager;
            StatusEffectManager statusEffects = manager.statusEffect_manager;
            statusEffects._prototype = Prefab<StatusEffect>();
            statusEffects._prototype_status = Prefab<Status>();
            // the status prefab holds 0 in every stat: a buff's stats are read as numbers (Calculate_Damage)
            foreach (System.Reflection.FieldInfo stat in typeof(Status).GetFields())
            {
                // Only string fields are touched; fields of any other type keep their defaults.
                if (stat.FieldType == typeof(string))
                {
                    stat.SetValue(statusEffects._prototype_status, "0");
                }
            }
            statusEffects.statusManager = Child<StatusManager>(system);
            statusEffects.buffEffectManager = Child<BuffEffectManager>(system);
            statusEffects.buffEffectManager._prototype = Prefab<BuffEffect>();
            // Starts as an empty list rather than null, so lookups such as AddBuff_Manual's
            // _list.Find return null instead of throwing.
            statusEffects._list = new List<StatusEffect>();
            Child<BagItemManager>(system)._prototype = Prefab<BagItem>();

            // The update manager is an inactive root like the others. Its bar is a separate root
            // built active: Bar sits under ProgressBar, and ProgressBar and Label_Progress sit
            // under Game_Update_Bar.
            GameObject update = Inactive("Game_Update_Manager", null);
            update.AddComponent<Game_Update_Manager>();
            GameObject bar = new GameObject("Game_Update_Bar");
            Game_Update_Bar_Controller barController = bar.AddComponent<Game_Update_Bar_Controller>();
            barController.Bar = new GameObject("Bar").AddComponent<UISprite>();
            barController.Label_Progress = new GameObject("Label_Progress").AddComponent<UILabel>();
            barController.ProgressBar = new GameObject("ProgressBar");
            barController.Bar.transform.SetParent(barController.ProgressBar.transform, false);
            barController.Label_Progress.transform.SetParent(bar.transform, false);
            barController.ProgressBar.transform.SetParent(bar.transform, false);

            // Audio creates one child AudioSource per public AudioSource field and one clip per
            // sound name. The title clip is then renamed and placed on Music_Source01, which must
            // be one of those fields for the source to exist.
            Game_Music_Manager music = Audio(new GameObject("Game_Music_Manager").AddComponent<Game_Music_Manager>(), typeof(Game_Music_Manager.AudioIndex));
            music.Clip[(int)Game_Music_Manager.AudioIndex.TITLE].name = "01_main_title";
            music.Music_Source01.clip = music.Clip[(int)Game_Music_Manager.AudioIndex.TITLE];
            Audio(new GameObject("Game_Sound_Manager").AddComponent<Game_Sound_Manager>(), typeof(Game_Sound_Manager.AudioIndex));
            new GameObject("Game_ResourcePool_Manager").AddComponent<Game_ResourcePool_Manager>();
            GameObject analytics = new GameObject("Game_Analytics_Manager");
            analytics.AddComponent<Game_Analytic_Manager>();
            GameObject notification = new GameObject("Game_Notification");
            Game_Notification_Manager notificationManager = notification.AddComponent<Game_Notification_Manager>();
            notificationManager.announceLabel = Child<UILabel>(notification, "Announce_Label");
            notification.AddComponent<QuestNotificationController>();

            // Wire runs while service, system and update are still inactive, so the references are
            // set before any of their Awake methods run. Only these five roots are searched:
            // scripts under Camera, the update bar and the audio managers are neither filled nor
            // offered as matches.
            Wire(service, system, update, notification, analytics);

            // Objects become active together, as a loaded scene's do: every Awake sees them all.
            service.SetActive(true);
            system.SetActive(true);
            update.SetActive(true);
        }

        public static void Unload()
        {
            // Web may be null. Both static references are cleared, so a following Load starts
            // without this server.
            if (Server != null && Server.Web != null)
            {
                Server.Web.Dispose();
            }
            SmartFox.Server = null;
            Server = null;
        }

        /// <summary>
        /// The references the scene sets in the inspector: each empty public field of a first-scene
        /// script that holds one of the game's scripts gets the one of that type the scene holds.
        /// </summary>
        private static void Wire(params GameObject[] roots)
        {
            // First pass: every MonoBehaviour from the game's own assembly under the roots,
            // inactive ones included, in root order (service, system, update, notification,
            // analytics).
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject root in roots)
            {
                foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (script.GetType().Assembly == typeof(Game_System_Manager).Assembly)
                    {
                        scripts.Add(script);
                    }
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // The first script in that order that the field's type accepts wins. A field
                    // typed as a base class therefore takes whichever subclass comes first, and a
                    // script may be matched to itself.
                    MonoBehaviour match = scripts.Find(other => field.FieldType.IsInstanceOfType(other));
                    // match is tested first; a match exists only when the field's type accepts a
                    // MonoBehaviour, so the cast to UnityEngine.Object is then valid. Example: an
                    // empty field of type CharacterManager on a service gets the one under
                    // Game_System_Manager, while a field already set is left as it is.
                    if (match != null && (UnityEngine.Object)field.GetValue(script) == null)
                    {
                        field.SetValue(script, match);
                    }
                }
            }
        }

        /// <summary>An audio manager's sources (one child each) and its clip list, a clip for each of its sounds.</summary>
        private static T Audio<T>(T manager, Type sounds) where T : MonoBehaviour
        {
            // Every public AudioSource field gets a child of the same name carrying a new
            // AudioSource.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType == typeof(AudioSource))
                {
                    field.SetValue(manager, Child<AudioSource>(manager.gameObject, field.Name));
                }
            }
            List<AudioClip> clips = new List<AudioClip>();
            // Enum.GetNames lists names in order of their values. With values 0, 1, 2 and so on,
            // the clip at index (int)AudioIndex.X is named X, which is how Load finds the title
            // clip.
            foreach (string name in Enum.GetNames(sounds))
            {
                clips.Add(new AudioClip { name = name });
            }
            // The manager type must have a public field named Clip that accepts a List<AudioClip>;
            // otherwise GetField returns null and SetValue throws.
            typeof(T).GetField("Clip").SetValue(manager, clips);
            return manager;
        }

        private static GameObject Inactive(string name, Transform parent)
        {
            // Deactivated right after creation and before any component is added, so none of its
            // components wake until Load activates it.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        private static T Child<T>(GameObject parent, string name = null) where T : Component
        {
            // Named after the component type unless a name is given. The child is parented before
            // the component is added, so under an inactive parent the component stays asleep as
            // well.
            GameObject child = new GameObject(name ?? typeof(T).Name);
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        /// <summary>A prefab: an inactive object outside every scene that the game copies with Instantiate.</summary>
        private static T Prefab<T>() where T : Component
        {
            GameObject prefab = new GameObject(typeof(T).Name);
            prefab.SetActive(false);
            // DontDestroyOnLoad keeps the template alive when the game loads the Menu scene;
            // because it is inactive, the template itself never runs.
            UnityEngine.Object.DontDestroyOnLoad(prefab);
            return prefab.AddComponent<T>();
        }
    }
}
