using UnityEngine;

/// <summary>
/// Marker component; holds an obstacle type chosen in the inspector.
/// </summary>
public class EnemyPathPoint : MonoBehaviour {

	[SerializeField]
	private ObstacleType m_enemyType;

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
