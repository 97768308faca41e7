// Stand-in for UnityEngine physics components (Collider, BoxCollider, Rigidbody) and Space: headless, keeps state, runs no simulation.
using System;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Collider : Component
	{
		bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		// the velocity change an explosion gives this body (unit mass), falling off linearly with distance
		public void AddExplosionForce(float force, Vector3 position, float radius)
		{
			Vector3 d = transform.position - position;
			float dist = d.magnitude;
			if (radius > 0f && dist > radius) return;
			float f = radius > 0f ? force * (1f - dist / radius) : force;
			velocity += (dist > 0f ? d / dist : Vector3.up) * f;
		}
	}
}
