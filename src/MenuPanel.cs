/*
 * Plays the Open and Close animations on an Animator, with opening delayed 0.66 s; isOpen turns
 * true only when the delayed open fires and false on Close.
 */
using UnityEngine;

public class MenuPanel : MonoBehaviour
{
	public Animator animator;

	public bool isOpen;

	private void Start()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("logi", new object[] { "MenuPanel Start dfasf3l" });

    }

	public virtual void Close()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("logi", new object[] { "MenuPanel Close dfg345645" });

        // Cancelling the pending DelayedOpen stops a quick Open then Close from reopening the
        // panel afterwards.
        CancelInvoke("DelayedOpen");
        isOpen = false;
        animator.Play("Close");
	}

	public virtual void Open()
	{
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("logi", new object[] { "MenuPanel Open dfdsfaf" });

        base.Invoke("DelayedOpen", 0.66f);
	}

	private void DelayedOpen()
	{
        isOpen = true;
        animator.Play("Open");
	}
}
