/*
 * Holds references to the home, inspector, win and settings panels, and fetches MainScript from
 * the main camera in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class UI : MonoBehaviour
{
	private MainScript MainScript;
	public Home Home;
	public InspectorPanel InspectorPanel;
	public WinPanel WinPanel;
	public SettingsPanel SettingsPanel;


	public virtual void Awake()
	{
		MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
	}
}
