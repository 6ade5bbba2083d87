using System;
using UnityEngine;

/// <summary>
/// How to reverse one ball move: the ball, where it was and the way it went.
/// </summary>
[Serializable]
public class UndoStep
{
	public int nBall;
	public Vector3 vPosition;
	public Wall item;
	public string sDirection;
	public bool bTeleport;
}
