// Stand-in for the example scene base classes of the Facebook SDK for Unity
// (Facebook.Unity.Example), which the example menus in src/Facebook/Unity/Example derive from. A
// menu draws its controls in OnGUI through GetGui; with no immediate-mode GUI here no button is
// ever pressed, and results and log lines are kept as text.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public static class Constants
    {
        public static bool IsMobile
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
        }
    }

    public class LogView : ConsoleBase
    {
        private static readonly List<string> lines = new List<string>();

        public static IList<string> Lines
        {
            get { return lines; }
        }

        public static void AddLog(string log)
        {
            lines.Insert(0, log);
        }
    }

    public class ConsoleBase : MonoBehaviour
    {
        public string Status { get; set; }

        public string LastResponse { get; protected set; }

        protected bool Button(string label)
        {
            return false;
        }

        protected void LabelAndTextField(string label, ref string text)
        {
        }
    }

    public abstract class MenuBase : ConsoleBase
    {
        protected abstract void GetGui();

        protected void OnGUI()
        {
            GetGui();
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                LastResponse = "Null Response";
                return;
            }
            if (!string.IsNullOrEmpty(result.Error))
            {
                Status = "Error - Check log for details";
                LastResponse = "Error Response:\n" + result.Error;
            }
            else if (result.Cancelled)
            {
                Status = "Cancelled - Check log for details";
                LastResponse = "Cancelled Response:\n" + result.RawResult;
            }
            else
            {
                Status = "Success - Check log for details";
                LastResponse = "Success Response:\n" + result.RawResult;
            }
            LogView.AddLog(result.ToString());
        }
    }
}
