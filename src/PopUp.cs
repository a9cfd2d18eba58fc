/*
 * Base popup that fades its CanvasGroup in or out in Update according to isOpen. Alpha changes by
 * four per unscaled second, so the fade also works while timeScale is 0. Open activates the object
 * and enables input at once. Close and CloseWithoutSound only clear isOpen, and Update disables
 * input and the GameObject once alpha reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public bool isOpen;
    public AudioClip openClip;
    public AudioClip closeClip;
    public AudioSource audioSource;

    public Text title;
    public Text description;

    public virtual void Open()
    {
        gameObject.SetActive(true);
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;
        isOpen = true;
        if (audioSource != null)
        {
            audioSource.clip = openClip;
        }
    }

    public virtual void Close()
    {      
        if (audioSource != null)
        {
            audioSource.clip = closeClip;
        }
        isOpen = false;
    }
    public virtual void CloseWithoutSound()
    {
        isOpen = false;
    }

    /// <summary>
    /// Subclasses that override Update must call base.Update, or the fade and deactivation stop
    /// working.
    /// </summary>
    public virtual void Update()
    {
        if (isOpen)
        {
            if (canvasGroup.alpha < 1)
            {
                canvasGroup.alpha += Time.unscaledDeltaTime * 4;
            }
        }
        else
        {
            if(canvasGroup.alpha > 0)
            {
                canvasGroup.alpha -= Time.unscaledDeltaTime * 4;
            }
            else
            {
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
                gameObject.SetActive(false);
            }
        }
    }
}
