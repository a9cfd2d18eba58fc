using UnityEngine;


/// <summary>
/// Empty component.
/// </summary>
public class AnalyticsManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	private void Event()
	{

	}
}
