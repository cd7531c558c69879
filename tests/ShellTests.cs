using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ipTrackUserInterfacePro.Views;
using Shell;
using WeifenLuo.WinFormsUI;
using Xunit;

// The shell's main window (005), each start in its own AppDomain so that its static windows start
// fresh, as in a new process; the domain reads the shell's .config with the log root in a temp
// folder. Run under xvfb.
public abstract class ShellTestBase : IDisposable
{
    protected readonly string root = Path.Combine(Path.GetTempPath(), "ShellTests_" + Guid.NewGuid().ToString("N"));
    readonly List<AppDomain> domains = new List<AppDomain>();

    protected static string BinDir
    {
        get { return Path.GetDirectoryName(new Uri(typeof(ShellTestBase).Assembly.CodeBase).LocalPath); }
    }

    // Drives one running main window from inside its domain; every call runs on the window's
    // thread.
    public class Driver : MarshalByRefObject
    {
        MainForm form;
        Thread ui;

        // Starts the window as Program.Main does, with the user layout folder and the storage
        // root (projects, outputs, workspace) in the test's folder. The program reads its data
        // files beside the executable, which here is the test runner, so they are pointed at the
        // test's bin folder.
        public void Start(string configDir, string storageRoot, int clientPort, int serverPort)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            ProjectStorage.StoragePaths.StorageDirectoryRoot = storageRoot;
            ManualResetEvent shown = new ManualResetEvent(false);
            ui = new Thread(() =>
            {
                form = new MainForm();
                MainForm.AppDir = bin;
                MainForm.ConfigDir = configDir;
                MainForm.DefaultConfigDir = Path.Combine(bin, "Config", "Defaults");
                MessageDir(Path.Combine(bin, "Config", "Messages"));
                form.Shown += delegate { shown.Set(); };
                Application.Run(form);
            });
            ui.Start();
            Assert.True(shown.WaitOne(30000), "main window shown");
            // after the start read ports.ini (of the working folder, if it has one)
            MainForm.ClientPort = clientPort;
            MainForm.ServerPort = serverPort;
            OnUi(() => { Application.DoEvents(); return 0; });
        }

        static void MessageDir(string dir)
        {
            object view = typeof(MainForm).GetField("m_windowMessage", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            object localizer = typeof(MessagesView).GetField("m_messages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            ((Localization.Localizer)localizer).MessageDir = dir;
        }

        T OnUi<T>(Func<T> f)
        {
            return (T)form.Invoke(f);
        }

        static T Field<T>(object o, string name)
        {
            Type t = o as Type ?? o.GetType();
            return (T)t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o is Type ? null : o);
        }

        // The shown tool windows, by type name, in the dock panel.
        public string[] ShownWindows()
        {
            return OnUi(() => Field<DockPanel>(form, "m_dockManager").Contents.Cast<DockContent>()
                .Where(c => !c.IsHidden).Select(c => c.GetType().Name).OrderBy(n => n).ToArray());
        }

        // Clicks an item of the View menu, as the user does.
        public void ClickViewMenu(string item)
        {
            OnUi(() =>
            {
                ToolStripMenuItem menu = Field<ToolStripMenuItem>(form, "viewToolStripMenuItem");
                menu.ShowDropDown();
                menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Name == item).PerformClick();
                menu.HideDropDown();
                Application.DoEvents();
                return 0;
            });
        }

        public void AddMessage(string code, string arg)
        {
            MainForm.AddMessage(code, arg);
        }

        public void AddStatusMessage(string code, string arg)
        {
            MainForm.AddStatusMessage(code, arg);
        }

        // The rows of the Messages window as "Description|Category".
        public string[] Messages()
        {
            return OnUi(() =>
            {
                Application.DoEvents();
                DataGrid grid = Field<DataGrid>(Field<MessagesView>(typeof(MainForm), "m_windowMessage"), "Messages");
                return ((DataView)grid.DataSource).Table.Rows.Cast<DataRow>()
                    .Select(r => r["Description"] + "|" + r["Category"]).ToArray();
            });
        }

        public void ClearMessages()
        {
            OnUi(() =>
            {
                MessagesView view = Field<MessagesView>(typeof(MainForm), "m_windowMessage");
                Field<ToolStripMenuItem>(view, "clearAllToolStripMenuItem").PerformClick();
                return 0;
            });
        }

        // Clicks an item of the main menu (at any depth), as the user does.
        public void ClickMenu(string item)
        {
            OnUi(() =>
            {
                MenuStrip menu = Field<MenuStrip>(form, "menuStripMain");
                Stack<ToolStripItem> items = new Stack<ToolStripItem>(menu.Items.Cast<ToolStripItem>());
                while (items.Count > 0)
                {
                    ToolStripMenuItem i = items.Pop() as ToolStripMenuItem;
                    if (i == null) continue;
                    if (i.Name == item) { i.PerformClick(); break; }
                    foreach (ToolStripItem child in i.DropDownItems) items.Push(child);
                }
                Application.DoEvents();
                return 0;
            });
        }

