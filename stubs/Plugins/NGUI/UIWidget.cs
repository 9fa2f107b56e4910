// Stand-in for NGUI's widget classes (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel and the
// draw call a widget belongs to): they keep what the scripts set and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    /// <summary>The nearest UIRect above this one in the hierarchy.</summary>
    public UIRect parent
    {
        get
        {
            Transform t = transform.parent;
            while (t != null)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null)
                {
                    return rect;
                }
                t = t.parent;
            }
            return null;
        }
    }
}

public class UIDrawCall
{
    public int renderQueue { get; set; } = 3000;
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    private Color mColor = Color.white;
    private UIDrawCall mDrawCall;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth { get; set; }

    public int width { get; set; } = 100;

    public int height { get; set; } = 100;

    public Pivot pivot { get; set; } = Pivot.Center;

    public UIDrawCall drawCall
    {
        get
        {
            if (mDrawCall == null)
            {
                mDrawCall = new UIDrawCall();
            }
            return mDrawCall;
        }
    }

    /// <summary>Sizes the widget to its content; there are no pixels here, so the size is kept.</summary>
    public virtual void MakePixelPerfect()
    {
    }
}

public class UIBasicSprite : UIWidget
{
    private float fill = 1f;

    /// <summary>Kept between 0 and 1, as NGUI keeps it (an emptied gauge reads exactly 0).</summary>
    public float fillAmount
    {
        get { return fill; }
        set { fill = Mathf.Clamp01(value); }
    }

    public Color gradientTop { get; set; } = Color.white;

    public Color gradientBottom { get; set; } = new Color(0.7f, 0.7f, 0.7f);
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas { get; set; }

    public string spriteName { get; set; }

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }
}

public class UISpriteData
{
    public string name = "Sprite";
}

public class UIAtlas : MonoBehaviour
{
    private List<UISpriteData> mSprites = new List<UISpriteData>();

    public List<UISpriteData> spriteList
    {
        get { return mSprites; }
        set { mSprites = value; }
    }

    public UISpriteData GetSprite(string name)
    {
        return mSprites.Find(s => s.name == name);
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;

    public Color gradientTop { get; set; } = Color.white;

    public Color gradientBottom { get; set; } = new Color(0.7f, 0.7f, 0.7f);
}
