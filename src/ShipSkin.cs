/*
 * A boat model's shop data, graphics and behaviour as a component: its price and real-money ids
 * used by the shop and Purchaser, challenge unlock data, the size that picks the back particle
 * size, and the BoatPower list queried by HasSpecificPower and HasPowers. Each LateUpdate spins
 * the fan transforms from fanSpeed, which AddFanSpeed raises and which then decays toward
 * minFanSpeed. SwitchDetailMode swaps between the high and low detail children, and OnValidate
 * keeps each power's inspector label in step with its settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class ShipSkin : MonoBehaviour
{
    /// <summary>
    /// Starts at the enum's default value; SwitchDetailMode does nothing when the requested mode
    /// already equals it.
    /// </summary>
    internal DetailMode detailMode;

    public int price = 100;
    public bool isSecret;
    /// <summary>
    /// Purchaser registers skins with this set as consumable products under androidPurchaseString.
    /// </summary>
    public bool buyForRealCurrency;
    public string iosPurchaseString;
    public string androidPurchaseString;
    public bool tryShip;
    public string shipTitle;
    public string shipDescription;

    [Header("Challenge")]
    public ChallengeType challengeType;
    public double challengeValue;

    public size shipSize = size.regular;
    public float uiScale = 1;
    [Range(0f, 3f)]
    public float bobFactor = 1;

    [Header("Graphics")]
    public Transform front;
    public Transform back;
    public Transform graphicsCenter;
    public Transform frontLeft;
    public Transform frontRight;
    public float yOffset;
    public ParticleSystem[] localParticles;
    public Transform highDetailGraphics;
    public Transform lowDetailGraphics;
    public Vector3 uiOffset;
    public Texture activeTexture;
    public Texture disabledTexture;

    [Header("Animation")]
    public Animator animator;
    public Transform[] fans;
    public AxisType fanAxis;
    public float minFanSpeed = 50;
    public float maxFanSpeed = 600;
    public bool clockwiseFanRotation = true;

    [Header("Physics")]
    public GameObject colliderHolder;

    /// <summary>
    /// Degrees per second. fanRot adds it up every frame and never wraps.
    /// </summary>
    private float fanSpeed;
    private float fanRot;

    [Header("Boat powers")]
    [Reorderable]
    public List<BoatPower> powers = new List<BoatPower>();

    /// <summary>
    /// Returned as the speed stat while the tutorial is incomplete.
    /// </summary>
    public static float tutorialSlowdown = -1.5f;

    public bool HasSpecificPower(BoatPower.Type targetPower)
    {
        foreach (BoatPower power in powers)
        {
            if (power.type == targetPower)
            {
                return true;
            }
        }

        return false;
    }

    private void LateUpdate()
    {
        if (fans.Length > 0)
        {
            // Rotation advances before the clamps, so a frame that went past maxFanSpeed still
            // spins at that higher speed once.
            fanRot += fanSpeed * Time.deltaTime;

            if (fanSpeed > maxFanSpeed)
            {
                fanSpeed = maxFanSpeed;
            }

            // Above the minimum, speed decays by 500 per second, e.g. from 600 it reaches 50 after
            // 1.1 s without further AddFanSpeed calls.
            if (fanSpeed > minFanSpeed)
            {
                fanSpeed -= Time.deltaTime * 500;
            }
            else
            {
                fanSpeed = minFanSpeed;
            }

            // Sign applied to the angle: 1 for clockwise, -1 otherwise.
            float invert = -1;
            if (clockwiseFanRotation)
            {
                invert = 1;
            }

            foreach (Transform fan in fans)
            {
                // Only the chosen local axis gets the angle; the other two axes are reset to 0
                // every frame.
                switch (fanAxis)
                {
                    case AxisType.X:
                        fan.transform.localRotation = Quaternion.Euler(fanRot * invert, 0, 0);
                        break;
                    case AxisType.Y:
                        fan.transform.localRotation = Quaternion.Euler(0, fanRot * invert, 0);
                        break;
                    case AxisType.Z:
                        fan.transform.localRotation = Quaternion.Euler(0, 0, fanRot * invert);
                        break;
                }
            }
        }
    }

    private void OnValidate()
    {
        // Runs only in the editor, so the labels refresh whenever the inspector values change;
        // CoinMagnet labels there include the radius.
        if (!Application.isPlaying)
        {
            foreach (BoatPower bp in powers)
            {
                bp.Name = bp.GetDescription();
            }
        }
    }

    public float GetBackParticleSize()
    {
        // Sizes not listed fall back to 0.1, the regular size.
        switch (shipSize)
        {
            case ShipSkin.size.small:
                return 0.075f;
            case ShipSkin.size.regular:
                return 0.1f;
            case ShipSkin.size.large:
                return 0.15f;
            case ShipSkin.size.huge:
                return 0.2f;
        }
        return 0.1f;
    }

    private float GetSkinSpeed(statLevel level)
    {
        // 0 once the tutorial is done, otherwise tutorialSlowdown.
        if (Var.tutorialCompleted)
        {
            return 0;
        }
        else
        {
            return ShipSkin.tutorialSlowdown;
        }
    }

    private float GetSkinHandling(statLevel level)
    {
        return 0;
    }

    private float GetSkinFlipSpeed(statLevel level)
    {
        return 7;
    }

    public void SwitchDetailMode(DetailMode targetMode)
    {
        // If either graphics root is missing, the current mode is left as it is.
        if (highDetailGraphics == null || lowDetailGraphics == null || detailMode == targetMode)
        {
            return;
        }

        detailMode = targetMode;
        // Both roots are hidden first, so only the target root is active afterwards.
        lowDetailGraphics.gameObject.SetActive(false);
        highDetailGraphics.gameObject.SetActive(false);

        switch (targetMode)
        {
           case DetailMode.High:
               highDetailGraphics.gameObject.SetActive(true);
               break;
           case DetailMode.Low:
               lowDetailGraphics.gameObject.SetActive(true);
               break;
        }
    }

    public void AddFanSpeed(float acceleration = 1000)
    {
        // Scaled by deltaTime, so calling this every frame adds the acceleration per second;
        // LateUpdate caps the result at maxFanSpeed.
        fanSpeed += acceleration * Time.deltaTime;
    }

    public bool HasPowers()
    {
        // True if any entry has a kind other than None; an empty list or one with only None
        // entries gives false.
        foreach (BoatPower boatPower in powers)
        {
            if (boatPower.type != BoatPower.Type.None)
            {
                return true;
            }
        }

        return false;
    }

    public enum size
    {
        small,
        regular,
        large,
        huge
    }

    public enum statLevel
    {
        veryBad,
        bad,
        normal,
        good,
        veryGood
    }

    public enum AxisType
    {
        X,
        Y,
        Z
    }

    private void Reset()
    {
        // Editor Reset callback: fills in the animator from this object when the component is
        // added or reset.
        animator = GetComponent<Animator>();
    }

    //For debug
    void OnDrawGizmosSelected()
    {
        // Draws each CoinMagnet power's value as a yellow wire radius around the boat in the scene
        // view.
        foreach (BoatPower boatPower in powers)
        {
            if (boatPower.type == BoatPower.Type.CoinMagnet)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(transform.position, boatPower.value);
            }   
        }
    }
}
