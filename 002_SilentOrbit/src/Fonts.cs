/*
 * Exposes the two tk2d fonts assigned on the singleton instance through static properties, so
 * callers need no instance reference.
 */
using UnityEngine;

public class Fonts : ChainsawSingleton<Fonts>
{

    public tk2dFontData standardFont;
    public tk2dFontData goldenFont;

    public static tk2dFontData StandardFont
    {
        get
        {
            return Instance.standardFont;
        }
    }


    public static tk2dFontData GoldenFont
    {
        get
        {
            return Instance.goldenFont;
        }
    }
}
