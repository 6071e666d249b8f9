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

    /// <summary>
    /// Leaving the popup, by Later or by Back, returns to the main menu.
    /// </summary>
    public override void Back()
    {
        base.Back();
        MenuScreen.Open(The.guiControl.mainScreen, true);
    }

    /// <summary>
    /// A star fills the stars up to it and sets the rating; the bottom then offers to rate.
    /// </summary>
    public void StarButton(int index)
    {
        rating = index + 1;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].icon.sprite = i < rating ? fullStar : emptyStar;
            if (i < rating)
            {
                stars[i].animator.SetTrigger("Fill");
            }
        }
        preRateBottom.SetActive(false);
        postRateBottom.SetActive(true);
    }

    /// <summary>
    /// Opens the game's store page and returns to the main menu.
    /// </summary>
    public void RateButton()
    {
        rated = true;
        Application.OpenURL(Var.playStoreLink);
        Back();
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
