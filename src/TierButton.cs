/*
 * Switches a tier button between two looks by swapping the same brown-orange color and black
 * between the image and the text: active has a brown-orange image with black text, inactive the
 * reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class TierButton : MonoBehaviour
{
    public Image image;
    public Text text;

    public GameObject lockObj;

    public void Activate(bool isActive)
    {
        if (isActive)
        {
            image.color = new Color(0.72156864f, 0.30588236f, 0);
            text.color = Color.black;
        }
        else
        {
            image.color = Color.black;
            text.color = new Color(0.72156864f, 0.30588236f, 0);
        }
    }
}
