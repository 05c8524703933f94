using System;

/// <summary>
/// The one clock the game reads for dates kept in the save (cooldowns, deals, offline time).
/// </summary>
public class TimeUtil
{
    private static TimeUtil _instance;

    public static TimeUtil Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TimeUtil();
            }
            return _instance;
        }
    }

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
