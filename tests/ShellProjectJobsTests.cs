using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Infralution.Controls.VirtualTree;
using ipTrackUserInterfacePro.Views;
using ProjectStorage;
using Shell;
using velnotec.SpeedTrace.Migration;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using Xunit;

/// <summary>
/// One shell for the tests, as the program runs it: its main window on a thread of its own
/// (the shell's windows are made once per process), the tests' work handed to that thread.
/// </summary>
public class ShellFixture : IDisposable
{
    public static readonly string BinDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
    public readonly string LogDir = Path.Combine(Path.GetTempPath(), "shelljobs-log-" + Guid.NewGuid().ToString("N"));
    public MainForm Form;
    public WorkspaceExplorerView Workspace;
    readonly Thread thread;
    Control invoker;

    public ShellFixture()
    {
        // the shell's trace log lies under the folder its .config names (bin/Shell.exe.config):
        // here a test folder, set in Mono's cached configuration of the test domain
        object configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        System.Configuration.Configuration config = (System.Configuration.Configuration)configSystem.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(configSystem, null);
        config.AppSettings.Settings.Remove("velnotec.SystemBase.Tracer.home");
        config.AppSettings.Settings.Add("velnotec.SystemBase.Tracer.home", LogDir);
        Directory.CreateDirectory(LogDir);
        StoragePaths.StorageDirectoryRoot = LogDir;
        ManualResetEvent ready = new ManualResetEvent(false);
        thread = new Thread(delegate()
        {
            invoker = new Control();
            invoker.CreateControl();
            Form = new MainForm();
            // the templates and messages are shipped beside the shell
            MainForm.AppDir = BinDir;
            object messagesView = typeof(MainForm).GetField("m_windowMessage", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            ((Localization.Localizer)ShellProjectJobsTests.Get(messagesView, "m_messages")).MessageDir = Path.Combine(Path.Combine(BinDir, "Config"), "Messages");
            Form.Show();
            ShellProjectJobsTests.Pump();
            Workspace = (WorkspaceExplorerView)ShellProjectJobsTests.Get(Form, "m_windowWorkspace");
            ready.Set();
            Application.Run();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        ready.WaitOne();
    }

    /// <summary>Runs the work on the shell's thread; what it throws is thrown here.</summary>
    public void Run(Action work)
    {
        Exception error = null;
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

    public void Dispose()
    {
        invoker.Invoke((MethodInvoker)delegate
        {
            Form.Dispose();
            Application.ExitThread();
        });
        thread.Join(10000);
        Directory.Delete(LogDir, true);
    }
}

[CollectionDefinition("Shell windows", DisableParallelization = true)]
public class ShellWindowsCollection
{
}

/// <summary>
/// The project jobs of the shell, run through its main window as the program joins it (under
/// xvfb); each test works on a fresh storage folder, the workspace read anew from it.
/// </summary>
[Collection("Shell windows")]
public partial class ShellProjectJobsTests : IClassFixture<ShellFixture>, IDisposable
{
    static readonly string BinDir = ShellFixture.BinDir;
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
        StoragePaths.StorageDirectoryRoot = root;
        shell.Run(delegate { Call(workspace, "buildWorkspaceTree"); });
    }

    public void Dispose()
    {
        shell.Run(delegate
        {
            foreach (object document in ((WeifenLuo.WinFormsUI.DockPanel)Get(form, "m_dockManager")).Documents)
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
        for (int i = 0; i < 5; i++)
        {
            Application.DoEvents();
        }
    }

    internal static object Get(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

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
        TreeNode rootNode = (TreeNode)Get(workspace, "workspaceRootNode");
        ArrayList nodes = new ArrayList(rootNode.Nodes);
        return (TreeNode[])nodes.ToArray(typeof(TreeNode));
    }

    ProjectNode Select(int index)
    {
        ProjectNode node = (ProjectNode)Projects()[index];
        ((TreeView)Get(workspace, "treeView1")).SelectedNode = node;
        return node;
    }

    /// <summary>Answers the next message box with the given button as soon as it shows.</summary>
    static void Answer(DialogResult answer)
    {
        Timer timer = new Timer();
        timer.Interval = 50;
        timer.Tick += delegate
        {
            foreach (Form open in Application.OpenForms)
            {
                if (open.Modal && open.GetType().Name.Contains("MessageBox"))
                {
                    timer.Stop();
                    open.DialogResult = answer;
                    return;
                }
            }
        };
        timer.Start();
    }

    static Project Template(string name)
    {
        return ProjectMigration.fromXml(Path.Combine(Path.Combine(Path.Combine(Path.Combine(BinDir, "Config"), "Projects"), "Defaults"), name));
    }

    static string ProcessXml(Project project)
    {
        StringWriter writer = new StringWriter();
        new System.Xml.Serialization.XmlSerializer(typeof(ProjectTargetComputer)).Serialize(writer, project.TargetComputer[0]);
        return writer.ToString();
    }

    ProjectNode NewSavedProject()
    {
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
            Assert.Equal(new[] { "config1.xpt*", "config2.xpt*", "config3.xpt*" }, Array.ConvertAll(nodes, n => n.Text));
            string[] templates = { "GenericDefault.xpt", "WindowsServiceDefault.xpt", "ASPNETDefault.xpt" };
            for (int i = 0; i < 3; i++)
            {
                ProjectNode node = (ProjectNode)nodes[i];
                Assert.Equal(ProcessXml(Template(templates[i])), ProcessXml(node.Configuration.Project));
                Assert.NotEqual(Template(templates[i]).GUID, node.Configuration.Project.GUID);
                Assert.False(File.Exists(node.GetConfigPath()));
            }
            Assert.Equal("Workspace (3 projects)", ((TreeNode)Get(workspace, "workspaceRootNode")).Text);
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
            // Rename opens the label editor; the new name is typed and the edit ended
            Call(workspace, "renameWorkspaceMenuItem_Click", null, EventArgs.Empty);
            Pump();
            TreeView tree = (TreeView)Get(workspace, "treeView1");
            foreach (Control editor in tree.Controls)
            {
                if (editor is TextBox)
                {
                    editor.Text = "renamed";
                }
            }
            node.EndEdit(false);
            Pump();

            Assert.Equal("renamed.xpt*", node.Text);
            Assert.Equal(node.Path + "renamed.xpt", node.Configuration.Project.Name);
            Assert.True((bool)Call(workspace, "saveProject", node));
            Assert.Equal("renamed.xpt", node.Text);
            Assert.Equal(node.Configuration.Project.GUID, ProjectMigration.fromXml(node.Path + "renamed.xpt").GUID);
            Assert.True(File.Exists(oldFile));
        });
    }

    [Fact]
    public void ExcludeKeepsTheFileAndAddExistingBringsItBackOnce()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            string file = node.GetConfigPath();
            Answer(DialogResult.Yes);
            Call(workspace, "excludeSelectedNode");

            Assert.Empty(Projects());
            Assert.True(File.Exists(file));
            Assert.Empty(new WorkspaceDescriptor().Load().Contents);

            Call(workspace, "addExistingProject", file);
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
            Answer(DialogResult.Yes);
            Call(workspace, "excludeSelectedNode");
            Select(0);
            Pump();
            Assert.False(form.FindProjectView(kept.Configuration.Project).IsHidden);
        });
        Assert.DoesNotContain(Directory.GetFiles(shell.LogDir, "SpeedTrace_*"), f => File.ReadAllText(f).Contains("Exception"));
    }

