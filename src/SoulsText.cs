/*
 * Eases the displayed souls toward EconomyManager's truncated souls each frame. Adding 0.9 lets
 * the truncated display reach the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulsText : MonoBehaviour
{
    private float souls;
    public Text soulText;

    private void Start()
    {
        soulText = GetComponent<Text>();
    }

    private void Update()
    {
        souls = Mathf.Lerp(souls, (int)EconomyManager.GetInstance().souls + 0.9f, Time.deltaTime * 4);
        soulText.text = ToolManager.instance.SetNumberFormat((int)souls);
    }
}
