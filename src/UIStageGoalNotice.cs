/*
 * Shows the stage number and its goal score, then hides itself SHOW_TIME seconds later through
 * Unity's Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage's goal shown at its start for 2 seconds.
/// </summary>
public class UIStageGoalNotice : MonoBehaviour
{
    private const float SHOW_TIME = 2f;

    public Text stageNum;
    public Text goal;

    //-----------------------------------------------------------------------
    public void Show(int stageId, int goalTotalScore)
    {
        stageNum.text = stageId.ToString();
        goal.text = goalTotalScore.ToString();
        gameObject.SetActive(true);
        // Cancelling first means a repeated Show restarts the two seconds instead of being hidden
        // early by the earlier call.
        CancelInvoke();
        Invoke("Hide", SHOW_TIME);
    }

    //-----------------------------------------------------------------------
    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
