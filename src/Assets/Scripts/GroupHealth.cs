/*
 * Tracks a group's health, lowers it through a per-obstacle-type damage table, and passes each new
 * value to a sibling GroupVisual as its count of figures.
 */
using UnityEngine;

public class GroupHealth : MonoBehaviour {

	[System.Serializable]
	public class ObstacleDamage
	{
		public ObstacleType 	m_obstacleType;
		public int 				m_damageHit;
	}

	[SerializeField]
	private int					m_health = 10;

	[SerializeField]
	private ObstacleDamage[]	m_obstaclesDamage;

	private GroupVisual			m_groupVisual;

	// Use this for initialization
	void Start () {
		enabled = false;

		m_groupVisual = GetComponent<GroupVisual>();

		if(m_groupVisual != null)
		{
			m_groupVisual.SetStudientCount(m_health);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void TakeDamageFromObstacle(GroupPathObstacle obstacle)
	{
		int damage = 0;
		// The first entry whose type matches wins; a type missing from the table deals zero
		// damage.
		foreach(ObstacleDamage obsDamage in m_obstaclesDamage)
		{
			if(obsDamage.m_obstacleType == obstacle.m_obstacleType)
			{
				damage = obsDamage.m_damageHit;
				break;
			}
		}

		// Health stops at zero: with health 3 and damage 5, it becomes 0 rather than -2.
		if(damage < m_health)
		{
			m_health -= damage;
		}
		else
		{
			m_health = 0;
		}

		if(m_groupVisual != null)
		{
			m_groupVisual.SetStudientCount(m_health);
		}
	}

	public bool IsStillAlive()
	{
		return m_health > 0;
	}
}
