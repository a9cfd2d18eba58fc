using UnityEngine;

// What the game's combat shares with the menus and survival mode. The combat itself is not in
// this source: it posts OnEnemyKilled and OnPlayerKilled through ObserverCenter.

public class EnemyKillInfo
{
    public int soul;
    public int score;

    public EnemyKillInfo(int soul, int score)
    {
        this.soul = soul;
        this.score = score;
    }
}

public class CharacterController : MonoBehaviour
{
    public enum States { Alive, Dead }

    public static CharacterController player;

    public States state;
    public float lightningCooldown;
    public float slowTimeCooldown;
    public float lightningProcTime;
    public float slowTimeProcTime;
    // 0 while slow time is not running.
    public float slowTimeProccedTime;

    void Awake()
    {
        player = this;
    }

    void Start()
    {
        ObserverCenter.GetInstance().AddObserver("OnPlayerKilled", "OnPlayerKilledReceived", gameObject);
    }

    void OnPlayerKilledReceived(int playerId)
    {
        state = States.Dead;
    }
}

/// <summary>
/// The enemy waves: a new wave every waveDuration seconds while speed is above 0.
/// </summary>
public class NpcManager : MonoBehaviour
{
    public static NpcManager instance;

    public float speed;
    public bool isSurvival;
    public int numberOfWaves;
    public float waveDuration = 20;
    public int progressStoneWaves = 10;
    float nextWaveTime;

    void Awake()
    {
        instance = this;
    }

    public void Continue()
    {
        speed = 1;
        nextWaveTime = Time.time + waveDuration;
    }

    /// <summary>
    /// The progress stone starts the game progressStoneWaves waves further on.
    /// </summary>
    public void UseProgressStone()
    {
        numberOfWaves += progressStoneWaves;
    }

    void Update()
    {
        if (speed > 0 && Time.time >= nextWaveTime)
        {
            numberOfWaves++;
            nextWaveTime = Time.time + waveDuration;
        }
    }
}

/// <summary>
/// Reads the player's touches in a game; switched off while menus are open.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager instance;

    void Awake()
    {
        instance = this;
    }
}

public class DuelPlayer
{
    public string name;
    public int rating;
    public float mu;
    public float sigma;
    public PhotonPlayer photonPlayer;
    public int score;

    public DuelPlayer(string name, int rating, float mu, float sigma, PhotonPlayer photonPlayer)
    {
        this.name = name;
        this.rating = rating;
        this.mu = mu;
        this.sigma = sigma;
        this.photonPlayer = photonPlayer;
    }
}

/// <summary>
/// The duel room's one shared manager, created by the master client when the duel scene loads.
/// </summary>
public class DuelManager : MonoBehaviour
{
    public static DuelManager instance;

    public static DuelManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }
}