        WorkspaceExplorerView Workspace
        {
            get { return Field<WorkspaceExplorerView>(form, "m_windowWorkspace"); }
        }

        // Clicks a button or menu item of the Workspace Explorer.
        public void ClickWorkspace(string item)
        {
            OnUi(() => { Field<ToolStripItem>(Workspace, item).PerformClick(); Application.DoEvents(); return 0; });
        }

        // The projects of the workspace as "label|project file".
        public string[] Projects()
        {
            return OnUi(() => Field<TreeNode>(Workspace, "workspaceRootNode").Nodes.OfType<ProjectNode>()
                .Select(n => n.Text + "|" + n.GetConfigPath()).ToArray());
        }

        public void SelectProject(int index)
        {
            OnUi(() =>
            {
                TreeView tree = Field<TreeView>(Workspace, "treeView1");
                tree.SelectedNode = Field<TreeNode>(Workspace, "workspaceRootNode").Nodes[index];
                Application.DoEvents();
                return 0;
            });
        }

        // The selected project's remote state, its error, and its outputs' files.
        public string[] ProjectState()
        {
            return OnUi(() =>
            {
                Application.DoEvents();
                ProjectNode node = (ProjectNode)Field<TreeView>(Workspace, "treeView1").Nodes[0].Nodes[0];
                return new[] { node.RemoteServerState + "|" + node.ConfigActivity + "|" + node.ProcessName + "|" + node.ErrorMessage }
                    .Concat(node.Nodes.OfType<OutputNode>().Select(o => o.GetFullPath())).ToArray();
            });
        }

        // Selects the first output of the first project.
        public void SelectOutput()
        {
            OnUi(() =>
            {
                TreeView tree = Field<TreeView>(Workspace, "treeView1");
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                Application.DoEvents();
                return 0;
            });
        }

        // The file the analyzer shows and its function names, once it is loaded.
        public string[] AnalyzerOutput()
        {
            return OnUi(() =>
            {
                Application.DoEvents();
                return App.Ui.AppContext.TraceOutput == null ? new string[0]
                    : new[] { App.Ui.AppContext.FileName }.Concat(App.Ui.AppContext.TraceOutput.Methods.Select(m => m.Name)).ToArray();
            });
        }

        // The outputs the Archive Explorer lists (their files).
        public string[] Archive()
        {
            return OnUi(() => Field<TreeView>(Field<OutputsExplorerView>(typeof(MainForm), "m_windowOutputs"), "treeView1")
                .Nodes.OfType<ArchiveNode>().Select(n => n.GetFullPath()).ToArray());
        }

        // The rows of the Trace State window.
        public string[] States()
        {
            return OnUi(() =>
            {
                Application.DoEvents();
                return Descendants(Field<StatesView>(typeof(MainForm), "m_windowStates")).OfType<ListView>().First().Items.Cast<ListViewItem>()
                    .Select(i => i.SubItems[1].Text + "|" + i.SubItems[2].Text + "|" + i.SubItems[3].Text).ToArray();
            });
        }

        // Answers the next file dialog with the given file name.
        public void AnswerFileDialog(string fileName)
        {
            OnUi(() =>
            {
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
                answer.Interval = 100;
                answer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        ComboBox name = Descendants(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                        Button ok = Descendants(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
                        if (f != form && name != null && ok != null)
                        {
                            answer.Stop();
                            name.Text = fileName;
                            ok.PerformClick();
                        }
                    }
                };
                answer.Start();
                return 0;
            });
        }

        static IEnumerable<Control> Descendants(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in Descendants(child)) yield return d;
            }
        }

        // Closes the window and answers Yes when it asks whether to close.
        public void Close()
        {
            OnUi(() =>
            {
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
                answer.Interval = 100;
                answer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Yes to closing; OK to the save dialog (saving and archiving what it lists).
                        Button yes = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes"
                            || (f is SaveChangesDialog && b.Text == "OK"));
                        if (f != form && yes != null)
                        {
                            yes.PerformClick();
                        }
                    }
                };
                answer.Start();
                form.BeginInvoke(new MethodInvoker(form.Close));
                return 0;
            });
            Assert.True(ui.Join(30000), "main window closed");
        }
    }

    protected Driver Start(int clientPort = 10000, int serverPort = 20000)
    {
        Directory.CreateDirectory(root);
        string config = Path.Combine(root, "Shell.exe.config");
        File.WriteAllText(config, "<configuration><appSettings>"
            + "<add key=\"velnotec.SystemBase.Tracer.home\" value=\"" + Path.Combine(root, "Logs") + "\"/>"
            + "</appSettings></configuration>");
        AppDomainSetup setup = new AppDomainSetup();
        setup.ApplicationBase = BinDir;
        setup.ConfigurationFile = config;
        AppDomain domain = AppDomain.CreateDomain("Shell" + domains.Count, null, setup);
        domains.Add(domain);
        Driver driver = (Driver)domain.CreateInstanceAndUnwrap(typeof(Driver).Assembly.FullName, typeof(Driver).FullName);
        driver.Start(Path.Combine(root, "Config"), root, clientPort, serverPort);
        return driver;
    }

    public void Dispose()
    {
        foreach (AppDomain domain in domains)
        {
            try { AppDomain.Unload(domain); } catch (Exception) { }
        }
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }
}

