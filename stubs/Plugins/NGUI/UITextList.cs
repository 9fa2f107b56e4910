// Stand-in for NGUI's UITextList: a scrolling text area that keeps the lines added to it.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public int paragraphHistory = 100;

    private readonly List<string> paragraphs = new List<string>();

    public IList<string> Paragraphs
    {
        get { return paragraphs; }
    }

    public void Add(string text)
    {
        paragraphs.Add(text);
        if (paragraphs.Count > paragraphHistory)
        {
            paragraphs.RemoveAt(0);
        }
    }

    public void Clear()
    {
        paragraphs.Clear();
    }
}
