/*
 * Pairs a notification count with the label that shows it. Visibility is switched on the label's
 * parent object, which the constructor hides when a label is given; SetTextActive needs a non-null
 * label.
 */
using UnityEngine;

internal class NotiDetail
{
    public UILabel notiText;
    public int notiAmount;

    public NotiDetail(UILabel newText, int newAmount)
    {
        notiText = newText;
        notiAmount = newAmount;
        if (notiText != null)
        {
            notiText.transform.parent.gameObject.SetActive(false);
        }
    }

    public void SetAmount(int newAmount)
    {
        notiAmount = newAmount;
    }

    public void SetText(UILabel newtext)
    {
        notiText = newtext;
    }

    public void SetTextActive(bool isShow) {
        notiText.transform.parent.gameObject.SetActive(isShow); 
    }
    
}
