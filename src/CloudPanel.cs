/*
 * A collapsible bar panel that slides its Bar in and out and tracks visibility so repeated Show or
 * Hide calls do nothing; its back button asks MainScript to swap the GUI to "stages".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
		
[Serializable]
public class CloudPanel : MonoBehaviour
{
	private MainScript MainScript;
	
	public GUIAnim Bar;
	
	/// <summary>
	/// Starts true, so Show has no effect until Hide has run once.
	/// </summary>
	private bool _isVisible = true;
	
	public int startHash = Animator.StringToHash("Start");
	
	public virtual void Awake()
	{
		MainScript = ((Camera.main.GetComponent<Camera>()).GetComponent("MainScript") as MainScript);
	}
	
	public virtual void Show()
	{
		if (!_isVisible)
		{
			Bar.gameObject.SetActive(true);
			Bar.MoveIn();
			_isVisible = true;
		}
	}
	
	public virtual void Hide()
	{
		// Hide can run before Awake, so it looks up MainScript itself first.
		if (MainScript == null) Awake();
		if (_isVisible == true)
		{
			if (Bar != null) Bar.MoveOut();
			_isVisible = false;
		}
	}
	
	public virtual bool IsVisible()
	{
		return _isVisible;
	}
	
	public virtual void GoBackButton_Click()
	{
		StartCoroutine(MainScript.GUISwapMode("stages"));
	}
	
	public virtual void Main()
	{
	}
}
