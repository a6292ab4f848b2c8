// Stand-in for Unity's UI: UnityEvent (persistent calls joined by the scene), Graphic, Image, Text, Button, InputField, EventSystem.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public int kind; // 0 none, 1 int, 2 float, 3 string, 4 bool, 5 Object
		public int intArg;
		public float floatArg;
		public string stringArg;
		public bool boolArg;
		public Object objectArg;
		internal object Arg => kind switch { 1 => intArg, 2 => floatArg, 3 => stringArg, 4 => boolArg, 5 => objectArg, _ => null };
	}

	public abstract class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		// Joins a method of a scene object as the editor does; args holds at most one int, float, string, bool or Object.
		public void AddPersistentListener(Object target, string methodName, params object[] args)
		{
			var c = new PersistentCall { target = target, method = methodName };
			if (args.Length > 0)
				switch (args[0])
				{
					case int i: c.kind = 1; c.intArg = i; break;
					case float f: c.kind = 2; c.floatArg = f; break;
					case string s: c.kind = 3; c.stringArg = s; break;
					case bool b: c.kind = 4; c.boolArg = b; break;
					default: c.kind = 5; c.objectArg = (Object)args[0]; break;
				}
			persistentCalls.Add(c);
		}

		protected void InvokePersistent(object[] dynamicArgs)
		{
			foreach (PersistentCall c in persistentCalls.ToList())
			{
				if (c.target == null) continue;
				object[] args = c.kind != 0 ? new[] { c.Arg } : dynamicArgs;
				MethodInfo m = null;
				for (Type t = c.target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == c.method && (x.GetParameters().Length == args.Length || c.kind == 0 && x.GetParameters().Length == 0));
				m.Invoke(c.target, m.GetParameters().Length == args.Length ? args : new object[0]);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke()
		{
			InvokePersistent(new object[0]);
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		Color m_Color = Color.white;
		public virtual Color color { get => m_Color; set => m_Color = value; }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;
		// Host side: a tap on the button; clicks only when it is active and interactable.
		public bool Press()
		{
			if (!isActiveAndEnabled || !interactable) return false;
			onClick.Invoke();
			return true;
		}
	}

	public class InputField : Behaviour
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		public Text textComponent;
		public SubmitEvent onEndEdit = new SubmitEvent();
		// What the field holds, shown by its text component.
		public string text
		{
			get => m_Text;
			set { m_Text = value; if (textComponent != null) textComponent.text = value; }
		}
		// Host side: types the text and ends the edit.
		public void Type(string value) { text = value; onEndEdit.Invoke(value); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current;
		// Host setting: whether the pointer is over a UI element.
		public bool pointerOverGameObject;
		public GameObject currentSelectedGameObject { get; set; }
		public bool IsPointerOverGameObject() => pointerOverGameObject;
		private void OnEnable() { current = this; }
	}
}
