/*
 * Drives the Archive Explorer of the shell's main window, reached through its private fields.
 * Outputs written by AnalyzerTestData are opened with its Open button, and the tests check the
 * tree, the workspace's stored "Persistent" list and the files on disk after save as, rename,
 * exclude, delete, properties and show profile. Two further tests activate projects that cannot
 * start, one with no target process and one whose server mutex is already held, and read the
 * errors from the Messages window and the States view. All of it runs on the shared shell through
 * shell.Run, with the root folder and helpers the project-job tests also use.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ipTrackUserInterfacePro.Views;
using Shell;
using velnotec.SpeedTrace.Migration;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using Xunit;
using static TestWindows;

/// <summary>
/// The Archive Explorer's jobs on an output written as the analyzer's tests write one, and the
/// errors activation reports, through the same shell window as the project jobs.
/// </summary>
public partial class ShellProjectJobsTests
{
    OutputsExplorerView Archive
    {
        // Passing typeof(MainForm) reads m_windowOutputs from the class rather than from a form
        // object.
        get { return Field<OutputsExplorerView>(typeof(MainForm), "m_windowOutputs"); }
    }

    TreeView ArchiveTree
    {
        get { return Field<TreeView>(Archive, "treeView1"); }
    }

    string[] ArchiveList()
    {
        // Full paths of the top-level outputs in tree order; nodes of other types are dropped by
        // OfType.
        return ArchiveTree.Nodes.OfType<ArchiveNode>().Select(n => n.GetFullPath()).ToArray();
    }

    string[] StoredArchiveList()
    {
        // Loads the workspace anew from storage, so this shows what was written rather than what
        // the tree shows; Single throws unless exactly one "Persistent" entry exists.
        return new WorkspaceDescriptor().Load().Contents.Cast<TraceConfig>().Single(c => c.Filename == "Persistent")
            .TracesProfiles.Cast<FileReference>().Select(r => Path.Combine(r.Path, r.Filename)).ToArray();
    }

    static string[] MessageTexts()
    {
        // Pending messages are handled first so that rows added by posted work are present; each
        // row becomes "Description|Category", the form the assertions compare.
        Pump();
        return Messages().Rows.Cast<System.Data.DataRow>().Select(r => r["Description"] + "|" + r["Category"]).ToArray();
    }

    /// <summary>
    /// Writes an output and opens it with the Archive Explorer's Open button; without shellProject
    /// its project is the analyzer tests' own, whose callback settings hold only their parameters.
    /// </summary>
    ArchiveNode OpenOutput(string name, bool shellProject = true)
    {
        Call(Archive, "InitializeOutputs");
        // The output is written under the test's root folder with AnalyzerTestData.Words as its
        // content.
        string prf = AnalyzerTestData.Write(root, name, AnalyzerTestData.Words());
        // recorded with a project as the shell makes them
        TraceOutput output = TraceOutputMigration.fromXml(prf);
        // With shellProject the output's project is replaced by the GenericDefault template; in
        // both cases the first target computer is named "testhost", so the tests can find that
        // name in the node and the properties.
        if (shellProject)
            output.Project = Template("GenericDefault.xpt");
        output.Project.TargetComputer[0].Name = "testhost";
        // File.Create truncates the .prf before the changed output is written back; only this XML
        // file is rewritten here.
        using (FileStream stream = File.Create(prf))
            new System.Xml.Serialization.XmlSerializer(typeof(TraceOutput)).Serialize(stream, output);
        // Answer clicks Open and supplies prf as the reply to what it asks.
        Answer(() => Field<ToolStripButton>(Archive, "toolStripButtonAddExistingOutput").PerformClick(), prf);
        Pump();
        // The newly added output is the last top-level ArchiveNode; it is selected because the
        // menu handlers the tests call act on the selected node.
        ArchiveNode node = ArchiveTree.Nodes.OfType<ArchiveNode>().Last();
        ArchiveTree.SelectedNode = node;
        return node;
    }

    [Fact]
    public void AnOpenedOutputIsListedSavedAsAndRenamedWithItsWords()
    {
        shell.Run(delegate
        {
            string prf = Path.Combine(root, "a.prf");
            ArchiveNode node = OpenOutput("a.prf");
            Assert.Equal(new[] { prf }, ArchiveList());
            Assert.Equal(new[] { prf }, StoredArchiveList());
            Assert.Equal("testhost", node.Configuration.Project.TargetComputer[0].Name);

            string copy = Path.Combine(root, "copy.prf");
            // Save As is answered with the copy's path; the copy must match the original byte for
            // byte in .rawdata and as text in .prf.
            Answer(() => Call(Archive, "saveAsToolStripMenuItem_Click", null, EventArgs.Empty), copy);
            Assert.Equal(File.ReadAllBytes(prf + ".rawdata"), File.ReadAllBytes(copy + ".rawdata"));
            Assert.Equal(File.ReadAllText(prf), File.ReadAllText(copy));

            Call(Archive, "renameToolStripMenuItem_Click", null, EventArgs.Empty);
            Pump();
            foreach (TextBox editor in ArchiveTree.Controls.OfType<TextBox>())
            {
                // The label editor opened by Rename is the TextBox among the tree's controls;
                // EndEdit(false) then commits the typed name.
                editor.Text = "renamed";
            }
            node.EndEdit(false);
            Pump();
            string renamed = Path.Combine(root, "renamed.prf");
            // The extension is kept: typing "renamed" yields "renamed.prf", and both files move,
            // leaving no old .prf.
            Assert.Equal("renamed.prf", node.Text);
            Assert.True(File.Exists(renamed) && File.Exists(renamed + ".rawdata"));
            Assert.False(File.Exists(prf));
            Assert.Equal(new[] { renamed }, StoredArchiveList());
        });
    }

    [Fact]
    public void ExcludeKeepsTheFilesAndDeleteRemovesThemOnlyWhenConfirmed()
    {
        shell.Run(delegate
        {
            OpenOutput("kept.prf");
            // Exclude, confirmed with "Yes", drops the entry from the tree and the stored list but
            // leaves the file in place.
            Answer(() => Call(Archive, "excludeToolStripMenuItem_Click", null, EventArgs.Empty), "Yes");
            Assert.Empty(ArchiveList());
            Assert.True(File.Exists(Path.Combine(root, "kept.prf")));
            Assert.Empty(StoredArchiveList());

            string deleted = Path.Combine(root, "deleted.prf");
            OpenOutput("deleted.prf");
            // Remove answered "No" changes nothing; answered "Yes" it deletes both the .prf and
            // its .rawdata.
            Answer(() => Field<ToolStripButton>(Archive, "toolStripButtonRemoveOutput").PerformClick(), "No");
            Assert.Equal(new[] { deleted }, ArchiveList());
            Answer(() => Field<ToolStripButton>(Archive, "toolStripButtonRemoveOutput").PerformClick(), "Yes");
            Assert.Empty(ArchiveList());
            Assert.False(File.Exists(deleted) || File.Exists(deleted + ".rawdata"));
            Assert.Empty(StoredArchiveList());
        });
    }

    [Fact]
    public void PropertiesShowTheOutputsFileAndItsProjectReadOnly()
    {
        shell.Run(delegate
        {
            ArchiveNode node = OpenOutput("props.prf");
            Call(Archive, "propertiesToolStripMenuItem_Click", null, EventArgs.Empty);
            Pump();
            // The properties window is looked up by the node's GUID.
            PropertiesWindow window = form.ActivateDocument(node.GUID);
            Assert.NotNull(window);
            Assert.Equal("Properties of props.prf", window.Text);
            // An output's properties are read-only and show the output's own project, hence
            // "testhost" as the computer.
            Assert.True(window.PropertyPages.ReadOnly);
            Assert.Equal("testhost", Field<TextBox>(window.PropertyPages, "textBoxComputer").Text);
            window.Close();

            node = OpenOutput("bare.prf", false);
            Call(Archive, "propertiesToolStripMenuItem_Click", null, EventArgs.Empty);
            Pump();
            window = form.ActivateDocument(node.GUID);
            // The analyzer tests' own project has no DLL in its callback settings, and the page
            // shows an empty box for it.
            Assert.Equal("", Field<TextBox>(window.PropertyPages, "textBoxDllToBeCalled").Text);
            window.Close();
            // Closing the properties window also disposes it.
            Assert.True(window.IsDisposed);
        });
    }

    [Fact]
    public void ShowProfileOnlyOpensTheOutputInTheAnalyzerWithoutTheTrace()
    {
        string home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        // The process-wide variable points at the test folder only for this test; finally restores
        // the previous value.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
        // no analyzer window yet in this process, as after a start of the shell
        App.Ui.AppContext.yf();
        // TraceOutput is cleared so that the wait below ends only once the analyzer has loaded
        // this output.
        App.Ui.AppContext.TraceOutput = null;
        try
        {
            ArchiveNode node = null;
            shell.Run(delegate
            {
                node = OpenOutput("profile.prf");
                Field<ToolStripButton>(Archive, "toolStripButtonShowProfileOnly").PerformClick();
            });
            // These checks run on the test thread after Run: FileName and GetTrace are set by the
            // click, while the loaded output has to be waited for.
            Assert.Equal(node.GetFullPath(), App.Ui.AppContext.FileName);
            Assert.False(App.Ui.AppContext.GetTrace);
            // Polls in 100 ms steps for at most 30 seconds.
            for (int waited = 0; waited < 30000 && App.Ui.AppContext.TraceOutput == null; waited += 100)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("TestApp.Program.Main()", App.Ui.AppContext.TraceOutput.Methods[0].Name);
            App.Ui.MainForm analyzer = App.Ui.AppContext.FormMain;
            // The analyzer form is closed on its own thread through Invoke; FormMain then becomes
            // null within at most 10 seconds.
            analyzer.Invoke((MethodInvoker)analyzer.Close);
            for (int waited = 0; waited < 10000 && App.Ui.AppContext.FormMain != null; waited += 100)
            {
                Thread.Sleep(100);
            }
            Assert.Null(App.Ui.AppContext.FormMain);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        }
    }

    [Fact]
    public void AProjectWithNoTargetProcessFailsToActivate()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            ProjectTargetComputer computer = node.Configuration.Project.TargetComputer[0];
            ProjectTargetComputerTargetProcess[] processes = computer.TargetProcess;
            // Activation sees an empty process list; the original array is kept aside so it can be
            // put back.
            computer.TargetProcess = new ProjectTargetComputerTargetProcess[0];
            workspace.ActivateSelectedProject();
            // the property pages, open beside, can only be closed on a project with a process
            computer.TargetProcess = processes;
            // The newest message row is the failed activation, reported as an Error.
            Assert.Equal("Activating the project failed|Error", MessageTexts().Last());
            // After the failure the Activate button is left unchecked.
            Assert.False(Field<ToolStripButton>(workspace, "toolStripButtonActivateProject").Checked);
        });
    }

    [Fact]
    public void AServerThatDoesNotAnswerIsReportedInMessagesAndTraceState()
    {
        // a server holds its mutex (process-local under Mono, so held here) and answers nothing
        MainForm.ClientPort = ClientPort;
        MainForm.ServerPort = ServerPort;
        // The mutex is owned from creation, under a name built from the server port, until
        // ReleaseMutex below.
        using (Mutex held = new Mutex(true, "SpeedTrace.Server." + MainForm.ServerPort))
        {
            shell.Run(delegate
            {
                ProjectNode node = NewSavedProject();
                workspace.ActivateSelectedProject();
                Assert.Contains("The trace server does not answer|Error", MessageTexts());
                Assert.Contains("Activating the project failed|Error", MessageTexts());
                Pump();
                // The States view's first control is its ListView; the project's row is found by
                // its Tag being the node (the last such row), and column 3 holds the state text.
                ListViewItem row = ((ListView)(Field<StatesView>(typeof(MainForm), "m_windowStates")).Controls[0]).Items.Cast<ListViewItem>()
                    .Last(i => i.Tag == node);
                Assert.Equal("The trace server does not answer", row.SubItems[3].Text);
            });
            held.ReleaseMutex();
        }
    }

    /// <summary>
    /// Each port is found once per process, when the static fields are initialized.
    /// </summary>
    static readonly int ClientPort = FreePort(), ServerPort = FreePort();

    static int FreePort()
    {
        // Binding a UdpClient to port 0 lets the system pick an unused port, which is read back
        // before the socket is closed.
        using (var udp = new System.Net.Sockets.UdpClient(0)) return ((System.Net.IPEndPoint)udp.Client.LocalEndPoint).Port;
    }
}
