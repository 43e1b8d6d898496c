using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collects the player's route from clicks; selection is open only while m_levelManager is set.
/// </summary>
public class RoomSelector : MonoBehaviour {

	public delegate void OnRoomSelectionDone(List<Room> roomSequence);
	private OnRoomSelectionDone m_onRoomSelectionDone;

	private LevelManager	m_levelManager;

	[SerializeField]
	private List<Room> 		m_selectedRooms;

	[SerializeField]
	private float m_cameraSizeDuringSelection = 73.0f;

	[SerializeField]
	private bool m_cameraFollowSelection = false;

	// Use this for initialization
	void Start () {
		//Make sure no selection can be done
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		//Last frame we return the selected room sequence
		m_onRoomSelectionDone(m_selectedRooms);
		// Disabling after the call makes the callback fire exactly once, the frame after
		// EndSelection.
		enabled = false;
	}

	public Room StartSelection(LevelManager levelManager, Room[] rooms, OnRoomSelectionDone onRoomSelectionDone) {

		m_levelManager = levelManager;
		m_onRoomSelectionDone = onRoomSelectionDone;

		//Retrieve entrance for this level
		Room entranceRoom = PickStartRoom(rooms);

		// The entrance is always the first room of the sequence.
		m_selectedRooms = new List<Room>();
		m_selectedRooms.Add(entranceRoom);

		if(levelManager.GetCameraManager() != null && m_cameraFollowSelection == true)
		{
			levelManager.GetCameraManager().OnCameraTargetPosition(entranceRoom.transform.position, m_cameraSizeDuringSelection);
		}

		return entranceRoom;
	}

	void EndSelection()
	{
		// Clearing this closes selection, so later clicks are rejected.
		m_levelManager = null;
		enabled = true;
	}

	private Room PickStartRoom(Room[] rooms)
	{
		//Pick one of the rooms with a RoomStartable script
		RoomStartable[] startableRooms = GetComponentsInChildren<RoomStartable>();

		// Requires at least one RoomStartable among this object's children.
		int startableIdx = UnityEngine.Random.Range(0, startableRooms.Length);
		Room chosenStart = startableRooms[startableIdx].GetComponent<Room>();

		return chosenStart;
	}

	public bool SelectNextRoom(Room clickedRoom)
	{
		bool roomSelected = false;

		if(m_levelManager != null)
		{
			// Only the last selected room is compared, so an earlier room may be picked again.
			Room currentLastRoom = m_selectedRooms[m_selectedRooms.Count-1];

			//Has to be different to current select room
			if(clickedRoom != currentLastRoom)
			{
				//Is clickedRoom connected to last selected one
				RoomConnection connection = m_levelManager.GetConnectionBetweenRooms(currentLastRoom, clickedRoom);

				if( connection != null)
				{
					m_selectedRooms.Add(clickedRoom);

					Debug.Log("Room " + clickedRoom.name + " selected");

					clickedRoom.OnSelectionSuccess();

					if(m_levelManager.GetCameraManager() != null && m_cameraFollowSelection == true)
					{
						m_levelManager.GetCameraManager().OnCameraTargetPosition(clickedRoom.transform.position, m_cameraSizeDuringSelection);
					}

					roomSelected = true;

					//when the clicked room has the RoomEndable script, this is the end room so selection is done
					bool isEndSelection = clickedRoom.GetComponent<RoomEndable>() != null;

					if(isEndSelection)
					{
						//Not used for the remaining of the level
						EndSelection();
					}
				}
				else
				{
					Debug.Log("Room " + clickedRoom.name + " can t be selected: Can t find connection with Room " + currentLastRoom.name);

					clickedRoom.OnSelectionFailed();
				}
			}
			else
			{
				Debug.Log("Room " + clickedRoom.name + " is alread selected");

				clickedRoom.OnSelectionFailed();
			}
		}
		else
		{
			Debug.Log("Room " + clickedRoom.name + " can t be selected:Exit already selected");
		}

		return roomSelected;
	}
}
