using UnityEngine;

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
