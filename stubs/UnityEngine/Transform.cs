// Stand-in for Unity's Transform and RectTransform: a parent/child hierarchy with local
// position, rotation and scale, world values derived through the parents, and the UI rect.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 localPos;
		[NonSerialized] Quaternion localRot = Quaternion.identity;
		[NonSerialized] Vector3 localScl = Vector3.one;

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (!(t.parentTransform is null))
				{
					t = t.parentTransform;
				}
				return t;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		/// <summary>
		/// Only direct children are searched, by exact name, and the first match wins; Unity's
		/// Transform.Find also follows a slash-separated path such as "a/b" down through nested
		/// children, which this stub does not.
		/// </summary>
		public Transform Find(string childName)
		{
			foreach (Transform child in children)
			{
				if (child.name == childName)
				{
					return child;
				}
			}
			return null;
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			SetParentInternal(newParent);
			if (newParent is null)
			{
				PlayerLoop.AddRoot(gameObject);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 parentScale = newParent is null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive && !nowActive)
			{
				PlayerLoop.Deactivated(gameObject);
			}
			else if (!wasActive && nowActive)
			{
				PlayerLoop.Entered(gameObject);
			}
		}

		static float Div(float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		internal void SetParentInternal(Transform newParent)
		{
			if (!(parentTransform is null))
			{
				parentTransform.children.Remove(this);
			}
			else
			{
				PlayerLoop.RemoveRoot(gameObject);
			}
			parentTransform = newParent;
			if (!(newParent is null))
			{
				newParent.children.Add(this);
				PlayerLoop.SetScene(gameObject, newParent.gameObject.scene);
			}
		}

		public Vector3 position
		{
			get { return parentTransform is null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		/// <summary>
		/// Read-only in this stub, while Unity's Transform.up can also be set to turn the object.
		/// </summary>
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
			return parentTransform is null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void SetAsLastSibling()
		{
			if (!(parentTransform is null))
			{
				parentTransform.children.Remove(this);
				parentTransform.children.Add(this);
			}
		}
	}

	/// <summary>
	/// A UI rect: anchors within the parent rect (the screen at the top), a pivot, a size delta and
	/// an anchored position, with the offsets derived from them as Unity derives them.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition;

		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); }
			set
			{
				anchoredPosition = new Vector2(value.x, value.y);
				localPosition = new Vector3(localPosition.x, localPosition.y, value.z);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 change = value - offsetMin;
				sizeDelta -= change;
				anchoredPosition += Vector2.Scale(change, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 change = value - offsetMax;
				sizeDelta += change;
				anchoredPosition += Vector2.Scale(change, pivot);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 parentSize = parentTransform is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
				float width = parentSize.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
				float height = parentSize.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
				return new Rect(-pivot.x * width, -pivot.y * height, width, height);
			}
		}
	}
}
