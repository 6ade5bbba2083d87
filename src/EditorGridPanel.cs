/*
 * Builds and maintains a grid of 425 cell buttons, one per entry of MainScript.Walls, and
 * highlights the cells that triggers point at. Create must run before either Display method,
 * because those methods reach the buttons through each wall's gridButtonB link, which Create sets.
 * Both Display methods first clear every cell's marker, then walk the walls and mark each target
 * cell found in a trigger's parallel triggerdataX/triggerdataY coordinate lists.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
		
[Serializable]
public class EditorGridPanel : MonoBehaviour
{
	private MainScript MainScript;
	
	private EditorPanel EditorPanel;
	
	public GameObject GridContainer;
	
	public BtGrid btGridTemplate;
	
	private BtGrid btGrid;
	
	public bool isCreated;
	
	public BtGrid[] items;
	
	/// <summary>
	/// Called from both Awake and Start; the null checks make the second call a no-op.
	/// </summary>
	public virtual void Init()
	{
		if (MainScript == null) MainScript = Camera.main.GetComponent<Camera>().GetComponent("MainScript") as MainScript;
		if (EditorPanel == null) EditorPanel = transform.parent.gameObject.GetComponent("EditorPanel") as EditorPanel;
	}
	
	public virtual void Awake()
	{
		Init();
	}
	
	public virtual void Start()
	{
		Init();
	}
	
	public virtual void Create()
	{
		int i = default(int);
		var childEnumerator = UnityRuntimeServices.GetEnumerator(GridContainer.transform);
		Transform child = default(Transform);
		while (childEnumerator.MoveNext())
		{
			child = (Boo.Lang.Runtime.RuntimeServices.Coerce(childEnumerator.Current, typeof(Transform)) as Transform);
			// Destroy is deferred to the end of the frame, so the old buttons are still present
			// while the new ones are added.
			UnityEngine.Object.Destroy(child.gameObject);
			UnityRuntimeServices.Update(childEnumerator, child);
		}
		// Every button i is linked to MainScript.Walls[i], so Walls must hold at least 425
		// entries. Each button's id equals its wall index, from 0 to 424.
		items = new BtGrid[425];
		i = 0;
		for (; i < 425; i++)
		{
			btGrid = UnityEngine.Object.Instantiate(btGridTemplate);
			btGrid.transform.SetParent(GridContainer.transform, false);
			btGrid.id = i;
			if (MainScript == null) MainScript = Camera.main.GetComponent<Camera>().GetComponent("MainScript") as MainScript;
			MainScript.Walls[i].gridButtonB = btGrid;
			items[i] = btGrid;
		}
		isCreated = true;
	}
	
	public virtual void Show()
	{
		gameObject.SetActive(true);
	}
	
	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public virtual void DisplaySwitchTargets()
	{
		int i = 0;
		int j = 0;
		int index = default(int);
		Wall targetWall = null;
		for (i = 0; i < MainScript.Walls.Length; i++)
		{
			MainScript.Walls[i].gridButtonB.SetSwitchTarget("off");
		}
		for (i = 0; i < MainScript.Walls.Length; i++)
		{
			// Walls whose trigger is "s" or "i" count as switches; their targets are resolved to
			// walls through getItem, using the matching X and Y entries.
			if (MainScript.Walls[i].trigger == "s" || MainScript.Walls[i].trigger == "i")
			{
				for (j = 0; j < MainScript.Walls[i].triggerdataX.length; j++)
				{
					targetWall = MainScript.getItem(MainScript.Walls[i].triggerdataX[j], MainScript.Walls[i].triggerdataY[j]);
					index = targetWall.index;
					targetWall.gridButtonB.SetSwitchTarget("on");
				}
			}
		}
	}
	
	public virtual void DisplayTeleportTargets()
	{
		int i = 0;
		int j = 0;
		int index = default(int);
		Wall targetWall = null;
		for (i = 0; i < MainScript.Walls.Length; i++)
		{
			MainScript.Walls[i].gridButtonB.SetTeleportTarget("off");
		}
		for (i = 0; i < MainScript.Walls.Length; i++)
		{
			// Only walls whose trigger is "d" mark teleport targets.
			if (MainScript.Walls[i].trigger == "d")
			{
				for (j = 0; j < MainScript.Walls[i].triggerdataX.length; j++)
				{
					targetWall = MainScript.getItem(MainScript.Walls[i].triggerdataX[j], MainScript.Walls[i].triggerdataY[j]);
					index = targetWall.index;
					targetWall.gridButtonB.SetTeleportTarget("on");
				}
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
