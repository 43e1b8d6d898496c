/*
 * Keeps the ObjectUseable components picked up by a group and answers whether any of them matches
 * a given obstacle's type.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupInventory : MonoBehaviour {

	private List<ObjectUseable> m_useableObjects;

	// Use this for initialization
	void Start () {

		// The list exists only after Start runs, so PickupObject must not be called before then.
		m_useableObjects = new List<ObjectUseable>();

		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void PickupObject(GameObject pickedupObject)
	{
		ObjectUseable useable = pickedupObject.GetComponent<ObjectUseable>();

		m_useableObjects.Add(useable);
	}

	public bool hasObjectAgainstObstacle(GroupPathObstacle obstacle)
	{
		bool hasCounter = false;

		foreach(ObjectUseable useable in m_useableObjects)
		{
			if(useable.canBeUsedAgainst(obstacle))
			{
				hasCounter = true;
				break;
			}
		}

		return hasCounter;
	}
}
