/*
 * Shop panel that resolves MainScript, its GUIAnim and the ScrollToSelected component on demand,
 * and closes through MainScript.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ShopPanel : MonoBehaviour
{
	private MainScript MainScript;
	private GUIAnim GUIAnim;
	public bool isOpened;
	public ScrollRect LevelsScrollRect;
	private ScrollToSelected ScrollToSelected;

	public virtual void Init()
	{
		// Each reference is looked up only while it is null, so calling Init again keeps the ones
		// already found.
		if (MainScript == null) MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
		if (GUIAnim == null) GUIAnim = GetComponent("GUIAnim") as GUIAnim;
		if (ScrollToSelected == null) ScrollToSelected = LevelsScrollRect.GetComponent("ScrollToSelected") as ScrollToSelected;
		
	}

	public virtual void Awake()
	{
		Init();
	}

	public virtual void Show()
	{
	}
	public virtual void Hide()
	{
		// Hide may run before Awake, so GUIAnim is resolved here as well.
		if (GUIAnim == null) GUIAnim = GetComponent("GUIAnim") as GUIAnim;
		GUIAnim.MoveOut();
	}

	public virtual void BtQuit_Click()
	{
		this.MainScript.GUIShopPanelHide(false);
	}
	public virtual void Main()
	{
	}
}
