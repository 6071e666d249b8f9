/*
 * On start, hides every non-null entry in prefabList and then shows one chosen at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnRandomObjects : MonoBehaviour {

	public List<GameObject> prefabList = new List<GameObject>();

    // Use this for initialization
	void Start () {
        foreach (GameObject obj in prefabList)
        {
            if (obj)
                obj.SetActive(false);
        }

        // Tries up to 10 random picks and activates the first non-null entry hit; if every pick
        // lands on a null entry, nothing stays shown.
        for(int i=0;i< 10;i++)
        {
            int randomInt = Random.Range(0, prefabList.Count);
            if (prefabList[randomInt])
            {
                prefabList[randomInt].SetActive(true);
                break;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
