// Stand-in for the Unity engine (UnityEngine): a plain physics step (joints, gravity, overlap messages), run by the player loop.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Physics
	{
		private static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		// Collider pairs that overlapped at the end of the last step.
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// Moves free bodies, snaps jointed ones to their connected bodies, then sends
		/// OnTriggerEnter / OnCollisionEnter for every pair of colliders that began to overlap.
		/// </summary>
		internal static void Step(float dt)
		{
			var held = new HashSet<Rigidbody>();
			Joint[] joints = Object.FindObjectsOfType<Joint>();
			foreach (Joint joint in joints)
			{
				if (joint.connectedBody) held.Add(joint.GetComponent<Rigidbody>());
			}

			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (body.isKinematic || held.Contains(body)) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
				body.angularVelocity *= Mathf.Clamp01(1 - body.angularDrag * dt);
				body.transform.position += body.velocity * dt;
				if (body.angularVelocity.sqrMagnitude > 0)
				{
					body.transform.rotation = Quaternion.Euler(body.angularVelocity * (Mathf.Rad2Deg * dt)) * body.transform.rotation;
				}
			}

			foreach (Joint joint in joints)
			{
				if (joint && joint.connectedBody) joint.transform.position = joint.connectedBody.transform.position;
			}

			Overlaps();
		}

		private static void Overlaps()
		{
			var colliders = new List<Collider>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (collider.enabled && collider.gameObject.activeInHierarchy) colliders.Add(collider);
			}
			int count = colliders.Count;
			var bodies = new Rigidbody[count];
			var boxes = new Bounds[count];
			for (int i = 0; i < count; i++)
			{
				bodies[i] = colliders[i].attachedRigidbody;
				boxes[i] = colliders[i].bounds;
			}

			// Only pairs with a body on at least one side; two colliders of one body never touch.
			var now = new HashSet<(Collider, Collider)>();
			var started = new List<(Collider, Collider)>();
			for (int i = 0; i < count; i++)
			{
				if (bodies[i] == null) continue;
				for (int j = 0; j < count; j++)
				{
					if (j == i || (j < i && bodies[j] != null) || bodies[j] == bodies[i] || !Overlap(boxes[i], boxes[j])) continue;
					var pair = (colliders[i], colliders[j]);
					now.Add(pair);
					if (!touching.Contains(pair) && !touching.Contains((pair.Item2, pair.Item1))) started.Add(pair);
				}
			}
			touching = now;

			foreach (var (a, b) in started)
			{
				if (!a || !b) continue;
				bool trigger = a.isTrigger || b.isTrigger;
				Send(a, b, trigger);
				Send(b, a, trigger);
			}
		}

		// To the collider's object, and to its body's object when that is another one.
		private static void Send(Collider self, Collider other, bool trigger)
		{
			string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
			object arg = trigger ? (object)other : new Collision(other);
			self.gameObject.SendMessage(message, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg);
		}

		// Touching faces do not count.
		private static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
		}
	}
}
