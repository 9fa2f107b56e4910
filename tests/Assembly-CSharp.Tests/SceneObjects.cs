using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>A later scene's objects, made as a test plays that scene's part (no scenes ship).</summary>
    public static class SceneObjects
    {
        /// <summary>The component at a path of object names from a root object, the missing objects and the component made.</summary>
        public static T Make<T>(string path) where T : Component
        {
            return Make<T>(null, path);
        }

        /// <summary>The component at a path of object names under a parent (a root object for none), the missing
        /// objects and the component made.</summary>
        public static T Make<T>(Transform parent, string path) where T : Component
        {
            foreach (string name in path.Split('/'))
            {
                Transform found = parent == null ? (GameObject.Find(name) != null ? GameObject.Find(name).transform : null) : parent.Find(name);
                if (found == null)
                {
                    found = new GameObject(name).transform;
                    found.parent = parent;
                }
                parent = found;
            }
            return parent.GetComponent<T>() != null ? parent.GetComponent<T>() : parent.gameObject.AddComponent<T>();
        }

        /// <summary>A new child object of a parent (a prefab's part), with one component.</summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child.AddComponent<T>();
        }

        private static Back_to_map Lockable(string name)
        {
            Back_to_map button = Make<Back_to_map>("UI_Root/Camera/Anchor/Home_Panel/" + name);
            button.lockObject = Make<Transform>("UI_Root/Camera/Anchor/Home_Panel/" + name + "/Lock").gameObject;
            return button;
        }

        /// <summary>The home lobby's event part: the mode buttons with their locks and the event shop banner strip.</summary>
        public static Event_Controller EventHome()
        {
            Event_Controller events = Make<Event_Controller>("UI_Root/Camera/Anchor/Home_Panel/Event");
            events.eventButton = new Button_Home_Lock[0];
            events.pvpEvent = Lockable("PVP");
            events.towerEvent = Lockable("Tower");
            events.dungeonEvent = Lockable("Dungeon");
            events.immortalEvent = Lockable("Immortal");
            events.eventShopParent = Make<UIGrid>("UI_Root/Camera/Anchor/Home_Panel/EventShop/Scroll/Grid").gameObject;
            events.eventShopFrame = Make<UISprite>("UI_Root/Camera/Anchor/Home_Panel/EventShopFrame");
            Engine.Step();
            return events;
        }

        /// <summary>The Menu scene's login popup with its register form.</summary>
        public static Login_Extra LoginPopup()
        {
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            login.registerUsernameInput = Make<UIInput>("Login_Popup/Register/Username");
            login.registerPasswordInput = Make<UIInput>("Login_Popup/Register/Password");
            login.registerEmailInput = Make<UIInput>("Login_Popup/Register/Email");
            return login;
        }

        public static string Scene()
        {
            return SceneManager.GetActiveScene().name;
        }

        /// <summary>The scene's message popup.</summary>
        public static PopupPanel_Setting Popup()
        {
            Make<UILabel>("Camera/Message_Popup_Panel/Message_Label");
            Make<UIButton>("Camera/Message_Popup_Panel/OK_Button");
            Make<UIButton>("Camera/Message_Popup_Panel/Cancel_Button");
            return Make<PopupPanel_Setting>("Camera/Message_Popup_Panel");
        }
    }
}
