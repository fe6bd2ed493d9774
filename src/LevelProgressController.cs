/*
 * Draws one point of a level progress bar and marks it finished once a later index is reached.
 */
using UnityEngine;

public class LevelProgressController : MonoBehaviour
{
    public SpriteWidget PointSp;
    public SpriteWidget FinishSp;
    int CurIndex = 0;

    public void UpdateFinishState(int finishedIndex)
    {
        // The test is strictly less: with finishedIndex 3, points 0, 1 and 2 show finished and
        // point 3 does not.
        if (CurIndex < finishedIndex)
        {
            FinishSp.enabled = true;
        }
        else
        {
            FinishSp.enabled = false;
        }
    }

    public void SetInfo(int index, bool special)
    {
        CurIndex = index;
        if (special)
        {
            PointSp.spriteName = "Level_Progress_Point_F";
        }
        else
        {
            PointSp.spriteName = "Level_Progress_Point";
        }
        FinishSp.enabled = false;
    }
}
