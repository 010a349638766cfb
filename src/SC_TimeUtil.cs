/*
 * Formats counts of seconds as clock strings, with or without hours and milliseconds, and as
 * spoken Chinese durations.
 */
using UnityEngine;
using System.Net.Sockets;

public class SC_TimeUtil : MonoBehaviour
{
    public static SC_TimeUtil _instance;

    void Start()
    {
        if (_instance == null)
        {

            // Assigned in Start, so _instance stays null until this Start has run.
            _instance = this;

        }
        else
        {
            if (_instance != this)
            {
                Destroy(gameObject);
            }

        }
    }
    /// <summary>
    /// 将时间转换为 00:00:00 格式，int
    /// </summary>
    /// <param name="second"></param>
    /// <returns></returns>
    public string GetSecondString(int second)
    {
        // Hours do not wrap: 3725 gives "01:02:05" and 360000 gives "100:00:00".
        return string.Format("{0:D2}", second / 3600) + ":" + string.Format("{0:D2}", second % 3600 / 60) + ":" + string.Format("{0:D2}", second % 60);
    }


    public string GetSpeechSecondString(int second)
    {
        // Leading zero units are left out: 5 gives "5秒", 65 gives "1分5秒" and 3605 gives "1小时0分5秒".
        if (second / 3600 == 0)
        {
            if (second % 3600 / 60 == 0)
            {
                return string.Format("{0}", second % 60) + "秒";
            }
            else
            {
                return string.Format("{0}", second % 3600 / 60) + "分" + string.Format("{0}", second % 60) + "秒";
            }
        }
        else
        {
            return string.Format("{0}", second / 3600) + "小时" + string.Format("{0}", second % 3600 / 60) + "分" + string.Format("{0}", second % 60) + "秒";
        }

    }
    /// <summary>
    /// 将时间转换为 00:00.000 ，float
    /// </summary>
    /// <param name="second"></param>
    /// <returns></returns>
    public string GetSecondString(float second)
    {
        float total = 0;
        // For values of 1 or more, x % (int)x is the fractional part: 75.25 gives 0.25, so total
        // is 250 milliseconds.
        if (second < 1.000f) total = second * 1000;
        else total = (second % (int)second) * 1000;

        if (float.IsNaN(total)) total = 0;
        // Hours are dropped by the % 3600, so 75.25 formats as "01:15.250" and a whole 75 as
        // "01:15.000".
        if (total == 0)
            return string.Format("{0:D2}", (int)second % 3600 / 60) + ":" + string.Format("{0:D2}", (int)second % 60) + ".000";
        else
            return string.Format("{0:D2}", (int)second % 3600 / 60) + ":" + string.Format("{0:D2}", (int)second % 60) + "." + string.Format("{0:D3}", (int)Mathf.Round(total));
    }


    /// <summary>
    /// 将时间转换为 00:00:00.000 ，float,with hour
    /// </summary>
    /// <param name="second"></param>
    /// <returns></returns>
    public string GetSecondStringForHour(float second)
    {
        float total = 0;
        if (second < 1.000f) total = second * 1000;
        else total = (second % (int)second) * 1000;

        if (float.IsNaN(total)) total = 0;
        // Unlike the overload above, a whole number leaves out the millisecond part: 3725 gives
        // "01:02:05" and 3725.5 gives "01:02:05.500".
        if (total == 0)
            return string.Format("{0:D2}", (int)second / 3600) + ":" + string.Format("{0:D2}", (int)second % 3600 / 60) + ":" + string.Format("{0:D2}", (int)second % 60);
        else
            return string.Format("{0:D2}", (int)second / 3600) + ":" + string.Format("{0:D2}", (int)second % 3600 / 60) + ":" + string.Format("{0:D2}", (int)second % 60) + "." + string.Format("{0:D3}", (int)Mathf.Round(total));
    }
}
