/*
 * One selectable entry in a scrolling tryte list. SetTryte binds it to a tryte id and a scroll
 * view, and a click selects that tryte. Each selection change swaps the background and text
 * colour, so only the matching entry is highlighted.
 */
using UnityEngine;

public class TryteViewLabel : MonoBehaviour
{
	public UILabel label;
	public BoxCollider box_collider;
	public UIEventListener event_listener;
	public UIDragScrollView drag_scroll;
	public UIWidget background;
	
	//privates
	private int _tryte_id = -1;
	
	void Awake()
	{
		MonoSingleton<StateTryteView>.Instance.EventSelectedTryteChanged += OnSelectedChanged;
		event_listener.onClick += OnTryteClicked;
	}
	
	void Start()
	{
		background.depth = 0;
		label.depth = 10;
		background.enabled = false;
		label.color = MonoSingleton<GameView>.Instance.splash_pos;
		OnSelectedChanged();
	}
	
	public void SetTryte(int tryte_id, float pixel_world_height, UIScrollView scroll_view)
	{
		//Setup Size to match box collider
		box_collider.size = new Vector3(pixel_world_height*3, pixel_world_height*.5f, 0);
		drag_scroll.scrollView = scroll_view;
		
		_tryte_id = tryte_id;
		label.text = MonoSingleton<StateTryteView>.Instance.GetTryteName(_tryte_id);
		OnSelectedChanged();
	}
	
	void OnTryteClicked(GameObject go)
	{
		MonoSingleton<StateTryteView>.Instance.SetSelectedTryte(_tryte_id);
	}
	
	void OnSelectedChanged()
	{
		if(MonoSingleton<StateTryteView>.Instance._selected_tryte != _tryte_id)
		{
			background.enabled = false;
			label.color = MonoSingleton<GameView>.Instance.splash_pos;
		}else
		{
			background.enabled = true;
			label.color = MonoSingleton<GameView>.Instance.splash_bg;
		}
	}
}
