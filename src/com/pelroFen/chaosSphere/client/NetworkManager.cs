/*
 * Owns the single SmartFox client and the per-feature system handlers and listeners built on it.
 * initialize creates the client and fills both maps through their factories. It then gives the
 * client to every handler, registers every listener and wires the keep-alive reply callback.
 * Update then has to be called each frame to pump SmartFox events and drive two countdowns. While
 * logged in, a keep-alive goes out after 30 seconds with no send; if no reply arrives within the
 * next 30 seconds, the common handler is told to disconnect. Connection state is set through
 * setConnectionState, and log messages can be mirrored into an on-screen text list.
 */
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.commonSystem;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client
{
    public class NetworkManager
    {
        /// <summary>
        /// Null until initialize creates it. preInitialize sets it back to null, so the next
        /// initialize builds a new client.
        /// </summary>
        private Sfs2X.SmartFox smartFox;
        /// <summary>
        /// Created lazily by getSingleton; handler constructors read it through getSingleton as
        /// well.
        /// </summary>
        private static NetworkManager networkManager;
        /// <summary>
        /// Holds one handler per SystemHandlerType, filled by addSystemHandler. Each entry receives
        /// the SmartFox client in initialize.
        /// </summary>
        private Dictionary<SystemHandlerType, BaseSystemHandler> systemHandlerList;
        /// <summary>
        /// Holds one listener per SystemListenerType, filled by addSystemListener. Each entry
        /// registers its event callbacks on the client in initialize.
        /// </summary>
        private Dictionary<SystemListenerType, BaseSystemListener> systemListenerList;
        /// <summary>
        /// Starts true. It is passed to the SmartFox constructor and decides whether
        /// setConnectionState logs.
        /// </summary>
        private bool debugMode;

        private string currentZone;

        /// <summary>
        /// The constructor sets it to UN_INITIALIZE and initialize moves it to DISCONNECTED. After
        /// that it changes only through setConnectionState.
        /// </summary>
        private ConnectionState connectionState;

        /// <summary>
        /// Seconds left until the next keep-alive is sent; it counts down only while logged in.
        /// </summary>
        private float currentKeepAliveTime;
        /// <summary>
        /// Seconds left to receive a keep-alive reply. 0 means no reply is awaited, so the
        /// countdown in Update does nothing.
        /// </summary>
        private float disconnectKeepAliveNoResultTime;
        /// <summary>
        /// Typed references to the common entries of the maps, cached in initialize for the
        /// keep-alive send, disconnect and connection-lost calls.
        /// </summary>
        private CommonSystemHandler commonSystemHandler;
        private CommonSystemListener commonSystemListener;

        /// <summary>
        /// True once this frame's event and keep-alive work has run. Together with frameCount, it
        /// makes repeated Update calls in one frame do that work only once.
        /// </summary>
        private bool updated = false;
        private int frameCount;
        /// <summary>
        /// On-screen log list, cached by LogMsg after the first successful lookup.
        /// </summary>
        private UITextList logWindow;
        private bool isLogInTextbox = false;
        #region Constructor
        /// <summary>
        /// Creates only empty maps. Handler constructors call getSingleton, which would still see
        /// null while this constructor runs, so the handlers are built later in initialize.
        /// </summary>
        public NetworkManager()
        {
            debugMode = true;
            setConnectionState(ConnectionState.UN_INITIALIZE);
            preInitialize();
        }

        /// <summary>
        /// Creates the instance on the first call and returns the same one afterwards. It does not
        /// initialize it, and Update does nothing until initialize has created the client.
        /// </summary>
        public static NetworkManager getSingleton()
        {
            if (networkManager == null)
            {
                networkManager = new NetworkManager();
            }

            return networkManager;
        }

        /// <summary>
        /// Returns to the state before initialize. connectionState is left unchanged.
        /// </summary>
        private void preInitialize()
        {
            smartFox = null;
            systemHandlerList = new Dictionary<SystemHandlerType, BaseSystemHandler>();
            systemListenerList = new Dictionary<SystemListenerType, BaseSystemListener>();
            currentZone = string.Empty;
            resetKeepAliveTime();
            updated = false;
        }

        #endregion Constructor

        #region Utilities

        public void initialize()
        {
            initialize(false);
        }

        /// <summary>
        /// Without forceRestart, a second call does nothing past the serializer line because
        /// smartFox is already set. With forceRestart, the old client and maps are dropped and
        /// everything below is rebuilt.
        /// </summary>
        public void initialize(bool forceRestart)
        {
            // Points the SmartFox data serializer at this assembly so it can resolve the client's
            // classes. This runs on every call.
            Sfs2X.Protocol.Serialization.DefaultSFSDataSerializer.RunningAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            if (forceRestart)
            {
                preInitialize();
            }
        
            if (smartFox == null)
            {
                // The client gets debugMode as it stands now; later setDebugMode calls don't reach
                // it.
                smartFox = new Sfs2X.SmartFox(debugMode);
                smartFox.UseBlueBox = false;
                // Dictionary.Add throws on a repeated key. The maps are empty here because
                // preInitialize recreates them whenever it clears smartFox.
                addSystemHandler();
                addSystemListener();

                // Every handler receives the client first, and only then does every listener
                // attach its callbacks to it.
                foreach (SystemHandlerType keyIndex in systemHandlerList.Keys)
                {
                    systemHandlerList[keyIndex].initialize(smartFox);
                }
                
                foreach (SystemListenerType keyIndex in systemListenerList.Keys)
                {
                    systemListenerList[keyIndex].registerEventListener(smartFox);
                }

                // A cast throws InvalidCastException if the factory returns another type for the
                // common key. A missing entry gives null, and the next call on it would throw.
                commonSystemHandler = (CommonSystemHandler)getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
                commonSystemListener = (CommonSystemListener)getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
                // Links the keep-alive reply to onKeepAliveMassageRs, which stops the disconnect
                // countdown.
                commonSystemListener.setOnKeepAliveMessageRs(onKeepAliveMassageRs);
                // Set last, so isLoggedIn stays false while the setup runs.
                setConnectionState(ConnectionState.DISCONNECTED);
            }
        }

        /// <summary>
        /// Each feature type is added once, and each key gets the object its factory returns.
        /// </summary>
        private void addSystemHandler()
        {
            systemHandlerList.Add(SystemHandlerType.COMMON_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.FILE_CONTENT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.FILE_CONTENT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.CHARACTER_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.CHARACTER_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.SKILL_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.SKILL_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.DUNGEON_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.DUNGEON_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.BATTLE_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.BATTLE_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.INVENTORY_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.INVENTORY_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.EQUIPMENT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.EQUIPMENT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.SHOP_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.SHOP_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.QUEST_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.QUEST_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.ACHIEVEMENT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.ACHIEVEMENT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.CRAFT_ITEM_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.CRAFT_ITEM_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.OFFERING_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.OFFERING_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.GIFT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.GIFT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.TUTORIAL_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.TUTORIAL_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.CASH_SHOP_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.CASH_SHOP_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.FRIEND_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.FRIEND_SYSTEM_HANDLER));

            systemHandlerList.Add(SystemHandlerType.EVENT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.EVENT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.TOURNAMENT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.TOURNAMENT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.PVP_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.PVP_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.DAILY_LOGIN_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.DAILY_LOGIN_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.ITEM_CODE_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.ITEM_CODE_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.IMMORTAL_BOSS_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.IMMORTAL_BOSS_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.GUILD_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.GUILD_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.CHAT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.CHAT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.VOUCHER_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.VOUCHER_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.NOTIFICATION_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.NOTIFICATION_SYSTEM_HANDLER));
        }

        /// <summary>
        /// Same pattern as addSystemHandler: one listener per feature type, each key added once.
        /// </summary>
        private void addSystemListener()
        {
            systemListenerList.Add(SystemListenerType.COMMON_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.FILE_CONTENT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.FILE_CONTENT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.ACCOUNT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.CHARACTER_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.CHARACTER_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.SKILL_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.SKILL_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.DUNGEON_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.DUNGEON_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.BATTLE_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.BATTLE_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.INVENTORY_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.INVENTORY_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.EQUIPMENT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.EQUIPMENT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.SHOP_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.SHOP_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.QUEST_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.QUEST_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.ACHIEVEMENT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.ACHIEVEMENT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.CRAFT_ITEM_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.CRAFT_ITEM_SYSTEM_LISTENER));

            systemListenerList.Add(SystemListenerType.OFFERING_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.OFFERING_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.GIFT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.GIFT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.TUTORIAL_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.TUTORIAL_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.CASH_SHOP_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.CASH_SHOP_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.FRIEND_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.FRIEND_SYSTEM_LISTENER));

            systemListenerList.Add(SystemListenerType.EVENT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.EVENT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.TOURNAMENT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.TOURNAMENT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.PVP_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.PVP_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.DAILY_LOGIN_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.DAILY_LOGIN_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.ITEM_CODE_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.ITEM_CODE_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.IMMORTAL_BOSS_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.IMMORTAL_BOSS_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.NOTIFICATION_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.NOTIFICATION_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.GUILD_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.GUILD_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.CHAT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.CHAT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.VOUCHER_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.VOUCHER_SYSTEM_LISTENER));
        }

        /// <summary>
        /// NetworkManager is a plain class, not a MonoBehaviour, so Unity never calls this itself.
        /// A caller has to invoke it every frame for events and timers to advance.
        /// </summary>
        public void Update()
        {
            // A new Unity frame clears the once-per-frame flag.
            if (frameCount != UnityEngine.Time.frameCount)
            {
                updated = false;
                frameCount = UnityEngine.Time.frameCount;
            }
            bool firstCallThisFrame = !updated;
        
            if (!updated)
            {
                if (smartFox != null)
                {
                    // The flag is set only when a client exists; with no client it stays false.
                    updated = true;
                    if (isLoggedIn())
                    {
                        // Example: starting at 30 and losing about 0.0167 per frame at 60 fps, the
                        // value crosses zero after roughly 1800 frames. The send happens on the
                        // next frame, because the check runs before the subtraction.
                        if (currentKeepAliveTime <= 0)
                        {   
                            commonSystemHandler.sendKeepAliveMessage();
                            resetKeepAliveTime();
                            // Arms the reply countdown. Both values start at 30 seconds and this
                            // one is also reduced on this same frame, so unless a reply clears it,
                            // it expires before the next keep-alive is due.
                            disconnectKeepAliveNoResultTime = NetworkConstant.KEEP_ALIVE_NO_RESULT_DISCONNECT_TIME;
                        }
                        else
                        {
                            // Unscaled time keeps the interval running even when Time.timeScale is
                            // 0.
                            currentKeepAliveTime -= UnityEngine.Time.unscaledDeltaTime;
                        }
                    }
                    // Dispatches queued SmartFox events to the listeners registered in initialize.
                    // This is where the keep-alive reply callback can run.
                    smartFox.ProcessEvents();
                    // Checked after event processing: if the state still says logged in but the
                    // client is no longer connected, the common listener is asked to raise
                    // connection-lost.
                    if (isLoggedIn() && !smartFox.IsConnected)
                    {
                        commonSystemListener.fireManualConnectionLost();
                    }
                }
            }
            
            // This countdown is reduced only on the first call of a frame, even if Update is
            // called more than once in a frame.
            if (firstCallThisFrame && disconnectKeepAliveNoResultTime > 0)
            {
                // Example: once armed at 30, it shrinks by each frame's unscaled delta. On the
                // frame it reaches 0 or below, it is zeroed before disconnect is called, so the
                // disconnect is requested only once.
                disconnectKeepAliveNoResultTime -= UnityEngine.Time.unscaledDeltaTime;

                if (disconnectKeepAliveNoResultTime <= 0)
                {
                    resetDisconnectKeepAliveTime();
                    commonSystemHandler.disconnect();
                }
            }
        }

        /// <summary>
        /// Setting zero turns off the reply countdown in Update.
        /// </summary>
        public void resetDisconnectKeepAliveTime()
        {
            disconnectKeepAliveNoResultTime = 0f;
        }

        /// <summary>
        /// Called after each send through BaseSystemHandler.sendMessage and on each
        /// setConnectionState that leaves the state logged in. As a result, a keep-alive goes out
        /// only after 30 seconds with no send.
        /// </summary>
        public void resetKeepAliveTime()
        {
            currentKeepAliveTime = NetworkConstant.KEEP_ALIVE_INTERVAL;
        }

        /// <summary>
        /// Returns null for a type that addSystemHandler did not add, and for every type before
        /// initialize fills the map.
        /// </summary>
        public BaseSystemHandler getSystemHandler(SystemHandlerType systemHandlerType)
        {
            if (systemHandlerList.ContainsKey(systemHandlerType))
            {
                return systemHandlerList[systemHandlerType];
            }
            return null;
        }

        /// <summary>
        /// Returns null for a type that addSystemListener did not add, and for every type before
        /// initialize fills the map.
        /// </summary>
        public BaseSystemListener getSystemListener(SystemListenerType systemListenerType)
        {
            if (systemListenerList.ContainsKey(systemListenerType))
            {
                return systemListenerList[systemListenerType];
            }
            return null;
        }

        public bool isDebugMode()
        {
            return debugMode;
        }

        /// <summary>
        /// Affects only the entries already in the maps. Before initialize the maps are empty, and
        /// the new value reaches only the SmartFox client created later.
        /// </summary>
        public void setDebugMode(bool debugMode)
        {
            this.debugMode = debugMode;
            setAllSystemListenerDebugMode();
            setAllSystemHandlerDebugMode();
        }

        private void setAllSystemListenerDebugMode()
        {
            foreach (SystemListenerType keyIndex in systemListenerList.Keys)
            {
                systemListenerList[keyIndex].setDebugMode(debugMode);
            }
        }

        private void setAllSystemHandlerDebugMode()
        {
            foreach (SystemHandlerType keyIndex in systemHandlerList.Keys)
            {
                systemHandlerList[keyIndex].setDebugMode(debugMode);
            }
        }

        /// <summary>
        /// Only stores the name; no request is sent from here.
        /// </summary>
        internal void setCurrentZone(string zone)
        {
            currentZone = zone;
        }

        internal string getCurrentZone()
        {
            return currentZone;
        }

        /// <summary>
        /// When debug mode is on, logs the old and new state. Any call that leaves the state at
        /// LOGGED_IN, including a repeated one, restarts the 30-second keep-alive interval.
        /// </summary>
        internal void setConnectionState(ConnectionState state)
        {
            if (isDebugMode())
            {
                UnityEngine.Debug.Log(LogUtility.getCurrentDateTimeString() + ":NetworkManager.setConnectionState from " + connectionState + " to " + state);
            }
            connectionState = state;

            if (isLoggedIn())
            {
                resetKeepAliveTime();
            }
        }

        public ConnectionState getConnectionState()
        {
            return connectionState;
        }

        /// <summary>
        /// Each of these checks tests one exact state, so LOGGING_IN counts as neither logged in
        /// nor connected.
        /// </summary>
        public bool isLoggedIn()
        {
            return connectionState == ConnectionState.LOGGED_IN;
        }

        public bool isLoggingIn()
        {
            return connectionState == ConnectionState.LOGGING_IN;
        }

        public bool isConnected()
        {
            return connectionState == ConnectionState.CONNECTED;
        }

        public bool isConnecting()
        {
            return connectionState == ConnectionState.CONNECTING;
        }

        public bool isDisconnected()
        {
            return connectionState == ConnectionState.DISCONNECTED;
        }

        /// <summary>
        /// Despite its name, the parameter switches only text-box mirroring and leaves debugMode
        /// untouched.
        /// </summary>
        public void setLogInTextBoxMode(bool debugMode)
        {
            isLogInTextbox = debugMode;
        }

        /// <summary>
        /// The Unity console always gets the message; the text box gets it only when mirroring is
        /// on. The error and warning variants below work the same way.
        /// </summary>
        public void LogMsgInTextbox(string logMsg)
        {
            LogMsg(logMsg);
            UnityEngine.Debug.Log(logMsg);
        }
        public void LogErrorInTextbox(string errorMsg)
        {
            LogMsg(errorMsg);
            UnityEngine.Debug.LogError(errorMsg);
        }
        public void LogWarningInTextbox(string warningMsg)
        {
            LogMsg(warningMsg);
            UnityEngine.Debug.LogWarning(warningMsg);
        }

        /// <summary>
        /// While the window is unknown, each call searches for it by name. Once found, it is cached
        /// and later messages go straight to it. Messages logged while it can't be found are not
        /// kept.
        /// </summary>
        private void LogMsg(string log)
        {
            if (isLogInTextbox)
            {
                if (logWindow == null)
                {
                    if (UnityEngine.GameObject.Find("Camera/LogWindow_Panel") != null)
                    {
                        logWindow = UnityEngine.GameObject.Find("LogWindow_Panel/LogWindow/LogArea").GetComponent<UITextList>();
                        logWindow.Add(log);
                        UnityEngine.Debug.Log("get component log window");
                    }
                    else
                    {
                        UnityEngine.Debug.Log("cannot get component log window");
                    }
                }
                else
                {
                    logWindow.Add(log);
                }
            }
        }

        #endregion Utilities
        /// <summary>
        /// Registered in initialize as the keep-alive reply callback. Zeroing the countdown stops
        /// Update from disconnecting.
        /// </summary>
        private void onKeepAliveMassageRs()
        {
            disconnectKeepAliveNoResultTime = 0f;
        }
    }
}
