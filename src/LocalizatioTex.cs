using UnityEngine.UI;

/// <summary>
/// Sets a localized text on a label.
/// </summary>
public class LocalizatioTex
{
    public static void SetTex(Text text, string str)
    {
        text.text = str;
    }
}
