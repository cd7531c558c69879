/*
 * Checks ProfilerSettings. ToConfigString writes one "Key value" line per setting, with delays
 * converted to seconds, and CompareSettings names the first differing setting through its ref
 * argument. CloneSettings copies values into lists of its own, and the *Ticks properties turn a
 * delay and its unit into CPU ticks using CPUFrequency. Sample builds the shared settings: a
 * process name, a start trigger on a method call with a 1500 ms delay, and two include patterns.
 */
using System;
using ProcessMonitor;
using Xunit;

public class ProfilerSettingsTests
{
    static ProfilerSettings Sample()
    {
        var p = new ProfilerSettings();
        p.CareForProcessName = true;
        p.ProcessName = "notepad";
        p.TriggerStartEnabled = true;
        p.TriggerStartMethodCall = "Main";
        p.TriggerStartStartDelay = 1500;
        p.TriggerStartStartDelayUnit = ProfilerSettings.TimeUnit.msec;
        p.FilterIncludeList.Add("A.*");
        p.FilterIncludeList.Add("B.*");
        return p;
    }

    [Fact]
    public void ToConfigStringWritesOneKeyValueLinePerSettingInSeconds()
    {
        // Splitting on Environment.NewLine with StringSplitOptions.None keeps every line as
        // written, empty values included.
        string[] lines = Sample().ToConfigString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        Assert.Contains("CareForProcessName True", lines);
        Assert.Contains("ProcessName notepad", lines);
        // 1500 msec is written as 1.5 seconds.
        Assert.Contains("TriggerStartStartDelay 1.5", lines);
        Assert.Contains("TriggerStartMethodCall Main", lines);
        // Sample sets neither of these; they are the values a new ProfilerSettings writes.
        Assert.Contains("TriggerStopCountReturns 1", lines);
        Assert.Contains("TriggerStopStopDelay 0", lines);
        // Include patterns come out one line each, in list order.
        Assert.Equal(new[] { "FilterIncludeList A.*", "FilterIncludeList B.*" }, Array.FindAll(lines, l => l.StartsWith("FilterIncludeList ")));
    }

    [Fact]
    public void DisabledSettingsWriteTheirKeysWithoutValues()
    {
        var p = Sample();
        p.CareForProcessName = false;
        p.TriggerStartEnabled = false;
        string[] lines = p.ToConfigString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        // With the enabling flag off, the key is still written, followed by a space and an empty
        // value.
        Assert.Contains("ProcessName ", lines);
        Assert.Contains("TriggerStartMethodCall ", lines);
    }

    [Fact]
    public void CompareSettingsNamesTheFirstDifference()
    {
        var a = Sample();
        // diff starts as "none", so the first check proves that equal settings leave it untouched.
        string diff = "none";
        Assert.True(a.CompareSettings(a.CloneSettings(), ref diff));
        Assert.Equal("none", diff);

        var b = a.CloneSettings();
        b.TriggerStartMethodCall = "Other";
        Assert.False(a.CompareSettings(b, ref diff));
        // A different method call is reported as "TriggerStartMethodCallValue", not by the
        // property's own name.
        Assert.Equal("TriggerStartMethodCallValue", diff);

        b = a.CloneSettings();
        // Reversing the two patterns counts as a difference, so the list comparison depends on
        // order and not only on contents.
        b.FilterIncludeList.Reverse();
        Assert.False(a.CompareSettings(b, ref diff));
        Assert.Equal("FilterIncludeList", diff);

        b = a.CloneSettings();
        b.FilterIncludeList.Add("C.*");
        Assert.False(a.CompareSettings(b, ref diff));
        Assert.Equal("FilterIncludeList", diff);

        b = a.CloneSettings();
        b.DebugMode = ProfilerSettings.DebugLevel.Info;
        Assert.False(a.CompareSettings(b, ref diff));
        Assert.Equal("DebugMode", diff);
    }

    [Fact]
    public void CloneSettingsCopiesValuesIntoIndependentListsButNotTheTicks()
    {
        var a = Sample();
        a.CPUFrequency = 1000;
        var b = a.CloneSettings();
        Assert.Equal("notepad", b.ProcessName);
        Assert.Equal(ProfilerSettings.TimeUnit.msec, b.TriggerStartStartDelayUnit);
        b.FilterIncludeList.Add("C.*");
        Assert.Equal(2, a.FilterIncludeList.Count);
        // With CPUFrequency 1000, 1500 ms gives 1.5 s × 1000 = 1500 ticks, while the clone reports
        // 0 ticks for the same delay.
        Assert.Equal(1500, a.TriggerStartStartDelayTicks);
        Assert.Equal(0, b.TriggerStartStartDelayTicks);
    }

    [Fact]
    public void TicksFollowTheCpuFrequencyAndTheUnits()
    {
        var p = new ProfilerSettings();
        p.TriggerStartStartDelay = 250;
        p.TriggerStartStartDelayUnit = ProfilerSettings.TimeUnit.msec;
        p.TriggerStopStopDelay = 2;
        p.TriggerStopStopDelayUnit = ProfilerSettings.TimeUnit.min;
        p.TriggerStartDelayPost = 500;
        p.TriggerStartDelayPostUnit = ProfilerSettings.TimeUnit.mysec;
        p.CPUFrequency = 2000000000;
        // 250 ms at 2 GHz: 0.25 × 2,000,000,000 = 500,000,000 ticks.
        Assert.Equal(500000000, p.TriggerStartStartDelayTicks);
        // 2 min = 120 s × 2,000,000,000 = 240,000,000,000 ticks, beyond the int range.
        Assert.Equal(240000000000, p.TriggerStopStopDelayTicks);
        // 500 µs = 0.0005 s × 2,000,000,000 = 1,000,000 ticks.
        Assert.Equal(1000000, p.TriggerStartDelayPostTicks);
        // A value outside the TimeUnit members converts to 0 seconds rather than throwing.
        Assert.Equal(0, p.ConvertToSeconds(5, (ProfilerSettings.TimeUnit)99));
    }
}