public class ShellTests : ShellTestBase
{
    [Fact]
    public void StartsWithTheDefaultLayoutAndTheNextStartRestoresTheClosedOne()
    {
        Driver shell = Start();
        string[] all = { "MessagesView", "OutputsExplorerView", "StatesView", "WorkspaceExplorerView" };
        Assert.Equal(all, shell.ShownWindows());

        shell.ClickViewMenu("messagesWindowToolStripMenuItem");
        shell.ClickViewMenu("traceStateWindowToolStripMenuItem");
        Assert.Equal(new[] { "OutputsExplorerView", "WorkspaceExplorerView" }, shell.ShownWindows());
        shell.ClickViewMenu("traceStateWindowToolStripMenuItem");
        Assert.Equal(new[] { "OutputsExplorerView", "StatesView", "WorkspaceExplorerView" }, shell.ShownWindows());
        shell.Close();
        Assert.True(File.Exists(Path.Combine(root, "Config", "DockManager.config")));

        Driver next = Start();
        Assert.Equal(new[] { "OutputsExplorerView", "StatesView", "WorkspaceExplorerView" }, next.ShownWindows());
        next.ClickViewMenu("messagesWindowToolStripMenuItem");
        Assert.Equal(all, next.ShownWindows());
        next.Close();
    }

    [Fact]
    public void MessagesWindowShowsTranslatedErrorsAndStatusAndClearsAll()
    {
        Driver shell = Start();
        shell.AddMessage("ERR_FIL_NFD", "a.xpt");
        shell.AddStatusMessage("MSG_CNF_NEW", "b.xpt");
        shell.AddMessage("no code {0}", "c");
        Assert.Equal(new[] { "File a.xpt not found|Error", "Project b.xpt created|Info", "no code c|Error" }, shell.Messages());
        shell.ClearMessages();
        Assert.Empty(shell.Messages());
        shell.Close();
    }

    [Fact]
    public void NewProjectsAreSavedSavedAsAndSavedAll()
    {
        Driver shell = Start();
        shell.ClickMenu("newGenericProjectToolStripMenuItem");
        string[] created = shell.Projects();
        Assert.Single(created);
        Assert.EndsWith("*", created[0].Split('|')[0]);
        string file = created[0].Split('|')[1];
        Assert.False(File.Exists(file));

        shell.SelectProject(0);
        shell.ClickWorkspace("toolStripButtonSaveProject");
        Assert.Equal(Path.GetFileName(file) + "|" + file, shell.Projects()[0]);
        Assert.Equal(file, velnotec.SpeedTrace.Migration.ProjectMigration.fromXml(file).Name);

        string other = Path.Combine(root, "other.xpt");
        shell.AnswerFileDialog(other);
        shell.ClickWorkspace("saveAsToolStripMenuItem");
        Assert.Equal("other.xpt|" + other, shell.Projects()[0]);
        Assert.Equal(other, velnotec.SpeedTrace.Migration.ProjectMigration.fromXml(other).Name);

        shell.ClickMenu("newWindowsServiceProjectToolStripMenuItem");
        shell.ClickMenu("newASPNETProjectToolStripMenuItem");
        Assert.Equal(2, shell.Projects().Count(p => p.Split('|')[0].EndsWith("*")));
        shell.ClickWorkspace("toolStripButtonSaveAll");
        string[] saved = shell.Projects();
        Assert.Equal(3, saved.Length);
        Assert.All(saved, p => Assert.False(p.Split('|')[0].EndsWith("*")));
        Assert.All(saved, p => Assert.True(File.Exists(p.Split('|')[1])));
        Assert.Equal("w3wp", velnotec.SpeedTrace.Migration.ProjectMigration.fromXml(saved[2].Split('|')[1]).TargetComputer[0].TargetProcess[0].Name);

        // closing asks to save the changed project (answered OK)
        shell.ClickMenu("newGenericProjectToolStripMenuItem");
        string unsaved = shell.Projects()[3].Split('|')[1];
        Assert.False(File.Exists(unsaved));
        shell.Close();
        Assert.True(File.Exists(unsaved));
    }
}

