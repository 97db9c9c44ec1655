/*
 * Base for reward effects queued after a level. On each game entry it subscribes to the reward
 * stage. When that stage starts and ShouldPlay agrees, it waits one frame, plus one more per
 * priority, and then adds itself to the GameView reward stack; e.g. priority 2 means three
 * end-of-frame waits.
 */
using UnityEngine;
using System.Collections;

public class RewardAnimation : MonoBehaviour {

    public int priority;

    void Awake() {
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventEnter += OnGameEnter;
    }

    public virtual void Play() { }

    public virtual bool IsComplete() { return true; }

    protected virtual bool ShouldPlay() { return true; }

    void OnGameEnter() {
        MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.InitRewardTryte).EventEnter += OnInitRewardEnter;
    }

    void OnInitRewardEnter() {
        if (ShouldPlay()) {
            StartCoroutine(AddDelay());
        }
    }

    IEnumerator AddDelay() {
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < priority; i++) {
            yield return new WaitForEndOfFrame();
        }

        MonoSingleton<GameView>.Instance.AddToRewardAnimStack(this);
    }
}
