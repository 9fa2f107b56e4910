// Stand-in for NGUI's UIPanel and UIRoot: a panel keeps its alpha, depth, clipping offset and
// sorting; the root keeps its manual size. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
    private float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth { get; set; }

    public Vector2 clipOffset { get; set; }

    public string sortingLayerName { get; set; }

    public void Refresh()
    {
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
}
