using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stored account's button: the profile picture and first name.
/// </summary>
[Serializable]
public class jsAccount : MonoBehaviour
{
	public Image picture;
	public TextMeshProUGUI label;

	public virtual void AccountUpdate(Texture2D pic, string name)
	{
		// Accounts without a cached picture keep the button's default image.
		if (pic != null)
		{
			// Same as FBPanel.SetPicture: the lower-left 90×90 pixels are used.
			picture.sprite = Sprite.Create(pic, new Rect(0f, 0f, 90f, 90f), default(Vector2));
		}
		label.text = name;
	}
}
