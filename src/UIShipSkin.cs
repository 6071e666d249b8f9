/*
 * Shows one ship skin as a shop card. Setup stores the skin, builds its model once through
 * Refresh, applies the shop shader and lists each real power. Refresh sets the title and picks a
 * background and texture from ownership, price and powers. LateUpdate fades the model's materials
 * with the card and its parent canvas, and Unlock plays the buy effect and refreshes.
 */
using System;
using UnityEngine;
using Rennotra.Math;
using UnityEngine.UI;

public class UIShipSkin : MonoBehaviour
{

    public ShipSkin skin;
    public Transform graphicsHolder;
    Transform graphics;
    public GameEffect buyEffect;

    CanvasGroup canvasGroup;

    public Text boatTitle;
    public Text boatDesc;

    /// <summary>
    /// Filled by Refresh when the model is first built, and read by LateUpdate.
    /// </summary>
    MeshRenderer[] rends;
    /// <summary>
    /// Set from outside; until it is set, LateUpdate leaves the materials alone.
    /// </summary>
    internal CanvasGroup parentCanvas;
    public GameObject normalBg;
    public GameObject lockedBg;
    public Image lockedFrame;
    public Image lockedBgObj;
    public GameObject specialBg;

    public Sprite affordableLockedFrame;
    public Sprite expensiveLockedFrame;
    public Color affordableBgColor = Color.white;
    public Color expensiveBgColor = Color.white;
    [Header("Powers")]
    public RectTransform powerDescriptionHolder;
    public PowerDescription powerDescTemplate;

    public Transform shine;
    

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        powerDescTemplate.gameObject.SetActive(false);
    }

    public void Setup(ShipSkin newSkin)
    {
        skin = newSkin;
        Refresh();


        foreach (var meshRenderer in transform.GetComponentsInChildren<MeshRenderer>(true))
        {
            foreach (var m in meshRenderer.materials)
            {
                m.shader = The.guiControl.shopMenu.skinModelShader;
            }
        }

        // Powers of type None get no description row.
        foreach (var power in skin.powers)
        {
            if(power.type == BoatPower.Type.None)
                continue;
            PowerDescription powerDescs = Instantiate(powerDescTemplate, powerDescriptionHolder);
            powerDescs.transform.localPosition = Vector3.zero;
            powerDescs.transform.localScale = Vector3.one;
            powerDescs.SetPower(power);
            powerDescs.gameObject.SetActive(true);
            
        }
        

    }

    /// <summary>
    /// Visibility is the card's own alpha times the parent's alpha, so 0.5 and 0.6 give 0.3.
    /// </summary>
    void LateUpdate()
    {
        if (parentCanvas)
        {
            foreach (var rend in rends)
            {
                foreach (var m in rend.materials)
                {
                    m.SetFloat("_Visibility", canvasGroup.alpha * parentCanvas.alpha);
                }
            }
        }
    }



    /// <summary>
    /// Refresh reads Var.boughtShips, so the card shows as owned only if the skin's name is already
    /// in that list.
    /// </summary>
    public void Unlock()
    {
        if (buyEffect)
        {
            buyEffect.gameObject.SetActive(true);
        }
        Refresh();

    }

    public void Refresh()
    {
        if(!skin)
            return;

        // The model is built on the first Refresh only. Later calls reuse it and just restyle it.
        if (!graphics)
        {
            graphics = Instantiate(skin, graphicsHolder).transform;
            graphics.localPosition = skin.uiOffset;
            graphics.localRotation = Quaternion.identity;
            graphics.localScale = Vector3.one * skin.uiScale;

            // The shine is placed at the model's graphicsCenter in world space.
            if (shine)
            {
                shine.transform.position = graphics.GetComponent<ShipSkin>().graphicsCenter.position;
            }
            

            rends = transform.GetComponentsInChildren<MeshRenderer>(true);

            // Every child, including the new model, moves to layer 5, Unity's built-in UI layer.
            foreach (Transform t in transform.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = 5;
            }
        }
        if(boatTitle)
            boatTitle.text = skin.shipTitle;
        if(boatDesc)
            boatDesc.text = skin.shipDescription;

        // Exactly one background is shown: powers come first, then ownership, and otherwise the
        // locked one. A locked skin costing 500 gets the expensive frame and colour with 300
        // currency, and the affordable ones with 500 or more.
        specialBg.SetActive(false);
        normalBg.SetActive(false);
        lockedBg.SetActive(false);

        if (skin.HasPowers())
        {
            specialBg.SetActive(true);
        }
        else if (Var.boughtShips.Contains(skin.name) )
        {
            normalBg.SetActive(true);
        }
        else
        {
            lockedBg.SetActive(true);
            if (Var.secondCurrency >= skin.price)
            {
                lockedFrame.sprite = affordableLockedFrame;
                lockedBgObj.color = affordableBgColor;
            }
            else
            {
                lockedFrame.sprite = expensiveLockedFrame;
                lockedBgObj.color = expensiveBgColor;
            }
        }


        // The active texture is used when the skin is owned, sold for real money, affordable or
        // has powers. Only an unowned, unaffordable skin with no powers that is not sold for real
        // money gets the disabled texture.
        if (Var.boughtShips.Contains(skin.name) || skin.buyForRealCurrency || Var.secondCurrency >= skin.price || skin.HasPowers())
        {
            foreach (var meshRenderer in rends)
            {
                foreach (var m in meshRenderer.materials)
                {
                    m.mainTexture = skin.activeTexture;
                    
                    m.shader = The.guiControl.shopMenu.skinModelShader;
                }
            }
        }
        else
        {
            foreach (var meshRenderer in rends)
            {
                foreach (var m in meshRenderer.materials)
                {
                    m.mainTexture = skin.disabledTexture;
                    m.shader = The.guiControl.shopMenu.skinModelShader;
                }
            }
        }

        
    }
}
