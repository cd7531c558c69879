/*
 * Starts one shell main window on an STA thread of its own through ShellFixture, pointing its log,
 * config, template and message folders at test folders. Every test hands its work to that thread
 * with Run, so the controls are made and used on the window's thread. ShellProjectJobsTests clears
 * the stored projects and rebuilds the workspace tree before each test. It then drives the
 * workspace explorer by calling its private handlers through Call and reading its fields, and
 * checks the node texts, the files written and what a fresh load of the workspace holds.
 * InNewStart runs a body in a new application domain to get a fresh start of the shell.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infralution.Controls.VirtualTree;
using ipTrackUserInterfacePro.Views;
using ProjectStorage;
using Shell;
using velnotec.SpeedTrace.Migration;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using Xunit;
using static TestWindows;

/// <summary>
/// One shell for the tests, as the program runs it: its main window on a thread of its own
/// (the shell's windows are made once per process), the tests' work handed to that thread.
/// </summary>
public class ShellFixture : IDisposable
{
    /// <summary>
    /// The shell assembly's folder, from which the templates, messages and Config folder are read.
    /// </summary>
    public static readonly string BinDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
    public readonly string LogDir;
    public MainForm Form;
    public WorkspaceExplorerView Workspace;
    readonly Thread thread;
    /// <summary>
    /// True when the fixture made its own log folder, which Dispose then deletes; a folder passed
    /// in is kept.
    /// </summary>
    readonly bool temporary;
    /// <summary>
    /// A bare control made on the shell thread; Invoke and BeginInvoke on it carry work onto that
    /// thread.
    /// </summary>
    Control invoker;

    public ShellFixture() : this(null)
    {
    }

    /// <summary>The shell with its log and saved layout in the folder (null: a new one).</summary>
    internal ShellFixture(string folder)
    {
        temporary = folder == null;
        // The "N" format (32 hex digits, no hyphens) gives each run a folder name of its own.
        LogDir = folder ?? Path.Combine(Path.GetTempPath(), "shelljobs-log-" + Guid.NewGuid().ToString("N"));
        // the shell's trace log lies under the folder its .config names (bin/Shell.exe.config):
        // here a test folder, set in Mono's cached configuration of the test domain
        object configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        System.Configuration.Configuration config = (System.Configuration.Configuration)configSystem.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(configSystem, null);
        // Removing before adding leaves the test folder as the setting's only value.
        config.AppSettings.Settings.Remove("velnotec.SystemBase.Tracer.home");
        config.AppSettings.Settings.Add("velnotec.SystemBase.Tracer.home", LogDir);
        Directory.CreateDirectory(LogDir);
        // The constructor waits on this until the thread has made the window and read the
        // workspace, so Form and Workspace are set before any test uses them.
        ManualResetEvent ready = new ManualResetEvent(false);
        thread = new Thread(delegate()
        {
            invoker = new Control();
            // The control is created first so that Invoke on it works as soon as the constructor
            // returns.
            invoker.CreateControl();
            Form = new MainForm();
            // the templates and messages are shipped beside the shell
            MainForm.AppDir = BinDir;
            MainForm.DefaultConfigDir = Path.Combine(Path.Combine(BinDir, "Config"), "Defaults");
            MainForm.ConfigDir = Path.Combine(LogDir, "Config");
            // The Localizer of the static messages window reads its texts from the shipped
            // Messages folder.
            TestWindows.Field<Localization.Localizer>(TestWindows.Field<object>(typeof(MainForm), "m_windowMessage"), "m_messages").MessageDir = Path.Combine(Path.Combine(BinDir, "Config"), "Messages");
            Form.Show();
            // Pending messages are handled so that showing the form completes before the workspace
            // is read.
            ShellProjectJobsTests.Pump();
            Workspace = TestWindows.Field<WorkspaceExplorerView>(Form, "m_windowWorkspace");
            ready.Set();
            // A loop with no form keeps running until ExitThread, posted by Dispose.
            Application.Run();
        });
        // Windows Forms needs an STA thread; as a background thread it cannot keep the test
        // process alive.
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        ready.WaitOne();
    }

    /// <summary>Runs the work on the shell's thread; what it throws is thrown here.</summary>
    public void Run(Action work)
    {
        Exception error = null;
        // Invoke blocks until the work is done; the exception is caught on the shell thread and
        // rethrown here with ExceptionDispatchInfo, keeping its type and stack trace, so xunit's
        // assertion failures show as they are.
        invoker.Invoke((MethodInvoker)delegate
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                error = e;
            }
        });
        if (error != null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    /// <summary>Closes the main window as the user does, answering what it asks in order.</summary>
    public void Close(params string[] answers)
    {
        Exception error = null;
        // BeginInvoke with a bounded wait of 30 s is used instead of Invoke, and the assertion
        // fails if the close is not done by then; Answer replies to the questions Close asks, in
        // order.
        IAsyncResult closed = invoker.BeginInvoke((MethodInvoker)delegate
        {
            try
            {
                TestWindows.Answer(Form.Close, answers);
            }
            catch (Exception e)
            {
                error = e;
            }
        });
        Assert.True(closed.AsyncWaitHandle.WaitOne(30000), "main window closed");
        if (error != null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    public void Dispose()
    {
        // a closed main window may have ended the loop already (the analyzer's Application.Exit)
        invoker.BeginInvoke((MethodInvoker)delegate
        {
            // Disposal and ExitThread are posted to the shell thread; Join waits for the thread
            // for at most 10 seconds.
            Form.Dispose();
            Application.ExitThread();
        });
        thread.Join(10000);
        if (temporary)
            Directory.Delete(LogDir, true);
    }

    /// <summary>
    /// Runs the body (a static method) at a new start of the shell: in an application domain of
    /// its own, whose statics, the shell's windows among them, start fresh; the body reads its
    /// arguments with Arguments.
    /// </summary>
    public static void InNewStart(CrossAppDomainDelegate body, params string[] arguments)
    {
        // The new domain loads the shell from its bin folder and uses the test domain's
        // configuration file; the arguments travel as domain data and Unload runs even when the
        // body fails.
        AppDomainSetup setup = new AppDomainSetup();
        setup.ApplicationBase = BinDir;
        setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        AppDomain domain = AppDomain.CreateDomain("Shell", null, setup);
        domain.SetData("arguments", arguments);
        try
        {
            ((Start)domain.CreateInstanceAndUnwrap(typeof(Start).Assembly.FullName, typeof(Start).FullName)).Run(body);
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    /// <summary>
    /// Takes away the projects, the workspace and the outputs, which lie beside the running
    /// program (here the test runner).
    /// </summary>
    public static void ClearStorage()
    {
        // Both folders are deleted recursively with everything in them.
        Directory.Delete(StoragePaths.ConfigDir, true);
        Directory.Delete(StoragePaths.OutputDir, true);
    }

    public static string[] Arguments
    {
        // Only set inside a domain started by InNewStart; elsewhere GetData returns null.
        get { return (string[])AppDomain.CurrentDomain.GetData("arguments"); }
    }

    // runs a body in its domain, handing on what fails there as text: xunit's exceptions do not
    // cross domains
    class Start : MarshalByRefObject
    {
        public void Run(CrossAppDomainDelegate body)
        {
            try
            {
                body();
            }
            catch (Exception e)
            {
                // e.ToString() keeps the type, message and stack trace as text in an exception
                // that can cross the domain.
                throw new Exception(e.ToString());
            }
        }
    }
}

/// <summary>
/// Tests in this collection never run in parallel with each other, since they share one shell per
/// process.
/// </summary>
[CollectionDefinition("Shell windows", DisableParallelization = true)]
public class ShellWindowsCollection
{
}

/// <summary>
/// The project jobs of the shell, run through its main window as the program joins it (under
/// xvfb); each test starts without projects, workspace and outputs, the workspace read anew.
/// </summary>
[Collection("Shell windows")]
public partial class ShellProjectJobsTests : IClassFixture<ShellFixture>, IDisposable
{
    static readonly string BinDir = ShellFixture.BinDir;
    /// <summary>
    /// A fresh folder for each test instance, deleted in Dispose.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "shelljobs-" + Guid.NewGuid().ToString("N"));
    readonly ShellFixture shell;
    readonly MainForm form;
    readonly WorkspaceExplorerView workspace;

    public ShellProjectJobsTests(ShellFixture shell)
    {
        this.shell = shell;
        form = shell.Form;
        workspace = shell.Workspace;
        Directory.CreateDirectory(root);
        // Each test starts without stored projects, and the tree is rebuilt on the shell thread
        // from the now empty storage.
        ShellFixture.ClearStorage();
        shell.Run(delegate { Call(workspace, "buildWorkspaceTree"); });
    }

    public void Dispose()
    {
        shell.Run(delegate
        {
            // Every PropertyPagesView document left open by a test is closed so the next test
            // starts without them.
            foreach (object document in Field<WeifenLuo.WinFormsUI.DockPanel>(form, "m_dockManager").Documents)
            {
                if (document is PropertyPagesView)
                {
                    ((PropertyPagesView)document).Close();
                }
            }
        });
        Directory.Delete(root, true);
    }

    internal static void Pump()
    {
        // Five rounds of DoEvents let messages posted while earlier ones were handled run as well.
        for (int i = 0; i < 5; i++)
        {
            Application.DoEvents();
        }
    }

    /// <summary>
    /// Finds the first instance method, public or not, matching by name and parameter count only
    /// (not types), invokes it and returns its result (null for void); MissingMethodException if
    /// none matches.
    /// </summary>
    static object Call(object target, string method, params object[] args)
    {
        foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            if (m.Name == method && m.GetParameters().Length == args.Length)
            {
                return m.Invoke(target, args);
            }
        }
        throw new MissingMethodException(method);
    }

    TreeNode[] Projects()
    {
        // The root node's children are copied into an array in tree order.
        TreeNode rootNode = Field<TreeNode>(workspace, "workspaceRootNode");
        ArrayList nodes = new ArrayList(rootNode.Nodes);
        return (TreeNode[])nodes.ToArray(typeof(TreeNode));
    }

    ProjectNode Select(int index)
    {
        // Selection matters because the workspace handlers act on the selected node.
        ProjectNode node = (ProjectNode)Projects()[index];
        Field<TreeView>(workspace, "treeView1").SelectedNode = node;
        return node;
    }

    static Project Template(string name)
    {
        // Reads a shipped template from Config/Projects/Defaults under the bin folder.
        return ProjectMigration.fromXml(Path.Combine(Path.Combine(Path.Combine(Path.Combine(BinDir, "Config"), "Projects"), "Defaults"), name));
    }

    static string ProcessXml(Project project)
    {
        StringWriter writer = new StringWriter();
        // Only the first target computer is serialized, so comparisons leave out project-level
        // fields such as the GUID and name.
        new System.Xml.Serialization.XmlSerializer(typeof(ProjectTargetComputer)).Serialize(writer, project.TargetComputer[0]);
        return writer.ToString();
    }

    ProjectNode NewSavedProject()
    {
        // The new project is the last node; it is selected and saved, and saveProject must report
        // true.
        workspace.CreateGenericProject();
        ProjectNode node = Select(Projects().Length - 1);
        Assert.True((bool)Call(workspace, "saveProject", node));
        return node;
    }

    [Fact]
    public void NewProjectsComeFromTheirTemplatesAndStayUnsavedUntilSaved()
    {
        shell.Run(delegate
        {
            workspace.CreateGenericProject();
            workspace.CreateWindowsServiceProject();
            workspace.CreateAspNetProject();

            TreeNode[] nodes = Projects();
            // New projects are numbered config1, config2, config3 in creation order, and "*" marks
            // them unsaved.
            Assert.Equal(new[] { "config1.xpt*", "config2.xpt*", "config3.xpt*" }, Array.ConvertAll(nodes, n => n.Text));
            string[] templates = { "GenericDefault.xpt", "WindowsServiceDefault.xpt", "ASPNETDefault.xpt" };
            for (int i = 0; i < 3; i++)
            {
                ProjectNode node = (ProjectNode)nodes[i];
                Assert.Equal(ProcessXml(Template(templates[i])), ProcessXml(node.Configuration.Project));
                // Each new project gets a GUID of its own, not the template's.
                Assert.NotEqual(Template(templates[i]).GUID, node.Configuration.Project.GUID);
                Assert.False(File.Exists(node.GetConfigPath()));
            }
            Assert.Equal("Workspace (3 projects)", Field<TreeNode>(workspace, "workspaceRootNode").Text);
        });
    }

    [Fact]
    public void ASavedProjectIsWrittenAndComesBackWithTheWorkspace()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            Assert.Equal("config1.xpt", node.Text);
            Project saved = ProjectMigration.fromXml(node.GetConfigPath());
            Assert.Equal(node.Configuration.Project.GUID, saved.GUID);
            Assert.Equal(ProcessXml(Template("GenericDefault.xpt")), ProcessXml(saved));

            // Rebuilding the tree reads the saved workspace again, and the project returns with
            // the same GUID.
            Call(workspace, "buildWorkspaceTree");
            TreeNode[] nodes = Projects();
            Assert.Single(nodes);
            Assert.Equal("config1.xpt", nodes[0].Text);
            Assert.Equal(saved.GUID, ((ProjectNode)nodes[0]).Configuration.Project.GUID);
        });
    }

    [Fact]
    public void CloneAddsAnUnsavedCopyWithItsOwnGuid()
    {
        shell.Run(delegate
        {
            ProjectNode original = NewSavedProject();
            Call(workspace, "cloneSelectedProject");

            ProjectNode clone = (ProjectNode)Projects()[1];
            Assert.Equal("config2.xpt*", clone.Text);
            // The clone keeps the original's folder but takes the next free name.
            Assert.Equal(original.Path, clone.Path);
            Assert.NotEqual(original.Configuration.Project.GUID, clone.Configuration.Project.GUID);
            Assert.Equal(ProcessXml(original.Configuration.Project), ProcessXml(clone.Configuration.Project));
            Assert.False(File.Exists(clone.GetConfigPath()));
        });
    }

    [Fact]
    public void RenameGivesTheProjectANewFileThatSaveWrites()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            string oldFile = node.GetConfigPath();
            Rename(node, "renamed");

            Assert.Equal("renamed.xpt*", node.Text);
            // Project.Name holds the folder followed by the new file name.
            Assert.Equal(node.Path + "renamed.xpt", node.Configuration.Project.Name);
            Assert.True((bool)Call(workspace, "saveProject", node));
            Assert.Equal("renamed.xpt", node.Text);
            Assert.Equal(node.Configuration.Project.GUID, ProjectMigration.fromXml(node.Path + "renamed.xpt").GUID);
            // Saving under the new name leaves the old file in place.
            Assert.True(File.Exists(oldFile));

            // the name of a file that is there is refused and the file kept
            Assert.Equal("Name must be singular", MessageOf(() => Rename(node, Path.GetFileNameWithoutExtension(oldFile))));
            Assert.True(File.Exists(oldFile));
            // The node does not go back to the old file's name.
            Assert.NotEqual(Path.GetFileName(oldFile) + "*", node.Text);
        });
    }

    void Rename(ProjectNode node, string name)
    {
        // Rename opens the label editor; the new name is typed and the edit ended
        Call(workspace, "renameWorkspaceMenuItem_Click", null, EventArgs.Empty);
        Pump();
        foreach (Control editor in Field<TreeView>(workspace, "treeView1").Controls)
        {
            if (editor is TextBox)
            {
                editor.Text = name;
            }
        }
        // EndEdit(false) commits the typed name rather than cancelling it.
        node.EndEdit(false);
        Pump();
    }

    [Fact]
    public void ExcludeKeepsTheFileAndAddExistingBringsItBackOnce()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            string file = node.GetConfigPath();
            Answer(() => Call(workspace, "excludeSelectedNode"), "Yes");

            Assert.Empty(Projects());
            Assert.True(File.Exists(file));
            // The stored workspace loses the excluded project too.
            Assert.Empty(new WorkspaceDescriptor().Load().Contents);

            Call(workspace, "addExistingProject", file);
            // Adding the same file a second time adds nothing.
            Call(workspace, "addExistingProject", file);
            Assert.Single(Projects());
            Assert.Equal("config1.xpt", Projects()[0].Text);
            Assert.Single(new WorkspaceDescriptor().Load().Contents);
        });
    }

    [Fact]
    public void AfterExcludeTheNextSelectedProjectShowsItsPages()
    {
        shell.Run(delegate
        {
            ProjectNode kept = NewSavedProject();
            NewSavedProject();
            // the shell's trace log, where it writes the exceptions it catches
            File.WriteAllText(Path.Combine(shell.LogDir, "Config.ini"), "SpeedTrace=true\n");
            // The second project is excluded; selecting the first must then show its pages.
            Answer(() => Call(workspace, "excludeSelectedNode"), "Yes");
            Select(0);
            Pump();
            Assert.False(form.FindProjectView(kept.Configuration.Project).IsHidden);
        });
        // The shell's SpeedTrace_* log files in LogDir must not mention an exception.
        Assert.DoesNotContain(Directory.GetFiles(shell.LogDir, "SpeedTrace_*"), f => File.ReadAllText(f).Contains("Exception"));
    }

    [Fact]
    public void DeleteRemovesTheProjectWithItsFileOnlyWhenConfirmed()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            // "No" keeps the project; "Yes" removes it and deletes its file.
            Answer(() => Call(workspace, "removeSelectedNode"), "No");
            Assert.Single(Projects());

            Answer(() => Call(workspace, "removeSelectedNode"), "Yes");
            Assert.Empty(Projects());
            Assert.False(File.Exists(node.GetConfigPath()));
        });
    }

    [Fact]
    public void SaveAsAndSaveAllWriteTheProjects()
    {
        shell.Run(delegate
        {
            ProjectNode first = NewSavedProject();
            string copy = Path.Combine(root, "copy.xpt");
            // Save As renames the node after the new file.
            Assert.True((bool)Call(workspace, "saveProjectAs", first, copy));
            Assert.Equal("copy.xpt", first.Text);
            Assert.Equal(first.Configuration.Project.GUID, ProjectMigration.fromXml(copy).GUID);

            workspace.CreateAspNetProject();
            ProjectNode second = (ProjectNode)Projects()[1];
            // saveAllProjects writes the unsaved second project.
            Assert.True((bool)Call(workspace, "saveAllProjects"));
            // config1.xpt is still taken by the first project's old file
            Assert.Equal("config2.xpt", second.Text);
            Assert.True(File.Exists(second.GetConfigPath()));
        });
    }

    [Fact]
    public void PropertyPagesStoreAnEditThatSaveWrites()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            Call(workspace, "propertiesWorkspaceMenuItem_Click", null, EventArgs.Empty);
            PropertyPagesView view = form.FindProjectView(node.Configuration.Project);
            Assert.NotNull(view);
            Assert.False(view.Text.EndsWith("*"));

            Field<TextBox>(view, "textBoxComputer").Text = "buildhost";
            Field<NumericUpDown>(view, "numericUpDownNumberOfCallsStart").Value = 7;
            // a unit and a buffer size the pages show are what the file holds
            Field<ComboBox>(view, "comboBoxStartDelay").SelectedItem = "sec.";
            Field<NumericUpDown>(view, "numericUpDownGlobalMemorySize").Value = 50000;
            // Setting the control values alone does not store them; ControlValidated, called by
            // reflection, stores the edits in the project and marks view and node with "*".
            Call(view, "ControlValidated", null, EventArgs.Empty);
            Assert.EndsWith("*", view.Text);
            Assert.EndsWith("*", node.Text);

            Assert.True((bool)Call(workspace, "saveProject", node));
            Assert.False(view.Text.EndsWith("*"));
            Project saved = ProjectMigration.fromXml(node.GetConfigPath());
            Assert.Equal("buildhost", saved.TargetComputer[0].Name);
            Assert.Equal(7, saved.TargetComputer[0].TargetProcess[0].Trigger.Start.Arming.MethodBased.CallstackStartEvent.NumberOfCalls);
            // "sec." from the combo box is saved as the Seconds unit.
            Assert.Equal(ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.Seconds, saved.TargetComputer[0].TargetProcess[0].Trigger.Start.WakeupTime.Unit);
            Assert.Equal(50000, saved.TargetComputer[0].TargetProcess[0].Advanced.GlobalMemorySize);
        });
    }

    [Fact]
    public void ReflectionBrowserListsTheMethodsOfAnAssemblyAndHandsOnThePickedOne()
    {
        shell.Run(delegate
        {
            ReflectionBrowserForm browser = new ReflectionBrowserForm();
            // PathCallback receives the path of a picked method.
            browser.FromTrigger = true;
            string picked = null;
            browser.PathCallback += delegate(string path) { picked = path; };
            browser.AssemblyString = typeof(StoragePaths).Assembly.Location;
            browser.Show();
            Pump();

            VirtualTree tree = Field<VirtualTree>(browser, "virtualTree");
            // The tree goes module, namespace, type, then method, here the getter of ProjectDir.
            Row module = tree.RootRow.ChildRowByIndex(0);
            Row ns = Child(module, "ProjectStorage");
            Row type = Child(ns, typeof(StoragePaths));
            Row method = Child(type, typeof(StoragePaths).GetProperty("ProjectDir").GetGetMethod());

            tree.SelectedRow = type;
            Call(browser, "virtualTree_DoubleClick", null, EventArgs.Empty);
            // Double-clicking a type hands nothing on; a method is handed on as namespace, type
            // and method name.
            Assert.Null(picked);
            tree.SelectedRow = method;
            Call(browser, "virtualTree_DoubleClick", null, EventArgs.Empty);
            Assert.Equal("ProjectStorage.StoragePaths.get_ProjectDir", picked);

            // The filter "ToSeconds" leaves one namespace with ProjectDocument as its only type.
            Field<ToolStripTextBox>(browser, "toolStripFilter").Text = "ToSeconds";
            tree.UpdateRows();
            Assert.Single(tree.RootRow.ChildRowByIndex(0).ChildItems);
            Row only = tree.RootRow.ChildRowByIndex(0).ChildRowByIndex(0);
            Assert.Equal(new object[] { typeof(ProjectDocument) }, new ArrayList(only.ChildItems).ToArray());
            browser.Dispose();
        });
    }

    static Row Child(Row row, object item)
    {
        // The row for an item sits at the item's index in ChildItems; the assertion fails with the
        // item's name if it is not listed.
        int index = new ArrayList(row.ChildItems).IndexOf(item);
        Assert.True(index >= 0, item + " not listed");
        return row.ChildRowByIndex(index);
    }

    [Fact]
    public void CallbackTestReportsAnExistingAndAMissingFunction()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            PropertyPagesView view = form.OpenProjectView(node.Configuration.Project);
            Field<TextBox>(view, "textBoxDllToBeCalled").Text = "libm.so.6";
            Field<CheckBox>(view, "checkBoxEnableStartTriggerCallback").Checked = true;
            Field<TextBox>(view, "textBoxStartTriggerCallback").Text = "cos";
            Field<CheckBox>(view, "checkBoxEnableStopTriggerCallback").Checked = true;
            Field<TextBox>(view, "textBoxStopTriggerCallback").Text = "NoSuchCallback";
            Pump();
            DataTable messages = Messages();
            // Cleared so that Categories sees only the rows the test produces.
            messages.Clear();

            Field<TabControl>(view, "tabControlConfiguration").SelectedTab = Field<TabPage>(view, "tabPageCallbackAPI");
            Pump();
            Field<Button>(view, "buttonCallbackTest").PerformClick();
            Pump();
            // An existing function gives an Info row and a missing one an Error row; validation
            // fails while one of them is missing.
            Assert.Equal(new[] { "Info", "Error" }, Categories(messages));
            Assert.False(view.ValidateCallbackApi(false));

            Field<TextBox>(view, "textBoxStopTriggerCallback").Text = "sin";
            Assert.True(view.ValidateCallbackApi(false));
            Field<TextBox>(view, "textBoxDllToBeCalled").Text = Path.Combine(root, "missing.so");
            // A library that does not exist fails validation even when both function names would
            // be found.
            Assert.False(view.ValidateCallbackApi(false));
        });
    }

    [Fact]
    public void MessagesWindowShowsTranslatedErrorsAndStatusAndClearsAll()
    {
        shell.Run(delegate
        {
            Messages().Clear();
            MainForm.AddMessage("ERR_FIL_NFD", "a.xpt");
            MainForm.AddStatusMessage("MSG_CNF_NEW", "b.xpt");
            MainForm.AddMessage("no code {0}", "c");
            // A known code is shown as its translated text with the arguments filled in, an
            // AddMessage as Error and an AddStatusMessage as Info; text that is no code is used as
            // the format itself.
            Assert.Equal(new[] { "File a.xpt not found|Error", "Project b.xpt created|Info", "no code c|Error" }, MessageTexts());
            Field<ToolStripMenuItem>(Field<object>(typeof(MainForm), "m_windowMessage"), "clearAllToolStripMenuItem").PerformClick();
            Assert.Empty(MessageTexts());
        });
    }

    static DataTable Messages()
    {
        DataGrid grid = Field<DataGrid>(Field<object>(typeof(MainForm), "m_windowMessage"), "Messages");
        // The grid's source is a DataView; its Table holds the rows the window shows.
        return ((DataView)grid.DataSource).Table;
    }

    static string[] Categories(DataTable table)
    {
        ArrayList categories = new ArrayList();
        // Categories are collected in row order.
        foreach (DataRow row in table.Rows)
        {
            categories.Add(row["Category"]);
        }
        return (string[])categories.ToArray(typeof(string));
    }
}
