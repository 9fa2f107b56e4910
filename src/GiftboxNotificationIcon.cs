/*
 * Shows the number of pending gifts on a badge label. ShowNotiIcon finds the UserDataManager on
 * its first call and treats a null gift list as zero. It writes the count to the label and hides
 * the label's parent when the count is zero.
 */
using UnityEngine;

public class GiftboxNotificationIcon : MonoBehaviour 
{
    public UILabel giftboxNoti;
    UserDataManager userManager;

    bool isGetComponent = false;

    private void GetAllComponent()
    {
        if (!isGetComponent)
        {
            userManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();

            isGetComponent = true;
        }
    }

    public void ShowNotiIcon()
    {
        GetAllComponent();

        int giftCount = 0;
        if (userManager.GetCurrentUserData()._giftList != null)
            giftCount = userManager.GetCurrentUserData()._giftList.Count;

        giftboxNoti.text = giftCount.ToString();

        giftboxNoti.transform.parent.gameObject.SetActive(giftCount == 0 ? false : true);
        
    }

    

}
