/*
 * Popup that previews a leaderboard player, toggling an extra object along with the popup's own
 * open and close.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPlayerPopup : PopUp
{

	public GameObject go;
	public LeaderboardItem lbItem;
	public Dresser dresser;

	public override void Open(){
		base.Open();
		go.SetActive(true);
	}
	public override void Close(){
		base.Close();
		go.SetActive(false);
	}

	/// <summary>
	/// Dresses the preview from the row's outfit string, then copies the row's rank, name,
	/// multiplier, score and duel ranking into its own display row.
	/// </summary>
	public void Dress(LeaderboardItem lb)
	{

        dresser.DressWithJSON (lb.dressString);
		lbItem.rank.text = lb.rank.text;
		lbItem.nameText.text = lb.nameText.text;
		lbItem.multiplier.text = lb.multiplier.text;
		lbItem.score.text = lb.score.text;
		lbItem.duelRanking.text = lb.duelRanking.text;

	}

}
