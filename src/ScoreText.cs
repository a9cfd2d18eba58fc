/*
 * Shows SetupManager.lastScore as a number that eases toward its target every frame. The +0.9 lets
 * the truncated value reach the target instead of stalling one below it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour
{
    private float score;
    public Text soulText;

    private void Start()
    {
        soulText = GetComponent<Text>();
    }

    private void Update()
    {
        score = Mathf.Lerp(score, SetupManager.lastScore + 0.9f, Time.deltaTime * 4);
        soulText.text = ToolManager.instance.SetNumberFormat((int)score);
    }
}
