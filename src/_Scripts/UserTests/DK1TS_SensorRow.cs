/*
 * Shows one finger's row of sensor values as degree labels, with optional check marks.
 */
using UnityEngine;
using UnityEngine.UI;
using SGCore;

using Vect3 = UnityEngine.Vector3;

public class DK1TS_SensorRow : MonoBehaviour
{
    public Text title;
    public Text[] sensorTexts = new Text[] { };
    public GameObject[] checkMarks = new GameObject[] { };

    public string TitleText
    {
        get { return title != null ? title.text : string.Empty; }
        set
        {
            if (title != null)
            {
                title.text = value;
            }
        }
    }


    /// <summary>
    /// Negative or out-of-range indices are skipped, and each array is checked on its own. For
    /// example, 45.678 shows as 45.68°.
    /// </summary>
    public void SetValue(int index, float valueInDeg, bool showCheckmark)
    {
        if(index > -1)
        {
            if(this.sensorTexts.Length > index)
            {
                this.sensorTexts[index].text = System.Math.Round(valueInDeg,2) + "°";
            }

            if(this.checkMarks.Length > index)
            {
                this.checkMarks[index].SetActive(showCheckmark);
            }
        }
    }

}
