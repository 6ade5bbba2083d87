using System;
using UnityEngine;

/// <summary>
/// The social network's component of the scene; the code keeps a reference and calls nothing on it.
/// </summary>
[Serializable]
public class jsFacebook : MonoBehaviour
{
}
