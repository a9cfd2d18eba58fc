using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Looks keys up in the English table shipped in Resources/English; an unknown key comes back as
/// itself.
/// </summary>
public static class Translator
{
    static Dictionary<string, string> english;

    public static string TranslateText(string key)
    {
        if (english == null)
        {
            english = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("English").text);
        }
        string text;
        return english.TryGetValue(key, out text) ? text : key;
    }
}
