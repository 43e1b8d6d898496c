using UnityEngine;

/// <summary>
/// Marker component looked up inside a room's children by SequenceUpdater.
/// </summary>
public class GroupPathPoint : MonoBehaviour {

	void Awake()
	{

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
