/*
 * Holds inspector references for the sound and vibration buttons, their on and off sprites and an
 * off color. Every method here has an empty body, so calling the toggles or show and hide on this
 * component changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : MonoBehaviour
{
    public Sprite VibrationOn;
    public Sprite VibrationOff;
    public Sprite SoundOn;
    public Sprite SoundOff;

    public Button SoundButton;
    public Button VibrationButton;

    public Color BtnOffColor;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void ToggleSound()
    {
    }

    public void ToggleVibration()
    {
    }

    public void ShowSettings()
    {
    }

    public void HideSettings()
    {
    }

    public void RefreshSettings()
    {
    }
}
