/*
 * Drives the blueberry panel. It slides the button in and out, writes the count label and plays a
 * splash when a berry is used. On a win it animates berries one after another. The use and win
 * animations share one berry index that cycles through six slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

[Serializable]
public class BlueberriePanel : MonoBehaviour
{
	private MainScript MainScript;
	private bool _isVisible;
	public GUIAnim BtBlueberrie;
	public TextMeshProUGUI BlueberriesCountLabel;
	public GameObject BlueberriesInfinite;
	public Animator SplashAnim;
	private int MyrtilleIndex;
	public jsMyrtille[] aMyrtilles;
	public int startHash;


	/// <summary>
	/// The panel starts out visible, so Show does nothing until Hide has run once. The Start
	/// trigger hash is cached here for Splash to use.
	/// </summary>
	public BlueberriePanel()
	{
		_isVisible = true;
		startHash = UnityEngine.Animator.StringToHash("Start");
	}

	public virtual void Awake()
	{
		MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
	}

	public virtual void Show()
	{
		if (!_isVisible)
		{
			Debug.Log("BLUEBERRIE SHOW !!!!!!!!!!");
			BtBlueberrie.gameObject.SetActive(true);
			BtBlueberrie.MoveIn();
			_isVisible = true;
		}
	}

	public virtual void Hide()
	{
		// Hide can be called before Awake, so it looks up MainScript itself first.
		if (MainScript == null)
		{
			Awake();
		}
		if (_isVisible == true)
		{
			SplashAnim.gameObject.SetActive(false);
			BtBlueberrie.MoveOut();
			_isVisible = false;
		}
	}

	public virtual bool IsVisible()
	{
		return _isVisible;
	}

	public void SetBlueberries(int nBlueberries)
	{
		BlueberriesCountLabel.text = nBlueberries.ToString();
	}

	public virtual void Splash()
	{
		Debug.Log("PLAY SPLASH");
		SplashAnim.gameObject.SetActive(true);
		SplashAnim.Play("Splash");
		SplashAnim.SetTrigger(startHash);
	}

	public virtual void PlayAnimUse()
	{
		if (!MainScript.IsSpeedRunMode)
		{
			Splash();
			MyrtilleIndex++;
			if (MyrtilleIndex == 6)
			{
				MyrtilleIndex = 0;
			}
		}
	}

	/// <summary>
	/// Berries are spaced 0.2 s apart when nb is below five and 0.1 s apart from five up, so nb 3
	/// takes 0.6 s and nb 10 takes 1.0 s. When nb is 0 the only effect is clearing the buying flag.
	/// </summary>
	public virtual IEnumerator PlayAnimWin(int nb)
	{
		for (int i = 0; i < nb; i++)
		{
			MainScript.SoundProp.Play();
			// MyrtilleIndex runs from 0 to 5, so aMyrtilles needs at least six entries.
			aMyrtilles[MyrtilleIndex].win();
			MyrtilleIndex++;
			if (MyrtilleIndex == 6)
			{
				MyrtilleIndex = 0;
			}
			if (nb < 5)
			{
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		if (MainScript.isBuying)
		{
			MainScript.isBuying = false;
		}
	}
}
