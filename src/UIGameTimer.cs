/*
 * Shows remaining time as gauge fill, so 15 of 60 seconds gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameTimer : MonoBehaviour
{
    [SerializeField] private Image m_RemainGauage;

    public void Set(float remainTime, float maxTime) { m_RemainGauage.fillAmount = remainTime / maxTime; }
}
