/*
 * Sets the label once at start to the translated sign-in prefix followed by the service name.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialLoadingText : MonoBehaviour
{
    public Text text;

    private void Start()
    {
        text.text = Translator.TranslateText("signingInTo") + " Google Play Games";
    }
}
