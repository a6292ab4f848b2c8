// Stand-in for the Unity engine's core: objects, components, the scene's life cycle, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;
		[NonSerialized] readonly int id = ++lastId;
		static int lastId;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
		public static void Destroy(Object obj, float t = 0) { Engine.Destroy(obj, t); }
		/// <summary>
		/// Does nothing in this stub; Unity keeps the target alive when another scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		public static Object FindObjectOfType(Type type) { return Engine.SceneComponents(type, false).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.SceneComponents(typeof(T), false).Cast<T>().ToArray(); }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfValue = true;
		[NonSerialized] internal bool isPrefab;
		[NonSerialized] public readonly Transform transform;
		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag is set that the project does
		/// not define.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Register(this);
			foreach (var type in components)
				AddComponent(type);
		}

		internal void Attach(Component c) { c.owner = this; components.Add(c); }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && (transform.parentTransform == null || transform.parentTransform.owner.activeInHierarchy); } }
		internal bool live { get { return !isPrefab && !destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was && !activeInHierarchy)
				Engine.Deactivated(this);
			else if (!was && activeInHierarchy)
				Engine.Activated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (live && !Engine.loading && c is Behaviour b)
				Engine.Wake(new[] { b });
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.owner.activeInHierarchy)
				return;
			found.AddRange(t.owner.components.OfType<T>());
			foreach (var child in t.children)
				Collect(child, includeInactive, found);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parentTransform)
			{
				var c = t.owner.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var b in components.OfType<Behaviour>().ToArray())
				received |= Engine.Call(b, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.WriteLine("[error] SendMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>
		/// A tag that is not defined gives null here, while Unity throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.Scene().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledValue = true, awoken, started, enabledCalled;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				if (owner != null && owner.live && awoken)
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
				enabledCalled = value && awoken && owner != null && owner.live;
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var routine = Engine.Invoke(this, methodName, value) as IEnumerator;
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => c.owner == this); }
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time }); }
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 local;
		[NonSerialized] Quaternion localRot = Quaternion.identity;
		[NonSerialized] public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 position
		{
			// Adds parent positions only and ignores parent rotation and scale, which Unity's
			// world position applies.
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		/// <summary>
		/// Returns the local rotation, so parents' rotations are not combined as in Unity's world
		/// rotation; eulerAngles is local here too.
		/// </summary>
		public Quaternion rotation { get { return localRot; } set { localRot = value; } }
		public Vector3 eulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }
		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Does nothing for a root object, while Unity reorders root objects in the scene as well.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null)
				return;
			var list = parentTransform.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		/// <summary>
		/// Matches direct children by exact name only; Unity's Transform.Find also follows
		/// slash-separated paths into deeper children.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }
		public bool IsChildOf(Transform parent) { return this == parent || (parentTransform != null && parentTransform.IsChildOf(parent)); }

		/// <summary>
		/// Keeps only the world position when worldPositionStays is true; Unity also keeps world
		/// rotation and scale.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == parentTransform)
				return;
			bool was = owner.activeInHierarchy;
			Vector3 world = position;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			if (worldPositionStays)
				position = world;
			if (newParent != null && newParent.owner.isPrefab)
				Engine.Prefab(owner);
			if (owner.isPrefab)
				return;
			if (was && !owner.activeInHierarchy)
				Engine.Deactivated(owner);
			else if (!was && owner.activeInHierarchy)
				Engine.Activated(owner);
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// Unlike Unity's CustomYieldInstruction, this one does not implement IEnumerator, so it cannot
	/// run as a coroutine itself; a coroutine that yields it waits until keepWaiting turns false.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, atEndOfFrame;
		internal int readyFrame;
		internal float readyTime;
		internal object waitFor;

		internal bool Ready
		{
			get
			{
				if (waitFor is Coroutine c)
					return c.done;
				if (waitFor is CustomYieldInstruction y)
					return !y.keepWaiting;
				return Time.frameCount >= readyFrame && Time.time >= readyTime;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
	}

	/// <summary>The engine's part that the host drives: the scene's start, frames and per-frame services.</summary>
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<GameObject> prefabs = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Action<float>> frameCallbacks = new List<Action<float>>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static bool loading;
		static int cloning;

		/// <summary>Objects made from now until StartScene wait for the scene's start before they wake.</summary>
		public static void BeginScene() { loading = true; }

		/// <summary>Wakes the scene as a loaded scene starts: every Awake, then every OnEnable (Start comes with the first frame).</summary>
		public static void StartScene()
		{
			loading = false;
			Wake(Behaviours());
		}

		public static void OnFrame(Action<float> tick) { frameCallbacks.Add(tick); }

		/// <summary>Marks a hierarchy as a prefab asset: it never wakes and takes no part in frames; its copies do.</summary>
		public static void Prefab(GameObject go)
		{
			foreach (var t in go.GetComponentsInChildren<Transform>(true))
			{
				t.owner.isPrefab = true;
				if (scene.Remove(t.owner))
					prefabs.Add(t.owner);
			}
		}

		public static void Broadcast(string message, object arg = null)
		{
			foreach (var b in Behaviours())
				Call(b, message, arg);
		}

		internal static void Register(GameObject go) { scene.Add(go); }
		internal static IEnumerable<GameObject> Scene() { return scene.Where(g => !g.destroyed && !g.isPrefab).ToList(); }
		internal static IEnumerable<Object> AllObjects() { return scene.Concat(prefabs).Where(g => !g.destroyed).SelectMany(g => new Object[] { g }.Concat(g.components)).ToList(); }
		internal static IEnumerable<Component> SceneComponents(Type type, bool includeInactive)
		{
			return Scene().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);
		}
		static List<Behaviour> Behaviours() { return Scene().Where(g => g.live).SelectMany(g => g.components.OfType<Behaviour>()).ToList(); }

		/// <summary>Awake for those not yet awake, then OnEnable for the enabled ones, while their objects are active.</summary>
		internal static void Wake(IList<Behaviour> list)
		{
			foreach (var b in list)
				if (!b.awoken && b.owner.live)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
			foreach (var b in list)
				if (b.enabledValue && !b.enabledCalled && b.owner.live)
				{
					b.enabledCalled = true;
					Call(b, "OnEnable");
				}
		}

		internal static void Activated(GameObject go)
		{
			if (!loading && cloning == 0 && !go.isPrefab)
				Wake(go.GetComponentsInChildren<Behaviour>());
		}

		internal static void Deactivated(GameObject go)
		{
			if (loading || go.isPrefab)
				return;
			var all = new List<Behaviour>();
			foreach (var t in go.GetComponentsInChildren<Transform>(true))
				if (!t.owner.activeInHierarchy)
					all.AddRange(t.owner.components.OfType<Behaviour>());
			foreach (var b in all)
			{
				StopCoroutines(c => c.owner == b);
				if (b.enabledCalled)
				{
					b.enabledCalled = false;
					Call(b, "OnDisable");
				}
			}
		}

		/// <summary>Calls a message method (public or not, on the type or a base) with no argument or one; true when one exists.</summary>
		internal static bool Call(Behaviour b, string name, object arg = null)
		{
			var m = Find(b.GetType(), name);
			if (m == null)
				return false;
			Run(b, m, arg);
			return true;
		}

		internal static object Invoke(Behaviour b, string name, object arg = null)
		{
			var m = Find(b.GetType(), name);
			return m == null ? null : Run(b, m, arg);
		}

		static object Run(Behaviour b, MethodInfo m, object arg)
		{
			try
			{
				var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (m.Name == "Start" && result is IEnumerator routine && b is MonoBehaviour mb)
					StartCoroutine(mb, routine, null);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("[exception] " + b.GetType().Name + "." + m.Name + ": " + e.InnerException);
				return null;
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found))
				return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
			return methods[(type, name)] = found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null || !owner.owner.live)
			{
				Console.WriteLine("[error] Coroutine couldn't be started because " + owner.name + " is inactive");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (var c in coroutines.Where(c => which(c)).ToList())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Console.WriteLine("[exception] coroutine of " + c.owner.GetType().Name + ": " + e);
					more = false;
					c.stack.Clear();
				}
				if (!more)
				{
					if (c.stack.Count > 0)
						c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.done = true;
						coroutines.Remove(c);
					}
					continue;
				}
				var current = top.Current;
				c.waitFor = null;
				c.atEndOfFrame = false;
				c.readyFrame = Time.frameCount + 1;
				c.readyTime = 0;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					c.stack.Push(nested);
					continue;
				}
				if (current is WaitForSeconds w)
				{
					c.readyTime = Time.time + w.seconds;
					c.readyFrame = 0;
				}
				else if (current is WaitForEndOfFrame)
					c.atEndOfFrame = true;
				else if (current is Coroutine || current is CustomYieldInstruction)
					c.waitFor = current;
				return;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToList())
				if (!c.done && c.atEndOfFrame == endOfFrame && (endOfFrame || c.Ready))
					Step(c);
		}

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj != null)
				pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && !go.isPrefab)
				{
					go.activeSelfValue = false;
					Deactivated(go);
				}
				foreach (var t in go.GetComponentsInChildren<Transform>(true))
					foreach (var c in t.owner.components.ToList())
					{
						if (c is Behaviour b && b.awoken)
							Call(b, "OnDestroy");
						c.destroyed = true;
						t.owner.destroyed = true;
					}
				go.transform.SetParent(null);
			}
			else if (obj is Component comp)
			{
				if (comp is Behaviour b)
				{
					StopCoroutines(c => c.owner == b);
					if (b.enabledCalled)
						Call(b, "OnDisable");
					if (b.awoken)
						Call(b, "OnDestroy");
				}
				comp.owner.components.Remove(comp);
				comp.destroyed = true;
			}
			else
				obj.destroyed = true;
			scene.RemoveAll(g => g.destroyed);
		}

		/// <summary>One frame: time, Start, physics and triggers, Update, Invoke, coroutines, frame callbacks, LateUpdate, end of frame.</summary>
		public static void Frame(float dt)
		{
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (var b in Behaviours())
				if (b.awoken && b.enabledValue && !b.started && b.owner.live)
				{
					b.started = true;
					Call(b, "Start");
				}
			Physics2D.Step(Time.deltaTime);
			foreach (var b in Behaviours())
				if (b.started && b.enabledValue && b.owner.live)
					Call(b, "Update");
			foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (!i.owner.destroyed)
					Call(i.owner, i.method);
			}
			ResumeCoroutines(false);
			foreach (var tick in frameCallbacks.ToList())
				tick(Time.deltaTime);
			foreach (var b in Behaviours())
				if (b.started && b.enabledValue && b.owner.live)
					Call(b, "LateUpdate");
			ResumeCoroutines(true);
			foreach (var p in pendingDestroy.Where(p => p.Value <= Time.time).ToList())
			{
				pendingDestroy.Remove(p);
				DestroyNow(p.Key);
			}
			Input.NextFrame();
		}

		/// <summary>Instantiate: copies what the engine serializes and points references inside the copied hierarchy at the copies.</summary>
		internal static Object Clone(Object original, Transform parent)
		{
			var go = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			cloning++;
			GameObject copy;
			try
			{
				copy = CloneObjects(go, map);
				copy.name = go.name + "(Clone)";
				copy.transform.position = go.transform.position;
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform))
						CopyFields(from, pair.Value, from.GetType(), map);
				if (parent != null)
					copy.transform.SetParent(parent, false);
			}
			finally
			{
				cloning--;
			}
			if (copy.live && !loading)
				Activated(copy);
			return map[original];
		}

		static GameObject CloneObjects(GameObject go, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(go.name) { layer = go.layer, tag = go.tag };
			copy.activeSelfValue = go.activeSelfValue;
			map[go] = copy;
			map[go.transform] = copy.transform;
			copy.transform.localPosition = go.transform.localPosition;
			copy.transform.localRotation = go.transform.localRotation;
			copy.transform.localScale = go.transform.localScale;
			foreach (var c in go.components)
			{
				if (c is Transform)
					continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b)
					((Behaviour)cc).enabledValue = b.enabledValue;
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (var child in go.transform.children)
			{
				var cc = CloneObjects(child.owner, map);
				cc.transform.parentTransform = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (var t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
			{
				// Classes in this stub assembly get every instance field copied, private ones
				// included unless NonSerialized or readonly, which Unity copies only when
				// serialized; game classes keep Unity's rule of public or SerializeField fields.
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
						continue;
					if (CopyValue(f.GetValue(from), f.FieldType, map, stub, out var value))
						f.SetValue(to, value);
				}
			}
		}

		static bool CopyValue(object v, Type declared, Dictionary<Object, Object> map, bool stub, out object result)
		{
			result = v;
			if (v == null || v is string || declared.IsPrimitive || declared.IsEnum || (declared.IsValueType && !(v is IEnumerable)))
				return true;
			if (v is Object o)
			{
				result = map.TryGetValue(o, out var mapped) ? mapped : o;
				return true;
			}
			if (v is Array array)
			{
				var element = array.GetType().GetElementType();
				var copy = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++)
					if (CopyValue(array.GetValue(i), element, map, stub, out var item))
						copy.SetValue(item, i);
				result = copy;
				return true;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var element = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)v)
					list.Add(CopyValue(item, element, map, stub, out var e) ? e : null);
				result = list;
				return true;
			}
			if (type.IsSerializable && !(v is Delegate))
			{
				result = Activator.CreateInstance(type, true);
				CopyFields(v, result, type, map);
				return true;
			}
			return stub;
		}
	}
}
