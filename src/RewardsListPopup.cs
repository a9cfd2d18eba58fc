/*
 * Popup that turns a ranking into a top-percentage bracket and highlights the matching reward.
 * SetPercentage chooses index, Update rocks and scales itemsList[index] while the popup is open,
 * and Open resets every item's pose first.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardsListPopup : PopUp
{
    public GameObject[] itemsList;
    public Text yourPercantageText;

    /// <summary>
    /// -1 means no reward is highlighted. This happens above 80 percent, or in duel mode when no
    /// duel was played this week.
    /// </summary>
    public int index = -1;
    public int percentage = 100;

    public void SetPercentage(int totalNumber, int ranking, bool playedDuelThisWeek, bool isNormal)
    {
        index = -1;
        if (!isNormal)
        {
            if (!playedDuelThisWeek)
            {
                yourPercantageText.text = Translator.TranslateText("youHaventPlayedDuel");
            }
            else
            {
                // Rounds ranking/totalNumber to the nearest percent. For example, rank 7 of 200
                // gives 3.5 + 0.5, which truncates to 4 and selects bracket index 1.
                percentage = (int)((float)ranking / totalNumber * 100 + 0.5f);

                if (percentage > 100)
                {
                    percentage = 100;
                }

                // Duel brackets: at most 1, 5, 15, 30, 50 and 80 percent map to indexes 0 to 5.
                if (percentage <= 1)
                {
                    index = 0;
                }
                else if (percentage <= 5)
                {
                    index = 1;
                }
                else if (percentage <= 15)
                {
                    index = 2;
                }
                else if (percentage <= 30)
                {
                    index = 3;
                }
                else if (percentage <= 50)
                {
                    index = 4;
                }
                else if (percentage <= 80)
                {
                    index = 5;
                }

                yourPercantageText.text = Translator.TranslateText("youAreAtTopPercentage") + percentage;
            }
        }
        else
        {
            percentage = (int)((float)ranking / totalNumber * 100 + 0.5f);

            if (percentage > 100)
            {
                percentage = 100;
            }

            // Normal brackets differ from the duel ones at indexes 2 and 3: at most 10 and 20
            // percent.
            if (percentage <= 1)
            {
                index = 0;
            }
            else if (percentage <= 5)
            {
                index = 1;
            }
            else if (percentage <= 10)
            {
                index = 2;
            }
            else if (percentage <= 20)
            {
                index = 3;
            }
            else if (percentage <= 50)
            {
                index = 4;
            }
            else if (percentage <= 80)
            {
                index = 5;
            }

            yourPercantageText.text = Translator.TranslateText("youAreAtTopPercentage") + percentage;
        }
    }

    public override void Open()
    {
        base.Open();

        foreach (var item in itemsList)
        {
            // Resetting here stops a previously highlighted item from keeping its last tilted or
            // scaled pose.
            item.transform.rotation = Quaternion.identity;
            item.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public override void Update()
    {
        base.Update();


        if (isOpen)
        {
            if (index != -1)
            {
                // Tilts between -5 and +5 degrees and scales x and y between 0.95 and 1.05. Scaled
                // Time.time is used, so this motion stops while timeScale is 0.
                itemsList[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, (Mathf.PingPong(Time.time * 30, 10) - 5)));
                itemsList[index].transform.localScale = new Vector3((Mathf.PingPong(Time.time * 0.5f, 0.1f) + 0.95f), (Mathf.PingPong(Time.time * 0.5f, 0.1f) + 0.95f), 0);
            }
        }
    }
}