// The shell traces the stand-in process through the trace server (009) that the test starts as
// README says, on ports of its own: activate, run the start command, record, stop, the output
// under the project, shown in the analyzer; deactivating ends the server. The collector's pipe has
// one fixed name, so this runs with the server's tests.
[Collection("TracePipe")]
public class ShellTraceTests : ShellTestBase
{
    static int FreePort()
    {
        using (var u = new System.Net.Sockets.UdpClient(0)) return ((System.Net.IPEndPoint)u.Client.LocalEndPoint).Port;
    }

    static string[] WaitFor(Func<string[]> state, Func<string[], bool> done)
    {
        string[] last = null;
        for (int waited = 0; waited < 15000; waited += 100)
        {
            last = state();
            if (done(last)) return last;
            Thread.Sleep(100);
        }
        return last;
    }

    [Fact]
    public void AProjectIsActivatedRecordedAndItsOutputShownInTheAnalyzer()
    {
        int clientPort = FreePort(), serverPort = FreePort();
        string folder = Path.Combine(root, "server");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "ports.ini"), "ClientPort " + clientPort + "\nServerPort " + serverPort + "\n");
        var project = velnotec.SpeedTrace.Migration.ProjectMigration.fromXml(Path.Combine(BinDir, "Config", "Projects", "Defaults", "GenericDefault.xpt"));
        var process = project.TargetComputer[0].TargetProcess[0];
        process.Name = "tracedproc";
        process.TraceBuffer.Limit = 60000;
        process.Advanced.GlobalMemorySize = 65536;
        // the stand-in ends when its input closes: it reads a fifo that it holds open itself
        string fifo = Path.Combine(root, "input");
        process.StartCommand.Location = "/bin/sh";
        process.StartCommand.Arguments = "-c \"mkfifo '" + fifo + "' && exec '" + Path.Combine(BinDir, "tracedproc") + "' <> '" + fifo + "' > /dev/null\"";
        process.StartCommand.Enabled = true;
        string file = Path.Combine(root, "traced.xpt");
        ProjectStorage.ProjectDocument.Create(project).SaveToFile(file);

        var server = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(BinDir, "velnotec.SpeedTrace.Server.exe") + "\"")
        {
            UseShellExecute = false,
            WorkingDirectory = folder,
        });
        try
        {
            Driver shell = Start(clientPort, serverPort);
            shell.AnswerFileDialog(file);
            shell.ClickMenu("existingProjectToolStripMenuItem");
            shell.SelectProject(0);
            shell.ClickMenu("activateConfigurationToolStripMenuItem");
            Assert.Equal("NotStarted|Active||", shell.ProjectState()[0]);
            Assert.Contains(shell.States(), s => s.StartsWith("traced.xpt|NotStarted / Active"));

            shell.ClickMenu("runStartCommandToolStripMenuItem");
            Assert.Equal("Attached|Active|tracedproc|", WaitFor(shell.ProjectState, s => s[0].StartsWith("Attached"))[0]);
            shell.ClickMenu("startRecordingToolStripMenuItem");
            Assert.StartsWith("Recording", WaitFor(shell.ProjectState, s => s[0].StartsWith("Recording"))[0]);
            shell.ClickMenu("stopRecordingToolStripMenuItem");
            string[] state = WaitFor(shell.ProjectState, s => s.Length > 1);
            Assert.StartsWith("Stopped", state[0]);
            string output = state[1];
            Assert.Matches(@"^\d{8}_\d{9}_traced\.prf$", Path.GetFileName(output));
            Assert.True(new FileInfo(output + ".rawdata").Length > 0);

            shell.SelectOutput();
            shell.ClickWorkspace("toolStripButtonShowTraceProfile");
            // the analyzer loads the file on a thread of its own
            string[] shown = WaitFor(shell.AnalyzerOutput, a => a.Length > 0);
            Assert.Equal(output, shown[0]);
            Assert.Contains(shown, n => n.Contains("Fib"));

            shell.SelectOutput();
            shell.ClickWorkspace("archiveWorkspaceMenuItem");
            string[] archived = shell.Archive();
            Assert.Equal(Path.GetFileName(output), Path.GetFileName(archived.Single()));
            Assert.True(File.Exists(archived[0] + ".rawdata"));
            Assert.False(File.Exists(output));

            shell.ClickMenu("deactivateProjectToolStripMenuItem");
            Assert.True(server.WaitForExit(15000));
            Assert.StartsWith("Detached|Inactive", shell.ProjectState()[0]);
            shell.Close();
            Driver again = Start(clientPort, serverPort);
            // the archive list and the project list share the workspace file
            Assert.Equal(archived, again.Archive());
            Assert.Equal("traced.xpt|" + file, again.Projects().Single());
            again.Close();
        }
        finally
        {
            if (!server.HasExited) server.Kill();
        }
    }
}
