using UnityEngine;

/// <summary>
/// The player's tryte count (kept in PlayerPrefs), the code table and the order in which trytes
/// unlock its codes.
/// </summary>
public class TryteManager : MonoSingleton<TryteManager> {

	public enum TryteBits { kSS = 0, kCellSmall = 11, kCellLarge = 12, kBitSmall = 13, kZ = 14 }

	public const int _max_count = 999;
	const string _key_count = "tryte_count";

	public TryteCode code;
	public UITryteCountView tryte_count_view;

	public event Delegates.VoidDelegate EventTryteCountUpdated;

	public override void Init() {
		// Each tryte of a stage's reward counts as it lands on the counter.
		foreach (RewardTryte reward in Resources.FindObjectsOfTypeAll<RewardTryte>()) {
			reward.EventOnTryteTweenFinished += OnTryteLanded;
		}
	}

	void OnTryteLanded() {
		AddTryte(1);
	}

	public int GetTryteCount() {
		return PlayerPrefs.GetInt(_key_count, 0);
	}

	public void AddTryte(int n) {
		PlayerPrefs.SetInt(_key_count, Mathf.Min(GetTryteCount() + n, _max_count));
		if (EventTryteCountUpdated != null) EventTryteCountUpdated();
	}

	// Codes unlock in the table's order: the i-th unlocked tryte shows code i.
	public int GetTryteClueID(int i) {
		return i;
	}

	// The i-th tryte of the reward now playing is unlocked after the count so far.
	public int GetToUnlockCode(int i) {
		int place = GetTryteCount() + i;
		return place < code._codes.Length ? GetTryteClueID(place) : -1;
	}
}
