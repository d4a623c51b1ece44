/*
 * Shows a stage number and progress toward a goal as a gauge with a moving value marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayStageGoal : MonoBehaviour
{
	public Text stageNum;
	public Text goalValue;
	public Image goalGauge;
	public RectTransform curValuePoint;
	public Text curValue;

	public RectTransform goalStart;
	public RectTransform goalEnd;

	public void SetStageNum(int num)
	{
		stageNum.text = num.ToString();
	}

	public void SetGoal(int goalValue, int curValue)
	{
		this.goalValue.text = goalValue.ToString();

		goalGauge.fillAmount = (float)curValue / goalValue;

		this.curValue.text = curValue.ToString();
		// The marker's x is interpolated between goalStart and goalEnd by the clamped fill, e.g.
		// fill 0.5 with ends at -100 and 100 gives 0; y and z are zero.
		curValuePoint.localPosition = new Vector3(goalStart.localPosition.x + goalGauge.fillAmount * (goalEnd.localPosition.x - goalStart.localPosition.x), 0, 0);
	}
}
