using UnityEngine;

/// <summary>
/// Counters only obstacles of exactly its own type; Update is switched off in Start.
/// </summary>
public class ObjectUseable : MonoBehaviour {


	[SerializeField]
	private ObstacleType m_obstacleType;

	// Use this for initialization
	void Start () {
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public bool canBeUsedAgainst(GroupPathObstacle obstacle)
	{
		return obstacle.m_obstacleType == m_obstacleType;
	}
}
