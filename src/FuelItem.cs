/*
 * Fuel pickup whose Collect only runs the base Item collection.
 */
using UnityEngine;

public class FuelItem : Item
{
	public float amount;

	public override void Collect()
	{
		base.Collect();
	}
}
