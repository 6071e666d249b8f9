/*
 * Describes one power a boat skin can carry: a power kind, a modifier operation and an operand.
 * GetDescription builds the label that ShipSkin.OnValidate stores in Name for the inspector.
 * ModifyValue applies the operation to a number passed in, so a Multiply power with value 2 turns
 * 5 into 10.
 */
using System;
using UnityEngine;

[Serializable]
public class BoatPower
{
    [HideInInspector]
    public string Name;
    public Type type;
    public ValueModifier valueModifier;
    /// <summary>
    /// Operand for ModifyValue and for the description text. The default of 1 leaves a Multiply or
    /// Divide power neutral. For CoinMagnet, the gizmo in ShipSkin draws this value as a radius.
    /// </summary>
    public float value = 1;

    public enum Type
    {
        None,
        Coins,
        SpinSpeed,
        Boost,
        CoinMagnet,
        Unsinkable,
        LuckyFind
    }

    public enum ValueModifier
    {
        Multiply,
        Add,
        Divide
    }

    public string GetDescription()
    {
        string description = string.Empty;
        // Set by the kinds whose text ignores the modifier, so the generic modifier sentence below
        // is skipped for them.
        bool specialCase = false;

        switch (type)
        {
            case Type.None:
                specialCase = true;
                description = "Unspecified power";
                break;

            case Type.CoinMagnet:
                specialCase = true;
                // While the game runs the label is just the name; in the editor it adds the value
                // on a second line as the radius.
                if (Application.isPlaying)
                {
                    description = "Coin Magnet";
                }
                else
                {
                    description = "Coin Magnet\nRadius: " + value;
                }
                break;

            case Type.Unsinkable:
                specialCase = true;
                description = "Does not sink";
                break;

            case Type.LuckyFind:
                specialCase = true;
                description = "More Lucky Finds";
                break;
        }

        if (!specialCase)
        {
            // Kinds without their own text (Coins, SpinSpeed, Boost) get a sentence built from the
            // enum name, e.g. Add with value 5 on Coins gives "Add 5 Coins".
            switch (valueModifier)
            {
                case ValueModifier.Multiply:
                    description = "Multiply " + type + " with " + value;
                    break;
                case ValueModifier.Add:
                    description = "Add " + value + " " + type;
                    break;
                case ValueModifier.Divide:
                    description = "Divide " + type + " by " + value;
                    break;
            }
        }

        return description;
    }

    public float ModifyValue(float val)
    {
        // Applies the modifier once, e.g. Divide with value 4 turns 10 into 2.5.
        switch (valueModifier)
        {
            case ValueModifier.Multiply:
                val *= value;
                break;

            case ValueModifier.Add:
                val += value;
                break;

            case ValueModifier.Divide:
                val /= value;
                break;
        }

        return val;
    }
}
