using UnityEngine;

/// <summary>
/// Sways x by ±3 on a cycle of about 18.8 s.
/// </summary>
public class BGRotater : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.position = new Vector3(Mathf.Sin(Time.time / 3) * 3 , 0,0);
		// Forces local z to 100 after the world-space move.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 100);
	}
}
