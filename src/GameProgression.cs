/*
 * Two asset types chain the content: a progression indexes its stages, and each stage indexes
 * board layouts and carries an id and a reward count.
 */
using UnityEngine;

public class GameProgression : ScriptableObject
{
    public Stage[] _Stages;

    public Stage this[int a_Stage]
    {
        get
        {
            // A null array and an empty array are handled the same way: an error is logged and
            // null is returned, so callers must check for null.
            if(_Stages == null || _Stages.Length <= 0)
            {
                Debug.LogError("No stages found!");

                return null;
            }

            // Valid indices run from 0 to Length-1. Anything else logs and returns null instead of
            // throwing.
            if(a_Stage < 0 || a_Stage >= _Stages.Length)
            {
                Debug.LogError("Tried to fetch stage out of bounds!");

                return null;
            }

            return _Stages[a_Stage];
        }
    }
}

public class Stage : ScriptableObject
{
    public BoardLayout[] _Levels;

    public string stage_id = string.Empty;
    public int reward_count = 1;

    public BoardLayout this[int a_Level]
    {
        get
        {
            if(_Levels == null || _Levels.Length <= 0)
            {
                Debug.LogError("No levels found!");

                return null;
            }

            if(a_Level < 0 || a_Level >= _Levels.Length)
            {
                Debug.LogError("Tried to fetch level out of bounds!");

                return null;
            }

            return _Levels[a_Level];
        }
    }

    public int LevelCount()
    {
        // Returns 0 for a missing array, so it can bound a loop over the indexer without a null
        // check.
        if(_Levels == null)
            return 0;

        return _Levels.Length;
    }
}
