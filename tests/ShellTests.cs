using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ipTrackUserInterfacePro.Views;
using Shell;
using WeifenLuo.WinFormsUI;
using Xunit;
using static TestWindows;

// The shell's main window (005) started anew (ShellFixture.InNewStart) where a job spans two
// starts of the program, with its log and layout in the test's folder. Run under xvfb.
public abstract class ShellStarts : IDisposable
{
    /// <summary>
    /// The GUID, written without hyphens, gives each instance its own folder. xUnit makes one
    /// instance per test method, so no two tests share a folder.
    /// </summary>
    protected readonly string root = Path.Combine(Path.GetTempPath(), "ShellTests_" + Guid.NewGuid().ToString("N"));

    protected ShellStarts()
    {
        Directory.CreateDirectory(root);
    }

    public void Dispose()
    {
        // The recursive delete also removes everything the starts left under the folder: the
        // Config folder, the saved project, the fifo and the server's folder.
        Directory.Delete(root, true);
    }

    // Clicks an item of the main menu (at any depth), as the user does.
    protected static void ClickMenu(MainForm form, string item)
    {
        // This is a depth-first search with an explicit stack, seeded with the top-level items.
        // Only the first item found with the given name is clicked. If no item matches, nothing is
        // clicked, but events are still pumped.
        Stack<ToolStripItem> items = new Stack<ToolStripItem>(Field<MenuStrip>(form, "menuStripMain").Items.Cast<ToolStripItem>());
        while (items.Count > 0)
        {
            ToolStripMenuItem i = items.Pop() as ToolStripMenuItem;
            // Separators and other items that are not menu items cast to null and are skipped,
            // together with anything below them.
            if (i == null) continue;
            if (i.Name == item) { i.PerformClick(); break; }
            foreach (ToolStripItem child in i.DropDownItems) items.Push(child);
        }
        // Pumping events lets the click's queued work, such as docking changes, finish before the
        // caller inspects the form.
        Application.DoEvents();
    }
}

public class ShellTests : ShellStarts
{
    // The shown tool windows, by type name, in the dock panel.
    static string[] ShownWindows(MainForm form)
    {
        // The names are sorted, so the result does not depend on docking order and can be compared
        // with fixed arrays.
        return Field<DockPanel>(form, "m_dockManager").Contents.Cast<DockContent>()
            .Where(c => !c.IsHidden).Select(c => c.GetType().Name).OrderBy(n => n).ToArray();
    }

    /// <summary>
    /// These names are in alphabetical order so they match the sorted output of ShownWindows.
    /// </summary>
    static readonly string[] All = { "MessagesView", "OutputsExplorerView", "StatesView", "WorkspaceExplorerView" };

    [Fact]
    public void StartsWithTheDefaultLayoutAndTheNextStartRestoresTheClosedOne()
    {
        // The first start changes the layout and closes, which writes the layout under
        // root/Config. The second start uses the same root, so it reads that file back.
        ShellFixture.InNewStart(HideTheMessagesAndClose, root);
        Assert.True(File.Exists(Path.Combine(root, "Config", "DockManager.config")));
        ShellFixture.InNewStart(TheClosedLayoutComesBack, root);
    }

    static void HideTheMessagesAndClose()
    {
        // The method is static and runs in the new start, so it gets the folder from the arguments
        // passed to InNewStart rather than from the instance field.
        using (ShellFixture shell = new ShellFixture(ShellFixture.Arguments[0]))
        {
            shell.Run(delegate
            {
                Assert.Equal(All, ShownWindows(shell.Form));
                ClickMenu(shell.Form, "messagesWindowToolStripMenuItem");
                // After this click, both the Messages window and the States window are hidden.
                ClickMenu(shell.Form, "traceStateWindowToolStripMenuItem");
                Assert.Equal(new[] { "OutputsExplorerView", "WorkspaceExplorerView" }, ShownWindows(shell.Form));
                // Clicking the item again shows StatesView once more, so the layout saved at close
                // lacks only MessagesView, which is what the next start expects.
                ClickMenu(shell.Form, "traceStateWindowToolStripMenuItem");
            });
            // The config-file assertion in the test method runs after this start has closed.
            shell.Close("Yes");
        }
    }

    static void TheClosedLayoutComesBack()
    {
        using (ShellFixture shell = new ShellFixture(ShellFixture.Arguments[0]))
        {
            shell.Run(delegate
            {
                Assert.Equal(new[] { "OutputsExplorerView", "StatesView", "WorkspaceExplorerView" }, ShownWindows(shell.Form));
                // The menu item toggles its window, so the restored layout can still bring
                // MessagesView back.
                ClickMenu(shell.Form, "messagesWindowToolStripMenuItem");
                Assert.Equal(All, ShownWindows(shell.Form));
            });
        }
    }
}

