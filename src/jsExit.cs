using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// An exit's door, which slides between the nodes of the exit.
/// </summary>
[Serializable]
public class jsExit : MonoBehaviour
{
	public Transform door;
	public Transform[] nodes;

	public virtual void moveTo(int node)
	{
		door.DOMove(nodes[node].position, 0.5f).SetEase(Ease.OutSine);
	}
}
