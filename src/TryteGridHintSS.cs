/*
 * Shows which of nine lynes are set, for trytes whose special id is at least 0 and below
 * kCellSmall. OnSizesSetUp, on UIUtil's size event, places six cells in a two-by-three grid and
 * nine lynes among them, then hides every lyne. OnTryteChanged shows or hides the object and turns
 * each lyne on from the selected tryte's _small flags. It relies on lyne_widgets, which is only
 * built once both length checks pass.
 */
using UnityEngine;

public class TryteGridHintSS : MonoBehaviour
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
		if(tryte_code_object._special_id >= 0 && tryte_code_object._special_id < (int)TryteManager.TryteBits.kCellSmall)//Check for ss
		{
			if(!gameObject.activeSelf) gameObject.SetActive(true);
			bool[] selected_lynes = MonoSingleton<TryteManager>.Instance.code._codes[MonoSingleton<StateTryteView>.Instance._selected_tryte]._small;
			for(int i=0; i<lyne_widgets.Length; i++)
			{
				// Index i of _small drives lynes[i], so the array needs at least nine entries.
				lyne_widgets[i].enabled = selected_lynes[i];
			}
		}else
		{
			if(gameObject.activeSelf) gameObject.SetActive(false);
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
		// Rounded apart from the cell width. For example, a unit size of 44 with dist 0.5 gives
		// cells 22 apart and lyne offsets of 11.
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
		// With cell 22 and lyne 11, lynes sit at 0 or ±11 on x, and at 0, ±11 or ±22 on y. So
		// lynes[1] is at (0, -22), lynes[3] at (0, 22) and lynes[8] at the origin.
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