    [Fact]
    public void DeleteRemovesTheProjectWithItsFileOnlyWhenConfirmed()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            Answer(DialogResult.No);
            Call(workspace, "removeSelectedNode");
            Assert.Single(Projects());

            Answer(DialogResult.Yes);
            Call(workspace, "removeSelectedNode");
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
            Assert.True((bool)Call(workspace, "saveProjectAs", first, copy));
            Assert.Equal("copy.xpt", first.Text);
            Assert.Equal(first.Configuration.Project.GUID, ProjectMigration.fromXml(copy).GUID);

            workspace.CreateAspNetProject();
            ProjectNode second = (ProjectNode)Projects()[1];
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

            ((TextBox)Get(view, "textBoxComputer")).Text = "buildhost";
            ((NumericUpDown)Get(view, "numericUpDownNumberOfCallsStart")).Value = 7;
            Call(view, "ControlValidated", null, EventArgs.Empty);
            Assert.EndsWith("*", view.Text);
            Assert.EndsWith("*", node.Text);

            Assert.True((bool)Call(workspace, "saveProject", node));
            Assert.False(view.Text.EndsWith("*"));
            Project saved = ProjectMigration.fromXml(node.GetConfigPath());
            Assert.Equal("buildhost", saved.TargetComputer[0].Name);
            Assert.Equal(7, saved.TargetComputer[0].TargetProcess[0].Trigger.Start.Arming.MethodBased.CallstackStartEvent.NumberOfCalls);
        });
    }

    [Fact]
    public void AUnitAndABufferSizeChosenOnThePagesAreWhatSaveWrites()
    {
        shell.Run(delegate
        {
            ProjectNode node = NewSavedProject();
            Call(workspace, "propertiesWorkspaceMenuItem_Click", null, EventArgs.Empty);
            PropertyPagesView view = form.FindProjectView(node.Configuration.Project);
            ((ComboBox)Get(view, "comboBoxStartDelay")).SelectedItem = "sec.";
            ((NumericUpDown)Get(view, "numericUpDownGlobalMemorySize")).Value = 50000;
            Call(view, "ControlValidated", null, EventArgs.Empty);

            Assert.True((bool)Call(workspace, "saveProject", node));
            ProjectTargetComputerTargetProcess saved = ProjectMigration.fromXml(node.GetConfigPath()).TargetComputer[0].TargetProcess[0];
            Assert.Equal(ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.Seconds, saved.Trigger.Start.WakeupTime.Unit);
            Assert.Equal(50000, saved.Advanced.GlobalMemorySize);
        });
    }

    [Fact]
    public void ReflectionBrowserListsTheMethodsOfAnAssemblyAndHandsOnThePickedOne()
    {
        shell.Run(delegate
        {
            ReflectionBrowserForm browser = new ReflectionBrowserForm();
            browser.FromTrigger = true;
            string picked = null;
            browser.PathCallback += delegate(string path) { picked = path; };
            browser.AssemblyString = typeof(StoragePaths).Assembly.Location;
            browser.Show();
            Pump();

            VirtualTree tree = (VirtualTree)Get(browser, "virtualTree");
            Row module = tree.RootRow.ChildRowByIndex(0);
            Row ns = Child(module, "ProjectStorage");
            Row type = Child(ns, typeof(StoragePaths));
            Row method = Child(type, typeof(StoragePaths).GetProperty("ProjectDir").GetGetMethod());

            tree.SelectedRow = type;
            Call(browser, "virtualTree_DoubleClick", null, EventArgs.Empty);
            Assert.Null(picked);
            tree.SelectedRow = method;
            Call(browser, "virtualTree_DoubleClick", null, EventArgs.Empty);
            Assert.Equal("ProjectStorage.StoragePaths.get_ProjectDir", picked);

            ((ToolStripTextBox)Get(browser, "toolStripFilter")).Text = "ToSeconds";
            tree.UpdateRows();
            Assert.Single(tree.RootRow.ChildRowByIndex(0).ChildItems);
            Row only = tree.RootRow.ChildRowByIndex(0).ChildRowByIndex(0);
            Assert.Equal(new object[] { typeof(ProjectDocument) }, new ArrayList(only.ChildItems).ToArray());
            browser.Dispose();
        });
    }

    static Row Child(Row row, object item)
    {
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
            ((TextBox)Get(view, "textBoxDllToBeCalled")).Text = "libm.so.6";
            ((CheckBox)Get(view, "checkBoxEnableStartTriggerCallback")).Checked = true;
            ((TextBox)Get(view, "textBoxStartTriggerCallback")).Text = "cos";
            ((CheckBox)Get(view, "checkBoxEnableStopTriggerCallback")).Checked = true;
            ((TextBox)Get(view, "textBoxStopTriggerCallback")).Text = "NoSuchCallback";
            Pump();
            DataTable messages = Messages();
            messages.Clear();

            ((TabControl)Get(view, "tabControlConfiguration")).SelectedTab = (TabPage)Get(view, "tabPageCallbackAPI");
            Pump();
            ((Button)Get(view, "buttonCallbackTest")).PerformClick();
            Pump();
            Assert.Equal(new[] { "Info", "Error" }, Categories(messages));
            Assert.False(view.ValidateCallbackApi(false));

            ((TextBox)Get(view, "textBoxStopTriggerCallback")).Text = "sin";
            Assert.True(view.ValidateCallbackApi(false));
            ((TextBox)Get(view, "textBoxDllToBeCalled")).Text = Path.Combine(root, "missing.so");
            Assert.False(view.ValidateCallbackApi(false));
        });
    }

    static DataTable Messages()
    {
        object window = typeof(MainForm).GetField("m_windowMessage", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        DataGrid grid = (DataGrid)Get(window, "Messages");
        return ((DataView)grid.DataSource).Table;
    }

    static string[] Categories(DataTable table)
    {
        ArrayList categories = new ArrayList();
        foreach (DataRow row in table.Rows)
        {
            categories.Add(row["Category"]);
        }
        return (string[])categories.ToArray(typeof(string));
    }
}
