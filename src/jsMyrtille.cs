using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// One blueberry of the win animation: it pops in, bounces and hides again.
/// </summary>
[Serializable]
public class jsMyrtille : MonoBehaviour
{
	public virtual void hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void win()
	{
		// Grows from 0.1 like a shown prop, then hides once the bounce ends.
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		gameObject.SetActive(true);
		transform.DOScale(new Vector3(1f, 1f, 1f), 0.6f).SetEase(Ease.OutBounce).OnComplete(hide);
	}
}
