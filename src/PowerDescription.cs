/*
 * Shows one boat power in the UI: SetPower stores it, and Refresh writes its description and takes
 * the icon from the first matching entry in the shop's icon list.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerDescription : MonoBehaviour 
{
    public Text    descriptionText;
    public Image   icon;

    internal BoatPower power;

    public void SetPower(BoatPower newPower)
    {
        power = newPower;

        Refresh();
    }

    public void Refresh()
    {
        if(power == null)
            return;

        descriptionText.text = power.GetDescription();

        foreach (ShopMenu.PowerIcon pi in The.shopMenu.powerIcons)
        {
            if(pi.powerType == power.type)
            {
                icon.sprite = pi.icon;
                break;
            }
        }
    }
}
