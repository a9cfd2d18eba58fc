/*
 * Persistent singleton that hides scene changes behind a fading CanvasGroup. LoadScene arms the
 * fade. Update raises alpha at 2.5 per second until it is opaque, then loads the scene and saves
 * souls once, with loadCalled guarding against repeats. Half a second later LoadEnded calls Close,
 * and Update then fades the cover out at 5 per second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader instance;
    
    public bool fading;
    public bool loadCalled;
    public int sceneNo;

    public CanvasGroup cg;

    public BackgroundPicker bgPicker;

    public Text loadingText;
    public bool loadEnded;

    public PingPongEffect pingPongEffect;

    private void Awake()
    {
        // The parent object is what persists across scenes, so a later duplicate destroys its own
        // parent.
        if(instance != null)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(transform.parent.gameObject);
        }
    }

    private void Update()
    {
        if (fading)
        {
            if (cg.alpha < 1f)
            {
                cg.alpha += Time.unscaledDeltaTime * 2.5f;
            }
            else if(!loadCalled)
            {
                loadCalled = true;
                cg.alpha = 1;

                SceneManager.LoadScene(sceneNo);
                EconomyManager.GetInstance().SaveSouls();
                // Invoke uses scaled time, and LoadScene has already set timeScale to 1.
                Invoke("LoadEnded", 0.5f);
            }
        }
        else
        {
            if(cg.alpha > 0f)
            {
                cg.alpha -= Time.unscaledDeltaTime * 5f;
            }
        }
    }

    void LoadEnded()
    {
        this.loadEnded = true;
        Close();
    }

    public void LoadScene(int sceneNo)
    {
        pingPongEffect.enabled = false;
        pingPongEffect.gameObject.transform.localScale = Vector3.one;

        loadEnded = false;
        loadingText.text = Translator.TranslateText("loading");

        SetupManager.doubledSoulAmount = 0;

        // Reads sceneNo before it is reassigned below, so the background changes based on the
        // scene stored from the previous load.
        if (this.sceneNo == 3 || this.sceneNo == 4)
        {
            SetupManager.ChangeBackground();
        }

        Time.timeScale = 1f;

        bgPicker.Refresh();

        cg.blocksRaycasts = true;
        cg.interactable = true;
        cg.alpha = 0;
        loadCalled = false;
        fading = true;
        // The stored build index is the caller's number plus one; for example, LoadScene(0) loads
        // build scene 1.
        this.sceneNo = sceneNo + 1;
    }

    public void Close()
    {
        // Close does nothing until LoadEnded has set loadEnded, so the cover cannot be dismissed
        // mid-load.
        if (loadEnded)
        {
            loadEnded = false;
            cg.blocksRaycasts = false;
            cg.interactable = false;
            fading = false;
            loadCalled = false;
            Time.timeScale = 1;
        }
    }
}
