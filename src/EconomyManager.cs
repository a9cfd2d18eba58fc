using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's souls and jades. Jades are saved at every change; souls when SaveSouls is called.
/// </summary>
public class EconomyManager
{
    static EconomyManager instance;

    public ObscuredInt souls;
    public ObscuredInt jades;

    public static EconomyManager GetInstance()
    {
        return instance;
    }

    public static void Load()
    {
        instance = new EconomyManager();
        instance.souls = ObscuredPrefs.GetInt("souls");
        instance.jades = ObscuredPrefs.GetInt("jades");
    }

    public int GainSoul(int amount)
    {
        souls += amount;
        return amount;
    }

    public void GainJade(int amount)
    {
        jades += amount;
        ObscuredPrefs.SetInt("jades", jades);
    }

    public void SaveSouls()
    {
        ObscuredPrefs.SetInt("souls", souls);
    }

    /// <summary>
    /// Charges and saves the price when the player has enough; says whether it did.
    /// </summary>
    public bool TryBuyWithSoul(int price)
    {
        if (souls < price)
        {
            return false;
        }
        souls -= price;
        SaveSouls();
        return true;
    }

    public bool TryBuyWithJade(int price)
    {
        if (jades < price)
        {
            return false;
        }
        GainJade(-price);
        return true;
    }
}
