using System;

/// <summary>
/// A profile shown in cloud mode; the code holds a list of them and reads nothing from it.
/// </summary>
[Serializable]
public class CloudProfile
{
}
