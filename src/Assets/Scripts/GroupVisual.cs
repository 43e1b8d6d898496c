/*
 * Shows a group as a ring of child figures. SetStudientCount adds or destroys children to match a
 * count, and ReorderChildren spaces them evenly on a circle. Update turns every child toward the
 * direction of travel measured between frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupVisual : MonoBehaviour {

	[SerializeField]
	private List<GameObject>	m_studientPrefabs;

	[SerializeField]
	private float				m_radius = 2;

	private int					m_currentStudientCount;

	/// <summary>
	/// The first frame has no previous position, so no direction is computed on it.
	/// </summary>
	private bool				m_isFirstUpdate = true;

	private Vector3				m_lastPosition;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(!m_isFirstUpdate)
		{
			Vector3 currentPosition = transform.position;
			Vector3 newDir = new Vector3(currentPosition.x - m_lastPosition.x, currentPosition.y - m_lastPosition.y, 0);
			newDir.Normalize();

			// Normalize leaves a zero vector when the object has not moved, so a stationary group
			// keeps its last facing.
			if(newDir.magnitude != 0)
			{
				SetChildrenDirection(newDir);
			}
		}		

		m_lastPosition.Set(transform.position.x, transform.position.y, transform.position.z);

		m_isFirstUpdate = false;
	}

	public void SetStudientCount(int studientCount)
	{
		if(studientCount > m_currentStudientCount)
		{
			for(int i = m_currentStudientCount; i < studientCount; i++)
			{
				// Prefabs are used in turn: with three prefabs, figures 0 to 4 use prefabs 0, 1,
				// 2, 0 and 1.
				int prefabIndex = i % m_studientPrefabs.Count;

				GameObject prefab = Instantiate(m_studientPrefabs[prefabIndex], transform.position, transform.rotation) as GameObject;

				prefab.transform.parent = transform;
			}

			m_currentStudientCount = studientCount;

			ReorderChildren();
		}
		else if(studientCount < m_currentStudientCount)
		{
			int nblost = m_currentStudientCount - studientCount;
			for(int i=0; i < nblost; i++)
			{
				// Removes children from the end of the list; with 5 children and a new count of 3,
				// indexes 3 and 4 are destroyed.
				Destroy(transform.GetChild(studientCount + i).gameObject);
			}

			m_currentStudientCount = studientCount;

			ReorderChildren();
		}
	}

	private void ReorderChildren()
	{
		if(m_currentStudientCount == 0)
		{
			return;
		}

		// With 4 figures the step is 90 degrees, which places them at (r,0), (0,r), (-r,0) and
		// (0,-r).
		float angleStep = 2 * Mathf.PI / m_currentStudientCount;

		for(int i=0; i < transform.childCount; i++)
		{
			Vector3 childPos = new Vector3();
			childPos.Set(m_radius * Mathf.Cos(angleStep*i), m_radius * Mathf.Sin(angleStep*i), 0);

			transform.GetChild(i).localPosition = childPos;		
		}
	}

	private void SetChildrenDirection(Vector3 dir)
	{
		//Get the parent rotation along z
		float angle = 0;
		Vector3 axis = Vector3.zero;
		transform.rotation.ToAngleAxis(out angle,out axis);

		float anglez = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

		if(axis.z < 0)
		{
			anglez += 180;
		}

		anglez = anglez - angle;

		Quaternion rotatez = Quaternion.AngleAxis(anglez, Vector3.forward);

		for(int i=0; i < transform.childCount; i++)
		{
			transform.GetChild(i).localRotation = rotatez;
		}
	}
}
