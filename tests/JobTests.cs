/*
 * Plays the game's scripts on the level that Program.Build makes, running frames through
 * Engine.Frame and clicks through Program.Click, then checks the outcome by finding objects in the
 * scene by name or by component. Load registers the level builder and runs one frame that builds
 * the level. The level's LevelManager fields can then be changed through reflection before the
 * next frame runs the behaviours' Start; Start runs that second frame as well. Every test loads
 * through Load before it checks anything, because the scene, the levels, the time and the console
 * writer are static. Escape and Group build situations that several tests reuse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

//The engine's scene is one for the whole process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//The jobs of shared/JOBS.md, played on the example's level as the example plays it
public class JobTests
{
	/// <summary>
	/// Load points the console here, so Debug.Log lines and the example's messages stay with one
	/// test; xUnit makes a new instance, and so a new writer, for each test.
	/// </summary>
	private readonly StringWriter m_log = new StringWriter();

	//The first frame loads the level: its fields can be changed before the next frame starts it
	private LevelManager Load(int levelCount = 1, int level = 0)
	{
		Console.SetOut(m_log);
		// Application.levels is static and still holds the builders of earlier tests, so it is
		// emptied first; every entry builds the same level, so only the index differs.
		Application.levels.Clear();
		for(int i = 0; i < levelCount; i++)
		{
			Application.levels.Add(Program.Build);
		}
		Application.LoadLevel(level);
		// LoadLevel only records the index; this frame builds the level at its end, after its
		// Start pass, so nothing of the new level has started when the LevelManager is found.
		Engine.Frame(Program.Step);
		return (LevelManager)Object.FindObjectOfType(typeof(LevelManager));
	}

	private LevelManager Start()
	{
		LevelManager levelManager = Load();
		// The second frame is the first to give the level's behaviours Start and Update.
		Engine.Frame(Program.Step);
		return levelManager;
	}

	private static T Get<T>(object target, string field)
	{
		// Only non-public instance fields of the object's own type are found; any other name gives
		// null from GetField and so a NullReferenceException here.
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	private static T[] Found<T>()
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	private static Room RoomNamed(string name)
	{
		return GameObject.Find(name).GetComponent<Room>();
	}

	private static Room Entrance()
	{
		Vector3 marker = GameObject.Find("Start(Clone)").transform.position;
		// The spawned marker stands on the entrance; x and y are compared exactly and z is
		// ignored. Single throws unless exactly one room matches, and Find gives null once
		// planning has removed the marker.
		return Found<Room>().Single(r => r.transform.position.x == marker.x && r.transform.position.y == marker.y);
	}

	//Where it stands on the 2D screen
	private static void AssertAt(Vector3 expected, Transform actual)
	{
		Vector3 distance = expected - actual.position;
		// Half a unit of slack on x and y; z is left out because the camera stays at -10 while the
		// objects are at 0.
		Assert.True(Math.Abs(distance.x) < 0.5f && Math.Abs(distance.y) < 0.5f, actual.name + " at " + actual.position + ", not " + expected);
	}

	//A path from either entrance to the exit
	private static void PlanTheWayThroughTheLibrary()
	{
		// Both entrances lie next to the Hall, so this order is connected whichever entrance was
		// drawn, and the Exit click closes the path.
		Program.Click("Hall");
		Program.Click("Library");
		Program.Click("Exit");
	}

	private static List<Transform> Holders<T>() where T : Component
	{
		// Duplicates are kept, so a test can compare Count with the count of distinct holders.
		return Found<T>().Select(c => c.transform.parent).ToList();
	}

	[Fact]
	public void LevelStartPlacesUseablesThenTheEntranceAndCentresTheCamera()
	{
		HashSet<string> entrances = new HashSet<string>();
		// Up to 100 fresh levels, stopping as soon as both entrances have been seen.
		for(int i = 0; i < 100 && entrances.Count < 2; i++)
		{
			//The level seeds its draws with the clock
			Thread.Sleep(2);
			Start();
			Room entrance = Entrance();
			Assert.NotNull(entrance.GetComponent<RoomStartable>());
			entrances.Add(entrance.name);
			AssertAt(entrance.transform.position, Camera.main.transform);
			Assert.Equal(-10, Camera.main.transform.position.z);

			List<Transform> holders = Holders<ObjectUseable>();
			// There are five useable prefabs and five rooms with a UseableSpawner (all but the
			// Exit), so five distinct holders means that each such room holds one.
			Assert.Equal(5, holders.Distinct().Count());
			Assert.All(holders, h => Assert.NotNull(h.GetComponent<UseableSpawner>()));
		}
		Assert.Equal(2, entrances.Count);
	}

	[Fact]
	public void ConnectionsJoinTheRoomsTheirTriggersTouch()
	{
		LevelManager levelManager = Start();
		// The rooms go in as Library, Hall and still find Hall-Library, so argument order doesn't
		// matter; the Hall and the Exit share no trigger.
		Assert.Equal("Hall-Library", levelManager.GetConnectionBetweenRooms(RoomNamed("Library"), RoomNamed("Hall")).name);
		Assert.Null(levelManager.GetConnectionBetweenRooms(RoomNamed("Hall"), RoomNamed("Exit")));
	}

	[Fact]
	public void ConnectionsIgnoreCollidersNotTaggedAsRooms()
	{
		LevelManager levelManager = Load();
		// The tag changes before the first frame that tests triggers on the new level, because
		// Load's frame builds the level after its trigger pass.
		GameObject.Find("Library").tag = "Untagged";
		Engine.Frame(Program.Step);
		Assert.Null(levelManager.GetConnectionBetweenRooms(RoomNamed("Hall"), RoomNamed("Library")));
	}

	[Fact]
	public void ClickedConnectedRoomsMakeThePathUntilTheExit()
	{
		Start();
		Program.Click("Hall");
		// The camera follows the selection because Build sets m_cameraFollowSelection to true.
		AssertAt(RoomNamed("Hall").transform.position, Camera.main.transform);
		Program.Click("Library");
		Program.Click("Exit");
		Assert.All(new[] { "Hall", "Library", "Exit" }, r => Assert.Equal(Color.green, GameObject.Find(r).GetComponent<SpriteRenderer>().color));
		// The group appears only after the Exit closes the path.
		Assert.NotNull(GameObject.Find("Group(Clone)"));
	}

	[Fact]
	public void SelectionRefusesTheSameRoomUnconnectedRoomsAndClicksAfterTheExit()
	{
		Start();
		SpriteRenderer exit = GameObject.Find("Exit").GetComponent<SpriteRenderer>();
		SpriteRenderer hall = GameObject.Find("Hall").GetComponent<SpriteRenderer>();
		Program.Click("Exit");
		// The Exit can't begin a path, so it turns red. Click's 0.2 s plus 0.5 s here outlast the
		// 0.5 s failure time, and the room goes back to white.
		Assert.Equal(Color.red, exit.color);
		Program.Run(0.5f);
		Assert.Equal(Color.white, exit.color);

		Program.Click("Hall");
		Program.Click("Hall");
		// A second click on the same room is refused; the room kept the green it had before the
		// failure and returns to it.
		Assert.Equal(Color.red, hall.color);
		Program.Run(0.5f);
		Assert.Equal(Color.green, hall.color);

		Program.Click("Library");
		Program.Click("Exit");
		// After the Exit is selected, clicks are ignored: the Lab stays white instead of turning
		// red.
		Program.Click("Lab");
		Assert.Equal(Color.white, GameObject.Find("Lab").GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void PlannedPathSpawnsObstaclesAwayFromTheEntranceAndStartsTheSequence()
	{
		Start();
		Room entrance = Entrance();
		PlanTheWayThroughTheLibrary();
		Assert.Null(GameObject.Find("Start(Clone)"));
		AssertAt(entrance.transform.position, GameObject.Find("Group(Clone)").transform);

		List<Transform> holders = Holders<GroupPathObstacle>();
		// Five room obstacles go to the five rooms other than the entrance, and the one connection
		// obstacle goes to one of the three spawning connections: six distinct holders, one of
		// them a connection.
		Assert.Equal(6, holders.Distinct().Count());
		Assert.All(holders, h => Assert.NotNull(h.GetComponent<ObstacleSpawner>()));
		Assert.DoesNotContain(entrance.transform, holders);
		Assert.Single(holders, h => h.GetComponent<RoomConnection>() != null);
	}

	[Fact]
	public void SpawnersTakeOnePrefabEachAndSkipTheRest()
	{
		LevelManager levelManager = Load();
		foreach(string prefabs in new[] { "m_useablesPrefab", "m_roomObstacles", "m_connectionObstacles" })
		{
			// Each array becomes six copies of its first prefab. That is more than the 5 useable
			// rooms, the 5 rooms beside the entrance and the 3 spawning connections. This runs
			// before the starting frame, so the level reads the new arrays.
			Program.Set(levelManager, prefabs, Enumerable.Repeat(Get<GameObject[]>(levelManager, prefabs)[0], 6).ToArray());
		}
		Engine.Frame(Program.Step);
		Room entrance = Entrance();
		PlanTheWayThroughTheLibrary();

		Assert.Equal(5, Holders<ObjectUseable>().Distinct().Count());
		List<Transform> holders = Holders<GroupPathObstacle>();
		// 5 rooms and 3 connections take one obstacle each and the spare copies are skipped: 8
		// holders, none of them twice.
		Assert.Equal(8, holders.Count);
		Assert.Equal(8, holders.Distinct().Count());
		Assert.DoesNotContain(entrance.transform, holders);
	}

	//Every useable spawner gets an extinguisher and every room but the entrance a fire
	private GameObject Escape(bool withExtinguishers, int health = 10)
	{
		LevelManager levelManager = Load();
		GameObject[] useables = Get<GameObject[]>(levelManager, "m_useablesPrefab");
		// Five extinguishers or none, five copies of the first room obstacle (the fire), and no
		// connection obstacles.
		Program.Set(levelManager, "m_useablesPrefab", withExtinguishers ? Enumerable.Repeat(useables[0], 5).ToArray() : new GameObject[0]);
		Program.Set(levelManager, "m_roomObstacles", Enumerable.Repeat(Get<GameObject[]>(levelManager, "m_roomObstacles")[0], 5).ToArray());
		Program.Set(levelManager, "m_connectionObstacles", new GameObject[0]);
		// Health is set on the prefab before the path is planned, so the group made from it after
		// the Exit click has this health.
		Program.Set(Get<GameObject>(levelManager, "m_StudentGroupPrefab").GetComponent<GroupHealth>(), "m_health", health);
		Engine.Frame(Program.Step);
		PlanTheWayThroughTheLibrary();
		return GameObject.Find("Group(Clone)");
	}

	[Fact]
	public void GroupLootsCountersTheObstaclesAndWinsInTheExit()
	{
		GameObject group = Escape(true);
		//On the way from the Hall to the Library, away from the Exit that the selection showed last
		Program.Run(3.5f);
		AssertAt(group.transform.position, Camera.main.transform);
		Program.Run(4.5f);
		AssertAt(RoomNamed("Exit").transform.position, group.transform);
		Assert.NotNull(GameObject.Find("Won(Clone)"));
		Assert.Null(GameObject.Find("Lost(Clone)"));
		Assert.Equal(3, group.GetComponentsInChildren<ObjectUseable>().Length);
		// Thirteen children are the three useables plus ten students, the count a fresh group
		// shows in Group's tests.
		Assert.Equal(13, group.transform.childCount);
		Assert.Null(RoomNamed("Hall").GetComponentInChildren<GroupPathObstacle>());
		Assert.Null(RoomNamed("Library").GetComponentInChildren<GroupPathObstacle>());
	}

	[Fact]
	public void UncounteredObstaclesHurtTheGroupUntilItLoses()
	{
		//Fire hits 3: 10 - 3 in the Hall - 3 in the Library, then no counter in the Exit
		GameObject group = Escape(false);
		Program.Run(8);
		AssertAt(RoomNamed("Exit").transform.position, group.transform);
		// Four students are left, one per remaining health point.
		Assert.Equal(4, group.transform.childCount);
		Assert.NotNull(GameObject.Find("Lost(Clone)"));

		//A group with no health left loses at once, in the Hall
		group = Escape(false, 3);
		Program.Run(4);
		AssertAt(RoomNamed("Hall").transform.position, group.transform);
		// 3 - 3 leaves no student.
		Assert.Equal(0, group.transform.childCount);
		Assert.NotNull(GameObject.Find("Lost(Clone)"));
	}

	private static GroupPathObstacle Obstacle(ObstacleType type)
	{
		GroupPathObstacle obstacle = new GameObject("Obstacle").AddComponent<GroupPathObstacle>();
		obstacle.m_obstacleType = type;
		return obstacle;
	}

	private GameObject Group()
	{
		GameObject prefab = Get<GameObject>(Start(), "m_StudentGroupPrefab");
		// The group is made straight from the prefab at the origin, without a planned path; the
		// next frame runs its Start, which places the students.
		GameObject group = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		Engine.Frame(Program.Step);
		return group;
	}

	[Fact]
	public void DamageComesFromTheTableAndHealthStopsAtZero()
	{
		GameObject group = Group();
		GroupHealth health = group.GetComponent<GroupHealth>();
		// E_ParasitedHuman has no entry in Build's damage table, so all 10 students stay.
		health.TakeDamageFromObstacle(Obstacle(ObstacleType.E_ParasitedHuman));
		Engine.Frame(Program.Step);
		Assert.Equal(10, group.transform.childCount);

		health.TakeDamageFromObstacle(Obstacle(ObstacleType.E_Zombie));
		Engine.Frame(Program.Step);
		// A zombie hits 4: 10 - 4 = 6.
		Assert.Equal(6, group.transform.childCount);

		health.TakeDamageFromObstacle(Obstacle(ObstacleType.E_Zombie));
		health.TakeDamageFromObstacle(Obstacle(ObstacleType.E_Zombie));
		Engine.Frame(Program.Step);
		// Two more hits of 4 would take 8 from 6; health stops at 0 instead of going below.
		Assert.Equal(0, group.transform.childCount);
		Assert.False(health.IsStillAlive());
	}

	[Fact]
	public void GroupShowsAStudentPerHealthPointOnACircleFacingItsWay()
	{
		GameObject group = Group();
		Assert.Equal(10, group.transform.childCount);
		for(int i = 0; i < 10; i++)
		{
			Transform student = group.transform.GetChild(i);
			// Prefabs alternate by index (A for even, B for odd), and each student stands
			// m_radius, 3, from the centre, checked to three decimals.
			Assert.Equal(i % 2 == 0 ? "Student A(Clone)" : "Student B(Clone)", student.name);
			Assert.Equal(3, student.localPosition.magnitude, 3);
		}

		group.transform.position = new Vector3(0, 5, 0);
		Engine.Frame(Program.Step);
		// Moving from the origin to (0, 5, 0) heads up the screen; one frame later the first
		// student's local x axis points along +y.
		Vector3 facing = group.transform.GetChild(0).rotation * new Vector3(1, 0, 0);
		Assert.Equal(0, facing.x, 3);
		Assert.Equal(1, facing.y, 3);
	}

	[Fact]
	public void EndGameShowsTheMessageThenLoadsTheNextLevelBackToTheFirst()
	{
		// Two levels, starting on level 1, so the next level wraps around to 0.
		LevelManager levelManager = Load(2, 1);
		Engine.Frame(Program.Step);
		levelManager.EndGame(false);
		// At 2.9 s of the 3 s m_EndGameWaitTime, the Lost message still stands at the locator.
		Program.Run(2.9f);
		AssertAt(GameObject.Find("MessageLocator").transform.position, GameObject.Find("Lost(Clone)").transform);
		Assert.Null(GameObject.Find("Won(Clone)"));

		Program.Run(0.2f);
		// After 3.1 s the next level has loaded: the message has gone with the old scene and a new
		// LevelManager stands.
		Assert.Null(GameObject.Find("Lost(Clone)"));
		Assert.Contains("Loading level 0 ...", m_log.ToString());
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotSame(levelManager, Object.FindObjectOfType(typeof(LevelManager)));
	}

	[Fact]
	public void CameraMovesToTheTargetKeepingItsDepth()
	{
		// The target is at z 7 with size 12; the camera takes only x and y, keeps its depth of
		// -10, and takes the size.
		Start().GetCameraManager().OnCameraTargetPosition(new Vector3(5, 6, 7), 12);
		Vector3 position = Camera.main.transform.position;
		Assert.Equal((5f, 6f, -10f), (position.x, position.y, position.z));
		Assert.Equal(12, Camera.main.orthographicSize);
	}
}
