/// <summary>
/// Persistent pop-up that tells the player what a reward gave.
/// </summary>
public class GotRewardPopup : PopUp
{
    public static GotRewardPopup instance;

    void Awake()
    {
        // Keeps the parent object alive across scenes. A second copy destroys its own parent.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(transform.parent.gameObject);
        }
        else
        {
            Destroy(transform.parent.gameObject);
        }
    }

    /// <summary>
    /// isSoul says the reward is souls; otherwise it is the item or pack rewardId.
    /// </summary>
    public void SetReward(bool isSoul, int rewardId, int amount)
    {
        title.text = Translator.TranslateText("gotReward");
        description.text = "+" + ToolManager.instance.SetNumberFormat(amount) + " " + Translator.TranslateText(isSoul ? "souls" : "reward" + rewardId);
    }
}
