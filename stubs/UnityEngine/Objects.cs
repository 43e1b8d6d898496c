// Stand-in for the Unity engine: its objects, components and scene, with only what the scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's objects, components and transform hierarchy over the scene list that Engine
	/// keeps, so the scripts can run outside Unity.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		public virtual string name { get; set; }

		//Clones the whole hierarchy, named "Name(Clone)"
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here, since a component throws on this cast; Unity
			// clones the component's object and returns the copied component.
			GameObject clone = ((GameObject)original).Clone(null);
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.localRotation = rotation;
			return clone;
		}

		//Takes effect at the end of the frame
		public static void Destroy(Object obj)
		{
			if(obj != null)
			{
				// Destroying a component throws on this cast in this stub; Unity removes just that
				// component.
				Engine.s_destroyed.Add((GameObject)obj);
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach(GameObject go in Engine.s_scene)
			{
				if(type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				found.AddRange(go.m_components.Where(type.IsInstanceOfType));
			}
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();

		public string tag = "Untagged";

		public readonly Transform transform;

		//A new object is in the scene
		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			Engine.s_scene.Add(this);
		}

		public static GameObject Find(string name)
		{
			return Engine.s_scene.FirstOrDefault(go => go.name == name);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Attach(new T());
			(component as MonoBehaviour)?.Call("Awake");
			return component;
		}

		private T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			m_components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		//The object first, then its descendants
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = m_components.OfType<T>().ToList();
			foreach(Transform child in transform.m_children)
			{
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach(MonoBehaviour behaviour in m_components.OfType<MonoBehaviour>().ToList())
			{
				behaviour.Call(methodName, value);
			}
		}

		//Copies the components with their public and [SerializeField] fields, then the children
		internal GameObject Clone(Transform parent)
		{
			GameObject clone = new GameObject(name);
			clone.tag = tag;
			clone.transform.SetParent(parent);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;

			foreach(Component component in m_components.Where(c => !(c is Transform)))
			{
				Component copy = clone.Attach((Component)Activator.CreateInstance(component.GetType()));
				for(Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
				{
					foreach(FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if(field.IsPublic || field.IsDefined(typeof(SerializeField)))
						{
							field.SetValue(copy, field.GetValue(component));
						}
					}
				}
				(copy as MonoBehaviour)?.Call("Awake");
			}

			foreach(Transform child in transform.m_children)
			{
				child.gameObject.Clone(clone.transform);
			}
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } }

		/// <summary>
		/// Setting a component's name goes to a base field that this getter never reads; in Unity
		/// it renames the GameObject.
		/// </summary>
		public override string name { get { return gameObject.name; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field, so toggling it calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		//Unity calls the scripts' own (private) methods by name; what a script throws is logged
		internal void Call(string methodName, object value = null)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method == null)
			{
				return;
			}
			try
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch(TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}
	}

	public class Transform : Component
	{
		private Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition;

		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition; }
			set { localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
		}

		//Keeps the world position
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 worldPosition = position;
				SetParent(value);
				position = worldPosition;
			}
		}

		internal void SetParent(Transform parent)
		{
			m_parent?.m_children.Remove(this);
			m_parent = parent;
			m_parent?.m_children.Add(this);
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		//In the object's own space
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize;

		public static Camera main
		{
			get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}
}
