/*
 * Shows the tryte count padded to three digits, refreshed on each count update and once in Start.
 */
using UnityEngine;

public class TryteLabel : MonoBehaviour
{
	//Exposed Publics
	public bool show_total = true;
	
	//Privates
	private UILabel _label;
	
	// Use this for initialization
	void Awake () 
	{
		_label = GetComponent< UILabel >();
		MonoSingleton<TryteManager>.Instance.EventTryteCountUpdated += OnTryteCountUpdated;
	}
	void Start()
	{
		OnTryteCountUpdated();
	}
	
	void OnTryteCountUpdated()
	{
		int count = MonoSingleton<TryteManager>.Instance.GetTryteCount();
		string out_string = count.ToString();
		// For example, 7 becomes "007" and 42 becomes "042", while 100 or more is left as is.
		if(count < 100) {out_string = '0' + out_string; if(count < 10) out_string = '0' + out_string;}
		// "/max" is added only when show_total is set and the count is 50 or more.
		if(show_total && MonoSingleton<TryteManager>.Instance.GetTryteCount() >= 50)
		{
			out_string = out_string + "/" + TryteManager._max_count.ToString();
		}
		_label.text = out_string;
	}
}
