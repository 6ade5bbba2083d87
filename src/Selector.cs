/*
 * Marks one ball as selected with a particle ring tinted by the ball's index, plus an optional
 * arrow showing a move direction. display attaches the marker to the ball and shows, turns or
 * hides the arrow. hide undoes the ball's selection and stops the effects. selectedBallIndex is -1
 * while nothing is selected, and hide uses that value to skip the ball calls.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Boo.Lang.Runtime;

[Serializable]
public class Selector : MonoBehaviour
{
	[HideInInspector]
	public int selectedBallIndex;
	public GameObject arrow;
	public SpriteRenderer arrowSprite;
	private MainScript MainScript;
	private string arrowDirection;
	private ParticleSystem Particles;


	public Selector()
	{
		selectedBallIndex = -1;
	}

	public virtual void Awake()
	{
		MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
		Particles = (GetComponent("ParticleSystem") as ParticleSystem);
	}

	public virtual void Start()
	{
		Particles.Stop();
	}

	/// <summary>
	/// The direction "none" paints the ring white, leaves the ball's crawl and select state alone,
	/// and hides the arrow. Any other direction selects the ball and colours by index: 0 red, 1
	/// blue, 2 green, 3 yellow.
	/// </summary>
	public void display(int nBallIndex, string sDirection)
	{
		Vector3 position = MainScript.aBalls[nBallIndex].transform.position;
		Color color = default(Color);
		selectedBallIndex = nBallIndex;
		if (sDirection == "none")
		{
			color = Color.white;
		}
		else
		{
			MainScript.aBalls[nBallIndex].crawl(false);
			MainScript.aBalls[nBallIndex].select();
			switch (nBallIndex)
			{
			case 0:
				color = Color.red;
				break;
			case 1:
				color = Color.blue;
				break;
			case 2:
				color = Color.green;
				break;
			case 3:
				color = Color.yellow;
				break;
			}
		}
		// Parenting keeps the marker on the ball as it moves. The height is fixed at 1.55 whatever
		// the ball's own height.
		transform.parent = MainScript.aBalls[nBallIndex].transform;
		transform.position = new Vector3(position.x, 1.55f, position.z);
		Particles.startColor = color;
		Particles.Play();
		if (sDirection == "none")
		{
			if (arrow.activeSelf == true)
			{
				this.arrowHide();
			}
		}
		else
		{
			arrowDisplay(sDirection);
		}
	}

	public void hide()
	{
		if (selectedBallIndex != -1)
		{
			// The ball is only uncrawled while no ball is moving.
			if (!MainScript.bBallIsMoving)
			{
				MainScript.aBalls[selectedBallIndex].uncrawl(false);
			}
			MainScript.aBalls[selectedBallIndex].unselect();
			selectedBallIndex = -1;
		}
		Particles.Stop();
		// Clear removes particles already emitted, so the ring vanishes at once instead of fading.
		Particles.Clear();
		if (arrow.activeSelf == true)
		{
			this.arrowHide();
		}
	}

	public virtual void arrowDisplay(object sDirection)
	{
		// Uses the same index colours as display at 60% opacity. An index outside 0–3 starts from
		// a transparent default colour, so it ends up black at 60%.
		Color color = (selectedBallIndex != 0) ? ((selectedBallIndex != 1) ? ((selectedBallIndex != 2) ? ((selectedBallIndex != 3) ? default(Color) : Color.yellow) : Color.green) : Color.blue) : Color.red;
		color.a = 0.6f;
		arrowSprite.color = color;
		object oDirection = sDirection;
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(oDirection, "up"))
		{
			// A visible arrow is only turned, over 0.2 s, when the direction changes. A hidden
			// arrow is set to the direction's angle and popped in by scaling X from 0 to 1 with a
			// bounce. The Y angles are up -90, down 90, right 0 and left 180.
			if (arrow.activeSelf == true)
			{
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(arrowDirection, sDirection))
				{
					arrow.transform.DORotate(new Vector3(-90f, -90f, 0f), 0.2f);
				}
			}
			else
			{
				DOTween.Pause(arrow.transform);
				arrow.transform.DORotate(new Vector3(-90f, -90f, 0f), 0.4f);
				arrow.transform.localScale = new Vector3(0f, 1f, 1f);
				arrow.SetActive(true);
				arrow.transform.DOScaleX(1f, 0.25f).SetEase(Ease.OutBounce).OnComplete(endScale);
			}
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(oDirection, "down"))
		{
			if (arrow.activeSelf == true)
			{
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(arrowDirection, sDirection))
				{
					arrow.transform.DORotate(new Vector3(-90f, 90f, 0f), 0.2f);
				}
			}
			else
			{
				DOTween.Pause(arrow.transform);
				arrow.transform.DORotate(new Vector3(-90f, 90f, 0f), 0f);
				arrow.transform.localScale = new Vector3(0f, 1f, 1f);
				arrow.SetActive(true);
				arrow.transform.DOScaleX(1f, 0.25f).SetEase(Ease.OutBounce).OnComplete(endScale);
			}
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(oDirection, "right"))
		{
			if (arrow.activeSelf == true)
			{
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(arrowDirection, sDirection))
				{
					arrow.transform.DORotate(new Vector3(-90f, 0f, 0f), 0.2f);
				}
			}
			else
			{
				DOTween.Pause(arrow.transform);
				arrow.transform.DORotate(new Vector3(-90f, 0f, 0f), 0f);
				arrow.transform.localScale = new Vector3(0f, 1f, 1f);
				arrow.SetActive(true);
				arrow.transform.DOScaleX(1f, 0.25f).SetEase(Ease.OutBounce).OnComplete(endScale);
			}
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(oDirection, "left"))
		{
			if (arrow.activeSelf == true)
			{
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(arrowDirection, sDirection))
				{
					arrow.transform.DORotate(new Vector3(-90f, 180f, 0f), 0.2f);
				}
			}
			else
			{
				DOTween.Pause(arrow.transform);
				arrow.transform.DORotate(new Vector3(-90f, 180f, 0f), 0f);
				arrow.transform.localScale = new Vector3(0f, 1f, 1f);
				arrow.SetActive(true);
				arrow.transform.DOScaleX(1f, 0.25f).SetEase(Ease.OutBounce).OnComplete(endScale);
			}
		}
		// Any other direction string changes only the colour, yet it is still stored as the last
		// direction.
		this.arrowDirection = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(sDirection, typeof(string));
	}

	public virtual void arrowHide()
	{
		Debug.Log("SELECTOR HIDE");
		DOTween.Pause(arrow.transform);
		// Scale X is reset to 0 so the next display starts its pop-in from nothing.
		arrow.transform.localScale = new Vector3(0f, 1f, 1f);
		arrow.SetActive(false);
	}

	public virtual void endScale()
	{
		transform.localScale = new Vector3(1f, 1f, 1f);
	}
}
