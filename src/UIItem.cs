/*
 * Displays one item slot. The quality enum, cast to an int, picks which entry in each parallel
 * list of backgrounds, frames, texts and fill images stays active while the rest are hidden.
 * SetCompleteAmount shows a progress fill of piece over max.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIItem : MonoBehaviour
{
    public GameObject EmptyRoot = null;
    public GameObject ShowRoot = null;

    public Image Icon = null;
    public Text Name = null;
    public List<GameObject> QualityBacks = null;
    /// <summary>
    /// SetQualtity reads this at the same index as QualityBacks, so it needs at least as many
    /// entries.
    /// </summary>
    public List<GameObject> QualityFronts = null;
    public List<GameObject> QualityTexts = null;
    public List<Image> completeAmounts = null;
    public GameObject New = null;    // 신규

    public GameObject CompleteRoot = null;
    public Text CompleteCount = null;
    public GameObject Equip = null;
    public GameObject CanEquip = null;

    public void SetQualtity(ItemQuality qualtity)
    {
        for (int i = 0; i < QualityBacks.Count; i++)
        {
            // At most one index matches, so a quality whose int value lies outside the list range
            // leaves every entry hidden.
            if (i == (int)qualtity)
            {
                QualityBacks[i].SetActive(true);
                QualityFronts[i].SetActive(true);
            }
            else
            {
                QualityBacks[i].SetActive(false);
                QualityFronts[i].SetActive(false);
            }
        }

        for (int i = 0; i < QualityTexts.Count; i++)
        {
            if (i == (int)qualtity)
            {
                QualityTexts[i].SetActive(true);
            }
            else
            {
                QualityTexts[i].SetActive(false);
            }
        }
    }

    public void SetCompleteAmount(ItemQuality qualtity, float piece, float max)
    {
        // The loop bound comes from QualityTexts, so completeAmounts needs at least that many
        // entries.
        for (int i = 0; i < QualityTexts.Count; i++)
        {
            if (i == (int)qualtity)
            {
                completeAmounts[i].gameObject.SetActive(true);
                // For example, piece 3 and max 10 give a fill of 0.3.
                completeAmounts[i].fillAmount = piece / max;
            }
            else
            {
                completeAmounts[i].gameObject.SetActive(false);
            }
        }
    }
}
