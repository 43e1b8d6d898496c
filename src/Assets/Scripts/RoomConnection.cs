using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Learns its rooms from trigger overlaps with objects tagged RoomTag; each room counts once.
/// </summary>
public class RoomConnection : MonoBehaviour {

	private List<Transform> m_rooms;

	// Use this for initialization
	void Start () {
		m_rooms = new List<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		//Filter non room
		if(other.tag != "RoomTag")
		{
			return;
		}

		//Add room only if not already added
		if(m_rooms.Contains(other.transform))
		{
			return;
		}

		m_rooms.Add(other.transform);

		Debug.Log("Room " + other.name + " added to connection " + name);
	}

	public bool IsConnectingRooms(Room r1, Room r2)
	{
		// The order of the two rooms does not matter.
		return m_rooms.Contains(r1.transform) && m_rooms.Contains(r2.transform);
	}
}
