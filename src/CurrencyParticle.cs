/*
 * Coin or gem icon that flies across a canvas from its spawn point to a target transform. Start
 * records the spawn point and runs MoveToTargetSequence. That sequence waits an optional random
 * real-time pause of 0.3–0.75 s, then drives targetInterpolation and scale from the two curves.
 * LateUpdate blends the drifting spawn point toward the target by targetInterpolation. Kill ends
 * the flight with sound, vibration and a flash on the matching counter.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyParticle : MonoBehaviour
{
	public CurrencyType type;

	public Transform target;

	public AnimationCurve targetCurve;

	public AnimationCurve scaleCurve;

	public Image image;

	public Image shadowImage;

	public Canvas canvas;

	internal Vector3 velocity;

	internal float targetInterpolation;

	internal bool pauseBeforeMovement = true;

	internal bool addsScore = true;

	internal bool useVelocity = true;

	internal float targetSpeed = 1.5f;

	private Vector3 position;

	private void Start()
	{
		this.position = base.transform.position;
		base.StartCoroutine(this.MoveToTargetSequence());
	}

	private void LateUpdate()
	{
		if (this.useVelocity)
		{
			// Applies gravity and a leftward pull, then damping of 5 per second. Each frame
			// removes velocity × deltaTime × 5, so at 60 fps about 8% of the speed is lost per
			// frame.
			this.velocity.y -= 10f * Time.deltaTime;
			this.velocity.x -= 3f * Time.deltaTime;
			this.velocity -= this.velocity * Time.deltaTime * 5f;
			this.position += this.velocity * Time.deltaTime;
		}
		base.transform.position = Vector3.Lerp(this.position, this.target.position, this.targetInterpolation);
		if (The.guiControl.fading)
		{
			this.image.color = new Color(1f, 1f, 1f, 1f - The.guiControl.fadeImage.color.a);
		}
		// Deeper icons draw later; for example, a local z of -40 gives sorting order 45.
		this.canvas.sortingOrder = 5 + (int)Mathf.Abs(base.transform.localPosition.z);
		if (this.shadowImage)
		{
			float shadowOffset = base.transform.localPosition.z * 0.003f;
			this.shadowImage.transform.position = new Vector3(base.transform.position.x + shadowOffset * 0.3f, base.transform.position.y + shadowOffset, base.transform.parent.position.z);
			// The shadow fades with depth. At local z 0 and full icon alpha its alpha is 0.5 × 1 ×
			// 0.2 = 0.1.
			this.shadowImage.color = new Color(0f, 0f, 0f, (0.5f - Mathf.Abs(base.transform.localPosition.z) * 0.001f) * this.image.color.a * 0.2f);
		}
	}

	public void Refresh()
	{
		switch (this.type)
		{
		case CurrencyType.Primary:
			this.image.sprite = The.guiControl.activeCoinSprite;
			break;
		case CurrencyType.Secondary:
			this.image.sprite = The.guiControl.activeGemSprite;
			break;
		}
		this.shadowImage.sprite = this.image.sprite;
	}

	private IEnumerator MoveToTargetSequence()
	{
		if (this.pauseBeforeMovement)
		{
			yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(0.3f, 0.75f));
		}
		float t = 0f;
		while (t < 1f)
		{
			this.targetInterpolation = this.targetCurve.Evaluate(t);
			base.transform.localScale = Vector3.one * this.scaleCurve.Evaluate(t);
			// With targetSpeed 1.5 the flight takes about 0.67 s after the pause.
			t += Time.deltaTime * this.targetSpeed;
			yield return null;
		}
		this.Kill();
	}

	private void Kill()
	{
		if (this.addsScore)
		{
			Audio.PlayClip(The.sound.coinCount, 1f);
			Vibration.Impact(0, false);
			switch (this.type)
			{
			case CurrencyType.Primary:
				The.guiControl.primaryCurrencyAnimator.SetTrigger("Flash");
				break;
			case CurrencyType.Secondary:
				The.guiControl.secondaryCurrencyAnimator.SetTrigger("Flash");
				break;
			}
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
