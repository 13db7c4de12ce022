// Stand-in for the Unity engine's scene: objects, components, behaviours and the frame loop.
// A host (the example or a test) builds GameObjects, then plays frames with Frames.Play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// Every object here, components included, keeps its own name. In Unity, a component's name
		/// is its GameObject's name.
		/// </summary>
		public string name { get; set; }
		internal bool destroyed;

		public static void Destroy(Object obj)
		{
			Frames.destroyQueue.Add(obj);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here; any other object throws on the cast. Unity's
			// Instantiate also copies single components.
			GameObject copy = ((GameObject)original).Clone(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Wake();
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			Component[] found = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
			Array result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}

		internal Object Copy()
		{
			return (Object)MemberwiseClone();
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.destroyed;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();

		public bool activeSelf { get; private set; } = true;

		public Transform transform { get; private set; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
			all.Add(this);
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
			{
				if (!components.Any(c => required.type.IsInstanceOfType(c)))
				{
					AddComponent(required.type);
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy)
			{
				Awake(component);
			}
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault(c => !c.destroyed);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			// Components of inactive children are returned too. Unity's GetComponentsInChildren()
			// leaves out inactive objects unless asked to include them.
			return components.OfType<T>().Where(c => !c.destroyed)
				.Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public void SetActive(bool value)
		{
			// Only Awake is sent, and only on the first activation. Unity also sends OnEnable and
			// OnDisable when an object is switched on or off.
			activeSelf = value;
			Wake();
		}

		internal void Wake()
		{
			if (activeInHierarchy)
			{
				foreach (Component component in components.ToArray())
				{
					Awake(component);
				}
				foreach (Transform child in transform.children.ToArray())
				{
					child.gameObject.Wake();
				}
			}
		}

		static void Awake(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !behaviour.awoken)
			{
				behaviour.awoken = true;
				behaviour.Send("Awake");
			}
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name + "(Clone)");
			copy.activeSelf = activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components.Where(c => !(c is Transform) && !c.destroyed))
			{
				// This is a shallow copy: a cloned behaviour's fields still point at the
				// original's objects. Unity's Instantiate points references within the copied
				// hierarchy at their copies.
				Component clone = (Component)component.Copy();
				clone.gameObject = copy;
				MonoBehaviour behaviour = clone as MonoBehaviour;
				if (behaviour != null)
				{
					behaviour.awoken = false;
					behaviour.started = false;
				}
				copy.components.Add(clone);
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}

		internal void Remove()
		{
			destroyed = true;
			all.Remove(this);
			components.ForEach(c => c.destroyed = true);
			transform.children.ToList().ForEach(t => t.gameObject.Remove());
			if (transform.parent != null)
			{
				transform.parent.children.Remove(transform);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			if (coroutine.Step())
			{
				Frames.coroutines.Add(coroutine);
			}
			return coroutine;
		}

		internal bool running
		{
			get { return !destroyed && gameObject.activeInHierarchy && enabled; }
		}

		/// <summary>
		/// Calls the most derived method of that name, as the engine sends its messages.
		/// </summary>
		internal object Send(string message)
		{
			for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					try
					{
						return method.Invoke(this, null);
					}
					catch (TargetInvocationException e)
					{
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
			return null;
		}
	}

	public class Coroutine
	{
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal readonly int frame = Frames.frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		/// <summary>
		/// Runs the routine to its next yield unless it waits for something not done yet; false
		/// once it has ended.
		/// </summary>
		internal bool Step()
		{
			// Only destruction ends a coroutine here. Unity also stops a behaviour's coroutines
			// when its GameObject is deactivated.
			if (owner.destroyed)
			{
				return false;
			}
			IAsyncWait wait = routine.Current as IAsyncWait;
			if (wait != null && !wait.isDone)
			{
				return true;
			}
			return routine.MoveNext();
		}
	}

	internal interface IAsyncWait
	{
		bool isDone { get; }
	}

	public class AsyncOperation : IAsyncWait
	{
		internal string level;

		public bool isDone { get; internal set; }
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = new Quaternion(0, 0, 0, 1);
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set { localPosition = parent == null ? value : Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), Vector3.Inverse(parent.lossyScale)); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public void Rotate(Vector3 axis, float degrees)
		{
			localRotation = localRotation * Quaternion.AngleAxis(degrees, axis);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	/// <summary>
	/// The host's part of the engine: it plays frames and quits.
	/// </summary>
	public static class Frames
	{
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		internal static int frame;

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return GameObject.all.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().Where(b => b.running);
		}

		/// <summary>
		/// Plays count frames of deltaTime seconds: Start where due, Update, coroutines, destroys.
		/// </summary>
		public static void Play(int count = 1, float deltaTime = 0.02f)
		{
			for (int i = 0; i < count; i++)
			{
				frame++;
				Time.deltaTime = deltaTime;
				// Every pending level load completes at the start of the next frame and only sets
				// loadedLevelName. Unity loads the scene's objects, over as many frames as that
				// needs.
				foreach (AsyncOperation operation in loading.ToArray())
				{
					operation.isDone = true;
					Application.loadedLevelName = operation.level;
					loading.Remove(operation);
				}
				foreach (MonoBehaviour behaviour in Behaviours())
				{
					if (!behaviour.started && behaviour.running)
					{
						behaviour.started = true;
						IEnumerator routine = behaviour.Send("Start") as IEnumerator;
						if (routine != null)
						{
							behaviour.StartCoroutine(routine);
						}
					}
				}
				foreach (MonoBehaviour behaviour in Behaviours())
				{
					if (behaviour.started && behaviour.running)
					{
						behaviour.Send("Update");
					}
				}
				foreach (Coroutine coroutine in coroutines.ToArray())
				{
					if (coroutine.frame != frame && !coroutine.Step())
					{
						coroutines.Remove(coroutine);
					}
				}
				foreach (Object obj in destroyQueue.ToArray())
				{
					GameObject gameObject = obj as GameObject;
					if (gameObject != null)
					{
						gameObject.Remove();
					}
					else
					{
						obj.destroyed = true;
						Component component = obj as Component;
						if (component != null)
						{
							component.gameObject.components.Remove(component);
						}
					}
				}
				destroyQueue.Clear();
			}
		}

		/// <summary>
		/// Sends OnApplicationQuit and empties the scene.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour behaviour in GameObject.all.ToArray().SelectMany(g => g.components).OfType<MonoBehaviour>())
			{
				behaviour.Send("OnApplicationQuit");
			}
			foreach (GameObject gameObject in GameObject.all.ToArray())
			{
				gameObject.Remove();
			}
			coroutines.Clear();
			destroyQueue.Clear();
			loading.Clear();
		}
	}
}
