/*
 * Holds four GUIAnim references for Inspector assignment; it has no behaviour of its own.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Home : MonoBehaviour
{
	public GUIAnim background;
	public GUIAnim circle;
	public GUIAnim characters;
	public GUIAnim logo;


	public virtual void Main()
	{
	}
}