// The shell traces the stand-in process through the trace server (009) that the test starts as
// README says, on ports of its own: activate, run the start command, record, stop, the output
// under the project, shown in the analyzer; deactivating ends the server, and the next start
// brings the project and the archive back. The collector's pipe has one fixed name, so this runs
// with the server's tests.
[Collection("TracePipe")]
public class ShellTraceTests : ShellStarts
{
    /// <summary>
    /// Binding to port 0 lets the operating system pick a free port. The port is read back and the
    /// socket is closed before the number is used.
    /// </summary>
    static int FreePort()
    {
        using (var u = new System.Net.Sockets.UdpClient(0)) return ((System.Net.IPEndPoint)u.Client.LocalEndPoint).Port;
    }

    /// <summary>
    /// Polls every 100 ms, up to 150 times (15 seconds). If the condition never holds, it returns
    /// the last state anyway, so the caller's assertion shows the actual value rather than a
    /// timeout.
    /// </summary>
    static T WaitFor<T>(Func<T> state, Func<T, bool> done)
    {
        T last = default(T);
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
        ShellFixture.ClearStorage();
        int clientPort = FreePort(), serverPort = FreePort();
        string folder = Path.Combine(root, "server");
        Directory.CreateDirectory(folder);
        // The file goes in the server's working directory, one setting per line, for example
        // "ClientPort 40001\nServerPort 40002\n".
        File.WriteAllText(Path.Combine(folder, "ports.ini"), "ClientPort " + clientPort + "\nServerPort " + serverPort + "\n");
        // The project starts from the default template beside the binaries. Only the first
        // computer's first process is adapted.
        var project = velnotec.SpeedTrace.Migration.ProjectMigration.fromXml(Path.Combine(ShellFixture.BinDir, "Config", "Projects", "Defaults", "GenericDefault.xpt"));
        var process = project.TargetComputer[0].TargetProcess[0];
        process.Name = "tracedproc";
        process.TraceBuffer.Limit = 60000;
        process.Advanced.GlobalMemorySize = 50000;
        // the stand-in ends when its input closes: it reads a fifo that it holds open itself
        string fifo = Path.Combine(root, "input");
        process.StartCommand.Location = "/bin/sh";
        // mkfifo creates the fifo. exec replaces the shell, so the process that runs is tracedproc
        // itself, matching process.Name. Opening with <> does not wait for a writer, and the
        // process's own output is discarded.
        process.StartCommand.Arguments = "-c \"mkfifo '" + fifo + "' && exec '" + Path.Combine(ShellFixture.BinDir, "tracedproc") + "' <> '" + fifo + "' > /dev/null\"";
        process.StartCommand.Enabled = true;
        ProjectStorage.ProjectDocument.Create(project).SaveToFile(Path.Combine(root, "traced.xpt"));

        // The server runs under mono with the server folder as its working directory, where
        // ports.ini was written.
        var server = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(ShellFixture.BinDir, "velnotec.SpeedTrace.Server.exe") + "\"")
        {
            UseShellExecute = false,
            WorkingDirectory = folder,
        });
        try
        {
            // The two ports become Arguments[1] and Arguments[2] of the new start.
            ShellFixture.InNewStart(RecordShowArchiveAndDeactivate, root, clientPort.ToString(), serverPort.ToString());
            // Deactivating in the first start is what ends the server.
            Assert.True(server.WaitForExit(15000));
            ShellFixture.InNewStart(TheProjectAndTheArchiveComeBack, root);
        }
        finally
        {
            // The server is killed only if it is still running, so a failed assertion does not
            // leave it behind.
            if (!server.HasExited) server.Kill();
        }
    }

    static void RecordShowArchiveAndDeactivate()
    {
        string root = ShellFixture.Arguments[0];
        using (ShellFixture shell = new ShellFixture(root))
        {
            MainForm form = shell.Form;
            // Nodes[0].Nodes[0] of this tree is the first project under the workspace root.
            TreeView tree = Field<TreeView>(shell.Workspace, "treeView1");
            // the project's remote state, its error, and its outputs' files
            Func<string[]> state = () =>
            {
                string[] shown = null;
                shell.Run(delegate
                {
                    Application.DoEvents();
                    ProjectNode node = (ProjectNode)tree.Nodes[0].Nodes[0];
                    shown = new[] { node.RemoteServerState + "|" + node.ConfigActivity + "|" + node.ProcessName + "|" + node.ErrorMessage }
                        .Concat(node.Nodes.OfType<OutputNode>().Select(o => o.GetFullPath())).ToArray();
                });
                return shown;
            };
            shell.Run(delegate
            {
                // The ports must be set before activation.
                MainForm.ClientPort = int.Parse(ShellFixture.Arguments[1]);
                MainForm.ServerPort = int.Parse(ShellFixture.Arguments[2]);
                // Answer runs the click and supplies the saved project's path as the reply to the
                // window the click opens.
                Answer(() => ClickMenu(form, "existingProjectToolStripMenuItem"), Path.Combine(root, "traced.xpt"));
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                ClickMenu(form, "activateConfigurationToolStripMenuItem");
            });
            Assert.Equal("NotStarted|Active||", state()[0]);
            shell.Run(delegate
            {
                // In the States window's list, sub-items 1 and 2 hold the file name and the
                // "server state / activity" pair.
                Assert.Contains(Field<StatesView>(typeof(MainForm), "m_windowStates").Controls.OfType<ListView>().First().Items.Cast<ListViewItem>(),
                    i => (i.SubItems[1].Text + "|" + i.SubItems[2].Text).StartsWith("traced.xpt|NotStarted / Active"));
                ClickMenu(form, "runStartCommandToolStripMenuItem");
            });
            // Attaching happens asynchronously after the start command, so the state is polled.
            Assert.Equal("Attached|Active|tracedproc|", WaitFor(state, s => s[0].StartsWith("Attached"))[0]);
            shell.Run(delegate { ClickMenu(form, "startRecordingToolStripMenuItem"); });
            Assert.StartsWith("Recording", WaitFor(state, s => s[0].StartsWith("Recording"))[0]);
            shell.Run(delegate { ClickMenu(form, "stopRecordingToolStripMenuItem"); });
            // The wait is for an output node to appear, not for a state string.
            string[] stopped = WaitFor(state, s => s.Length > 1);
            Assert.StartsWith("Stopped", stopped[0]);
            string output = stopped[1];
            // The name is eight digits, an underscore, nine digits, then the project's name.
            Assert.Matches(@"^\d{8}_\d{9}_traced\.prf$", Path.GetFileName(output));
            // The recorded data sits in a sibling file with the .rawdata suffix.
            Assert.True(new FileInfo(output + ".rawdata").Length > 0);

            shell.Run(delegate
            {
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                Field<ToolStripItem>(shell.Workspace, "toolStripButtonShowTraceProfile").PerformClick();
            });
            // the analyzer loads the file on a thread of its own
            Assert.Equal(output, WaitFor(() => App.Ui.AppContext.TraceOutput == null ? null : App.Ui.AppContext.FileName, f => f != null));
            Assert.Contains(App.Ui.AppContext.TraceOutput.Methods, m => m.Name.Contains("Fib"));
            // its File > Exit
            App.Ui.MainForm analyzer = App.Ui.AppContext.FormMain;
            // The analyzer's form lives on its own thread, so it is closed through Invoke.
            analyzer.Invoke((MethodInvoker)analyzer.Close);
            Assert.Null(WaitFor(() => App.Ui.AppContext.FormMain, f => f == null));

            shell.Run(delegate
            {
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                // Archiving moves the output. The archive lists exactly one file with the same
                // name, its .rawdata file moves with it, and the original is gone.
                Field<ToolStripItem>(shell.Workspace, "archiveWorkspaceMenuItem").PerformClick();
                Assert.Equal(Path.GetFileName(output), Path.GetFileName(Archive().Single()));
                Assert.True(File.Exists(Archive()[0] + ".rawdata"));
                Assert.False(File.Exists(output));
                ClickMenu(form, "deactivateProjectToolStripMenuItem");
            });
            Assert.StartsWith("Detached|Inactive", state()[0]);
            shell.Close("Yes");
        }
    }

    static void TheProjectAndTheArchiveComeBack()
    {
        string root = ShellFixture.Arguments[0];
        using (ShellFixture shell = new ShellFixture(root))
        {
            shell.Run(delegate
            {
                // the archive list and the project list share the workspace file
                Assert.Matches(@"^\d{8}_\d{9}_traced\.prf$", Path.GetFileName(Archive().Single()));
                // The project returns from the workspace file with its original config path.
                Assert.Equal(Path.Combine(root, "traced.xpt"), Field<TreeNode>(shell.Workspace, "workspaceRootNode").Nodes.OfType<ProjectNode>().Single().GetConfigPath());
            });
        }
    }

    // The outputs the Archive Explorer lists (their files).
    static string[] Archive()
    {
        // m_windowOutputs is a static field of MainForm, so no form instance is needed.
        return Field<TreeView>(Field<OutputsExplorerView>(typeof(MainForm), "m_windowOutputs"), "treeView1")
            .Nodes.OfType<ArchiveNode>().Select(n => n.GetFullPath()).ToArray();
    }
}
