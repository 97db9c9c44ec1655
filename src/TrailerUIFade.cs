/*
 * Fades a set of UI widgets in for one chosen stage and level of a stage-type game, and out again
 * when that level ends or the game is left. Awake hides the object, OnGameEnter subscribes to the
 * level-loaded and ending-level events, and _Active lets Hide run only after a matching Show.
 */
using UnityEngine;

public class TrailerUIFade : MonoBehaviour {

	private UIWidget[] _Widgets;
	public int levelID ;
	
	//Fading
	private bool _Active;
	private Holoville.HOTween.TweenParms _FadeIn;
	private Holoville.HOTween.TweenParms _FadeOut;
	public float fadeTime;
	public float delay;
	[HideInInspector]
	public float _FadeVar;

	public int stageID = 2;

	void Awake () 
	{
		gameObject.SetActive(false);
	}

	void Start () 
	{
	
	}
	
	void OnGameEnter()
	{
		MonoSingleton<StateGame>.Instance.EventLevelLoaded += this.OnLevelLoaded;
		MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.EndingLevel).EventEnter += OnEndLevelEnter;
	}
	
	void OnGameExit()
	{
		MonoSingleton<StateGame>.Instance.EventLevelLoaded -= this.OnLevelLoaded;
		if(_Active)
		{
			_Active = false;
			Hide ();
		}
	}
	
	void OnLevelLoaded()
	{
		if( MonoSingleton<StateGame>.Instance.GetCurrentStage()==stageID &&
		    MonoSingleton<StateGame>.Instance.GetCurrentLevel()==levelID &&
		    MonoSingleton<StateGame>.Instance.gameType == StateGame.GameType.Stage)
		{
			_Active = true;
			Show ();
		}
	}
	
	void OnEndLevelEnter()
	{
		if(_Active)
		{
			_Active = false;
			Hide();
		}
	}
	
	private void Show()
	{
		gameObject.SetActive(true);
		Holoville.HOTween.HOTween.To (this, fadeTime, _FadeIn);
	}
	
	private void Hide()
	{
		Holoville.HOTween.HOTween.To (this, fadeTime, _FadeOut);
	}
	
	/// <summary>
	/// Copies the current _FadeVar into the alpha of every widget. Hide never deactivates the
	/// object, so fading out only lowers alpha.
	/// </summary>
	void OnAnimUpdate()
	{
		for(int i=0; i<_Widgets.Length; ++i)
		{
			_Widgets[i].alpha = _FadeVar;
		}
	}
}
