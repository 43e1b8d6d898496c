// The start: does Unity's part and no more. It builds the level as its scene would hold it, loads it,
// runs its frames, passes on the player's clicks (one room name a line on standard input) and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public const float Step = 0.02f;

	public static void Main()
	{
		Application.levels.Add(Build);
		Application.LoadLevel(0);
		Run(0.2f);
		Show("Level " + Application.loadedLevel);

		string line;
		while((line = Console.ReadLine()) != null)
		{
			Click(line.Trim());

			//The exit was selected: the level plays out until the next level is loaded
			if(Object.FindObjectOfType(typeof(GroupHealth)) != null)
			{
				Object level = Object.FindObjectOfType(typeof(LevelManager));
				for(int frame = 1; frame < 5000 && Object.FindObjectOfType(typeof(LevelManager)) == level; frame++)
				{
					Engine.Frame(Step);
					if(frame % 50 == 0)
					{
						Show(frame * Step + "s after the exit");
					}
				}
				Run(0.2f);
				Show("Level " + Application.loadedLevel);
			}
		}
	}

	//A click on the room of that name, then frames for a moment
	public static void Click(string name)
	{
		GameObject clicked = GameObject.Find(name);
		if(clicked != null)
		{
			clicked.SendMessage("OnMouseDown");
		}
		else
		{
			Console.WriteLine("Click on " + name + " hits nothing");
		}
		Run(0.2f);
		Show("After the click on " + name);
	}

	public static void Run(float seconds)
	{
		for(float time = 0; time < seconds; time += Step)
		{
			Engine.Frame(Step);
		}
	}

	//The screen as text: each object with its position, a room's color, the group's students
	private static void Show(string title)
	{
		Console.WriteLine("== " + title);
		foreach(Transform root in Object.FindObjectsOfType(typeof(Transform)))
		{
			if(root.parent == null)
			{
				Show(root, "  ");
			}
		}
	}

	private static void Show(Transform shown, string indent)
	{
		string line = indent + shown.name + " " + shown.position;
		SpriteRenderer sprite = shown.GetComponent<SpriteRenderer>();
		if(sprite != null)
		{
			line += " " + sprite.color;
		}
		bool isGroup = shown.GetComponent<GroupVisual>() != null;
		List<Transform> children = new List<Transform>();
		for(int i = 0; i < shown.childCount; i++)
		{
			//Students are counted, not listed
			if(!isGroup || shown.GetChild(i).GetComponent<ObjectUseable>() != null)
			{
				children.Add(shown.GetChild(i));
			}
		}
		if(isGroup)
		{
			line += " " + (shown.childCount - children.Count) + " students";
		}
		Console.WriteLine(line);
		foreach(Transform child in children)
		{
			Show(child, indent + "  ");
		}
	}

	//The level as its scene holds it, the serialized fields set as in the Inspector
	public static void Build()
	{
		GameObject level = new GameObject("Level");
		LevelManager levelManager = level.AddComponent<LevelManager>();
		RoomSelector roomSelector = level.AddComponent<RoomSelector>();
		Set(roomSelector, "m_selectedRooms", new List<Room>());
		Set(roomSelector, "m_cameraFollowSelection", true);
		Set(level.AddComponent<SequenceUpdater>(), "m_waitTimeBetweenSteps", 1.0f);
		level.AddComponent<CameraManager>();

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 73;

		//Garden and Street are the entrances, both next to the Hall; the Library and the Lab lead to the Exit
		string[] names = { "Hall", "Library", "Lab", "Exit", "Garden", "Street" };
		Vector3[] places = { new Vector3(0, 0, 0), new Vector3(20, 0, 0), new Vector3(0, 20, 0), new Vector3(20, 20, 0), new Vector3(-20, 0, 0), new Vector3(0, -20, 0) };
		GameObject[] rooms = new GameObject[names.Length];
		for(int i = 0; i < names.Length; i++)
		{
			rooms[i] = new GameObject(names[i]);
			rooms[i].tag = "RoomTag";
			rooms[i].transform.parent = level.transform;
			rooms[i].transform.position = places[i];
			rooms[i].AddComponent<Room>();
			rooms[i].AddComponent<RoomSelectable>();
			rooms[i].AddComponent<SpriteRenderer>();
			rooms[i].AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
			rooms[i].AddComponent<ObstacleSpawner>();
			if(i != 3)
			{
				rooms[i].AddComponent<UseableSpawner>();
			}
		}
		rooms[3].AddComponent<RoomEndable>();
		rooms[4].AddComponent<RoomStartable>();
		rooms[5].AddComponent<RoomStartable>();

		//Each connection's trigger overlaps the two rooms it joins; the first three can spawn obstacles
		int[,] joined = { { 0, 1 }, { 0, 2 }, { 1, 3 }, { 2, 3 }, { 4, 0 }, { 5, 0 } };
		for(int i = 0; i < joined.GetLength(0); i++)
		{
			Transform from = rooms[joined[i, 0]].transform;
			Transform to = rooms[joined[i, 1]].transform;
			GameObject connection = new GameObject(from.name + "-" + to.name);
			connection.transform.parent = level.transform;
			connection.transform.position = new Vector3((from.position.x + to.position.x) / 2, (from.position.y + to.position.y) / 2, 0);
			connection.AddComponent<RoomConnection>();
			BoxCollider2D trigger = connection.AddComponent<BoxCollider2D>();
			trigger.isTrigger = true;
			trigger.size = from.position.y == to.position.y ? new Vector2(12, 4) : new Vector2(4, 12);
			if(i < 3)
			{
				connection.AddComponent<ObstacleSpawner>();
			}
		}

		GameObject messageLocator = new GameObject("MessageLocator");
		messageLocator.transform.position = new Vector3(10, 10, 0);

		GameObject group = Engine.Prefab(new GameObject("Group"));
		Set(group.AddComponent<GroupHealth>(), "m_obstaclesDamage", new[] {
			Damage(ObstacleType.E_Fire, 3), Damage(ObstacleType.E_Zombie, 4), Damage(ObstacleType.E_Dog, 2),
			Damage(ObstacleType.E_DarkRoom, 1), Damage(ObstacleType.E_Alien, 2), Damage(ObstacleType.E_Door_with_key, 2) });
		group.AddComponent<GroupInventory>();
		GroupVisual visual = group.AddComponent<GroupVisual>();
		Set(visual, "m_studientPrefabs", new List<GameObject> { Engine.Prefab(new GameObject("Student A")), Engine.Prefab(new GameObject("Student B")) });
		Set(visual, "m_radius", 3.0f);
		PathFollower follower = group.AddComponent<PathFollower>();
		Set(follower, "m_moveSpeed", 20.0f);
		Set(follower, "m_path", new List<Transform>());

		Set(levelManager, "m_StudentGroupPrefab", group);
		Set(levelManager, "m_WonMessagePrefab", Engine.Prefab(new GameObject("Won")));
		Set(levelManager, "m_LostMessagePrefab", Engine.Prefab(new GameObject("Lost")));
		Set(levelManager, "m_EndGameMessageLocator", messageLocator.transform);
		Set(levelManager, "m_EndGameWaitTime", 3.0f);
		//As many room obstacles as rooms that can hold one beside the entrance: the exit always gets one
		Set(levelManager, "m_roomObstacles", new[] {
			Obstacle("Fire", ObstacleType.E_Fire), Obstacle("Zombie", ObstacleType.E_Zombie), Obstacle("Dog", ObstacleType.E_Dog),
			Obstacle("DarkRoom", ObstacleType.E_DarkRoom), Obstacle("Alien", ObstacleType.E_Alien) });
		Set(levelManager, "m_connectionObstacles", new[] { Obstacle("LockedDoor", ObstacleType.E_Door_with_key) });
		Set(levelManager, "m_useablesPrefab", new[] {
			Useable("Extinguisher", ObstacleType.E_Fire), Useable("Shotgun", ObstacleType.E_Zombie), Useable("Bone", ObstacleType.E_Dog),
			Useable("Torch", ObstacleType.E_DarkRoom), Useable("Key", ObstacleType.E_Door_with_key) });
		Set(levelManager, "m_startPrefab", Engine.Prefab(new GameObject("Start")));
	}

	private static GroupHealth.ObstacleDamage Damage(ObstacleType type, int hit)
	{
		GroupHealth.ObstacleDamage damage = new GroupHealth.ObstacleDamage();
		damage.m_obstacleType = type;
		damage.m_damageHit = hit;
		return damage;
	}

	private static GameObject Obstacle(string name, ObstacleType type)
	{
		GameObject obstacle = Engine.Prefab(new GameObject(name));
		obstacle.AddComponent<GroupPathObstacle>().m_obstacleType = type;
		return obstacle;
	}

	private static GameObject Useable(string name, ObstacleType type)
	{
		GameObject useable = Engine.Prefab(new GameObject(name));
		Set(useable.AddComponent<ObjectUseable>(), "m_obstacleType", type);
		return useable;
	}

	//What the Inspector does: sets a [SerializeField] field
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
