/*
 * Tracks the daily play streak and pays coins earned while the game was away. The away time is
 * stamped on pause, so the next offline payout can measure it. Closing the popup, directly or
 * through the double-reward button, animates the payout into the score once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rennotra.Math;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;

public class OfflineBonus : MonoBehaviour
{
    public Text pointsGained;
    private float pointsToGain;
    public Text doublePointsText;

    public Transform coinPosition;
    public Button doublePointsButton;

    [HideInInspector]
    public bool used = false;


    void Awake()
    {
        The.offlineBonus = this;
    }

    public void SetDaysInARow()
    {
        int day = System.DateTime.Now.DayOfYear;

        // Any extra visit on the same day leaves the streak unchanged.
        if (day == Var.lastDay) return;

        int year = System.DateTime.Now.Year;
        Debug.Log("current year: " + Var.currentYear);
        if (year == Var.currentYear)
        {
            if (day == Var.lastDay + 1) AddDayInARow();
            // If the clock reads an earlier day of the same year, the streak is left as it is.
            if (day > Var.lastDay + 1) ResetDaysInARow();
        }
        else
        {
            int maxDays = 365;
            if (DateTime.IsLeapYear(Var.currentYear)) maxDays = 366;

            // Across a year change, the streak continues only from the last day of the previous
            // year to January 1st. The leap-year test uses the previous year; for example, after
            // 366 in a leap year, day 1 continues the streak.
            if (Var.lastDay == maxDays && day == 1) AddDayInARow();
            else ResetDaysInARow();
        }

        Var.currentYear = year;
        Var.lastDay = day;
        
        The.challanges.CheckPlaysDaysCompleteChallenges();

        Debug.Log("Current: " + day + "Days in a row: " + Var.daysInARow);

        Var.SaveData();
    }

    void ResetDaysInARow()
    {
        Var.daysInARow = 1;        
    }

    void AddDayInARow()
    {
        Var.daysInARow++;
    }

    void AddOfflinePoints()
    {        
        long lastSessionTime = long.Parse(PlayerPrefs.GetString("lastSessionTime", "-1"));
        // -1 is the default when no timestamp was stored, so nothing is paid.
        if (lastSessionTime == -1)
            return;
        
        // File time is in 100-nanosecond ticks, so dividing by TicksPerSecond gives whole seconds.
        float secondsAway = (System.DateTime.Now.ToFileTime() - lastSessionTime) / System.TimeSpan.TicksPerSecond;
        // Time away is capped at 24 hours. For example, an offline rate of 10 and 3 hours away
        // give 30 coins.
        float sessionHours = Mathf.Min(24, secondsAway / 3600);
        pointsToGain = Mathf.RoundToInt(Var.GetOfflineCoinAmount() * sessionHours);
        if(pointsToGain >= 1)
        {
            pointsGained.text = Rennotra.Math.Math.GetNumberWithSuffix(pointsToGain, 1, false, Var.suffixSize, false);
            doublePointsText.text = Rennotra.Math.Math.GetNumberWithSuffix(pointsToGain * 2, 1, false, Var.suffixSize, false);
            
            MenuScreen.Open("OfflineCoins");
            The.guiControl.EnableInteractivity();
            // The timestamp is reset only when a payout is shown, so time away below one coin
            // keeps adding up.
            PlayerPrefs.SetString("lastSessionTime", System.DateTime.Now.ToFileTime().ToString());
            PlayerPrefs.Save();
        }

        doublePointsButton.interactable = HZIncentivizedAd.IsAvailable() && Var.adsEnabled && !Cheats.noAds;
    }

    public void ClosePopup()
    {        
        // This guard stops a second press from paying twice.
        if (used)
        {
            return;
        }
        
        The.guiControl.ClickFeedback();
        used = true;

        The.guiControl.Refresh();
        StartCoroutine(CloseSequence());
    }

    IEnumerator CloseSequence()
    {
        The.guiControl.StartCoroutine(
            The.guiControl.CoinFlyEffect(coinPosition.position, The.guiControl.primaryCurencyImage.transform,
                false, (int)Mathf.Min(30, pointsToGain), CurrencyType.Primary));

        float t = 0f;
        double origScore = Var.totalScore;
        // Only the whole part of pointsToGain is added.
        double goalPoints = Var.totalScore + (int)pointsToGain;
        
        yield return new WaitForSeconds(1f);
        
        while (t < 1f)    
        {
            t += Time.unscaledDeltaTime / 0.925f;
            // Mathf.Lerp clamps t, so the final frame lands exactly on goalPoints even when t
            // passes 1.
            Var.totalScore = origScore + (int)Mathf.Lerp(0f, (float)(goalPoints - origScore), t);
            pointsGained.text = Rennotra.Math.Math.GetNumberWithSuffix((int)Mathf.Lerp(pointsToGain, 0, t), 1, false, Var.suffixSize, false);
            The.guiControl.Refresh();
            yield return null;
        }
        MenuScreen.Close("OfflineCoins", false);
    }
    
    public void AddDoublePoints()
    {
        // Once the popup was closed and paid, the doubled amount is not paid again.
        if (used)
            return;
        // The reward doubles before closing; for example, 30 becomes 60.
        pointsToGain += (int)pointsToGain;
        ClosePopup();
    }

	private void OnApplicationPause(bool pauseStatus)
	{
		// Stamping the time on pause lets AddOfflinePoints measure the time away.
		if (pauseStatus)
		{
            PlayerPrefs.SetString("lastSessionTime", System.DateTime.Now.ToFileTime().ToString());
            Var.SaveData();
        }
	}
}
