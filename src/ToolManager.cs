using System.Globalization;
using UnityEngine;

/// <summary>
/// Persistent text helpers.
/// </summary>
public class ToolManager : MonoBehaviour
{
    public static ToolManager instance;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Thousands separators: 1234567 gives "1,234,567".
    /// </summary>
    public string SetNumberFormat(int number)
    {
        return number.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Zero to three dots, one more every half second of real time.
    /// </summary>
    public string GetLoadingDots()
    {
        return new string('.', (int)(Time.unscaledTime * 2) % 4);
    }
}
