/*
 * Re-activates every non-null, inactive banner in a serialized list whenever the component is
 * enabled. It also offers button handlers that open a link, hide one banner, or store a close date
 * or an item code in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NoticeBannerController : MonoBehaviour
{

    [SerializeField]
    private List<GameObject> bannerList;


    private void OnEnable()
    {
        ShowAllBanner();
    }

    public void CallURLLink(string url)
    {
        // A null or empty url, or the literal "NONE", opens nothing.
        if (!String.IsNullOrEmpty(url) && url != "NONE")
        {
            Application.OpenURL(url);
        }

    }

    public void CloseAllDay()
    {
        DateTime currentTime = DateTime.Now;
        PlayerPrefs.SetString("NoticeBoardCloseDate", currentTime.ToShortDateString());
    }

    public void SaveItemCode(String itemCode){
         PlayerPrefs.SetString("SaveItemCode", itemCode);
    }

    public void HideSubBanner(GameObject newBanner)
    {
        newBanner.SetActive(false);
    }

    public void ShowAllBanner()
    {
        for (int i = 0; i < bannerList.Count; i++)
        {
            if (bannerList[i] != null && !bannerList[i].activeSelf)
            {
                bannerList[i].SetActive(true);
            }
        }
    }
}
