using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the code list's scroll view: one pooled TryteViewLabel entry per found code, down the list
/// from the top of the clip.
/// </summary>
public class ScrollGridsView : MonoBehaviour
{
	public SpawnPool pool;
	public Transform prefab;

	[HideInInspector]
	public float _pixel_world_unit;

	List<TryteViewLabel> _entries = new List<TryteViewLabel>();

	public void Show(int a_Count)
	{
		while (_entries.Count < a_Count)
			_entries.Add(pool.Spawn(prefab).GetComponent<TryteViewLabel>());

		// Rows are half a cell high, as each entry's collider.
		float row = _pixel_world_unit * 0.5f;
		float top = GetComponent<UIPanel>().clipRange.w * 0.5f - row * 0.5f;
		for (int i = 0; i < _entries.Count; i++)
		{
			_entries[i].gameObject.SetActive(i < a_Count);
			if (i >= a_Count) continue;
			_entries[i].transform.localPosition = new Vector3(0f, Mathf.RoundToInt(top - i * row), 0f);
			_entries[i].SetTryte(MonoSingleton<TryteManager>.Instance.GetTryteClueID(i), _pixel_world_unit, GetComponent<UIScrollView>());
		}
	}
}
