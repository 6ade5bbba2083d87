/*
 * Settings panel that copies MainScript's indie mode and the gamer's locale into its toggles in
 * init, and writes changes back when they are clicked. The volume sliders store their value on
 * oGamer and push it to exposed mixer parameters. The flag buttons only record the locale string.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SettingsPanel : MonoBehaviour
{
	private MainScript MainScript;
	private GUIAnim GUIAnim;
	public Slider MusicSlider;
	public Slider SFXSlider;
	public Toggle btIndieMode;
	public Toggle btSpeedRunMode;
	public Toggle btFlagEN;
	public Toggle btFlagFR;
	public Toggle btFlagSP;
	public Toggle btFlagIT;
	public Toggle btFlagDE;

	public virtual void Awake()
	{
		MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
		GUIAnim = GetComponent("GUIAnim") as GUIAnim;
	}

	public virtual void init()
	{
		// Resolves MainScript when init runs before Awake.
		if (MainScript == null) MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");

		btIndieMode.isOn = MainScript.IsIndieMode;
		string _locale = MainScript.oGamer.locale;
		if (_locale == "French") btFlagFR.isOn = true;
		else if (_locale == "Spanish") btFlagSP.isOn = true;
		else if (_locale == "Italian") btFlagIT.isOn = true;
		else if (_locale == "German") btFlagDE.isOn = true;
		else
		{
			// Any locale other than the four named ones, including null, falls back to English.
			btFlagEN.isOn = true;
		}
	}

	public virtual void show()
	{
		gameObject.SetActive(true);
		GUIAnim.MoveIn();
	}

	public virtual void hide()
	{
		GUIAnim.MoveOut();
	}
	public virtual void btSpeedRunMode_Click()
	{
		// Without premium the click changes nothing.
		if (MainScript.isPremium == true)
		{
			MainScript.IsSpeedRunMode = !MainScript.IsSpeedRunMode;
			btSpeedRunMode.isOn = MainScript.IsSpeedRunMode;
		}
	}

	public virtual void btIndieMode_Click()
	{
		Debug.Log("GUISettingsIndieMode_Click");
		MainScript.IsIndieMode = !MainScript.IsIndieMode;
		btIndieMode.isOn = MainScript.IsIndieMode;
		// SetLook runs after the new indie flag is stored, so it applies the updated value.
		MainScript.SetLook();
	}

	public virtual void musicVolumeSet(float volume)
	{
		// The argument is overwritten with the slider's current value, so whatever number the
		// caller passes, the slider's setting is what gets stored and sent.
		volume = MusicSlider.value;
		MainScript.oGamer.musicVolume = volume;
		MainScript.MasterMixer.SetFloat("MusicVol", volume);
	}

	public virtual void SFXVolumeSet(float volume)
	{
		volume = SFXSlider.value;
		MainScript.oGamer.sfxVolume = volume;
		MainScript.MasterMixer.SetFloat("SFXVol", volume);
	}

	public virtual void btFlagEN_Click()
	{
		selectLanguage("English");
	}

	public virtual void btFlagFR_Click()
	{
		selectLanguage("French");
	}

	public virtual void btFlagSP_Click()
	{
		selectLanguage("Spanish");
	}

	public virtual void btFlagIT_Click()
	{
		selectLanguage("Italian");
	}
	public virtual void btFlagDE_Click()
	{
		selectLanguage("German");
	}

	public virtual void btQuit_Click()
	{
		// The coroutine runs on this panel, so Unity stops it if this object is deactivated or
		// destroyed before it finishes.
		StartCoroutine(MainScript.GUISwapMode("home"));
	}

	public virtual void selectLanguage(string lng)
	{
		MainScript.oGamer.locale = lng;
	}
	

	public virtual void Main()
	{
	}
}
