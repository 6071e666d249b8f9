/*
 * On start, shows every object in prefabList and then hides one picked at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnRandomObjectsButOne : MonoBehaviour
{
	public List<GameObject> prefabList = new List<GameObject>();

	void Start()
	{
		foreach (GameObject obj in prefabList)
		{
			obj.SetActive(true);
		}

		int randomInt = Random.Range (0, prefabList.Count);
		prefabList [randomInt].SetActive (false);
	}

	void Update()
	{

	}
}
