using System;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class RateUs : MenuScreen
{
    public Sprite fullStar;
    public Sprite emptyStar;
    public Star[] stars;
    public GameObject preRateBottom;
    public GameObject postRateBottom;
    public CanvasGroup cancelButton;

    public static int rating;

    private bool rated;

    public override void Open()
    {
        base.Open();
        ShowCancelButton();
    }

    void ShowCancelButton()
    {
        cancelButton.alpha = 0;

        LeanTween.value(gameObject, val => { cancelButton.alpha = val; }, 0, 1, 0.5f).setEaseOutQuad().setUseEstimatedTime(true);
        cancelButton.gameObject.SetActive(true);
    }

    [Serializable]
    public class Star
    {
        public Image icon;
        public Animator animator;
    }
}
