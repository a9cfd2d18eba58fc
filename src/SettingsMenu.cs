/*
 * Settings popup that pauses the game while it is open. Open calls showPosAds, hides the
 * InputManager object and sets timeScale to 0, and Close restores both. Each toggle flips a
 * setting held by AudioManager or SetupManager, rewrites that setting's label as its translated
 * name plus on or off, then calls showPosAds with the "otherbtnshow" key.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : PopUp
{
    public Text sound;
    public Text music;
    public Text rangeMarkers;
    public Text blood;

    public override void Open()
    {
        #region javascall
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", "gamepause", "SettingsMenu Open sdh456456 gamepause");
        #endregion
        base.Open();

        if(InputManager.instance != null)
        {
            InputManager.instance.gameObject.SetActive(false);
        }
       
        // The menu still fades in because PopUp animates with unscaled delta time.
        Time.timeScale = 0;
        updateSound();
        updateMusic();
        updateRangeMarkers();
        updateBlood();
    }

    public void toggleSound()
    {
        AudioManager.instance.toggleSound();
        // The label is refreshed after the toggle so it shows the new state.
        updateSound();
        #region javasc
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", "otherbtnshow", "SettingsMenu toggleSound sdh456456 ");
        #endregion
    }

    public void toggleMusic()
    {
        AudioManager.instance.toggleMusic();
        updateMusic();
        #region javasc
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", "otherbtnshow", "SettingsMenu toggleMusic sdh456456 ");
        #endregion
    }

    public void toggleRangeMarkers()
    {
        SetupManager.ToggleRangeMarkers();
        updateRangeMarkers();
        #region javasc
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", "otherbtnshow", "SettingsMenu toggleRangeMarkers sdh456456 ");
        #endregion
    }

    public void toggleBlood()
    {
        SetupManager.ToggleBlood();
        updateBlood();
        #region javasc
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", "otherbtnshow", "SettingsMenu toggleBlood sdh456456 ");
        #endregion
    }

    public void updateSound()
    {
        string soundStr;
        if (AudioManager.instance.soundOn)
        {
            soundStr = Translator.TranslateText("on");
        }
        else
        {
            soundStr = Translator.TranslateText("off");
        }
        sound.text = Translator.TranslateText("sound") + " " + soundStr;
    }

    public void updateMusic()
    {
        string musicStr;
        if (AudioManager.instance.musicOn)
        {
            musicStr = Translator.TranslateText("on");
        }
        else
        {
            musicStr = Translator.TranslateText("off");
        }
        music.text = Translator.TranslateText("music") + " " + musicStr;
    }

    public void updateRangeMarkers()
    {
        string rangeMarkersStr;
        if (SetupManager.isRangeMarkersOn)
        {
            rangeMarkersStr = Translator.TranslateText("on");
        }
        else
        {
            rangeMarkersStr = Translator.TranslateText("off");
        }
        rangeMarkers.text = Translator.TranslateText("rangeMarkers") + " " + rangeMarkersStr;
    }

    public void updateBlood()
    {
        string bloodStr;
        // The "on" text appears when isBloodRed is true.
        if (SetupManager.isBloodRed)
        {
            bloodStr = Translator.TranslateText("on");
        }
        else
        {
            bloodStr = Translator.TranslateText("off");
        }
        blood.text = Translator.TranslateText("realisticBlood") + " " + bloodStr;
    }

    public override void Close()
    {
        base.Close();
        if (InputManager.instance != null)
        {
            // Re-enables the input object hidden by Open, if one exists in this scene.
            InputManager.instance.gameObject.SetActive(true);          
        }

        // Always resumes at 1, whatever timeScale was before Open.
        Time.timeScale = 1;
    }

    public void RestorePurchases()
    {
        // Delegates to the ShopManager singleton, which only restores on Apple platforms.
        ShopManager.instance.RestorePurchases();
    }
}
