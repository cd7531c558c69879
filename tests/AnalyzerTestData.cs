using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using App.Ui;
using AppContext = App.Ui.AppContext;
using Infralution.Controls.VirtualTree;
using velnotec.SpeedTrace.Migration;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

// Writes the small trace output the analyzer tests open: a .prf of the 010 TraceOutput schema and
// its .prf.rawdata words as 013's decoder reads them (TaggedValue records, 32-bit big-endian
// words).
//
// The trace (ClockSpeed 16000 ticks/s, so 16 ticks = 1 ms; times below in ms from the start):
//   thread 1: Main 0..100 calls Work(5) 10..30 (returns 42) and Work(6) 40..50
//   thread 2: Main 5..25 calls Fib 6..20, which calls Fib 8..12 (a recursive call)
// The analyzer's model and windows keep static state: its tests run in this collection, apart from
// all other tests.
[Xunit.CollectionDefinition("Analyzer", DisableParallelization = true)]
public class AnalyzerCollection
{
}

public static class AnalyzerTestData
{

    public const uint Main = 1, Work = 2, Fib = 3;
    public const long ClockSpeed = 16000;
    public const long StartHighTime = (1L << 32) + 0x100;

    // Work's name carries this method's module and token, so the Source view finds its lines.
    public static int WorkSource(int n)
    {
        return n * 2;
    }

