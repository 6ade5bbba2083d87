/// <summary>
/// Two-value mode choice with automatic as 0 and manual as 1.
/// </summary>
[System.Serializable]
public enum Season
{
    Auto = 0,
    Manual = 1,
}
