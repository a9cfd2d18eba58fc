/*
 * Activates Google Play Games as the social platform with a default configuration, then loads
 * build scene 1.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpeningSceneManager : MonoBehaviour
{
	private void Start()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
		SceneManager.LoadScene(1);
	}
}
