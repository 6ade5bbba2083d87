using UnityEngine;

/// <summary>
/// Math helpers.
/// </summary>
public static class MathS
{
	/// <summary>
	/// Lerp without clamping t, so t above 1 overshoots b and t below 0 goes back past a.
	/// </summary>
	public static Vector3 Vector3LerpU(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}
}
