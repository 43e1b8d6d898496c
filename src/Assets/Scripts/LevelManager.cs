using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Builds the level from its child rooms and connections, then runs route selection, the walk
/// sequence and the end-of-level countdown.
/// </summary>
public class LevelManager : MonoBehaviour {

	[SerializeField]
	private GameObject			m_StudentGroupPrefab;

	//***Message handling
	[SerializeField]
	private GameObject 			m_WonMessagePrefab;
	[SerializeField]
	private GameObject 			m_LostMessagePrefab;
	private GameObject 			m_EndGameMessage;
	[SerializeField]
	private Transform			m_EndGameMessageLocator;
	[SerializeField]
	private float 				m_EndGameWaitTime;
	private float 				m_EndGameWaitTimeLeft;

	//***Level data
	private Room[] 				m_rooms;
	private RoomConnection[]	m_roomConnections;
	private CameraManager		m_cameraManager;
	private Room 				m_startRoom;

	//Obstacle spawns
	[SerializeField]
	private GameObject[]		m_roomObstacles;
	[SerializeField]
	private GameObject[]		m_connectionObstacles;

	//Useables
	[SerializeField]
	private GameObject[]		m_useablesPrefab;

	//Start node
	[SerializeField]
	private GameObject 			m_startPrefab;
	private GameObject 			m_startPrefabObject;

	// Use this for initialization
	void Start () {

		//*******Retrieve level elements
		m_rooms = GetComponentsInChildren<Room>();

		m_roomConnections = GetComponentsInChildren<RoomConnection>();

		//Generate new seed for random number generator
		UnityEngine.Random.seed = System.Environment.TickCount;

		//********Useable spawning
		SpawnUseables();

		// Must be fetched before StartSelection, which asks this object for the camera manager.
		m_cameraManager = GetComponent<CameraManager>();

		//*******Start selection
		RoomSelector roomSelector = GetComponent<RoomSelector>();

		//*******Spawn Start prefab
		m_startRoom = roomSelector.StartSelection(this, m_rooms, OnSequenceSelectionDone);

		if(m_startPrefab != null)
		{
			// Marks the start room until the route is chosen; removed in OnSequenceSelectionDone.
			m_startPrefabObject = Instantiate(m_startPrefab, m_startRoom.transform.position, m_startRoom.transform.rotation) as GameObject;
		}

		// Update only runs the end-game countdown, so it stays off until EndGame.
		enabled = false;
	}

	/// <summary>
	/// Only rooms carrying a UseableSpawner are candidates; placement uses the seed set just before
	/// in Start.
	/// </summary>
	private void SpawnUseables()
	{
		//Get a list of allowed spawn points
		List<UseableSpawner> spawners = new List<UseableSpawner>();

		//Every Rooms are marked for useable spawning
		foreach(Room room in m_rooms)
		{
			UseableSpawner spawner = room.GetComponent<UseableSpawner>();

			if(spawner != null)
			{
				spawners.Add(spawner);
			}
		}

		//Iterate over each useable prefab
		foreach(GameObject useable in m_useablesPrefab)
		{
			int availableSpawnersCount = spawners.Count;
			//If more useable prefab are defined than their are spawn point, we skip
			if(availableSpawnersCount > 0)
			{
				//Randomly pick a spawn point
				int spawnerChosen = UnityEngine.Random.Range(0, availableSpawnersCount);

				//Get the transform of this spawner
				Transform spawnTransform = spawners[spawnerChosen].transform;

				//Instantiate the useable at the spawner transform
				GameObject spawnUseable = Instantiate(useable, spawnTransform.position, spawnTransform.rotation) as GameObject;

				//Useables spawns must be children of the spawner transform
				spawnUseable.transform.parent = spawnTransform;

				//Remove from available spawns, since this spawn was used
				spawners.RemoveAt(spawnerChosen);
			}
		}
	}

