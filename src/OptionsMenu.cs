/*
 * Shows and stores the sound, vibration and sensitivity settings. The two toggles are saved the
 * moment they are pressed, while sensitivity is saved when the menu closes.
 */
using Rennotra;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MenuScreen
{
	public Button soundButton;
	public Button vibrationButton;
	public Animator soundToggleAnimator;
	public Animator vibrationToggleAnimator;
	public Button removeAdsButton;
	public GameObject removeAdsActive;
	public GameObject removeAdsInactive;
	public Slider sensitivitySlider;
	public Text sensitivityText;

	public override void Awake()
	{
		base.Start();
		The.optionsMenu = this;
		// Vibration is not offered on iPad.
		if (Device.IsIpad())
		{
			vibrationButton.gameObject.SetActive(false);
		}
	}

	public override void Open()
	{
		base.Open();
		// Opening the menu jumps the toggles straight to their current state, with no transition.
		ToggleAnimator(soundToggleAnimator, Audio.enabled, false);
		ToggleAnimator(vibrationToggleAnimator, Vibration.isEnabled, false);
		sensitivitySlider.value = Var.controlSensitivity;
	}

	public override void Close(bool useAnimation = true)
	{
		base.Close(useAnimation);
		Var.SaveData();
	}

	public void SetSensitivity(float sensitivity)
	{
		Var.controlSensitivity = sensitivity;
	}

	public void VibrateButton()
	{
		Vibration.isEnabled = !Vibration.isEnabled;
		Prefs.SaveGameSettings();
		The.guiControl.ClickFeedback();
		ToggleAnimator(vibrationToggleAnimator, Vibration.isEnabled, true);
	}

	public void SoundButton()
	{
		Audio.enabled = !Audio.enabled;
		Prefs.SaveGameSettings();
		The.guiControl.ClickFeedback();
		ToggleAnimator(soundToggleAnimator, Audio.enabled, true);
	}

	public override void Back()
	{
		base.Back();
		The.guiControl.mainScreen.Open();
	}

	/// <summary>
	/// With trigger set, the toggle animates its switch; otherwise it snaps to the "On" or "Off"
	/// state.
	/// </summary>
	private void ToggleAnimator(Animator anim, bool isOn, bool trigger)
	{
		if (trigger)
		{
			if (isOn)
			{
				anim.SetTrigger("On");
			}
			else
			{
				anim.SetTrigger("Off");
			}
		}
		else if (isOn)
		{
			anim.Play("On");
		}
		else
		{
			anim.Play("Off");
		}
	}
}
