// Stand-in for Unity's 2D physics: bodies under gravity and forces, and trigger messages between overlapping box colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		[SerializeField] bool kinematic;
		[NonSerialized] Vector2 force;

		/// <summary>A body made kinematic stops where it is.</summary>
		public bool isKinematic
		{
			get { return kinematic; }
			set
			{
				kinematic = value;
				if (value)
					velocity = Vector2.zero;
			}
		}

		public void AddForce(Vector2 f)
		{
			force += f;
		}

		internal void Step(float dt)
		{
			if (kinematic)
			{
				force = Vector2.zero;
				return;
			}
			velocity += force * Time.fixedDeltaTime;
			force = Vector2.zero;
			velocity.y += Physics2D.gravity.y * gravityScale * dt;
			transform.position += (Vector3)(velocity * dt);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 Extent { get { return Vector2.zero; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 Extent { get { return size; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>Moves the bodies, then sends OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D to the scripts on both objects.</summary>
		internal static void Step(float dt)
		{
			foreach (var body in Engine.SceneComponents(typeof(Rigidbody2D), false).Cast<Rigidbody2D>().ToList())
				body.Step(dt);
			// isTrigger is never read, so every enabled overlapping pair gets OnTrigger messages.
			// In Unity, a pair where neither collider is a trigger gets OnCollision messages and
			// stops each other.
			var colliders = Engine.SceneComponents(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
					if (Overlap(colliders[i], colliders[j]))
						now.Add((colliders[i], colliders[j]));
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
				Send(pair, "OnTriggerExit2D");
			foreach (var pair in now)
				Send(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			touching = now;
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a.gameObject == b.gameObject || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform))
				return false;
			// Box centres use only position and offset. The transform's scale and rotation are
			// ignored, whereas Unity applies both to the collider's shape.
			Vector2 pa = (Vector2)a.transform.position + a.offset, pb = (Vector2)b.transform.position + b.offset;
			Vector2 sa = a.Extent, sb = b.Extent;
			return Mathf.Abs(pa.x - pb.x) * 2 < sa.x + sb.x && Mathf.Abs(pa.y - pb.y) * 2 < sa.y + sb.y;
		}

		static void Send((Collider2D a, Collider2D b) pair, string message)
		{
			if (pair.a.gameObject.live && pair.b.gameObject.live)
			{
				pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
				pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
