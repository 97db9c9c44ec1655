/*
 * For generated levels, shows the seed and the grid size as "sizex:sizey" whenever a level loads;
 * any other game type hides and clears the label.
 */
using UnityEngine;

public class LableGeneration : MonoBehaviour {

    private UILabel _Label;

	// Use this for initialization
	void Awake () {
        _Label = GetComponent<UILabel>();
	}
	
    void Start() {
        StateGame.Instance.EventLevelLoaded += OnLevelLoaded;
    }

    private void OnLevelLoaded() {
        if (StateGame.Instance.gameType == StateGame.GameType.Generate) {
            _Label.alpha = 1;
            _Label.text = "Seed: " + Generation.Instance._Seed + "\n" + Generation.Instance.sizex + ":" + Generation.Instance.sizey;
        }
        else {
            _Label.alpha = 0;
            _Label.text = string.Empty;
        }
    }

}