    // Starts the analyzer's main window as AppContext.Run does (settings under configHome, the
    // file as on the command line, null for none) and shows it: its Load lays the views out and
    // opens the file. Call on the RunUi thread; Close() the form at the end.
    public static MainForm Open(string prf, string configHome)
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
        AppContext.GetTrace = true;
        AppContext.GetSource = true;
        AppContext.FileName = prf;
        MainForm form = FormRegistry.CreateMainForm();
        AppContext.FormMain = form;
        form.Show();
        Application.DoEvents();
        return form;
    }

    // Opens the analyzer's window on a thread of its own (RunUi, Open), runs the body on it and
    // closes it.
    public static void OnWindow(string prf, string configHome, Action<MainForm> body)
    {
        TestWindows.RunUi(() =>
        {
            MainForm form = Open(prf, configHome);
            try
            {
                body(form);
            }
            finally
            {
                form.Close();
            }
        });
    }

    // The progress windows' threads (one per main window, never ended) are ended once the output
    // is open: Mono's X11 driver loses clipboard events and timers to such threads.
    public static void EndProgressWindows()
    {
        foreach (Form open in new List<Form>(Application.OpenForms.Cast<Form>()))
            if (open is ProgressForm)
                open.Invoke(new MethodInvoker(open.Close));
    }

    public static string TempFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "analyzer-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // Writes trace.prf and trace.prf.rawdata into folder; returns the .prf path.
    public static string Write(string folder)
    {
        return Write(folder, "trace.prf", Words());
    }

    public static string Write(string folder, string name, uint[] words)
    {
        string prf = Path.Combine(folder, name);
        TraceOutput output = TraceOutputMigration.emptyObject();
        output.SchemaVersion = "1.1";
        MethodInfo work = typeof(AnalyzerTestData).GetMethod("WorkSource");
        output.Methods = new TraceOutputMethod[] {
            Method(Main, "TestApp.Program.Main()"),
            Method(Work, string.Format("TestApp.Program.Work(int) [{0}@{1:X8}]", typeof(AnalyzerTestData).Assembly.Location, work.MetadataToken)),
            Method(Fib, "TestApp.Program.Fib(int)"),
        };
        output.TraceItems = new TraceOutputTraceItems();
        output.TraceItems.RawData = new TraceOutputTraceItemsRawData();
        output.TraceItems.ClockSpeed = ClockSpeed;
        output.TraceItems.StartHighTime = StartHighTime;
        output.TraceItems.StartThreadID = 1;
        output.SynchroTime = new TraceOutputSynchroTime();
        output.SynchroTime.Time = new TraceOutputSynchroTimeTime();
        output.SynchroTime.Time.value = new DateTime(2026, 12, 13, 10, 0, 0);
        output.SynchroTime.Ticks = new TraceOutputSynchroTimeTicks();
        output.SynchroTime.Ticks.count = StartHighTime;
        output.Project = new Project();
        output.Project.TargetComputer = new ProjectTargetComputer[] { new ProjectTargetComputer() };
        output.Project.TargetComputer[0].Name = "testhost";
        output.Project.TargetComputer[0].TargetProcess = new ProjectTargetComputerTargetProcess[] { new ProjectTargetComputerTargetProcess() };
        ProjectTargetComputerTargetProcess process = output.Project.TargetComputer[0].TargetProcess[0];
        process.Name = "TestApp.exe";
        // the project asks for arguments and return values, as the shell's projects do
        process.CallbackAPI = new ProjectTargetComputerTargetProcessCallbackAPI();
        process.CallbackAPI.CallbackAPIParameters = new ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParameters();
        process.CallbackAPI.CallbackAPIParameters.AccessArguments = new ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersAccessArguments();
        process.CallbackAPI.CallbackAPIParameters.AccessArguments.Enabled = true;
        process.CallbackAPI.CallbackAPIParameters.AccessReturnValue = new ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersAccessReturnValue();
        process.CallbackAPI.CallbackAPIParameters.AccessReturnValue.Enabled = true;
        using (FileStream stream = File.Create(prf))
            new XmlSerializer(typeof(TraceOutput)).Serialize(stream, output);
        WriteRawData(prf + ".rawdata", words);
        return prf;
    }

    static TraceOutputMethod Method(uint id, string name)
    {
        TraceOutputMethod method = new TraceOutputMethod();
        method.ID = id;
        method.Name = name;
        return method;
    }

    public static void WriteRawData(string path, uint[] words)
    {
        byte[] bytes = new byte[words.Length * 4];
        for (int i = 0; i < words.Length; i++)
        {
            bytes[i * 4] = (byte)(words[i] >> 24);
            bytes[i * 4 + 1] = (byte)(words[i] >> 16);
            bytes[i * 4 + 2] = (byte)(words[i] >> 8);
            bytes[i * 4 + 3] = (byte)words[i];
        }
        File.WriteAllBytes(path, bytes);
    }

    // absolute tick counter of a time in ms from the start
    static long At(int ms)
    {
        return StartHighTime + ms * 16L;
    }

    static uint Low(long ticks, uint tag)
    {
        return ((uint)ticks & 0xFFFFFFF0u) | tag;
    }

    static uint High(long ticks)
    {
        return (uint)(ticks >> 32);
    }

    // enter on the current thread (PairValue) / on a thread (QuadValue)
    public static uint[] Enter(int ms, uint function)
    {
        return new uint[] { Low(At(ms), 0), function };
    }

    public static uint[] Enter(int ms, uint function, uint thread)
    {
        return new uint[] { Low(At(ms), 3), High(At(ms)), function, thread };
    }

    // exit on the current thread (NegativeLeaf) / on a thread (ReversedPair)
    public static uint[] Exit(int ms)
    {
        return new uint[] { Low(At(ms), 4) };
    }

    public static uint[] Exit(int ms, uint thread)
    {
        return new uint[] { Low(At(ms), 6), thread };
    }

    // the int arguments of the enter before (ArrayDecoder) and the int result of the exit before
    // (ValueDecoder)
    public static uint[] IntArgument(int value)
    {
        return new uint[] { 0x209, 0, ((uint)value << 16) | 0x0008 };
    }

    public static uint[] IntResult(int value)
    {
        return new uint[] { 0x20A, 0, ((uint)value << 16) | 0x0008 };
    }

    public static uint[] Section(uint index, long ticks)
    {
        return new uint[] { (index << 4) | 8, High(ticks) };
    }

    public static uint[] Words()
    {
        List<uint> words = new List<uint>();
        words.AddRange(Section(0, StartHighTime));
        words.AddRange(Enter(0, Main, 1));
        words.AddRange(Enter(5, Main, 2));
        words.AddRange(Enter(6, Fib));
        words.AddRange(Enter(8, Fib));
        words.AddRange(Enter(10, Work, 1));
        words.AddRange(IntArgument(5));
        words.AddRange(Exit(12, 2));
        words.AddRange(Exit(20));
        words.AddRange(Exit(25));
        words.AddRange(Exit(30, 1));
        words.AddRange(IntResult(42));
        words.AddRange(Enter(40, Work));
        words.AddRange(IntArgument(6));
        words.AddRange(Exit(50));
        words.Add(0x0B);
        words.AddRange(Exit(100));
        return words.ToArray();
    }
}
