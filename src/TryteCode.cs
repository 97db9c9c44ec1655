/*
 * Serialized per-tryte bit patterns and special ids, stored as an array in a ScriptableObject
 * asset.
 */
using UnityEngine;

[System.Serializable]
public class TryteCodeObject {
	public bool[] _small;
	public bool[] _large;
	/// <summary>
	/// GetTryteName treats any value of 0 or more as special.
	/// </summary>
	public int _special_id = -1;
}

public class TryteCode : ScriptableObject {
	public TryteCodeObject[] _codes;
}
