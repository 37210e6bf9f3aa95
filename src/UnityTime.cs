/// <summary>
/// Polls each frame against UnityEngine.Time.time to tell when a timed action is due. IntervalTime
/// reschedules from the moment it is read, so lateness is dropped. HighIntervalTime subtracts the
/// overshoot so the schedule does not drift. IntervalRandomTime picks a random delay between x and
/// y. Reading IsNextTime on the first two, or IsAutoNextTime, moves nextTime, so read it once per
/// check.
/// </summary>
public class IntervalTime
{
    public readonly float interval;//间隔
    
    public float nextTime;//下次执行时间

    public IntervalTime(float _interval)
    {
        interval = _interval;
        nextTime = UnityEngine.Time.time + interval;
    }
    
    public IntervalTime(float start_interval, float _interval)
    {
        interval = _interval;
        nextTime = UnityEngine.Time.time + start_interval;
    }

    //是否下一次tick执行时间
    public bool IsNextTime
    {
        get {
            // The comparison is strict. With interval 2 created at t=1, nextTime is 3. A read at
            // 3.1 returns true and sets nextTime to 5.1.
            if (UnityEngine.Time.time > nextTime)
            {
                nextTime = UnityEngine.Time.time + interval;
                return true;
            }
            return false;
        }
    }
    
    public void ForceNextTime()
    {
        // With nextTime at 0, the next read fires as soon as Time.time is above 0.
        nextTime = 0;
    }
    
}

public class HighIntervalTime
{
    public readonly float interval; //循环间隔

    /// <summary>
    /// Defaults to 0, so the first read fires at once.
    /// </summary>
    public float nextTime; //开始时间

    public HighIntervalTime(float _interval)
    {
        interval = _interval;
    }
    
    //是否下一次tick执行时间
    public bool IsNextTime
    {
        get
        {
            float _diff = UnityEngine.Time.time - nextTime;
            if (_diff >= 0)
            {
                // With interval 1, nextTime 2, read at 2.3: diff 0.3 gives nextTime 3. If diff
                // exceeds interval, nextTime stays in the past and the next read fires again.
                nextTime = UnityEngine.Time.time + interval - _diff;
                return true;
            }
            return false;
        }
    }
}

public class IntervalRandomTime
{
    public readonly UnityEngine.Vector2 time;//区间范围

    public float nextTime;//下次执行时间
    public float x { get { return time.x; } }
    public float y { get { return time.y; } }

    public IntervalRandomTime(float x,float y)
    {
        time = new UnityEngine.Vector2(x, y);
    }
    
    //随机下次时间
    private void RandomNextTime()
    {
        // The float Range includes both ends.
        nextTime = UnityEngine.Time.time + UnityEngine.Random.Range(x,y);
    }
    
    //自动调用下次随机时间
    public bool IsAutoNextTime
    {
        get
        {
            if (nextTime < UnityEngine.Time.time)
            {
                RandomNextTime();
                return true;
            }
            return false;
        }
    }
    
    /// <summary>
    /// Does not reschedule, so it stays true until IsAutoNextTime or a caller moves nextTime.
    /// </summary>
    public bool IsNextTime
    {
        get
        {
            if (nextTime < UnityEngine.Time.time)
            {
                return true;
            }
            return false;
        }
    }
    
}
