/*
 * Drives a shot gauge: a slider that drains as shots are used, up to three star markers placed
 * along it, and a shots label. GaugeUpdate measures the shot count against a limit equal to the
 * first positive star threshold plus 20%. It tweens the slider through iTween, which calls
 * GaugeUpdateCallback on each step, and when the count is zero it repositions the markers. Show
 * and Hide hand off to the sibling GUIAnim, which Awake caches along with the MainScript
 * reference.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GaugePanel : MonoBehaviour
{
	private MainScript MainScript;
	private GUIAnim GUIAnim;
	public TextMeshProUGUI ShotsCounter;
	public Button[] Stars = new Button[3];
	public TextMeshProUGUI[] StarsCounters = new TextMeshProUGUI[3];
	public Slider Slider;

	public virtual void Awake()
	{
		MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
		GUIAnim = GetComponent("GUIAnim") as GUIAnim;
	}


	public virtual void Show()
	{
		gameObject.SetActive(true);
		GUIAnim.MoveIn();
	}

	public virtual void Hide()
	{
		GUIAnim.MoveOut();
	}


	public virtual void ShotsCounterUpdate(object nShotsCount)
	{
		ShotsCounter.text = nShotsCount.ToString();
	}

	public virtual void GaugeUpdate(int nShotsCount, int nStar1, int nStar2, int nStar3)
	{
		int px;
		int px2;
		int tmp;
		int total;
		int star;
		float delta;

		// NUMBER OF STARS CALC AND POUPING THEM
		if (nStar1 > 0) star = nStar1;
		else if (nStar2 > 0) star = nStar2;
		else star = nStar3;

		// Example: a star value of 10 gives total = RoundToInt(12) = 12. If no threshold is
		// positive, star takes nStar3 and total is zero or below, so the whole update is skipped.
		total = Mathf.RoundToInt(star + (0.2f * star));// total = par + 20%
		// A count above the limit leaves the slider, markers and buttons as they were.
		if (total > 0 && nShotsCount <= total)
		{
			px = Mathf.RoundToInt(200/total);
			px2 = Mathf.RoundToInt(px/2);// Un demi SHOOT de marge de chaque côté
			tmp = -1 * (nShotsCount * px);
			// With total 12 and 3 shots, delta is 9/12 = 0.75, so the slider shows the fraction of
			// the limit that remains.
			delta = (float)(total - nShotsCount) / total;// DIVISION OBLIGATOIREMENT sur des FLOATS, sinon résultat sans virgule qui donne '0' toujours
			Hashtable parms = new Hashtable();
			parms.Add("from", Slider.value);
			parms.Add("to", delta);
			parms.Add("time", 0.1f);
			// iTween sends each interpolated value to this method by name, so renaming
			// GaugeUpdateCallback stops the slider from moving.
			parms.Add("onupdate", "GaugeUpdateCallback");
			iTween.ValueTo(gameObject, parms);
			// Markers are placed and labelled only when the count is zero; later calls keep those
			// positions.
			if (nShotsCount == 0)
			{
				if (nStar1 > 0)
				{
					Stars[0].gameObject.SetActive (true);
					delta = (float)(total - nStar1) / total;
					Vector3 pos = Stars[0].transform.localPosition;
					// With total 12 and nStar1 = 10, x = 2/12 * 215 ≈ 35.8; a lower threshold puts
					// its marker further right.
					pos.x = delta * 215;
					Stars[0].transform.localPosition = pos;
					StarsCounters[0].text = nStar1.ToString();
				}
				else
				{
					Stars[0].gameObject.SetActive (false);
				}
				if (nStar2 > 0) {
					Stars[1].gameObject.SetActive(true);
					delta = (float)(total - nStar2) / total;
					Vector3 pos2 = Stars[1].transform.localPosition;
					pos2.x = delta * 215;
					Stars[1].transform.localPosition = pos2;
					StarsCounters[1].text = nStar2.ToString();
				}
				else
				{
					Stars[1].gameObject.SetActive(false);
				}

				if (nStar3 > 0) {
					Stars[2].gameObject.SetActive(true);
					delta = (float)(total - nStar3) / total;
					Vector3 pos3 = Stars[2].transform.localPosition;
					pos3.x = delta * 215;
					Stars[2].transform.localPosition = pos3;
					StarsCounters[2].text = nStar3.ToString();
				}
				else {
					Stars[2].gameObject.SetActive(false);
				}

				// This trick to avoid a strange left-shifting
				Canvas.ForceUpdateCanvases();

			}


			// The three checks run in order, and each one that passes hides the other counters.
			// The highest-indexed star whose threshold the count still meets ends up with the
			// visible counter. It is also moved last among its siblings, so it draws on top.
			if (nShotsCount <= nStar1)
			{
				StarsCounters[0].gameObject.SetActive(true);
				StarsCounters[1].gameObject.SetActive(false);
				StarsCounters[2].gameObject.SetActive(false);

				Stars[0].GetComponent<Button>().interactable = true;
				Stars[0].transform.SetAsLastSibling();

			}
			else
			{
				Stars[0].GetComponent<Button>().interactable = false;
			}
			if (nShotsCount <= nStar2)
			{
				StarsCounters[0].gameObject.SetActive(false);
				StarsCounters[1].gameObject.SetActive(true);
				StarsCounters[2].gameObject.SetActive(false);

				Stars[1].GetComponent<Button>().interactable = true;
				Stars[1].transform.SetAsLastSibling();

			}
			else
			{
				Stars[1].GetComponent<Button>().interactable = false;
			}

			if (nShotsCount <= nStar3)
			{
				StarsCounters[0].gameObject.SetActive(false);
				StarsCounters[1].gameObject.SetActive(false);
				StarsCounters[2].gameObject.SetActive(true);

				Stars[2].GetComponent<Button>().interactable = true;
				Stars[2].transform.SetAsLastSibling();
			}
			else
			{
				Stars[2].GetComponent<Button>().interactable = false;
			}

		}

	}

	public virtual void GaugeUpdateCallback(float newValue)
	{
		Slider.value = newValue;
	}

	public virtual void Main()
	{
	}
}
