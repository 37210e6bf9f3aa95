// P10: the timers on the engine clock, DebugLog's colours and the singletons kept across scenes.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Singleton component that counts its _Awake calls, to show whether a second copy in a later scene
/// runs one on the kept instance.
/// </summary>
public class Keeper : InstanceMonoBase<Keeper>
{
    public int awakes;
    protected override void _Awake() { awakes++; }
}

public class EngineTests
{
    /// <summary>
    /// Each test starts at engine time zero with no Keeper, because the static Instance outlives
    /// objects from earlier tests.
    /// </summary>
    public EngineTests() { Engine.Reset(); Keeper.Instance = null; }

    [Fact]
    public void P10_IntervalTimeFiresAfterItsIntervalAndDropsLateness()
    {
        var t = new IntervalTime(1f);
        var start = new IntervalTime(0.2f, 1f);
        start.ForceNextTime();
        Assert.False(start.IsNextTime);            // strictly after: not at time zero itself
        // At 0.5 s, t (due at 1 s) is not yet due, while the forced timer is.
        Engine.Run(0.5f);
        Assert.False(t.IsNextTime);
        Assert.True(start.IsNextTime);
        Engine.Run(0.8f);                          // 1.3 s
        // The read at 1.3 s fires, and the next deadline becomes 1.3 + 1 = 2.3 rather than 2, so
        // the 0.3 s of lateness is dropped.
        Assert.True(t.IsNextTime);
        // A read that fires moves the deadline, so an immediate second read is false.
        Assert.False(t.IsNextTime);
        Assert.Equal(2.3f, t.nextTime, 3);         // counted from the late read
        // Forcing makes the timer due on the next read without any time passing.
        t.ForceNextTime();
        Assert.True(t.IsNextTime);
    }

    [Fact]
    public void P10_HighIntervalTimeKeepsItsGrid()
    {
        // Unlike IntervalTime, deadlines stay on multiples of the interval, so a late read at 1.3
        // s still schedules 2 s.
        var t = new HighIntervalTime(1f);
        Assert.True(t.IsNextTime);                 // due at zero
        Assert.False(t.IsNextTime);
        Engine.Run(1.3f);
        Assert.True(t.IsNextTime);
        Assert.Equal(2f, t.nextTime, 3);           // 1.3 + 1 - 0.3
        Assert.False(t.IsNextTime);
    }

    [Fact]
    public void P10_IntervalRandomTimeRollsOnlyWhenAsked()
    {
        // Deadline rolled between 2 and 3 s. IsNextTime only reads it; IsAutoNextTime also rolls a
        // new deadline when due.
        var t = new IntervalRandomTime(2f, 3f);
        Assert.False(t.IsNextTime);                // not past zero yet
        Engine.Frame();
        Assert.True(t.IsNextTime);
        Assert.True(t.IsNextTime);                 // checking leaves the deadline
        Assert.True(t.IsAutoNextTime);
        Assert.InRange(t.nextTime, Time.time + 2f, Time.time + 3f);
        Assert.False(t.IsAutoNextTime);
        // 3.1 s passes even the largest roll of 3 s.
        Engine.Run(3.1f);
        Assert.True(t.IsNextTime);
    }

    [Fact]
    public void P10_DebugLogWrapsInColourTags()
    {
        // DebugLog writes through Console here, so swapping Console.Out captures its lines. The
        // finally block restores the writer even if a call throws.
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { DebugLog.Red("a"); DebugLog.Purple("b"); DebugLog.Log("c"); }
        finally { Console.SetOut(old); }
        // Red and Purple wrap the text in rich-text colour tags, while Log writes it plain, one
        // line per call.
        Assert.Equal(new[] { "<color=red>a</color>", "<color=purple>b</color>", "c" },
            sw.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void P10_SingletonsStayOneAcrossScenes()
    {
        Assert.Same(CSingleton<System.Text.StringBuilder>.Instance, CSingleton<System.Text.StringBuilder>.Instance);

        var first = new GameObject("First").AddComponent<Keeper>();
        Assert.Same(first, Keeper.Instance);
        // Loading another scene first checks that the first Keeper survives the scene change.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        var second = new GameObject("Second").AddComponent<Keeper>();
        // Destruction completes at the frame, and Unity's == reports a destroyed object as null.
        Engine.Frame();
        Assert.True(second == null);               // the newcomer destroys its own object
        Assert.True(first != null);
        Assert.Same(first, Keeper.Instance);
        // Only the first copy's _Awake ran, once.
        Assert.Equal(1, first.awakes);

        UnityEngine.Object.Destroy(first.gameObject);
        Engine.Frame();
        var third = new GameObject("Third").AddComponent<Keeper>();
        Assert.Same(third, Keeper.Instance);       // a destroyed instance counts as none
    }
}
