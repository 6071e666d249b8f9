using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Endless horizontal list of the shop's boats: the held touch drags it, and on release it settles
/// with the nearest element in the middle. Elements wrap round, so the list has no ends.
/// </summary>
public class InfiniScrollRect : MonoBehaviour
{
	public class ListElement
	{
		public GameObject gameObject;
	}

	internal List<ListElement> listElements = new List<ListElement>();
	internal ListElement closestElement;
	internal float scrollSpeed;
	public bool interactable = true;
	public float spacing = 400f;

	private float offset;
	private bool touching;
	private Vector3 lastTouch;

	public void BuildList()
	{
		listElements.Clear();
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				listElements.Add(new ListElement { gameObject = child.gameObject });
			}
		}
		offset = 0f;
	}

	/// <summary>
	/// Lays the elements out around the middle at the scroll offset and finds the closest one.
	/// </summary>
	public void AdjustElements(bool animate)
	{
		offset += scrollSpeed * (animate ? Time.unscaledDeltaTime : 0f);
		closestElement = null;
		float length = listElements.Count * spacing;
		float best = float.MaxValue;
		for (int i = 0; i < listElements.Count; i++)
		{
			float x = Mathf.Repeat(i * spacing + offset + length / 2f, length) - length / 2f;
			listElements[i].gameObject.transform.localPosition = new Vector3(x, 0f, 0f);
			if (Mathf.Abs(x) < best)
			{
				best = Mathf.Abs(x);
				closestElement = listElements[i];
			}
		}
	}

	public void JumpToElement(ListElement element)
	{
		offset = -listElements.IndexOf(element) * spacing;
		scrollSpeed = 0f;
		AdjustElements(false);
	}

	public void RemoveAllElements()
	{
		listElements.Clear();
		closestElement = null;
	}

	private void Update()
	{
		if (interactable && Input.GetMouseButton(0))
		{
			if (touching)
			{
				offset += Input.mousePosition.x - lastTouch.x;
			}
			touching = true;
			lastTouch = Input.mousePosition;
		}
		else
		{
			touching = false;
			offset = Mathf.Lerp(offset, Mathf.Round(offset / spacing) * spacing, 10f * Time.unscaledDeltaTime);
		}
		scrollSpeed = 0f;
		AdjustElements(false);
	}
}
