using UnityEngine;

public class RoomSelectable : MonoBehaviour {

	private RoomSelector	m_roomSelector;
	private Room 			m_room;

	void Awake()
	{

	}

	// Use this for initialization
	void Start () {
		m_roomSelector = (RoomSelector)FindObjectOfType(typeof(RoomSelector));
		m_room = GetComponent<Room>();
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Needs a collider to receive clicks; forwards them to the scene's RoomSelector.
	/// </summary>
	void OnMouseDown()
	{
		Debug.Log("Room " + name + " clicked");
		m_roomSelector.SelectNextRoom(m_room);
	}
}
