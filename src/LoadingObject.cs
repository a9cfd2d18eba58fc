/*
 * Hides its GameObject ten seconds after each enable; disabling it earlier cancels the pending
 * hide.
 */
using UnityEngine;

public class LoadingObject : MonoBehaviour
{
	protected void OnEnable()
	{
		base.Invoke("Close", 10f);
	}

	protected void OnDisable()
	{
		base.CancelInvoke();
	}

	protected void Close()
	{
        base.gameObject.SetActive(false);
	}
}
