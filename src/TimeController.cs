/*
 * Runs an in-game clock at 180 game seconds per real second. It shows HH:MM in the Text on this
 * object and turns the sun about its y axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeController : MonoBehaviour {

    public GameObject sun;
    public float actualTime;


    private void Update()
    {
        actualTime += (Time.deltaTime * 180f);
        // 86400 is one day in seconds, so the clock wraps past midnight.
        if (actualTime > 86400)
            actualTime -= 86400;
        // For example, actualTime 45300 gives 755 minutes and hours 12, then 755 % 60 = 35
        // minutes, which displays as "12:35".
        float minutes = Mathf.FloorToInt(actualTime / 60), hours = Mathf.FloorToInt(minutes / 60);
        minutes = Mathf.FloorToInt(minutes % 60);

        GetComponent<Text>().text = (hours < 10 ? "0": string.Empty) + hours.ToString() + ":" + (minutes < 10 ? "0" : string.Empty) + minutes.ToString();
        

        // 0.75 degrees per real second is one turn per game day.
        sun.transform.Rotate(0, 0.75f * Time.deltaTime, 0);
    }
}
