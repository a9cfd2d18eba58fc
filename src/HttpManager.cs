using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Persistent client of the game server (URL from GAME_SERVER_URL). Requests go out one after
/// another in call order; each answer's callback runs on the main loop from Update. A failed
/// request is logged and runs no callback.
/// </summary>
public class HttpManager : MonoBehaviour
{
    public static HttpManager instance;

    public delegate void Callback(string data);

    static readonly HttpClient client = new HttpClient();
    static string url => (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://localhost:5080/").TrimEnd('/') + "/";

    private readonly ConcurrentQueue<Action> answers = new ConcurrentQueue<Action>();
    private Task last = Task.CompletedTask;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    private void Update()
    {
        while (answers.TryDequeue(out Action a))
        {
            a();
        }
    }

    // Lets the requests sent so far finish (at most 10 s), so that the host's waits see the answers.
    public void Settle()
    {
        last.Wait(10000);
    }

    public void GetStartupData(Callback callback)
    {
        Send("startup?id=" + Uri.EscapeDataString(SetupManager.socialId ?? ""), null, callback);
    }

    public void Authenticate()
    {
        string[] outfit = new string[6];
        for (int i = 0; i < 6; i++)
        {
            outfit[i] = (string)SetupManager.data.itemCategories[i].equippedItemId;
        }
        Send("auth", new { id = SetupManager.socialId, name = SetupManager.playerName, outfit = JsonConvert.SerializeObject(outfit), rating = (int)SetupManager.rating, mastery = (int)SetupManager.mastery }, null);
    }

    public void SendNewScore(int score)
    {
        Send("score", new { id = SetupManager.socialId, name = SetupManager.playerName, score = score }, null);
    }

    // The list kind: normal (survival scores) or duel (ratings), daily/weekly or overall.
    public void GetLeaderboardsData(bool isNormal, bool isOverall, Callback callback)
    {
        Send("leaderboards?id=" + Uri.EscapeDataString(SetupManager.socialId ?? "") + "&normal=" + (isNormal ? 1 : 0) + "&overall=" + (isOverall ? 1 : 0), null, callback);
    }

    // A GET without a body, else a POST of the body as JSON.
    private void Send(string path, object body, Callback callback)
    {
        last = last.ContinueWith(_ => Request(path, body, callback)).Unwrap();
    }

    private async Task Request(string path, object body, Callback callback)
    {
        try
        {
            HttpResponseMessage res = body == null ? await client.GetAsync(url + path)
                : await client.PostAsync(url + path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
            res.EnsureSuccessStatusCode();
            string text = await res.Content.ReadAsStringAsync();
            if (callback != null)
            {
                answers.Enqueue(() => callback(text));
            }
        }
        catch (Exception e)
        {
            answers.Enqueue(() => Debug.Log("HttpManager " + path + " failed: " + e.Message));
        }
    }
}
