/*
 * Eases the displayed count toward the linked SurvivalManager's soulsGained every frame. The 0.9
 * offset lets the truncated display settle on the target rather than one below it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulsTextSurvival : MonoBehaviour
{
    private float souls;
    public Text soulText;

    public SurvivalManager survivalManager;

    private void Start()
    {
        soulText = GetComponent<Text>();
    }

    private void Update()
    {
        souls = Mathf.Lerp(souls, (int)survivalManager.soulsGained + 0.9f, Time.deltaTime * 4);
        soulText.text = ToolManager.instance.SetNumberFormat((int)souls);
    }
}
