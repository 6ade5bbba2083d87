using System;

/// <summary>
/// The cloud mode's data; the code keeps one and reads nothing from it.
/// </summary>
[Serializable]
public class Cloud
{
}
