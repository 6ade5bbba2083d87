using System;
using UnityEngine;

/// <summary>
/// The undo icon of the game panel; the code keeps a reference and calls nothing on it.
/// </summary>
[Serializable]
public class jsUndoIcon : MonoBehaviour
{
}
