/*
 * A ramp launches each pawn at most once. Use sets the pawn's vertical speed from its approach
 * speed, the ramp height, how centred a player is and a global boost. Update keeps slow pawns that
 * are still inside the ramp's box moving along the ramp, recolours the arrows, and removes the
 * ramp once the camera passes its end after the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class JumpRamp : MonoBehaviour
{
	/// <summary>
	/// Static, so one value scales the launch of every ramp.
	/// </summary>
	public static float jumpBoostMultiplier = 1;

	public Transform direction;
	public Transform endPoint;
	public float width = 3;
	[HideInInspector]
	public float pushMultiplier = 1f;

	bool coinsGenerated;
	List<Pawn> pawnsUsed = new List<Pawn>();

	[Header("Arrows")]
	public MeshRenderer[] arrows;
	public Color arrowColor = Color.white;

    void Start()
    {
        // Half the renderer's world-space height, so taller ramps push harder; bounds already
        // include scale.
        pushMultiplier = GetComponent<MeshRenderer>().bounds.size.y / 2;
        width = GetComponent<MeshRenderer>().bounds.size.x;
    }

	void Update() {
		// Ramps are only destroyed once the tutorial is complete.
		if (endPoint && endPoint.position.z < The.gameCamera.transform.position.z && Var.tutorialCompleted) {
			Destroy(gameObject);
		}
		else {
			if (endPoint) {
				float radius = width * transform.lossyScale.y * 0.5f;
				foreach (Pawn pawn in pawnsUsed) {
					// A pawn destroyed since it used the ramp is passed over.
					if (!pawn) {
						continue;
					}
					Vector3 pos = pawn.transform.position;
					if (pos.z > transform.position.z && pos.z < endPoint.position.z + 2f && pos.y < endPoint.position.y + 2f
						&& pos.x > transform.position.x - radius && pos.x < transform.position.x + radius) {
						// Pawns inside the box moving slower than 5 are set to speed 5 along the
						// ramp direction and nudged forward, so they do not stall on the slope.
						if (pawn.rb.velocity.magnitude < 5) {
							Vector3 dir = direction.rotation * Vector3.forward;
							// The direction's y and z are rescaled by the ramp's local z and x
							// scale before normalizing; Use does the same.
							dir.y *= transform.localScale.z;
							dir.z *= transform.localScale.x;
							dir.Normalize();

							pawn.rb.velocity = dir * 5;
							pawn.transform.position += dir * 5 * Time.deltaTime;
						}
					}
				}
			}
		}

		if (arrows.Length > 0) {
			foreach (MeshRenderer arrow in arrows) {
				// Reading material gives each arrow its own material instance, so the tint does
				// not touch the shared material.
				arrow.material.SetColor("_ColorMult", arrowColor);
			}
		}
	}

	void OnDestroy() {
		// The arrows' own material instances go with the ramp.
		foreach (MeshRenderer arrow in arrows) {
			if (arrow) {
				Destroy(arrow.material);
			}
		}
	}

	public void Use(Pawn pawn) {
		// The list is never cleared, so a pawn is launched by a given ramp only once.
		if (pawnsUsed.Contains(pawn)) {
			return;
		}

		pawnsUsed.Add(pawn);

		float centerMultiplier = 1f;
		if (pawn is PlayerControl) {
			// An offset of 0 gives 1 and an offset of 0.4 × width or more gives 0.3; with width 3
			// and an offset of 0.6 the ratio is 0.5, giving 0.65.
			centerMultiplier = Mathf.Lerp(1, 0.3f, Mathf.Clamp01(Mathf.Abs(transform.position.x - pawn.transform.position.x) / (0.4f * width)));
		}

		float mag = pawn.rb.velocity.magnitude;

		Vector3 total = direction.rotation * Vector3.forward;
		total.y *= transform.localScale.z;
		total.z *= transform.localScale.x;
		// The length is speed × push × centre × boost; speed 20 and push 1.5 with both other
		// factors at 1 gives 30, of which only the y part is applied.
		total = total.normalized * mag * pushMultiplier * centerMultiplier * jumpBoostMultiplier;
		pawn.rampJump = true;
		GameSound gameSound = Audio.PlayClipAt(The.sound.jumpRamp, pawn.transform.position, 1f, 1f, true);
		if (gameSound) {
			gameSound.source.minDistance = 5;
		}

		if (pawn is PlayerControl) {
			// The player keeps its x and z velocity and only y is replaced; other pawns also have
			// x zeroed.
			pawn.rb.velocity = new Vector3(pawn.rb.velocity.x, total.y, pawn.rb.velocity.z);
			Var.rampJumps += 1;
			Var.rampJumpsTotal += 1;
			Debug.Log("Total" + total + " Vel mag: " + mag + " push multiplier: " + pushMultiplier + " distance to center: " + centerMultiplier +" jump boost: " + jumpBoostMultiplier);
		}
		else {
			pawn.rb.velocity = new Vector3(0, total.y, pawn.rb.velocity.z);
		}
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawCube(transform.position, new Vector3(width * transform.lossyScale.y, 0.2f, 0.2f));
	}
}
