using UnityEngine;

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
