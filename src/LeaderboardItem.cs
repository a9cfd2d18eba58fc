/*
 * Holds one leaderboard row's texts and the outfit string used to dress the player preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour
{

	public Text nameText;
	public Text rank;
	public Text score;
	public Text multiplier;
	public Text duelRanking;
	public string dressString;
	public LeaderboardPlayerPopup pop;

    public void Initialize(string name, string ranking, string score)
    {

        nameText.text = name;
        rank.text = ranking;
        this.score.text = score;
        

    }


	/// <summary>
	/// Opens the shared player popup, then copies this row's outfit and texts into it.
	/// </summary>
	public void OnClickedFromLB(){
        pop.Open();
		pop.Dress(this);
	}

}
