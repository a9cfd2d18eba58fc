/*
 * Shows a leaderboard grid that switches between normal and duel boards and between a period board
 * and an overall one, filling pooled LeaderboardItem children with rows fetched through
 * HttpManager. Initialize collects the grid's children into an array. Initialize and each toggle
 * then show the loading object, request data with the current isNormal and isOverall flags, and
 * refresh the title and reset texts. OnLoadComplete later fills the items, hides the unused ones,
 * scrolls to the local player's row if present and hides the loading object. That row is kept in
 * playerItem, which Update wobbles every frame.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsPanel : MonoBehaviour
{
	public GameObject gridObject;

	public GameObject loadingObject;

	public LeaderboardItem[] leaderboardItems;

	private GameObject playerItem;

	public Text titleText;

	public Text typeButtonText;

	public Text typeButtonText2;

	public Text dots;

	public Text textTimeLeft;

	/// <summary>
	/// The grid's resting vertical position, used as the base when OnLoadComplete scrolls to the
	/// player's row.
	/// </summary>
	public float yRef;

    public RewardsListPopup dailyRewards;

    public RewardsListPopup weeklyRewards;

    /// <summary>
    /// Together with isOverall this selects one of four boards; in SetTexts a normal board's period
    /// is daily and a duel board's is weekly.
    /// </summary>
    public bool isNormal = true;

	public bool isOverall;

    public GameObject rewardButton;

	private void Start()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("logi", new object[] { "LeaderboardsPanel Start   fsg5768787" });

        Initialize();
	}

	private void Initialize()
	{
		// Slots fill in child order, so an item's array index is its position in the grid and
		// matches the row index used in OnLoadComplete.
		leaderboardItems = new LeaderboardItem[99];
		int index = 0;
		foreach (Transform child in gridObject.transform)
		{
            leaderboardItems[index] = child.GetComponent<LeaderboardItem>();
			index++;
		}
        // Shown before the request; OnLoadComplete hides it once the rows are in place.
        loadingObject.SetActive(true);
        HttpManager.instance.GetLeaderboardsData(isNormal, isOverall, OnLoadComplete);
        SetTexts();
        // Only captured when the inspector left it at zero, so a preset value takes priority.
        if (yRef == 0f)
        {
            yRef = gridObject.transform.localPosition.y;
        }

		SetTimeLeftText();
	}

	/// <summary>
	/// Each toggle flips one flag and refetches; the texts change at once, while the grid keeps the
	/// old rows until OnLoadComplete runs.
	/// </summary>
	public void ToggleType()
	{
		loadingObject.SetActive(true);

        isNormal = !isNormal;
        HttpManager.instance.GetLeaderboardsData(isNormal, isOverall, OnLoadComplete);
        SetTexts();
        SetTimeLeftText();
    }

	public void ToggleType2()
	{
        loadingObject.SetActive(true);

		isOverall = !isOverall;
        HttpManager.instance.GetLeaderboardsData(isNormal, isOverall, OnLoadComplete);
        SetTexts();
        SetTimeLeftText();
    }

	/// <summary>
	/// The title reads period then mode, and each button shows the label of the board a press
	/// switches to: isNormal true with isOverall false gives the title "daily normal" (translated),
	/// typeButtonText "duel" and typeButtonText2 "overall".
	/// </summary>
	private void SetTexts()
	{
        string modeText;
        string periodText = null;
		if (isNormal)
		{
			this.typeButtonText.text = Translator.TranslateText("duel");
            modeText = Translator.TranslateText("normal");
            if (isOverall)
			{
                periodText = Translator.TranslateText("overall");
                this.typeButtonText2.text = Translator.TranslateText("daily");
			}
			else
			{
                periodText = Translator.TranslateText("daily");
                this.typeButtonText2.text = Translator.TranslateText("overall");
			}
		}
		else
		{
            this.typeButtonText.text = Translator.TranslateText("normal");

            modeText = Translator.TranslateText("duel");
			if (isOverall)
			{
                periodText = Translator.TranslateText("overall");
                this.typeButtonText2.text = Translator.TranslateText("weekly");
			}
			else
			{
                periodText = Translator.TranslateText("weekly");
                this.typeButtonText2.text = Translator.TranslateText("overall");
            }
		}
        this.titleText.text = periodText + " " + modeText;
	}

	private void Update()
	{
		SetFetchingText();
        if (playerItem != null)
        {
            // PingPong(Time.time * 30, 10) - 5 swings the tilt between -5 and 5 degrees. The scale
            // moves between 0.95 and 1.05, taking 0.2 s each way, and z scale is set to 0.
            playerItem.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.PingPong(Time.time * 30, 10) - 5));
            playerItem.transform.localScale = new Vector3(Mathf.PingPong(Time.time * 0.5f, 0.1f) + 0.95f, Mathf.PingPong(Time.time * 0.5f, 0.1f) + 0.95f, 0);
        }
    }

    void SetFetchingText()
    {
        this.dots.text = ToolManager.instance.GetLoadingDots();
    }

    /// <summary>
    /// The reward button and reset time only apply to period boards, so overall boards hide the
    /// button and clear the text.
    /// </summary>
    void SetTimeLeftText()
    {
        if (isOverall == true)
        {
            rewardButton.SetActive(false);
            textTimeLeft.text = String.Empty;
        }
        else
        {
            rewardButton.SetActive(true);
            if (isNormal == true)
            {
                textTimeLeft.text = Translator.TranslateText("dailyReset") + "\n07:00 UTC";
            }
            else
            {
                textTimeLeft.text = Translator.TranslateText("weeklyReset") + "\n" + Translator.TranslateText("sunday") + " 07:00 UTC";
            }
        }
    }

    void OnLoadComplete(string data)
    {
        // Item i shows row i, and items past the row count are deactivated.
        var leaderboard = JsonConvert.DeserializeObject<LeaderboardData[]> (data);
        // Cleared first, so a board without the local player stops the wobble.
        playerItem = null;
        int i = 0;
        int ranking = 1;
        foreach (LeaderboardItem item in leaderboardItems)
        {
            if (i < leaderboard.Length)
            {
                item.Initialize(leaderboard[i].playerName, leaderboard[i].dailyHighScore, string.Empty);
                item.multiplier.text = leaderboard[i].multiplier;
                item.duelRanking.text = leaderboard[i].rating;
                
                item.gameObject.SetActive(true);
                item.dressString = leaderboard[i].itemsList;
                if (leaderboard[i].playerId == SetupManager.socialId)
                {
                    // Offset between the server's rank and the row index. Row 4 with ranking 52
                    // gives 48, so the loop below labels row 0 "48th" and row 4 "52nd"; without
                    // the player it stays 1.
                    ranking = leaderboard[i].ranking - i;
                    playerItem = item.gameObject;
                    // Moves the grid 268 units per group of three items: index 10 gives 10 / 3 - 1
                    // = 2, so y = yRef + 536; indexes 0 to 2 give yRef - 268.
                    gridObject.transform.localPosition = new Vector3(0, yRef + 268 * (i / 3 - 1), 0);
                    if (isOverall == false)
                    {
                        if (isNormal == true)
                        {
                            // Daily boards always pass true as the third argument, while weekly
                            // boards pass whether playedDuelThisWeek is 1.
                            dailyRewards.SetPercentage(leaderboard[i].totalCount, leaderboard[i].ranking, true, true);
                        }
                        else
                        {
                            weeklyRewards.SetPercentage(leaderboard[i].totalCount, leaderboard[i].ranking, leaderboard[i].playedDuelThisWeek == 1, false);
                        }
                    }
                }
            }
            else
            {
                item.gameObject.SetActive(false);
            }
            i++;
        }
        // Runs after the loop because ranking is only known once the player's row has been seen;
        // it also clears the rotation and scale left by the previous wobble.
        for (int j = 0; j < leaderboard.Length; j++)
        {
            leaderboardItems[j].score.text = CurrencyTools.Ordinal(j + ranking);
            leaderboardItems[j].transform.rotation = Quaternion.identity;
            leaderboardItems[j].transform.localScale = new Vector3(1, 1, 1);
        }
        loadingObject.SetActive(false);
    }

    public void BackButtonPresssed()
	{
        SceneLoader.instance.LoadScene(0);
    }

    /// <summary>
    /// Does nothing for overall boards, matching SetTimeLeftText hiding the reward button there.
    /// </summary>
    public void ShowRewardsList()
    {
        if (isOverall == false)
        {
            if (isNormal == true)
            {
                dailyRewards.Open();
                return;
            }
            weeklyRewards.Open();
        }
    }

	/// <summary>
	/// Shape of each JSON row read by JsonConvert; properties are matched to the payload by name.
	/// </summary>
	public class LeaderboardData
	{
		public string playerId{ get; set; }

		public string playerName{ get; set; }

		public string rating { get; set; }

		public string dailyHighScore { get; set; }

		public string itemsList { get; set; }

		public string multiplier { get; set; }

		public int ranking { get; set; }

		public int totalCount { get; set; }

        public int playedDuelThisWeek{ get; set; }
    }
}
