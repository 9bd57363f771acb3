/*
 * Draws a stored string with Unity's immediate-mode GUI. Display sets the skin's Label style to
 * the given font size, top-left alignment and no word wrap, then draws the text in the rectangle.
 */
using UnityEngine;

public class TextWindow : IDrawMe
{
    public string text;

    public TextWindow(string output)
    {
        text = output;
    }

    public void Display(Rect boundingBox, int fontSize)
    {
        GUIStyle myFontStyle = GUI.skin.GetStyle("Label");
        myFontStyle.fontSize = fontSize;
        myFontStyle.alignment = TextAnchor.UpperLeft;
        myFontStyle.wordWrap = false;
        GUI.Label(boundingBox, text, myFontStyle);
    }
}
