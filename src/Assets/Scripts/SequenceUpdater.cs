using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Steps the group through the chosen rooms: wait, loot, resolve obstacles, move, repeat; the last
/// room decides the outcome.
/// </summary>
public class SequenceUpdater : MonoBehaviour {

	[SerializeField]
	private int m_currentSequenceIndex = -1;

	[SerializeField]
	private float m_waitTimeBetweenSteps;

	private float m_waitTimeLeft;

	private LevelManager m_levelManager;

	private GameObject m_StudentGroup;

	private List<Room> m_roomSequence;

	// Use this for initialization
	void Start () {
		//First we wait StartSequence to be called
		PauseSequence();
	}


	void PauseSequence()
	{
		enabled = false;
	}

	void UnpauseSequence()
	{
		enabled = true;
	}

	// Update is called once per frame
	void Update () {
	
		// With a 1.0 s wait and 0.4 s frames, the time left goes 0.6, then 0.2, and the step runs
		// on the third frame.
		float deltaTime = Time.deltaTime;
		//Wait a bit after each sequence step
		if(m_waitTimeLeft < deltaTime)
		{
			m_waitTimeLeft = 0;

			Debug.Log("Sequence step " + m_currentSequenceIndex + " ...");

			// Looting comes before obstacles are resolved, so an item found in a room counters
			// that room's obstacle.
			Room currentRoom = m_roomSequence[m_currentSequenceIndex];

			//Gather useable
			LootRoom(currentRoom);

			//Check for more rooms
			int nextSequenceStep = m_currentSequenceIndex + 1;
			int sequenceCount = m_roomSequence.Count;
			if(nextSequenceStep != sequenceCount)
			{
				//Get next room and connection
				Room nextRoom = m_roomSequence[nextSequenceStep];

				RoomConnection toNext = m_levelManager.GetConnectionBetweenRooms(currentRoom, nextRoom);

				UpdateSequence(currentRoom, nextRoom, toNext);

				// Advanced even when the group died, since EndSequence has already paused updates.
				m_currentSequenceIndex = nextSequenceStep;
			}
			else//No more room
			{
				//**** Check for end result : player won or lost

				//Has the obstacle in current room been handled ?
				GroupPathObstacle obstacle = currentRoom.GetComponentInChildren<GroupPathObstacle>();

				GroupInventory inventory = m_StudentGroup.GetComponent<GroupInventory>();

				// Winning requires holding an item against the final room's obstacle.
				bool playerWon = inventory.hasObjectAgainstObstacle(obstacle);

				EndSequence(playerWon);
			}

		}
		else
		{
			m_waitTimeLeft -= deltaTime;
		}
	}

	/// <summary>
	/// roomSequence must be non-empty; the group spawns at the first room, and the first step waits
	/// m_waitTimeBetweenSteps.
	/// </summary>
	public void StartSequence(LevelManager levelManager, List<Room> roomSequence, GameObject studentGroupPrefab)
	{
		m_levelManager = levelManager;
		m_roomSequence = roomSequence;

		m_currentSequenceIndex = 0;

		//***Instantiate group prefab
		Room startRoom = m_roomSequence[m_currentSequenceIndex];
		Transform groupSpawn = GetGroupTransformInRoom(startRoom);

		m_StudentGroup = Instantiate(studentGroupPrefab, groupSpawn.position, groupSpawn.rotation) as GameObject;

		m_waitTimeLeft = m_waitTimeBetweenSteps;

		//*** Start update to select next room
		UnpauseSequence();
	}

	/// <summary>
	/// Room obstacle first, then connection obstacle; each is destroyed when countered, otherwise
	/// it deals damage and stays.
	/// </summary>
	private void UpdateSequence(Room currentRoom, Room nextRoom, RoomConnection toNext)
	{
		//(1) Room has obstacle ? (2) Group has useable ?
		GroupHealth health = m_StudentGroup.GetComponent<GroupHealth>();
		GroupInventory inventory = m_StudentGroup.GetComponent<GroupInventory>();

		GroupPathObstacle obstacle = currentRoom.GetComponentInChildren<GroupPathObstacle>();
		if(obstacle != null)
		{
			if(inventory.hasObjectAgainstObstacle(obstacle))
			{
				Destroy(obstacle.gameObject);
				obstacle = null;
			}
			else
			{
				health.TakeDamageFromObstacle(obstacle);
			}
		}

		//(3) In connection there is an obstacle ? (4) Group has useable ?
		obstacle = toNext.GetComponentInChildren<GroupPathObstacle>();
		if(obstacle != null)
		{
			if(inventory.hasObjectAgainstObstacle(obstacle))
			{
				Destroy(obstacle.gameObject);
				obstacle = null;
			}
			else
			{
				health.TakeDamageFromObstacle(obstacle);
			}
		}

		// Death ends the sequence without moving.
		if(health.IsStillAlive())
		{
			//Move to next room
			Transform groupSpawn = GetGroupTransformInRoom(nextRoom);

			MoveGroup(groupSpawn, toNext.transform);

			// The countdown resumes only after arrival, because MoveGroup pauses the sequence.
			m_waitTimeLeft = m_waitTimeBetweenSteps;
		}
		else
		{
			//Directly game over
			EndSequence(false);
		}
	}

	public void EndSequence(bool playerWon)
	{
		Debug.Log("End of sequence...");

		// Pausing first means no further step runs once the end game starts.
		PauseSequence();
		m_levelManager.EndGame(playerWon);
	}

	private void LootRoom(Room r)
	{
		// Only the first useable in the room is taken; re-parenting it to the group stops it being
		// found again on a later visit.
		ObjectUseable useable = r.GetComponentInChildren<ObjectUseable>();

		if(useable != null)
		{
			//Retrieve in group inventory
			GroupInventory	inventory = m_StudentGroup.GetComponent<GroupInventory>();
			inventory.PickupObject(useable.gameObject);

			//Re-parent to the group
			useable.transform.parent = inventory.transform;
		}
	}

	private Transform GetGroupTransformInRoom(Room r)
	{
		GroupPathPoint groupPoint = r.GetComponentInChildren<GroupPathPoint>();

		return r.transform;
	}

	private void MoveGroup(Transform destination, Transform intermediate)
	{
		PathFollower groupMover = m_StudentGroup.GetComponent<PathFollower>();

		List<Transform> path = new List<Transform>();

		// Through the connection first, then into the room.
		path.Add(intermediate);
		path.Add(destination);

		groupMover.StartMove(path, OnMoveGroupFinished, m_levelManager.GetCameraManager());

		PauseSequence();
	}

	public void OnMoveGroupFinished()
	{
		UnpauseSequence();
	}
}
