/*
 * Makes an object's rotation trail its parent's, easing toward it each physics step so it lags and
 * settles.
 */
using UnityEngine;

public class JiggleObject : MonoBehaviour
{
	public float stiffness = 15;
	Quaternion rotation;

	void Start()
	{
		rotation = transform.rotation;
	}

	void FixedUpdate()
	{
		// In FixedUpdate deltaTime is the fixed step, so with stiffness 15 and a 0.02 step, 0.3 of
		// the remaining angle is closed each step.
		rotation = Quaternion.Lerp(rotation, transform.parent.rotation, stiffness * Time.deltaTime);
		transform.rotation = rotation;
	}
}
