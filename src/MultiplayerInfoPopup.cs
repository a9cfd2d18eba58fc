/*
 * Popup shown while looking for a duel. Update shows a connecting or looking-for-opponent message
 * with loading dots, depending on whether the manager's status is SearchingGame. Clearing
 * shouldBeSearching on close makes the manager drop its match server connection. Destroy, disable
 * and application pause also close the popup while it is open.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class MultiplayerInfoPopup : PopUp
{
	public Text infoText;

    public PopUp namePopup;

    public GameObject loadingObject;

	private void Start()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("logi", new object[] { "MultiplayerInfoPopup Start dsf46456745" });
    }

	/// <summary>
	/// Opens the popup and starts the search for an opponent, which Close cancels.
	/// </summary>
	public override void Open()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("logi", new object[] { "MultiplayerInfoPopup Open dfdg3467865" });
        javaClass.CallStatic("showPosAds", new object[] { "rankclick", "MultiplayerInfoPopup Open rankclick dfst34" });
        base.Open();
        // Must be set before SearchForGames, because the manager's Update drops any match server
        // connection while the flag is false.
        MatchmakingManager.instance.shouldBeSearching = true;
        MatchmakingManager.instance.SearchForGames();
    }

	public override void Close()
	{
		MatchmakingManager.instance.shouldBeSearching = false;
		base.Close();
	}

	public override void Update()
	{
		base.Update();
		if (MatchmakingManager.instance.currentStatus != MatchmakingManager.status.SearchingGame)
		{
			this.infoText.text = Translator.TranslateText("connecting") + ToolManager.instance.GetLoadingDots();
		}
		else
		{
			this.infoText.text = Translator.TranslateText("lookingForOpponent") + ToolManager.instance.GetLoadingDots();
		}
		// Every branch of SearchForGames leaves a non-Idle status, so this fires only when the
		// manager later returns to Idle, for example after a disconnect with a reason other than
		// priority.
		if (this.isOpen == true && MatchmakingManager.instance.currentStatus == MatchmakingManager.status.Idle)
		{
			this.Close();
		}
	}

	protected void OnDestroy()
	{
        if (isOpen == true)
        {
            Close();
        }
	}

	protected void OnDisable()
	{
        if (isOpen == true)
        {
            Close();
        }
	}

	protected void OnApplicationPause()
	{
        if (isOpen == true)
        {
            Close();
        }
	}

	public void Disconnect()
	{
		MatchmakingManager.instance.Disconnect();
	}
}
