/*
 * Holds static energy caps, energy wait times in seconds and a chest price, plus two helpers that
 * size an NGUI UISprite icon from a reward type string. Type strings are matched exactly and
 * case-sensitively, so any unlisted string takes the default branch.
 */
using UnityEngine;

public class GameConstantUtility : MonoBehaviour
{
    /* Define __Energy__ */
    public static int MAXPVPENERGY = 6;
    public static int MAXTOWERENERGY = 6;
    public static int MAXDAILYENERGY = 5;
    public static int WAITTOWERSEC = 3600;
    public static int WAITSEC = 1800;
    public static int OPENMORECHESTPRICE = 10;

    /// <summary>
    /// Sizes through transform scale. Gold and energy first reset to the sprite's native size via
    /// MakePixelPerfect, then scale by 1.25 or 1.5. Gem and medal are forced to 80 by 80 at scale
    /// 1. Any other type gets native size at scale 1.
    /// </summary>
    public static void GetSpriteSizeAndScaleFormType(string itemType, UISprite itemSprite)
    {
        if (itemType == "gold")
        {
            itemSprite.MakePixelPerfect();
            itemSprite.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
        }
        else if (itemType == "gem")
        {
            itemSprite.width = 80;
            itemSprite.height = 80;
            itemSprite.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (itemType == "energy")
        {
            itemSprite.MakePixelPerfect();
            itemSprite.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        }
        else if (itemType == "medal")
        {
            itemSprite.width = 80;
            itemSprite.height = 80;
            itemSprite.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            itemSprite.MakePixelPerfect();
            itemSprite.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Same type cases, but the enlargement goes into width and height and localScale is left as it
    /// was; for example a 64 by 64 native gold sprite becomes 80 by 80, with the int cast dropping
    /// fractions.
    /// </summary>
    public static void GetSpriteSizeFormType(string itemType, UISprite itemSprite)
    {
        if (itemType == "gold")
        {
            itemSprite.MakePixelPerfect();
            itemSprite.width = (int)(itemSprite.width * 1.25f); 
            itemSprite.height = (int)(itemSprite.height * 1.25f);
        }
        else if (itemType == "gem")
        {
            itemSprite.width = 80;
            itemSprite.height = 80;
        }
        else if (itemType == "energy")
        {
            itemSprite.MakePixelPerfect();
            itemSprite.width = (int)(itemSprite.width * 1.5f);
            itemSprite.height = (int)(itemSprite.height * 1.5f);
        }
        else if (itemType == "medal")
        {
            itemSprite.width = 80;
            itemSprite.height = 80;
        }
        else
        {
            itemSprite.MakePixelPerfect();
        }
    }
}
