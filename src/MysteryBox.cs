/*
 * Spawns the box model as its only child, both in the editor and at runtime, and records a lucky
 * find when collected.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MysteryBox : Item
{
	public GameObject boxObject;

	public GameObject createdObject;

	private void Awake()
	{
		// Clears leftover children first so that repeated editor Awakes do not stack copies of the
		// model.
		foreach (Transform item in base.transform)
		{
			Object.DestroyImmediate(item.gameObject);
		}
		if (createdObject == null)
		{
			createdObject = Object.Instantiate(boxObject, base.transform);
			createdObject.transform.localPosition = Vector3.zero;
		}
	}

    public override void Collect()
    {
        base.Collect();
        Var.luckyFindCount++;
        Var.luckyFindCountTotal++;
        Var.mysteryBoxCollected = true;
		Audio.PlayClip(The.sound.luckyFindCollect);
	}

    void Update()
	{
		
	}

}
