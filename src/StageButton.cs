// A stage button of the daily screen: shows its stage's id, and a tap opens that stage's level select.
using UnityEngine;

public class StageButton : MonoBehaviour
{
	public StateGame.GameType gameType;
	public UILabel label;

	int _stage;

	public void SetStage(int a_Stage)
	{
		_stage = a_Stage;
		GameProgression p = gameType == StateGame.GameType.Daily ? MonoSingleton<OnlineManager>.Instance.progression : MonoSingleton<GSM>.Instance.normal_progression;
		label.text = p[a_Stage].stage_id;
	}

	// The tap's message from this button's collider.
	void OnClick()
	{
		MonoSingleton<StateGame>.Instance.gameType = gameType;
		MonoSingleton<StateGame>.Instance.SetStage(_stage);
		if (gameType == StateGame.GameType.Daily)
			MonoSingleton<StateDailySelect>.Instance.AnimateToLevelSelect();
		else
			MonoSingleton<StateStageSelect>.Instance.AnimateToLevelSelect();
	}
}
