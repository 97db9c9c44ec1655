/*
 * Draws the small tryte grid: six cells in a two-by-three block and nine lynes, each lyne switched
 * on from the selected tryte's _small flags. The object shows only for trytes with a negative
 * special id. Layout happens in OnSizesSetUp on UIUtil's size event. OnTryteChanged relies on
 * lyne_widgets, which exists only after both length checks pass.
 */
using UnityEngine;

public class TryteGridSmall : MonoBehaviour
{
	public Transform[] cells;
	public Transform[] lynes;
	public float dist = .5f;
	
	//Privates
	private UIUtil _UIutil;
	private UIWidget[] lyne_widgets;

	// Use this for initialization
	void Awake () 
	{
		_UIutil = transform.root.GetComponent<UIUtil>();
		_UIutil.EventSizesSetUp += OnSizesSetUp;
		MonoSingleton<StateTryteView>.Instance.EventSelectedTryteChanged += OnTryteChanged;
	}
	
	void OnTryteChanged()
	{
		TryteCodeObject tryte_code_object = MonoSingleton<TryteManager>.Instance.code._codes[MonoSingleton<StateTryteView>.Instance._selected_tryte];
		if(tryte_code_object._special_id >= 0)
		{
			if(gameObject.activeSelf) gameObject.SetActive(false);
		}else
		{
			if(!gameObject.activeSelf) gameObject.SetActive(true);
			bool[] selected_lynes = tryte_code_object._small;
			for(int i=0; i<lyne_widgets.Length; i++)
			{
				// Index i of _small drives lynes[i], so the array needs at least nine entries.
				lyne_widgets[i].enabled = selected_lynes[i];
			}
		}
	}
	
	void OnSizesSetUp()
	{
		if(cells.Length != 6)
		{
			Debug.Log("Cells not correct length");
			return;
		}
		float cell_width_small_world = Mathf.RoundToInt(_UIutil.GetPixelWorldUnitSize(new IntVector2(4,8)) *dist);
		float lyne_width_small_world = Mathf.RoundToInt(_UIutil.GetPixelWorldUnitSize(new IntVector2(4,8)) *dist*.5f);
		//Setup Cells
		Vector3 start_pos = new Vector3(-cell_width_small_world/2f, -cell_width_small_world, 0);
		//Do cell layout
		for(int i=0; i<2; i++)
		{
			for(int j=0; j<3; j++)
			{
				cells[i*3 +j].localPosition = start_pos + new Vector3(cell_width_small_world*i, cell_width_small_world*j, 0);
			}
		}
		
		if(lynes.Length != 9)
		{
			Debug.Log("Lynes not correct length");
			return;
		}
		// These are the same nine offsets TryteGridHintSS uses.
		lynes[0].localPosition = new Vector3(-lyne_width_small_world,	 lyne_width_small_world, 0);
		lynes[1].localPosition = new Vector3(0,				   -cell_width_small_world, 0);
		lynes[2].localPosition = new Vector3(0,					lyne_width_small_world, 0);
		lynes[3].localPosition = new Vector3(0,					cell_width_small_world, 0);
		lynes[4].localPosition = new Vector3(-lyne_width_small_world,	-lyne_width_small_world, 0);
		lynes[5].localPosition = new Vector3(0,					-lyne_width_small_world, 0);
		lynes[6].localPosition = new Vector3(lyne_width_small_world, lyne_width_small_world, 0);
		lynes[7].localPosition = new Vector3(lyne_width_small_world,	-lyne_width_small_world, 0);
		lynes[8].localPosition = new Vector3(0,					0, 0);
		lyne_widgets = new UIWidget[9];
		for(int i=0;i<lynes.Length;i++)
		{
			lyne_widgets[i] = lynes[i].GetComponent<UIWidget>();
			lyne_widgets[i].enabled = false;
		}
		
	}
}
