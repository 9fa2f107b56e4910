/*
 * Drives UI widgets directly: a guild request row filled from a GuildMember and a CSV localization
 * table, a status tab whose click tweens a flag, and a clock arm that keeps turning. Each test
 * resets the engine and builds children with SceneObjects.Child. It triggers clicks with
 * SendMessage("OnClick") and advances frames to check text, callbacks and transforms.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;
using Xunit;

using static Tests.SceneObjects;

namespace Tests
{
    public class PluginTests
    {
        [Fact]
        public void GuildRequestRowShowsTheRequestInTheChosenLanguageAndEachButtonRunsOnlyItsOwnCallback()
        {
            Engine.Reset();
            // The table is CSV with a KEY column and one column per language; the quoted "Power,
            // total" keeps its comma as part of a single value.
            Localization.LoadDictionatyWithBundle(new TextAsset(
                "KEY,ENGLISH,THAI\r\nlabel_lv,Lv.,เลเวล\r\nlabel_power,\"Power, total\",พลัง\r\nbt_visit,Visit,เยี่ยม\r\n"));
            // The language and the dictionary are static, so both are cleared at the end of the
            // test.
            Localization.language = "THAI";
            GameObject row = new GameObject("Request_Row");
            GuildRequestDetailSetting setting = row.AddComponent<GuildRequestDetailSetting>();
            setting.memberNameText = Child<UILabel>(row, "Name");
            setting.memberLevelText = Child<UILabel>(row, "Level");
            setting.memberPowerText = Child<UILabel>(row, "Power");
            setting.memberActiveTimeText = Child<UILabel>(row, "Active");
            setting.rejectButtonText = Child<UILabel>(row, "Reject_Label");
            setting.approveButtonText = Child<UILabel>(row, "Approve_Label");
            setting.visitButtonText = Child<UILabel>(row, "Visit_Label");
            setting.memberSprite = Child<UISprite>(row, "Icon");
            setting.rejectButton = Child<UIButton>(row, "Reject");
            setting.approveButton = Child<UIButton>(row, "Approve");
            setting.visitButton = Child<UIButton>(row, "Visit");
            List<string> clicked = new List<string>();
            // The level of 12, power of 3456 and active time of "2h" feed the labels, and the
            // gender and job form the sprite name Player_icon_Female_Warrior.
            GuildMember request = new GuildMember(new BriefCharacter(7, "Aria", "Female", "Warrior", 12), 3456, "gold", "2h", "member");

            // The callbacks bind to reject, approve and visit in list order, so clicking approve
            // runs only the second one.
            setting.SetRequestDetail(true, request, new List<EventDelegate.Callback> {
                () => clicked.Add("reject"), () => clicked.Add("approve"), () => clicked.Add("visit") });
            setting.approveButton.gameObject.SendMessage("OnClick");

            Assert.Equal("Aria", setting.memberNameText.text);
            Assert.Equal("เลเวล 12", setting.memberLevelText.text);
            Assert.Equal("พลัง 3456", setting.memberPowerText.text);
            // Keys missing from the table, such as label_lastactive and bt_reject, come back as
            // the key text itself.
            Assert.Equal("label_lastactive : 2h", setting.memberActiveTimeText.text);
            Assert.Equal("bt_reject", setting.rejectButtonText.text);
            Assert.Equal("Player_icon_Female_Warrior", setting.memberSprite.spriteName);
            Assert.Equal("Power, total", GameWordingUtility.Get_NormalLocalizeWithEngLanguage("label_power"));
            Assert.Equal(new[] { "approve" }, clicked);

            // The row is reused for a viewer who isn't the master: the old callbacks are gone.
            Localization.language = "ENGLISH";
            // The new list replaces the earlier callbacks instead of adding to them, which the
            // final clicked list shows.
            setting.SetRequestDetail(false, request, new List<EventDelegate.Callback> { () => clicked.Add("visit only") });
            setting.visitButton.gameObject.SendMessage("OnClick");

            Assert.False(setting.approveButton.gameObject.activeSelf);
            Assert.Equal("Visit", setting.visitButtonText.text);
            Assert.Equal(new[] { "approve", "visit only" }, clicked);
            // Passing null and resetting the language leave the static localization state empty
            // for other tests.
            Localization.LoadDictionatyWithBundle(null);
            Localization.language = null;
        }

        [Fact]
        public void ClickedStatusTabTweensItsFlagDownOverATenthOfASecond()
        {
            Engine.Reset();
            GameObject tab = new GameObject("Tab_Status");
            tab.transform.localPosition = new Vector3(100f, 50f, 0f);
            GameObject flag = new GameObject("Flag");
            StatusTabController controller = tab.AddComponent<StatusTabController>();
            controller.ButtonType = StatusTabController.Type.Status;
            controller.FlagObj = flag;

            tab.SendMessage("OnClick");
            // The click puts the flag at the tab's position offset by (2, 10), then tweens it
            // towards an offset of (2, -10), ending at a y of 40.
            Assert.Equal(new Vector3(102f, 60f, 0f), flag.transform.localPosition);
            Engine.Run(3);
            float midway = flag.transform.localPosition.y;
            Engine.Run(10);

            // After three frames the flag sits between its start and end heights, so the move is
            // gradual, not a jump.
            Assert.InRange(midway, 40.5f, 59.5f);
            Assert.Equal(new Vector3(102f, 40f, 0f), flag.transform.localPosition);
            // The tween component disables itself once it reaches its end point.
            Assert.False(flag.GetComponent<TweenPosition>().enabled);
        }

        [Fact]
        public void ClockArmTurnsAQuarterEveryOneAndAHalfSecondsByRestartingOnComplete()
        {
            Engine.Reset();
            GameObject arm = new GameObject("Clock_Arm");
            arm.AddComponent<Clock_Arm_Rotate>();

            // Fifty frames fall inside the first delay, so the arm is still unrotated. By frame
            // 110 one quarter turn has run, and by frame 185 a second one, each adding -90 degrees
            // about z.
            Engine.Run(50);
            Quaternion duringFirstDelay = arm.transform.localRotation;
            Engine.Run(60);
            Quaternion afterFirst = arm.transform.localRotation;
            Engine.Run(75);
            Quaternion afterSecond = arm.transform.localRotation;

            // Angles are compared with a 0.01 degree tolerance because the rotations are floating
            // point.
            Assert.True(Quaternion.Angle(duringFirstDelay, Quaternion.identity) < 0.01f);
            Assert.True(Quaternion.Angle(afterFirst, Quaternion.Euler(0f, 0f, -90f)) < 0.01f);
            Assert.True(Quaternion.Angle(afterSecond, Quaternion.Euler(0f, 0f, -180f)) < 0.01f);
        }
    }
}
