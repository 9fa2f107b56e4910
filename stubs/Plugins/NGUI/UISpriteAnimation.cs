// Stand-in for NGUI's UISpriteAnimation: on the frame loop it steps its UISprite through the
// atlas sprites whose names start with namePrefix (in name order), framesPerSecond a second.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond { get; set; } = 30;

    public string namePrefix { get; set; } = string.Empty;

    public bool loop { get; set; } = true;

    private float mDelta;
    private int mIndex;

    private void Update()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null || sprite.atlas == null || framesPerSecond <= 0)
        {
            return;
        }
        List<string> names = new List<string>();
        foreach (UISpriteData data in sprite.atlas.spriteList)
        {
            if (data.name.StartsWith(namePrefix ?? string.Empty))
            {
                names.Add(data.name);
            }
        }
        if (names.Count == 0)
        {
            return;
        }
        names.Sort(string.CompareOrdinal);
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (mIndex + 1 >= names.Count && !loop)
            {
                enabled = false;
                break;
            }
            mIndex = (mIndex + 1) % names.Count;
        }
        sprite.spriteName = names[Mathf.Min(mIndex, names.Count - 1)];
    }
}
