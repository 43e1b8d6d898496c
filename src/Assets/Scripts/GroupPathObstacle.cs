using UnityEngine;

/// <summary>
/// Its type is matched against GroupHealth damage entries and ObjectUseable types.
/// </summary>
public class GroupPathObstacle : MonoBehaviour {

	public ObstacleType m_obstacleType;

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
