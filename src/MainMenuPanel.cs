/*
 * Main menu buttons. Each scene button calls the static showPosAds method on an Android Java class
 * with a tag and a message, then loads a scene by build index: items 1, survival 2, packs 4. Start
 * logs, makes the same call with a main-menu tag, and requests startup data. The store button goes
 * through PRISATORGameJUCall and loads nothing. The rankings button only makes the Java calls.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

public class MainMenuPanel : MonoBehaviour
{
	public Text singleRanking;

	public Text multiRanking;

    public PopUp storePop;

    public GameObject loadingObject;

	private void Start()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("logi", new object[] { "MainMenuPanel Start fg5447" });
        javaClass.CallStatic("showPosAds", new object[] { "intervalmainmenu", "MainMenuPanel Start dfasf34534 " });

        // Without a social id no startup request is made, so SetupManager.OnPlayerData is not
        // reached from here.
        if (SetupManager.socialId != null)
            {
                HttpManager.instance.GetStartupData(SetupManager.OnPlayerData);
            }
    }

    private void Update()
    {
    }

	public void ItemsClicked()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", new object[] { "otherviewshow", "MainMenuPanel ItemsClicked sdfdt343 " });
        SceneLoader.instance.LoadScene(1);
    }

    public void PacksClicked()
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", new object[] { "otherviewshow", "MainMenuPanel PacksClicked dsf232 " });
        SceneLoader.instance.LoadScene(4);
    }

    public void SurvivalClicked()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", new object[] { "otherviewshow", "MainMenuPanel SurvivalClicked dgr567456456 " });
        SceneLoader.instance.LoadScene(2);
    }

    public void StoreClickled()
    {
        PRISATORGameJUCall.GetInstance().logi("MainMenuPanel PRISATORGameJUCall StoreClickled shopgem 34958038sdiuo3459");
        PRISATORGameJUCall.GetInstance().showads("shopgem", "PRISATORGameJUCall MainMenuPanel StoreClickled shopgem sdfg4575765 ");
    }

    public void RankingsClicked(bool showDaily)
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("logi", new object[] { "MainMenuPanel RankingsClicked dfhg4544 " });
        javaClass.CallStatic("showPosAds", new object[] { "rankclick", "MainMenuPanel RankingsClicked rankclick sdfsadf" });
	}
}
