using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Endless horizontal list of the shop's boats.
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

	public void BuildList()
	{
	}

	public void AdjustElements(bool animate)
	{
	}

	public void JumpToElement(ListElement element)
	{
	}

	public void RemoveAllElements()
	{
	}
}
