// Stand-in for the Anti-Cheat Toolkit's obscured types: plain values, no encryption.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// The toolkit's ObscuredInt keeps its value encrypted with a key in memory; this struct holds
    /// the plain int.
    /// </summary>
    public struct ObscuredInt
    {
        int value;
        public static implicit operator ObscuredInt(int v) => new ObscuredInt { value = v };
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator ++(ObscuredInt o) => o.value + 1;
        public override string ToString() => value.ToString();
    }

    public struct ObscuredString
    {
        string value;
        public static implicit operator ObscuredString(string v) => new ObscuredString { value = v };
        public static implicit operator string(ObscuredString o) => o.value;
    }

    /// <summary>Writes through to PlayerPrefs.</summary>
    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
    }
}
