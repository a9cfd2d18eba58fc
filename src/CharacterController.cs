/*
 * Holds the player's alive or dead state and ability timing values. Awake publishes the instance
 * in the static player field, and Start subscribes to "OnPlayerKilled", so a posted kill sets the
 * state to Dead.
 */
using UnityEngine;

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
