// Stand-in for the Unity engine's Transform: local values, parents and children, world values
// derived through the parent chain.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Transform also has childCount, GetChild, Find and sibling order, and this stub has
	/// none of them; enumerating it walks a copy of the child list taken when enumeration starts,
	/// while Unity's enumerator reads the live children by index.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform m_Parent;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public Transform root => m_Parent == null ? this : m_Parent.root;
		internal IEnumerable<Transform> Children() => children.ToArray();
		internal IEnumerable<Transform> Walk() => new[] { this }.Concat(children.SelectMany(c => c.Walk()));
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			var pos = position; var rot = rotation; var scale = lossyScale;
			m_Parent?.children.Remove(this);
			m_Parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (p != null && !gameObject.template) Engine.AwakeTree(gameObject);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		internal void CopyTo(Transform t)
		{
			t.localPosition = localPosition;
			t.localRotation = localRotation;
			t.localScale = localScale;
			if (this is RectTransform r) ((RectTransform)t).sizeDelta = r.sizeDelta;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			var v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 position
		{
			get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
			set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}
		public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public void SetPositionAndRotation(Vector3 p, Quaternion q)
		{
			position = p;
			rotation = q;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
	}
}
