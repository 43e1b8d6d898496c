using UnityEngine;

/// <summary>
/// Marker for useable spawn points in rooms; Update is disabled in Start.
/// </summary>
public class UseableSpawner : MonoBehaviour {

	// Use this for initialization
	void Start () {
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
