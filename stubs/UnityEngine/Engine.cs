// Stand-in for the Unity engine: the frame loop, 2D triggers, level loading, time, log and random numbers.
// Engine is not Unity's: it is what the host (the example, the tests) calls to run frames and keep prefabs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_scene = new List<GameObject>();
		internal static readonly List<GameObject> s_destroyed = new List<GameObject>();
		private static readonly HashSet<(Collider2D, Collider2D)> s_touching = new HashSet<(Collider2D, Collider2D)>();

		//A prefab is a template that the level holds: never started, updated or found in the scene
		public static GameObject Prefab(GameObject go)
		{
			Remove(go);
			return go;
		}

		private static void Remove(GameObject go)
		{
			s_scene.Remove(go);
			foreach(Transform child in go.transform.m_children)
			{
				Remove(child.gameObject);
			}
		}

		//One frame: Start of the new enabled behaviours, triggers, Update, then destroys and level loading
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			List<GameObject> objects = s_scene.ToList();
			List<MonoBehaviour> behaviours = objects.SelectMany(go => go.m_components.OfType<MonoBehaviour>()).ToList();

			foreach(MonoBehaviour behaviour in behaviours.Where(b => b.enabled && !b.m_started))
			{
				behaviour.m_started = true;
				behaviour.Call("Start");
			}

			List<BoxCollider2D> boxes = objects.SelectMany(go => go.m_components.OfType<BoxCollider2D>()).ToList();
			for(int i = 0; i < boxes.Count; i++)
			{
				for(int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider2D a = boxes[i];
					BoxCollider2D b = boxes[j];
					Vector3 distance = a.transform.position - b.transform.position;
					bool overlap = Math.Abs(distance.x) * 2 < a.size.x + b.size.x && Math.Abs(distance.y) * 2 < a.size.y + b.size.y;
					if((a.isTrigger || b.isTrigger) && overlap && s_touching.Add((a, b)))
					{
						a.gameObject.SendMessage("OnTriggerEnter2D", b);
						b.gameObject.SendMessage("OnTriggerEnter2D", a);
					}
				}
			}

			foreach(MonoBehaviour behaviour in behaviours.Where(b => b.m_started && b.enabled))
			{
				behaviour.Call("Update");
			}

			foreach(GameObject go in s_destroyed)
			{
				go.transform.SetParent(null);
				Remove(go);
			}
			s_destroyed.Clear();

			if(Application.s_levelToLoad >= 0)
			{
				s_scene.Clear();
				s_touching.Clear();
				Application.loadedLevel = Application.s_levelToLoad;
				Application.s_levelToLoad = -1;
				Application.levels[Application.loadedLevel]();
			}
		}
	}

	public static class Application
	{
		//Not Unity's: the levels that the host registered, as Unity's build settings list the scenes
		public static readonly List<Action> levels = new List<Action>();

		internal static int s_levelToLoad = -1;

		public static int loadedLevel { get; internal set; }

		public static int levelCount { get { return levels.Count; } }

		//At the end of the frame the scene is cleared and the level is built
		public static void LoadLevel(int index)
		{
			s_levelToLoad = index;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Random
	{
		private static System.Random s_random = new System.Random();

		public static int seed
		{
			set { s_random = new System.Random(value); }
		}

		//max excluded
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}
	}
}
