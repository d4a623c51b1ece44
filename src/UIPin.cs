/*
 * Shows the pins still standing: Init shows every pin, and SetRemainPins hides all of them and
 * then shows only the listed ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPin : MonoBehaviour
{
	[SerializeField]
	List<GameObject> m_Pins = new List<GameObject>();

	public void Init()
	{
		for (int i = 0; i < m_Pins.Count; ++i)
		{
			m_Pins[i].SetActive(true);
		}
	}

	public void SetRemainPins(IList<int> remainPins)
	{
		for (int i = 0; i < m_Pins.Count; ++i)
		{
			m_Pins[i].SetActive(false);
		}

		if (remainPins != null)
		{
			for (int i = 0; i < remainPins.Count; ++i)
			{
				// Pin numbers are one-based, so pin 1 is the first object; values outside 1 to the
				// count are skipped.
				int pin = remainPins[i] - 1;
				if (pin >= 0 && pin <= m_Pins.Count - 1)
				{
					m_Pins[pin].SetActive(true);
				}
			}
		}
	}
}
