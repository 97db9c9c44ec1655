/*
 * After daily loading completes, labels today's and tomorrow's themes from the day index modulo
 * seven, ThemeManager's stage count and a theme name.
 */
using UnityEngine;

public class DailyUpcomingView : MonoBehaviour {

    public DailyLoadingView loading_view;

    public UILabel label_tomorrow;
    public UILabel label_today;

    private string[] _day_theme = { "simple", "mild", "regular", "complex", "demanding", "random", "random"};
    
    void Awake() {
        loading_view.EventLoadingComplete += OnLoadingComplete;
    }

    private void OnLoadingComplete() {
        int _today = OnlineManager.Instance.GetTodaysDayID();
        label_today.text = GetDayLable(_today);
        // Example: a day ID of 13 gives today index 6, "random", and tomorrow 14 % 7 = 0,
        // "simple".
        label_tomorrow.text = "Tomorrow:\n" + GetDayLable(_today + 1);
    } 

    private string GetDayLable(int day) {
        day = day % 7;
        int num_sets = ThemeManager.Instance.GetNumStagesForDay(day);

        string _value = NumString(num_sets) + " " + _day_theme[day];
        if (num_sets == 1) {
            _value += "\nlevel set";
        }
        else {
            _value += "\nlevel sets";
        }
        return _value;
    }

    private string NumString(int num) {
        // Counts 2 to 4 get their own word; every other count, 1 included, returns "One".
        switch (num) {
            case 1:
            default:
                return "One";
            case 2:
                return "Two";
            case 3:
                return "Three";
            case 4:
                return "Four";
        }
    }

} // DailyUpcomingView
