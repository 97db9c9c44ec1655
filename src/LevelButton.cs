/*
 * Raises EventButtonPressed with this button's levelID whenever ButtonPressed runs, passing
 * nothing else.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
    
    public event Delegates.IntDelegate EventButtonPressed;

    public int levelID;

    private void ButtonPressed() {
        if (EventButtonPressed != null) {
            EventButtonPressed(levelID);
        }
    }

} // LevelButton
