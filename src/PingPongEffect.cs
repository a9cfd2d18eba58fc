/*
 * Pulses the object's uniform scale between 1 and 1 + strength/10 at a rate set by speed, using
 * unscaled time so the pulse keeps going while the game is paused.
 */
using UnityEngine;

public class PingPongEffect : MonoBehaviour
{
    public float speed;
    public float strength;

    private void Update()
    {
        transform.localScale = Vector3.one + Vector3.one * Mathf.PingPong(Time.unscaledTime * speed / 10, strength / 10);
    }
}
