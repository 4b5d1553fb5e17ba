/*
 * Fills a month grid of day buttons, choosing a prefab for each day from that month's day levels
 * and their completion, and lets the player page between months. The shown month lives in a static
 * field, so it carries over when the panel is created again. Start seeds it with the current month
 * once, and every change goes through Reload, which rebuilds all buttons.
 */
using UnityEngine;
using System;
using Quest1.Level;
using UnityEngine.UI;

public class CalendarDatesPanel : MonoBehaviour {

    public GameObject CompletedDateButton;
    public GameObject DefaultDateButton;
    public GameObject DisableDateButton;
    public GameObject TodayDateButton;
    public GameObject MonthText1;
    public GameObject MonthText2;

    /// <summary>
    /// MinValue marks "not yet set"; otherwise it holds the first day of the shown month.
    /// </summary>
    static DateTime curMonth = DateTime.MinValue;

	void Start () {
        if (curMonth == DateTime.MinValue)
        {
            var now = DateTime.Now;
            // Steps back to day 1 of this month, keeping the time of day.
            curMonth = now.AddDays(-now.Day + 1);
        }
        Reload();
	}

    private void Reload()
    {
        foreach (Transform child in this.transform)
        {
            // Clears the previous month's buttons before building the new ones.
            GameObject.Destroy(child.gameObject);
        }

        MonthText1.GetComponent<Text>().text = curMonth.ToString("MMMM yyyy");
        MonthText2.GetComponent<Text>().text = curMonth.ToString("MMMM yyyy");

        var dayLevels = Quest1.ResourceManagerBehaviour.levelManager.GetLevelsByMonthIDs(curMonth);
        DateTime day = curMonth.AddDays(-curMonth.Day + 1);
        // Columns follow DayOfWeek with Sunday as 0, and a new row starts after Saturday.
        int currentColumn = (int) day.DayOfWeek;
        int maxCols = 7;
        int currentRow = 0;
        while (day.Month == curMonth.Month)
        {
            GameObject dayObj = null;            
            // Days with a level pick a prefab in this order: completed, today, future (disabled),
            // otherwise past and playable. Days without a level are disabled and get no level id.
            if (dayLevels.ContainsKey(day.Date))
            {
                string dayLevelId = dayLevels[day.Date];
                if (Quest1.ResourceManagerBehaviour.levelManager.IsLevelCompleted(dayLevelId))
                {
                    dayObj = (GameObject)GameObject.Instantiate(CompletedDateButton, new Vector3(0, 0, 0), Quaternion.identity);
                }
                else if (day.Date == DateTime.Now.Date)
                {
                    dayObj = (GameObject)GameObject.Instantiate(TodayDateButton, new Vector3(0, 0, 0), Quaternion.identity);
                }
                else if (day > DateTime.Now.Date)
                {
                    dayObj = (GameObject)GameObject.Instantiate(DisableDateButton, new Vector3(0, 0, 0), Quaternion.identity);
                }
                else
                {
                    dayObj = (GameObject)GameObject.Instantiate(DefaultDateButton, new Vector3(0,0,0), Quaternion.identity);
                }

                var script = dayObj.GetComponent<DayLevelButton>();
                if (script != null)
                {
                    script.DayLevelID = dayLevelId;
                }
            }
            else
            {
                dayObj = (GameObject)GameObject.Instantiate(DisableDateButton, new Vector3(0, 0, 0), Quaternion.identity);
            }
                        
            dayObj.transform.SetParent(this.gameObject.transform);
            // Column 3 is centred at x = 0 with 90 units per column, so Sunday sits at -270 and
            // Saturday at 270; rows step down by 72 from y = -30.
            int posX = (currentColumn - 3) * 90;
            int posY = -30 - currentRow*72;
            dayObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(posX, posY, 0);
            dayObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            dayObj.GetComponentInChildren<Text>().text = day.Day.ToString();
            currentColumn++;
            if (currentColumn >= maxCols)
            {
                currentColumn = 0;
                currentRow = currentRow + 1;
            }
            day = day.AddDays(1);
        }
    }

    public void PrevMonth()
    {
        // Paging back stops at a fixed earliest month.
        if (curMonth.Year == 2016 && curMonth.Month == 6)
        {
            return;
        }
        curMonth = curMonth.AddMonths(-1);
        Reload();
    }

    public void NextMonth()
    {
        DateTime now = DateTime.Now;
        // Paging forward stops at the current month.
        if (curMonth.Year == now.Year)
        {
            if (curMonth.Month == now.Month)
            {
                return;
            }
        }
        curMonth = curMonth.AddMonths(1);
        Reload();
    }
}