	/// <summary>
	/// Runs after the route is chosen, so the start room is known; connection obstacles may go
	/// anywhere, room obstacles never in the start room.
	/// </summary>
	private void SpawnObstacles(Room startRoom)
	{
		//Get a list of allowed room spawn points
		List<ObstacleSpawner> spawners = new List<ObstacleSpawner>();

		//Only in room connections can obstacles spawn on the start of the level
		foreach(RoomConnection connection in m_roomConnections)
		{
			ObstacleSpawner spawner = connection.GetComponent<ObstacleSpawner>();

			if(spawner != null)
			{
				spawners.Add(spawner);
			}
		}

		//Iterate over each connection obstacle prefab
		foreach(GameObject obstacle in m_connectionObstacles)
		{
			int availableSpawnersCount = spawners.Count;
			//If more obstacles are defined than their are spawn point, we skip
			if(availableSpawnersCount > 0)
			{
				//Randomly pick a spawn point
				int spawnerChosen = UnityEngine.Random.Range(0, availableSpawnersCount);

				//Get the transform of this spawner
				Transform spawnTransform = spawners[spawnerChosen].transform;

				//Instantiate the obstacle at the spawner transform
				GameObject	spawnObstacle = Instantiate(obstacle, spawnTransform.position, spawnTransform.rotation) as GameObject;

				//Obstacle spawns must be children of the spawner transform
				spawnObstacle.transform.parent = spawnTransform;

				//Remove from available spawns, since this spawn was used
				spawners.RemoveAt(spawnerChosen);
			}
		}

		//Get a list of allowed connection spawn points
		spawners.Clear();

		//All Rooms beside the start one can now spawn monsters
		foreach(Room room in m_rooms)
		{
			ObstacleSpawner spawner = room.GetComponent<ObstacleSpawner>();

			// Excluding the start room means the group never begins on a room obstacle.
			if(spawner != null && room != startRoom)
			{
				spawners.Add(spawner);
			}
		}

		//Iterate over each room obstacle prefab
		foreach(GameObject obstacle in m_roomObstacles)
		{
			int availableSpawnersCount = spawners.Count;
			//If more obstacles are defined than their are spawn point, we skip
			if(availableSpawnersCount > 0)
			{
				//Randomly pick a spawn point
				int spawnerChosen = UnityEngine.Random.Range(0, availableSpawnersCount);

				//Get the transform of this spawner
				Transform spawnTransform = spawners[spawnerChosen].transform;

				//Instantiate the obstacle at the spawner transform
				GameObject	spawnObstacle = Instantiate(obstacle, spawnTransform.position, spawnTransform.rotation) as GameObject;

				//Obstacle spawns must be children of the spawner transform
				spawnObstacle.transform.parent = spawnTransform;

				//Remove from available spawns, since this spawn was used
				spawners.RemoveAt(spawnerChosen);
			}
		}
	}

	/// <summary>
	/// roomSequence must be non-empty; element 0 is the start room.
	/// </summary>
	public void OnSequenceSelectionDone(List<Room> roomSequence)
	{
		//Destrot start prefab
		if(m_startPrefabObject != null)
		{
			Destroy(m_startPrefabObject);
			m_startPrefabObject = null;
		}

		//Spawn obstacles
		SpawnObstacles(roomSequence[0]);

		SequenceUpdater sequenceUpdater = GetComponent<SequenceUpdater>();

		//*****Start level sequence (the group start to move from room to room
		sequenceUpdater.StartSequence(this, roomSequence, m_StudentGroupPrefab);
	}
	
	// Update is called once per frame
	void Update () {

		float deltaTime = Time.deltaTime;
		// With 2 s left and 0.5 s frames, the level loads on the fourth frame; a wait time of zero
		// loads on the first frame.
		if(m_EndGameWaitTimeLeft > deltaTime)
		{
			m_EndGameWaitTimeLeft -= deltaTime;
		}
		else
		{
			Destroy(m_EndGameMessage);
			m_EndGameMessage = null;

			LoadNextLevel();

			m_EndGameWaitTimeLeft = 0;
			enabled = false;
		}
	}

	/// <summary>
	/// The message spawns at the locator; Update then waits m_EndGameWaitTime before loading the
	/// next level.
	/// </summary>
	public void EndGame(bool playerWon) 
	{
		//Show end of game message
		if(playerWon)
		{
			m_EndGameMessage = Instantiate(m_WonMessagePrefab, m_EndGameMessageLocator.position, m_EndGameMessageLocator.rotation) as GameObject;
		}
		else
		{
			m_EndGameMessage = Instantiate(m_LostMessagePrefab, m_EndGameMessageLocator.position, m_EndGameMessageLocator.rotation) as GameObject;
		}

		//Enable update, to wait for a moment before next level
		m_EndGameWaitTimeLeft = m_EndGameWaitTime;
		enabled = true;
	}

	/// <summary>
	/// Returns the first connection touching both rooms, in either order, or null when none does.
	/// </summary>
	public RoomConnection GetConnectionBetweenRooms(Room r1, Room r2)
	{
		RoomConnection foundConnection = null;

		foreach(RoomConnection connection in m_roomConnections)
		{
			if(connection.IsConnectingRooms(r1,r2))
			{
				foundConnection = connection;
				break;
			}
		}

		return foundConnection;
	}

	public CameraManager GetCameraManager()
	{
		return m_cameraManager;
	}

	//********* Scene Management

	public int GetCurrentLevelIndex() {
		return Application.loadedLevel;
	}
	
	public int GetLevelCount() {
		return Application.levelCount;
	}
	
	public void LoadLevel(int level) {	
		
		// Make sure your logs print out useful information like here the current level
		int numberOfLevels = GetLevelCount ();
		// Wraps past the last level: with 5 levels, 5 loads level 0.
		int nextLevelIndex = level % numberOfLevels;
		Debug.Log (string.Format("Loading level {0} ...", nextLevelIndex));
		
		Application.LoadLevel(nextLevelIndex);
		
		
	}
	
	public void LoadNextLevel() {
		int currentIndex = GetCurrentLevelIndex ();
		int numberOfLevels = GetLevelCount ();
		// From the last level (index 4 of 5) this wraps to 0.
		int nextLevelIndex = (currentIndex + 1) % numberOfLevels;

		LoadLevel (nextLevelIndex);
	}
}
