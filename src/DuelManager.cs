using UnityEngine;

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
