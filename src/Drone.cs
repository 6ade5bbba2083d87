/*
 * Flies a drone that lifts a ball and sets it down elsewhere, as a chain of DOTween moves in which
 * each step's OnComplete starts the next. The lift runs pickupTheBall, pick, pickup, carry, and
 * the drop runs dropTheBall, drop, leaveUp, leave, hide. Each step first checks that
 * MainScript.nSwappingIndex still equals the index the chain began with, so starting a newer swap
 * halts older callbacks. bPickedUp and Ball.needDrop record whether the ball hangs from the drone
 * and still has to be put down. startSequence reads them to decide how to enter the chain.
 */
using System;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class Drone : MonoBehaviour
{
	private Vector3 vDestinationOrigin;
	private Vector3 vDestinationDrop;
	[HideInInspector]
	public bool bPickedUp;
	public GameObject oBall;
	public GameObject cage;
	public AudioSource[] Sounds;
	private MainScript MainScript;
	private Ball Ball;
	private string sStatus;
	private int nIndex;


	public virtual void Awake()
	{
		// Each of the four balls has its own home point, which leave flies back to. A ball index
		// outside 0–3 leaves that point at the world origin.
		MainScript = (MainScript)Camera.main.GetComponent("MainScript");
		Ball = (Ball)oBall.GetComponent("Ball");
		switch (Ball.nBallIndex)
		{
		case 0:
			vDestinationOrigin = new Vector3(10, 10, 22);
			break;
		case 1:
			vDestinationOrigin = new Vector3(30, 10, -7);
			break;
		case 2:
			vDestinationOrigin = new Vector3(11, 10, -30);
			break;
		case 3:
			vDestinationOrigin = new Vector3(-18, 10, -7);
			break;
		}
	}

	public virtual void Start()
	{
		this.setLook();
	}

	/// <summary>
	/// Returns 1 only when a lift tween is started for a ball that is off the target cell and not
	/// yet carried; every other case returns 0. The Y cell is negated before pickupTheBall uses it
	/// as the drop point's Z.
	/// </summary>
	public int startSequence(int index, int nBallX, int nBallY)
	{
		Ball.needDrop = false;
		if (Ball.isOut == true)
		{
			// A ball that is out is attached straight away. bPickedUp is cleared first so
			// pickupTheBall reaches its out-of-play branch.
			if (MainScript.nSwappingIndex == index)
			{
				bPickedUp = false;
				this.pickupTheBall(index, nBallX, -nBallY);
			}
			return 0;
		}
		if (Ball.gridx != nBallX || Ball.gridy != nBallY)
		{
			DOTween.Pause(this.transform);
			if (MainScript.nSwappingIndex == index)
			{
				// If the ball is already carried, the motion is paused and the ball is only
				// flagged for a drop.
				if (bPickedUp)
				{
					Ball.needDrop = true;
					return 0;
				}
				this.pickupTheBall(index, nBallX, -nBallY);
				return 1;
			}
			return 0;
		}
		if (MainScript.nSwappingIndex != index)
		{
			return 0;
		}
		// The ball already sits on the target cell. A carried ball is flagged for dropping;
		// otherwise the drone just flies home.
		if (bPickedUp)
		{
			DOTween.Pause(this.transform);
			Ball.needDrop = true;
			return 0;
		}
		leave(index);
		return 0;
	}

	public int pickupTheBall(int index, int vDropPointX, int vDropPointY)
	{
		Vector3 vector = default(Vector3);
		Vector3 vDropPoint = default(Vector3);
		sStatus = "pickupTheBall";
		int result;
		// Returns 1 only when the hover tween starts. The out-of-play case snaps the ball under
		// the drone at once and returns 0.
		if (MainScript.nSwappingIndex == index)
		{
			if (!this.transform.gameObject.activeSelf)
			{
				this.transform.gameObject.SetActive(true);
			}
			if (MainScript.sGUIMode != "home")
			{
				SoundMovePlay(0);
			}
			vDropPoint = new Vector3(vDropPointX, 2f, vDropPointY);
			vDestinationDrop = new Vector3(vDropPointX, 2f, vDropPointY);
			if (bPickedUp == true)
			{
				result = 0;
			}
			else if (Ball.isOut == true)
			{
				Ball.bMove = false;
				Ball.uncrawl(true);
				oBall.transform.rotation = Quaternion.Euler(0, 0, 0);
				oBall.transform.parent = this.transform;
				oBall.transform.localPosition = new Vector3(0, -1, 0);
				oBall.SetActive(true);
				Ball.needDrop = true;
				Ball.isOut = false;
				bPickedUp = true;
				result = 0;
			}
			else
			{
				// The drone hovers 3 units above the ball, then pick lowers it onto the ball.
				vector = new Vector3(oBall.transform.position.x, oBall.transform.position.y + 3f, oBall.transform.position.z);
				TweenCallback action = delegate
				{
					this.pick(index);
				};
				DOTween.Pause(this.transform);
				this.transform.DOMove(vector, 0.5f).SetEase(Ease.OutSine).OnComplete(action);
				result = 1;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Sound slots are 0 on pickup, 1 on reroute and on the drop approach, and 3 on leave. Callers
	/// skip the sound in the home GUI mode. Pitch varies between 1.3 and 1.6.
	/// </summary>
	public void SoundMovePlay(int index)
	{
		float pan = default(float);
		// nIndex is never assigned, so it stays 0 and pan is always centred
		// here.
		if (nIndex == 0)
		{
			pan = 0f;
		}
		else
		{
			pan = UnityEngine.Random.Range(-0.5f, 0.5f);
		}
		float pitch = UnityEngine.Random.Range(1.3f, 1.6f);
		Sounds[index].panStereo = pan;
		Sounds[index].pitch = pitch;
		Sounds[index].Play();
	}

	public void bringBack(object index)
	{
	}

	public void pick(object index)
	{
		Vector3 vector = default(Vector3);
		sStatus = "pick";
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(MainScript.nSwappingIndex, index))
		{
			vector = new Vector3(transform.position.x, 2f, transform.position.z);
			TweenCallback action = delegate
			{
				this.pickup(index);
			};
			transform.DOPause();
			transform.DOMove(vector, 0.5f).SetEase(Ease.OutSine).OnComplete(action);
		}
	}

	public void pickup(object index)
	{
		Vector3 vector = default(Vector3);
		sStatus = "pickup";
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(MainScript.nSwappingIndex, index))
		{
			if (!bPickedUp)
			{
				// This is guarded by bPickedUp, so a repeated pickup counts the ball only once.
				MainScript.nBallsToPickUp--;
				bPickedUp = true;
			}
			Ball.needDrop = true;
			vector = new Vector3(transform.position.x, 3f, transform.position.z);
			// Parenting hangs the ball 1 unit under the drone, so every later move takes it along.
			oBall.transform.parent = this.transform;
			oBall.transform.localPosition = new Vector3(0, -1f, 0);
			TweenCallback action = delegate
			{
				this.carry(index);
			};
			transform.DOPause();
			transform.DOMove(vector, 0.5f).SetEase(Ease.InSine).OnComplete(action);
		}
	}

	public void carry(object index)
	{
		Vector3 vector = default(Vector3);
		sStatus = "carry";
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(MainScript.nSwappingIndex, index))
		{
			vector = new Vector3(oBall.transform.position.x, oBall.transform.position.y + 2f, oBall.transform.position.z);
			transform.DOPause();
			transform.DOMove(vector, 1f).SetEase(Ease.OutSine);
		}
	}

	public void reroute(int index, int vDropPointX, int vDropPointY)
	{
		Vector3 vector = default(Vector3);
		sStatus = "reroute";
		if (MainScript.nSwappingIndex == index)
		{
			// The destination is changed mid-flight by a direct 1 s move with no follow-up
			// callback, so the drone simply stops at the new point.
			vDestinationDrop = new Vector3(vDropPointX, 2f, vDropPointY);
			if (MainScript.sGUIMode != "home")
			{
				SoundMovePlay(1);
			}
			transform.DOPause();
			transform.DOMove(vDestinationDrop, 1f).SetEase(Ease.OutSine);
		}
	}

	public void dropTheBall(int vDropPointX, int vDropPointY, int index)
	{
		Vector3 vector = default(Vector3);
		sStatus = "dropTheBall";
		if (MainScript.nSwappingIndex == index)
		{
			vDestinationDrop = new Vector3(vDropPointX, 2f, vDropPointY);
			Quaternion rotation = Ball.sphere.transform.rotation;
			rotation.y = 90f;
			Ball.sphere.transform.rotation = rotation;
			// The drone approaches at height 3 above the drop point; drop then lowers it to height
			// 2.
			vector = new Vector3(vDestinationDrop.x, 3f, vDestinationDrop.z);
			if (MainScript.sGUIMode != "home")
			{
				SoundMovePlay(1);
			}
			TweenCallback action = delegate
			{
				// Passes the swap index it was started for, so drop stops if a newer swap began during
				// the 0.5 s tween.
				this.drop(index);
			};
			transform.DOPause();
			transform.DOMove(vector, 0.5f).SetEase(Ease.OutSine).OnComplete(action);
		}
	}

	public void drop(object index)
	{
		sStatus = "drop";
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(MainScript.nSwappingIndex, index))
		{
			// A negative X destination ends the chain here and leaves the drone hovering with the
			// ball still attached. For example, a drop point of (-1, 4) is never lowered.
			if (vDestinationDrop.x >= 0f)
			{
				TweenCallback action = delegate
				{
					leaveUp(index);
				};
				transform.DOPause();
				transform.DOMove(vDestinationDrop, 0.2f).SetEase(Ease.Linear).OnComplete(action);
			}
		}
	}

	public void leaveUp(object index)
	{
		Vector3 vector = default(Vector3);
		sStatus = "leaveUp";
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(MainScript.nSwappingIndex, index))
		{
			vector = new Vector3(transform.position.x, 3f, transform.position.z);
			// Detaching leaves the ball where it was lowered before the drone climbs away.
			oBall.transform.parent = null;
			if (bPickedUp == true)
			{
				bPickedUp = false;
			}
			TweenCallback action = delegate
			{
				leave(index);
			};
			transform.DOPause();
			transform.DOMove(vector, 0.5f).SetEase(Ease.InSine).OnComplete(action);
		}
	}

	public void leave(object index)
	{
		// This runs before the swap-index check, so on stage 1, level index 0, the selector arrow
		// on ball 0 appears even for a stale chain.
		if (Ball.nBallIndex == 0 && MainScript.oStage.id == "1" && MainScript.oStage.levelIndex == 0)
		{
			MainScript.selector.display(0, "right");
		}
		sStatus = "leave";
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(MainScript.nSwappingIndex, index))
		{
			if (MainScript.sGUIMode != "home")
			{
				SoundMovePlay(3);
			}
			TweenCallback action = delegate
			{
				hide(index);
			};
			transform.DOPause();
			transform.DOMove(vDestinationOrigin, 0.5f).SetEase(Ease.OutSine).OnComplete(action);
		}
	}

	public void hide(object index)
	{
		sStatus = "hide";
		// A null index hides the drone regardless of the current swap.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(index, null) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(MainScript.nSwappingIndex, index))
		{
			transform.gameObject.SetActive(false);
		}
	}

	public virtual void setLook()
	{
		cage.SetActive(!MainScript.IsIndieMode);
	}
}
