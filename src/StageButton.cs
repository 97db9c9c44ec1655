using UnityEngine;

/// <summary>
/// On a LyneButton of the daily screen: shows its stage's id, and its click opens that stage's
/// level select.
/// </summary>
public class StageButton : MonoBehaviour
{
	public StateGame.GameType gameType;

	int _stage;

	void Awake()
	{
		GetComponent<LyneButton>().EventClicked += OnClicked;
	}

	public void SetStage(int a_Stage)
	{
		_stage = a_Stage;
		GameProgression progression = gameType == StateGame.GameType.Daily ? MonoSingleton<OnlineManager>.Instance.progression : MonoSingleton<GSM>.Instance.normal_progression;
		((UILabel)GetComponent<LyneButton>().label).text = progression[a_Stage].stage_id;
	}

	void OnClicked()
	{
		MonoSingleton<StateGame>.Instance.gameType = gameType;
		MonoSingleton<StateGame>.Instance.SetStage(_stage);
		if (gameType == StateGame.GameType.Daily)
			MonoSingleton<StateDailySelect>.Instance.AnimateToLevelSelect();
		else
			MonoSingleton<StateStageSelect>.Instance.AnimateToLevelSelect();
	}
}
