/*
 * The base class watches level loads and starts a tutorial when the stage, level and game type all
 * match its settings. It ends the tutorial at most once per start, either on entering the ending
 * stage or on leaving the game. Tutorial1 fills in both hooks: after a short wait it builds a
 * looping cursor animation that fades in, presses, drags between two grid cells, releases and
 * fades out. Ending the tutorial stops the loop and fades the cursor away.
 */
using UnityEngine;

using Holoville.HOTween;

/// <summary>
/// A tutorial runs only when the loaded level matches stageID and levelID in a Stage game.
/// Subclasses fill in StartTutorial and EndTutorial.
/// </summary>
public class Tutorial : MonoBehaviour 
{
    public int stageID;
    public int levelID;

    /// <summary>
    /// Set true by a match in OnLevelLoaded; both end paths clear it before calling EndTutorial, so
    /// EndTutorial runs once per start.
    /// </summary>
    private bool _TutorialActive = false;

    protected string cursorUpName = "cursor";
    protected string cursorDownName = "cursor_down";

    void Awake()
    {
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventEnter += this.OnGameEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventExit += this.OnGameExit;
        MonoSingleton<StateGame>.Instance.EventLevelLoaded += this.OnLevelLoaded;
    }

    void OnGameEnter()
    {
        // Added on every entry: StateGame.OnGameExit clears every stage's handlers, so it does not pile up.
        MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.EndingLevel).EventEnter += this.OnEndLevelEnter;
    }

    void OnGameExit()
    {
        if (_TutorialActive) {
            _TutorialActive = false;
            this.EndTutorial();
        }
    }

    void OnLevelLoaded()
    {
        if (MonoSingleton<StateGame>.Instance.GetCurrentStage() == stageID &&
            MonoSingleton<StateGame>.Instance.GetCurrentLevel() == levelID &&
            MonoSingleton<StateGame>.Instance.gameType == StateGame.GameType.Stage)
        {
            _TutorialActive = true;
            this.StartTutorial();
        }        
    }

    void OnEndLevelEnter()
    {
        if (_TutorialActive) {
            _TutorialActive = false;
            this.EndTutorial();
        }
    }


    protected virtual void StartTutorial()
    {
    }

    protected virtual void EndTutorial()
    {
    }
}




public class Tutorial1 : Tutorial
{
    private const float _InitDelay = 1.5f;
    private const float _CursorFadeTime = 0.5f;
    private const float _CursorHoverTime = 1.5f;
    private const float _CursorMoveTime = 2f;

    public UISprite cursorSprite;

    public UIRoot root;

    private Sequence _CursorAnimation;

    private bool _Enabled = false;
    private float _Timer = 0.0f;

    void Start()
    {
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventExit += this.OnGameExit;
    }

    void Update()
    {
        if (_Enabled) {
            _Timer += Time.deltaTime;
            // Waits just over one second after StartTutorial before building and playing the
            // animation; clearing _Enabled stops it from being rebuilt every frame.
            if (_Timer > 1.0f) {
                this.SetUpAnimation();
                _CursorAnimation.Play();
                _Enabled = false;
            }

        }
    }

    void OnGameExit()
    {
        // This runs alongside the base class's own exit handler and hides the cursor at once.
        cursorSprite.alpha = 0.0f;
    }

    protected override void StartTutorial()
    {
        _Enabled = true;
        _Timer = 0.0f;
    }

    protected override void EndTutorial()
    {
        if (_CursorAnimation != null) {
            _CursorAnimation.Complete();
            _CursorAnimation.Kill();
        }
        _CursorAnimation = null;

        // Clearing _Enabled also cancels a start that is still waiting in Update.
        _Enabled = false;

        TweenParms tp = new TweenParms();
        tp.NewProp("alpha", 0.0f);
        HOTween.To(cursorSprite, _CursorFadeTime, tp);
    }

    void SetUpAnimation()
    {
        // Converts pixels to UIRoot units and moves the origin to the screen centre. With
        // manualHeight 720 on a 1920×1080 screen, the factor is 0.667 and the half sizes are 640
        // and 360, so pixel (960,540) maps to (0,0).
        float screenScaleFactor = (float)root.manualHeight / Screen.height;
        float halfScreenHeight = Screen.height * screenScaleFactor * 0.5f;
        float halfScreenWidth = Screen.width * screenScaleFactor * 0.5f;

        // Calculate position given a grid start and end
        Vector3 screenPos = MonoSingleton<Grid>.Instance.GridToWorld(0, 1);
        Vector3 endPos = MonoSingleton<Grid>.Instance.GridToWorld(2, 1);
        
        screenPos = Camera.main.WorldToScreenPoint (screenPos);
        screenPos.x *= screenScaleFactor;
        screenPos.y *= screenScaleFactor;
        screenPos.x -= halfScreenWidth;
        screenPos.y -= halfScreenHeight;

        // Rounding keeps the sprite on whole-unit positions.
        screenPos.x = Mathf.RoundToInt(screenPos.x);
        screenPos.y = Mathf.RoundToInt(screenPos.y);

        endPos = Camera.main.WorldToScreenPoint(endPos);
        endPos.x *= screenScaleFactor;
        endPos.y *= screenScaleFactor;
        endPos.x -= halfScreenWidth;
        endPos.y -= halfScreenHeight;

        endPos.x = Mathf.RoundToInt(endPos.x);
        endPos.y = Mathf.RoundToInt(endPos.y);


        SequenceParms sp = new SequenceParms();
        // A loop count of -1 repeats the sequence without end, restarting from the first step,
        // until EndTutorial kills it.
        sp.Loops(-1, LoopType.Restart);

        _CursorAnimation = new Sequence(sp);

        cursorSprite.alpha = 0.0f;
        cursorSprite.transform.localPosition = screenPos;

        // Set off at specific intervals
        _CursorAnimation.AppendInterval(_InitDelay);

        // Fade in
        TweenParms tp = new TweenParms();
        tp.NewProp("alpha", 1.0f);
        // Timeline: the 1.5 s wait ends with the fade-in at 2.0 s, and the hover ends at 3.5 s
        // with the press at 3.5 - 0.75 = 2.75 s. The move ends at 5.5 s and the second hover at
        // 7.0 s with the release at 6.25 s. The fade-out ends at 7.5 s.
        _CursorAnimation.Append(HOTween.To(cursorSprite, _CursorFadeTime, tp));

        // Wait a bit
        _CursorAnimation.AppendInterval(_CursorHoverTime);

        // Change "pressed" down
        _CursorAnimation.InsertCallback(_CursorAnimation.duration - _CursorHoverTime * 0.5f, this.SetCursorDown);

        // Move hand to the target position
        tp = new TweenParms();
        tp.NewProp("localPosition", endPos);
        tp.Ease(EaseType.EaseInOutQuad);
        _CursorAnimation.Append(HOTween.To(cursorSprite.transform, _CursorMoveTime, tp));

        // Wait 
        _CursorAnimation.AppendInterval(_CursorHoverTime);

        // Change the cursor back to unpressed
        _CursorAnimation.InsertCallback(_CursorAnimation.duration - _CursorHoverTime * 0.5f, this.SetCursorUp);

        // Fade out
        tp = new TweenParms();
        tp.NewProp("alpha", 0.0f);
        // Each pass ends with the cursor fully faded out.
        _CursorAnimation.Append(HOTween.To(cursorSprite, _CursorFadeTime, tp));
    }

    void SetCursorDown()
    {
        cursorSprite.spriteName = cursorDownName;
    }

    void SetCursorUp()
    {
        cursorSprite.spriteName = cursorUpName;
    }

}
