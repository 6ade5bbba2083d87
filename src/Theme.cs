using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage's look: wall textures and props, loaded from Resources under themes/codeName/.
/// </summary>
[Serializable]
public class Theme
{
	public string codeName;
	// Walls pick one of these four at random.
	public Texture[] textures;
	// Prop prefabs and their shown size, keyed by the grid's prop letter.
	public Dictionary<string, GameObject> props;
	public Dictionary<string, Vector3> propScale;

	public Theme()
	{
		codeName = string.Empty;
	}

	public virtual void load(string name)
	{
		GameObject prop;
		codeName = name;
		textures = new Texture[4];
		for (int i = 0; i < textures.Length; i++)
			textures[i] = Resources.Load("themes/" + name + "/textures/wall" + i) as Texture;
		props = new Dictionary<string, GameObject>();
		propScale = new Dictionary<string, Vector3>();
		foreach (string propType in new string[] {"a", "b", "c", "d", "e", "f"})
		{
			prop = Resources.Load("themes/" + name + "/props/" + propType) as GameObject;
			props[propType] = prop;
			// The prefab's own scale is the size propShow grows the prop to.
			propScale[propType] = prop.transform.localScale;
		}
	}
}
