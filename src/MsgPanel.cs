/*
 * Caches MainScript from the main camera and its sibling GUIAnim in Awake; it has no other
 * behaviour.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MsgPanel : MonoBehaviour
{
	private MainScript MainScript;
	private GUIAnim GUIAnim;
	private bool _isOpened;

	public virtual void Awake()
	{
		MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
		GUIAnim = GetComponent("GUIAnim") as GUIAnim;
	}

	public virtual void Main()
	{
	}
}
