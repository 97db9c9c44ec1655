/*
 * Draws the large tryte grid: nine cells in a three-by-three block centred on the origin, and
 * sixteen lynes among them. Each lyne is switched on from the selected tryte's _large flags. The
 * grid shows only for trytes with a negative special id. OnSizesSetUp runs on UIUtil's size event,
 * and both of its length checks must pass before OnTryteChanged can use lyne_widgets.
 */
using UnityEngine;

public class TryteGridLarge : MonoBehaviour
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
		// Trytes with ids from 0 up to kCellSmall are drawn by TryteGridHintSS and
		// TryteGridHintCellSmall instead.
		if(tryte_code_object._special_id >= 0)//Check for ss
		{
			if(gameObject.activeSelf) gameObject.SetActive(false);
		}else
		{
			if(!gameObject.activeSelf) gameObject.SetActive(true);
			bool[] selected_lynes = tryte_code_object._large;
			for(int i=0; i<lyne_widgets.Length; i++)
			{
				// Index i of _large drives lynes[i], so the array needs at least sixteen entries.
				lyne_widgets[i].enabled = selected_lynes[i];
			}
		}
	}
	
	void OnSizesSetUp()
	{
		if(cells.Length != 9)
		{
			Debug.Log("Cells not correct length");
			return;
		}
		float cell_width_large_world = Mathf.RoundToInt(_UIutil.GetPixelWorldUnitSize(new IntVector2(4,8)) *dist);
		float lyne_width_large_world = Mathf.RoundToInt(_UIutil.GetPixelWorldUnitSize(new IntVector2(4,8)) *dist*.5f);
		//Setup Cells
		Vector3 start_pos = new Vector3(-cell_width_large_world, -cell_width_large_world, 0);
		//Do cell layout
		for(int i=0; i<3; i++)
		{
			for(int j=0; j<3; j++)
			{
				cells[i*3 +j].localPosition = start_pos + new Vector3(cell_width_large_world*i, cell_width_large_world*j, 0);
			}
		}
		
		if(lynes.Length != 16)
		{
			Debug.Log("Lynes not correct length");
			return;
		}
		// Lyne offsets are half a cell step. With w of 22 and lyne 11, each lyne lies midway
		// between two cells (±11) or in line with a row or column (0 or ±22).
		lynes[0].localPosition = new Vector3(cell_width_large_world,		-lyne_width_large_world, 0);
		lynes[1].localPosition = new Vector3(-lyne_width_large_world,		cell_width_large_world, 0);
		lynes[2].localPosition = new Vector3(0,						-lyne_width_large_world, 0);
		lynes[3].localPosition = new Vector3(lyne_width_large_world,		0, 0);
		lynes[4].localPosition = new Vector3(-lyne_width_large_world,		-lyne_width_large_world, 0);
		lynes[5].localPosition = new Vector3(lyne_width_large_world,		lyne_width_large_world, 0);
		lynes[6].localPosition = new Vector3(lyne_width_large_world,		-lyne_width_large_world, 0);
		lynes[7].localPosition = new Vector3(-lyne_width_large_world,		 lyne_width_large_world, 0);
		lynes[8].localPosition = new Vector3(-lyne_width_large_world,		-cell_width_large_world, 0);
		lynes[9].localPosition = new Vector3(-cell_width_large_world,		-lyne_width_large_world, 0);
		lynes[10].localPosition = new Vector3(cell_width_large_world,		lyne_width_large_world, 0);
		lynes[11].localPosition = new Vector3(lyne_width_large_world,		cell_width_large_world, 0);
		lynes[12].localPosition = new Vector3(0,								  lyne_width_large_world, 0);
		lynes[13].localPosition = new Vector3(-cell_width_large_world,	 lyne_width_large_world, 0);
		lynes[14].localPosition = new Vector3(lyne_width_large_world,		-cell_width_large_world, 0);
		lynes[15].localPosition = new Vector3(-lyne_width_large_world,		0, 0);
		lyne_widgets = new UIWidget[lynes.Length];
		for(int i=0;i<lynes.Length;i++)
		{
			lyne_widgets[i] = lynes[i].GetComponent<UIWidget>();
			lyne_widgets[i].enabled = false;
		}
		
	}
}
