/*
 * Describes a store offer, including its store ids, rewards, skin and timing. An offer is
 * unavailable only when its skin is already owned.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Offer data")]
public class OfferData : ScriptableObject
{
    [Header("Ids")]
	public string purchaseIdAndroid;
	public string purchaseIdIos;

    [Header("Currency")]
	public int coins;
    public int gems;

    [Header("Other")]
    public bool removeAds;

	public ShipSkin skin;

	public bool consumable;

	public StoreCard.ButtonType buttonType;

    public bool timedOffer;
	public float offerWaitTimeHours = 4f;
    public bool IsAvailable()
    {
        if (skin != null && Var.boughtShips.Contains(skin.name))
        {
            return false;
        }
        return true;
    }
}
