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
