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

    // Runs body on its own STA thread (the analyzer's windows live there) and fails when it does
    // not end within the time, e.g. because a message box waits.
    public static void RunUi(Action body, int seconds = 60)
    {
        Exception error = null;
        Thread thread = new Thread(() =>
        {
            try { body(); }
            catch (Exception ex) { error = ex; }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        if (!thread.Join(seconds * 1000))
            throw new TimeoutException("the analyzer did not finish within " + seconds + " s");
        if (error != null)
            throw new Exception(error.Message, error);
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
        RunUi(() =>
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

    // a private field of the analyzer's classes, e.g. Field<SummaryView>(form, "summaryView")
    public static T Field<T>(object owner, string name)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
                return (T)field.GetValue(owner);
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    // the text a tree-grid cell shows (GetBinding, then GetCellData, as the grid paints it)
    public static string Cell(VirtualTree tree, Row row, string column)
    {
        object binding = typeof(VirtualTree).GetMethod("BindingOf", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { row });
        CellData data = (CellData)typeof(VirtualTree).GetMethod("CellDataOf", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { row, Col(tree, column), binding });
        return data.Value == null ? "" : string.Format(data.Format ?? "{0}", data.Value);
    }

    public static Column Col(VirtualTree tree, string name)
    {
        foreach (Column column in tree.Columns)
            if (column.Name == name)
                return column;
        throw new ArgumentException(name);
    }

    // runs an action that shows a message box and returns the box's text (closing it when its
    // modal loop on this thread is idle; no timer: Mono's X11 timers race with other window threads)
    public static string MessageOf(Action action)
    {
        string text = null;
        Thread thread = Thread.CurrentThread;
        EventHandler idle = delegate
        {
            if (Thread.CurrentThread != thread || text != null)
                return;
            foreach (Form open in Application.OpenForms)
            {
                if (open.GetType().Name != "MessageBoxForm" || !open.Visible)
                    continue;
                FieldInfo field = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                text = field == null ? open.Text : (string)field.GetValue(open);
                open.Close();
                return;
            }
        };
        WhileIdle(idle, action);
        return text;
    }

    // Answers the modal dialogs that an action opens on this thread, in their order, as a user
    // does: an answer that is a button's text clicks it, else it is typed as a file dialog's file
    // name and opened.
    public static void Answer(Action action, params string[] answers)
    {
        Queue<string> queue = new Queue<string>(answers);
        EventHandler idle = delegate
        {
            foreach (Form open in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                if (queue.Count == 0 || !open.Visible || !open.Modal)
                    continue;
                Button button = Descendants(open).OfType<Button>().FirstOrDefault(b => b.Visible && b.Text == queue.Peek());
                ComboBox name = Descendants(open).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (button == null && name != null)
                {
                    name.Text = queue.Peek();
                    button = Descendants(open).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open");
                }
                if (button != null)
                {
                    queue.Dequeue();
                    button.PerformClick();
                    return;
                }
            }
        };
        WhileIdle(idle, action);
        Xunit.Assert.Equal(new string[0], queue.ToArray());
    }

    // runs an action with a handler of the idle times of its modal loops
    static void WhileIdle(EventHandler idle, Action action)
    {
        Application.Idle += idle;
        try
        {
            action();
        }
        finally
        {
            Application.Idle -= idle;
        }
    }

    static IEnumerable<Control> Descendants(Control control)
    {
        foreach (Control child in control.Controls)
        {
            yield return child;
            foreach (Control descendant in Descendants(child))
                yield return descendant;
        }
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
