// A button that opens one stage of a game type.
using UnityEngine;

public class StageButton : MonoBehaviour
{
	public StateGame.GameType gameType;

	public void SetStage(int a_Stage) { throw new System.NotImplementedException(); }
}
