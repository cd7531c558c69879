/*
 * Shows the workspace as a dockable tree: a root node, one ProjectNode per trace project
 * configuration, and OutputNode children holding recorded profile files. Each tree selection sets
 * which toolbar and context-menu commands are enabled and keeps the project's property page view
 * in step. When the selection leaves a project, the values edited in its view are copied back into
 * the node's Configuration. Activating a project subscribes to the node's config and collector
 * events; these are marshalled onto the control's thread with Invoke and drive the recording
 * buttons, with activeProject and projectsByNode as the state most methods share. Saving compares
 * each Configuration's serialized form with ConfigurationOriginal, and saveWorkspace rewrites the
 * list of saved projects after removals, exclusions and saves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using static velnotec.ipTrace.RemoteObject.Msg;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using PluginContracts;
using Shell;
using ProjectStorage;

namespace ipTrackUserInterfacePro.Views
{
    /// <summary>
    /// 
    /// This window addresses workspace only
    /// 
    /// 
    /// </summary>
    public partial class WorkspaceExplorerView : WeifenLuo.WinFormsUI.Content, IShutdownGuard
    {
        /// <summary>
        /// Owns the components created with it, which are the tree image list and both context
        /// menus; Dispose releases them through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolStripContainer toolStripContainer1;
        private ToolStrip toolStripAddNewProject;
        private ToolStripSplitButton toolStripSplitButton1;
        private ToolStripMenuItem newApplicationProjectToolStripMenuItem;
        private ToolStripMenuItem newASPNETProjectToolStripMenuItem;
        private ToolStripButton toolStripButtonSaveProject;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripButtonRemoveProject;
        private ToolStripButton toolStripButtonCloseProject;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripButtonCloneProject;
        private ToolStrip toolStripTraceControl;
        private ToolStripButton toolStripButtonActivateProject;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButtonRunStartCommand;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButtonRecordingStart;
        private ToolStripButton toolStripButtonRecordingStop;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonShowTraceProfile;
        private ToolStripButton toolStripButtonShowProfileOnly;
        /// <summary>
        /// Label editing is switched on here, which is what lets renameWorkspaceMenuItem_Click
        /// start an edit that treeView1_AfterLabelEdit then checks. AfterSelect drives nearly all
        /// button enabling.
        /// </summary>
        private ExpandingTreeView treeView1;
        private ContextMenuStrip contextMenuWorkspace;
        private ToolStripMenuItem cloneWorkspaceMenuItem;
        private ToolStripMenuItem saveWorkspaceMenuItem;
        private ToolStripMenuItem archiveWorkspaceMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem deleteWorkspaceMenuItem;
        private ToolStripMenuItem excludeWorkspaceMenuItem;
        private ToolStripMenuItem renameWorkspaceMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem propertiesWorkspaceMenuItem;
        private ImageList imageListTree;
        private ToolStripMenuItem showTraceProfileToolStripMenuItem;
        private ToolStripMenuItem showProfileOnlyToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripButton toolStripButtonAddExistingProject;
        private ToolStripMenuItem addNewWindowsServiceProjectToolStripMenuItem;
        private ContextMenuStrip contextMenuProjects;
        private ToolStripMenuItem toolStripMenuItemAddExistingProject;
        private ToolStripMenuItem toolStripMenuItemSaveAllProjects;
        private ToolStripSeparator toolStripSeparator8;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem testToolStripMenuItem;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem newGenericProjectToolStripMenuItem;
        private ToolStripMenuItem newWindowsServiceProjectToolStripMenuItem;
        private ToolStripMenuItem newASPNETProjectToolStripMenuItem1;
        private ToolStripMenuItem traceToolStripMenuItem;
        private ToolStripMenuItem activateSelectedProjectToolStripMenuItem;
        private ToolStripMenuItem deactivateProjectToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem runStartCommandToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem startRecordingToolStripMenuItem;
        private ToolStripMenuItem stopRecordingToolStripMenuItem;
        private ToolStripMenuItem traceResultsToolStripMenuItem;
        private ToolStripMenuItem showTraceProfileResultsToolStripMenuItem;
        private ToolStripMenuItem showProfileResultsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripButton toolStripButtonSaveAll;
        private ToolStripMenuItem addNewToolStripMenuItem;
        private ToolStripMenuItem genericProjectToolStripMenuItem;
        private ToolStripMenuItem windowsServiceProjectToolStripMenuItem;
        private ToolStripMenuItem aSPNETProjectToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        /// <summary>
        /// Maps each ProjectNode under workspaceRootNode to its Project. Most handlers read it with
        /// the indexer, which throws for a node that is not a key, so removing a project node must
        /// also remove its entry. Count supplies the number in the root node's text.
        /// </summary>
        private Dictionary<TreeNode, Project> projectsByNode;
        /// <summary>
        /// The project whose node is currently activated or reattached, or null. While it is set,
        /// getCurrentProjectNode returns its node instead of the selected one, and newly opened
        /// property views start read-only.
        /// </summary>
        private Project activeProject;
        /// <summary>
        /// Shown for 2500 ms beside the start-command checkbox of the property view when activation
        /// finds a blank start-command location. toolTipInfo plays the same part when the start
        /// command is disabled.
        /// </summary>
        private ToolTip toolTipError;
        private ToolTip toolTipInfo;
        /// <summary>
        /// Parent of all project nodes. Loops that want projects cast each child with "as
        /// ProjectNode" and skip the others.
        /// </summary>
        private TreeNode workspaceRootNode;
        /// <summary>
        /// The node that was selected before the current AfterSelect. It tells the handlers which
        /// project's view values to store and which node image to reset. It is cleared whenever a
        /// project node is removed, so that the next selection does not look up a node that is no
        /// longer in projectsByNode.
        /// </summary>
        private TreeNode previousNode;

        /// <summary>
        /// Disposes the designer components container only on an explicit dispose, and only when
        /// InitializeComponent has created it, before the base class releases the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbars, the tree, the workspace context menu and a hidden menu strip whose
        /// items carry merge actions. Most project commands start disabled and are enabled later by
        /// the setButtonsFor methods. Layout is suspended on every container during setup and
        /// resumed at the end, so sizes are computed once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkspaceExplorerView));
            this.toolStripContainer1 = new ToolStripContainer();
            this.treeView1 = new ExpandingTreeView();
            this.contextMenuWorkspace = new ContextMenuStrip(this.components);
            this.showTraceProfileToolStripMenuItem = new ToolStripMenuItem();
            this.showProfileOnlyToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripSeparator();
            this.cloneWorkspaceMenuItem = new ToolStripMenuItem();
            this.saveWorkspaceMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.archiveWorkspaceMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripSeparator();
            this.excludeWorkspaceMenuItem = new ToolStripMenuItem();
            this.deleteWorkspaceMenuItem = new ToolStripMenuItem();
            this.renameWorkspaceMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripSeparator();
            this.propertiesWorkspaceMenuItem = new ToolStripMenuItem();
            this.imageListTree = new ImageList(this.components);
            this.toolStripAddNewProject = new ToolStrip();
            this.toolStripSplitButton1 = new ToolStripSplitButton();
            this.newApplicationProjectToolStripMenuItem = new ToolStripMenuItem();
            this.addNewWindowsServiceProjectToolStripMenuItem = new ToolStripMenuItem();
            this.newASPNETProjectToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripButtonAddExistingProject = new ToolStripButton();
            this.toolStripButtonSaveProject = new ToolStripButton();
            this.toolStripButtonSaveAll = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripButtonRemoveProject = new ToolStripButton();
            this.toolStripButtonCloseProject = new ToolStripButton();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.toolStripButtonCloneProject = new ToolStripButton();
            this.toolStripTraceControl = new ToolStrip();
            this.toolStripButtonActivateProject = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButtonRunStartCommand = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripButtonRecordingStart = new ToolStripButton();
            this.toolStripButtonRecordingStop = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripButtonShowTraceProfile = new ToolStripButton();
            this.toolStripButtonShowProfileOnly = new ToolStripButton();
            this.contextMenuProjects = new ContextMenuStrip(this.components);
            this.addNewToolStripMenuItem = new ToolStripMenuItem();
            this.genericProjectToolStripMenuItem = new ToolStripMenuItem();
            this.windowsServiceProjectToolStripMenuItem = new ToolStripMenuItem();
            this.aSPNETProjectToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItemAddExistingProject = new ToolStripMenuItem();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.toolStripMenuItemSaveAllProjects = new ToolStripMenuItem();
            this.menuStrip1 = new MenuStrip();
            this.testToolStripMenuItem = new ToolStripMenuItem();
            this.addToolStripMenuItem = new ToolStripMenuItem();
            this.newGenericProjectToolStripMenuItem = new ToolStripMenuItem();
            this.newWindowsServiceProjectToolStripMenuItem = new ToolStripMenuItem();
            this.newASPNETProjectToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripMenuItem6 = new ToolStripSeparator();
            this.traceToolStripMenuItem = new ToolStripMenuItem();
            this.activateSelectedProjectToolStripMenuItem = new ToolStripMenuItem();
            this.deactivateProjectToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.runStartCommandToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.startRecordingToolStripMenuItem = new ToolStripMenuItem();
            this.stopRecordingToolStripMenuItem = new ToolStripMenuItem();
            this.traceResultsToolStripMenuItem = new ToolStripMenuItem();
            this.showTraceProfileResultsToolStripMenuItem = new ToolStripMenuItem();
            this.showProfileResultsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.contextMenuWorkspace.SuspendLayout();
            this.toolStripAddNewProject.SuspendLayout();
            this.toolStripTraceControl.SuspendLayout();
            this.contextMenuProjects.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            this.toolStripContainer1.ContentPanel.Controls.Add(this.treeView1);
            this.toolStripContainer1.ContentPanel.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            this.toolStripContainer1.ContentPanel.Size = new Size(533, 281);
            this.toolStripContainer1.Dock = DockStyle.Fill;
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Location = new Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            this.toolStripContainer1.Size = new Size(533, 331);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripAddNewProject);
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripTraceControl);
            // 
            // treeView1
            // 
            this.treeView1.BackColor = Color.White;
            this.treeView1.ContextMenuStrip = this.contextMenuWorkspace;
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageListTree;
            this.treeView1.LabelEdit = true;
            this.treeView1.Location = new Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.ShowRootLines = false;
            this.treeView1.Size = new Size(533, 281);
            this.treeView1.TabIndex = 1;
            this.treeView1.DoubleClick += new EventHandler(this.treeView1_DoubleClick);
            this.treeView1.AfterLabelEdit += new NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // contextMenuWorkspace
            // 
            this.contextMenuWorkspace.Items.AddRange(new ToolStripItem[] {
                this.showTraceProfileToolStripMenuItem,
                this.showProfileOnlyToolStripMenuItem,
                this.toolStripMenuItem5,
                this.cloneWorkspaceMenuItem,
                this.saveWorkspaceMenuItem,
                this.saveAsToolStripMenuItem,
                this.archiveWorkspaceMenuItem,
                this.toolStripMenuItem3,
                this.excludeWorkspaceMenuItem,
                this.deleteWorkspaceMenuItem,
                this.renameWorkspaceMenuItem,
                this.toolStripMenuItem4,
                this.propertiesWorkspaceMenuItem});
            this.contextMenuWorkspace.Name = "contextMenuWorkspace";
            this.contextMenuWorkspace.Size = new Size(197, 242);
            // 
            // showTraceProfileToolStripMenuItem
            // 
            this.showTraceProfileToolStripMenuItem.Image = (Image)resources.GetObject("showTraceProfileToolStripMenuItem.Image");
            this.showTraceProfileToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.showTraceProfileToolStripMenuItem.Name = "showTraceProfileToolStripMenuItem";
            this.showTraceProfileToolStripMenuItem.Size = new Size(196, 22);
            this.showTraceProfileToolStripMenuItem.Text = "Show &Trace And Profile";
            this.showTraceProfileToolStripMenuItem.Click += new EventHandler(this.showTraceProfileToolStripMenuItem_Click);
            // 
            // showProfileOnlyToolStripMenuItem
            // 
            this.showProfileOnlyToolStripMenuItem.Image = (Image)resources.GetObject("showProfileOnlyToolStripMenuItem.Image");
            this.showProfileOnlyToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.showProfileOnlyToolStripMenuItem.Name = "showProfileOnlyToolStripMenuItem";
            this.showProfileOnlyToolStripMenuItem.Size = new Size(196, 22);
            this.showProfileOnlyToolStripMenuItem.Text = "Show &Profile Only";
            this.showProfileOnlyToolStripMenuItem.Click += new EventHandler(this.showProfileOnlyToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new Size(193, 6);
            // 
            // cloneWorkspaceMenuItem
            // 
            this.cloneWorkspaceMenuItem.Image = (Image)resources.GetObject("cloneWorkspaceMenuItem.Image");
            this.cloneWorkspaceMenuItem.Name = "cloneWorkspaceMenuItem";
            this.cloneWorkspaceMenuItem.Size = new Size(196, 22);
            this.cloneWorkspaceMenuItem.Text = "&Clone";
            this.cloneWorkspaceMenuItem.Click += new EventHandler(this.cloneWorkspaceMenuItem_Click);
            // 
            // saveWorkspaceMenuItem
            // 
            this.saveWorkspaceMenuItem.Image = (Image)resources.GetObject("saveWorkspaceMenuItem.Image");
            this.saveWorkspaceMenuItem.Name = "saveWorkspaceMenuItem";
            this.saveWorkspaceMenuItem.ShortcutKeyDisplayString = "Ctrl+S";
            this.saveWorkspaceMenuItem.ShortcutKeys = Keys.S | Keys.Control;
            this.saveWorkspaceMenuItem.Size = new Size(196, 22);
            this.saveWorkspaceMenuItem.Text = "&Save";
            this.saveWorkspaceMenuItem.Click += new EventHandler(this.saveWorkspaceMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new Size(196, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As";
            this.saveAsToolStripMenuItem.Click += new EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // archiveWorkspaceMenuItem
            // 
            this.archiveWorkspaceMenuItem.Image = (Image)resources.GetObject("archiveWorkspaceMenuItem.Image");
            this.archiveWorkspaceMenuItem.ImageTransparentColor = Color.White;
            this.archiveWorkspaceMenuItem.Name = "archiveWorkspaceMenuItem";
            this.archiveWorkspaceMenuItem.Size = new Size(196, 22);
            this.archiveWorkspaceMenuItem.Text = "&Archive";
            this.archiveWorkspaceMenuItem.Click += new EventHandler(this.archiveWorkspaceMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new Size(193, 6);
            // 
            // excludeWorkspaceMenuItem
            // 
            this.excludeWorkspaceMenuItem.Image = (Image)resources.GetObject("excludeWorkspaceMenuItem.Image");
            this.excludeWorkspaceMenuItem.Name = "excludeWorkspaceMenuItem";
            this.excludeWorkspaceMenuItem.Size = new Size(196, 22);
            this.excludeWorkspaceMenuItem.Text = "E&xclude";
            this.excludeWorkspaceMenuItem.Click += new EventHandler(this.excludeWorkspaceMenuItem_Click);
            // 
            // deleteWorkspaceMenuItem
            // 
            this.deleteWorkspaceMenuItem.Image = (Image)resources.GetObject("deleteWorkspaceMenuItem.Image");
            this.deleteWorkspaceMenuItem.Name = "deleteWorkspaceMenuItem";
            this.deleteWorkspaceMenuItem.ShortcutKeyDisplayString = "Del";
            this.deleteWorkspaceMenuItem.ShortcutKeys = Keys.Delete;
            this.deleteWorkspaceMenuItem.Size = new Size(196, 22);
            this.deleteWorkspaceMenuItem.Text = "&Delete";
            this.deleteWorkspaceMenuItem.Click += new EventHandler(this.deleteWorkspaceMenuItem_Click);
            // 
            // renameWorkspaceMenuItem
            // 
            this.renameWorkspaceMenuItem.Name = "renameWorkspaceMenuItem";
            this.renameWorkspaceMenuItem.ShortcutKeys = Keys.F2;
            this.renameWorkspaceMenuItem.Size = new Size(196, 22);
            this.renameWorkspaceMenuItem.Text = "&Rename";
            this.renameWorkspaceMenuItem.Click += new EventHandler(this.renameWorkspaceMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new Size(193, 6);
            // 
            // propertiesWorkspaceMenuItem
            // 
            this.propertiesWorkspaceMenuItem.Image = (Image)resources.GetObject("propertiesWorkspaceMenuItem.Image");
            this.propertiesWorkspaceMenuItem.ImageTransparentColor = Color.Teal;
            this.propertiesWorkspaceMenuItem.Name = "propertiesWorkspaceMenuItem";
            this.propertiesWorkspaceMenuItem.Size = new Size(196, 22);
            this.propertiesWorkspaceMenuItem.Text = "&Properties";
            this.propertiesWorkspaceMenuItem.Click += new EventHandler(this.propertiesWorkspaceMenuItem_Click);
            // 
            // imageListTree
            // 
            this.imageListTree.ImageStream = (ImageListStreamer)resources.GetObject("imageListTree.ImageStream");
            this.imageListTree.TransparentColor = Color.Transparent;
            this.imageListTree.Images.SetKeyName(0, "");
            this.imageListTree.Images.SetKeyName(1, "");
            this.imageListTree.Images.SetKeyName(2, "");
            this.imageListTree.Images.SetKeyName(3, "");
            this.imageListTree.Images.SetKeyName(4, "");
            this.imageListTree.Images.SetKeyName(5, "");
            this.imageListTree.Images.SetKeyName(6, "");
            this.imageListTree.Images.SetKeyName(7, "");
            this.imageListTree.Images.SetKeyName(8, "");
            this.imageListTree.Images.SetKeyName(9, "");
            this.imageListTree.Images.SetKeyName(10, "");
            this.imageListTree.Images.SetKeyName(11, "");
            this.imageListTree.Images.SetKeyName(12, "");
            this.imageListTree.Images.SetKeyName(13, "");
            this.imageListTree.Images.SetKeyName(14, "");
            this.imageListTree.Images.SetKeyName(15, "");
            this.imageListTree.Images.SetKeyName(16, "");
            this.imageListTree.Images.SetKeyName(17, "");
            this.imageListTree.Images.SetKeyName(18, "");
            this.imageListTree.Images.SetKeyName(19, "");
            this.imageListTree.Images.SetKeyName(20, "");
            this.imageListTree.Images.SetKeyName(21, "");
            this.imageListTree.Images.SetKeyName(22, "Output.bmp");
            this.imageListTree.Images.SetKeyName(23, "");
            this.imageListTree.Images.SetKeyName(24, "ProjectRed.ico");
            this.imageListTree.Images.SetKeyName(25, "ProjectBlankGreen.ico");
            // 
            // toolStripAddNewProject
            // 
            this.toolStripAddNewProject.Dock = DockStyle.None;
            this.toolStripAddNewProject.Items.AddRange(new ToolStripItem[] {
                this.toolStripSplitButton1,
                this.toolStripButtonAddExistingProject,
                this.toolStripButtonSaveProject,
                this.toolStripButtonSaveAll,
                this.toolStripSeparator4,
                this.toolStripButtonRemoveProject,
                this.toolStripButtonCloseProject,
                this.toolStripSeparator5,
                this.toolStripButtonCloneProject});
            this.toolStripAddNewProject.Location = new Point(3, 0);
            this.toolStripAddNewProject.Name = "toolStripAddNewProject";
            this.toolStripAddNewProject.Size = new Size(192, 25);
            this.toolStripAddNewProject.TabIndex = 1;
            this.toolStripAddNewProject.Text = "Workspace";
            this.toolStripAddNewProject.ItemClicked += new ToolStripItemClickedEventHandler(this.toolStripAddNewProject_ItemClicked);
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton1.DropDownItems.AddRange(new ToolStripItem[] {
                this.newApplicationProjectToolStripMenuItem,
                this.addNewWindowsServiceProjectToolStripMenuItem,
                this.newASPNETProjectToolStripMenuItem});
            this.toolStripSplitButton1.Image = (Image)resources.GetObject("toolStripSplitButton1.Image");
            this.toolStripSplitButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.Size = new Size(32, 22);
            this.toolStripSplitButton1.Text = "Add New Project";
            this.toolStripSplitButton1.Click += new EventHandler(this.toolStripSplitButton1_Click);
            this.toolStripSplitButton1.ButtonClick += new EventHandler(this.toolStripSplitButton1_ButtonClick);
            // 
            // newApplicationProjectToolStripMenuItem
            // 
            this.newApplicationProjectToolStripMenuItem.Image = Properties.ImageResources.AddGenericProject;
            this.newApplicationProjectToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.newApplicationProjectToolStripMenuItem.Name = "newApplicationProjectToolStripMenuItem";
            this.newApplicationProjectToolStripMenuItem.Size = new Size(249, 22);
            this.newApplicationProjectToolStripMenuItem.Text = "Add New &Generic Project";
            this.newApplicationProjectToolStripMenuItem.Click += new EventHandler(this.newGenericProject_Click);
            // 
            // addNewWindowsServiceProjectToolStripMenuItem
            // 
            this.addNewWindowsServiceProjectToolStripMenuItem.Image = Properties.ImageResources.AddServiceProject;
            this.addNewWindowsServiceProjectToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.addNewWindowsServiceProjectToolStripMenuItem.Name = "addNewWindowsServiceProjectToolStripMenuItem";
            this.addNewWindowsServiceProjectToolStripMenuItem.Size = new Size(249, 22);
            this.addNewWindowsServiceProjectToolStripMenuItem.Text = "Add New Windows &Service Project";
            this.addNewWindowsServiceProjectToolStripMenuItem.Click += new EventHandler(this.newWindowsServiceProject_Click);
            // 
            // newASPNETProjectToolStripMenuItem
            // 
            this.newASPNETProjectToolStripMenuItem.Image = Properties.ImageResources.AddWebProject1;
            this.newASPNETProjectToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.newASPNETProjectToolStripMenuItem.Name = "newASPNETProjectToolStripMenuItem";
            this.newASPNETProjectToolStripMenuItem.Size = new Size(249, 22);
            this.newASPNETProjectToolStripMenuItem.Text = "Add New &ASP.NET Project";
            this.newASPNETProjectToolStripMenuItem.Click += new EventHandler(this.newAspNetProject_Click);
            // 
            // toolStripButtonAddExistingProject
            // 
            this.toolStripButtonAddExistingProject.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddExistingProject.Image = Properties.ImageResources.AddExistingProject;
            this.toolStripButtonAddExistingProject.ImageTransparentColor = Color.Teal;
            this.toolStripButtonAddExistingProject.Name = "toolStripButtonAddExistingProject";
            this.toolStripButtonAddExistingProject.Size = new Size(23, 22);
            this.toolStripButtonAddExistingProject.Text = "Add Existing Project";
            this.toolStripButtonAddExistingProject.Click += new EventHandler(this.toolStripButtonAddExistingProject_Click);
            // 
            // toolStripButtonSaveProject
            // 
            this.toolStripButtonSaveProject.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveProject.Enabled = false;
            this.toolStripButtonSaveProject.Image = (Image)resources.GetObject("toolStripButtonSaveProject.Image");
            this.toolStripButtonSaveProject.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonSaveProject.Name = "toolStripButtonSaveProject";
            this.toolStripButtonSaveProject.Size = new Size(23, 22);
            this.toolStripButtonSaveProject.Text = "Save";
            this.toolStripButtonSaveProject.ToolTipText = "Save";
            this.toolStripButtonSaveProject.Click += new EventHandler(this.toolStripButtonSaveProject_Click);
            // 
            // toolStripButtonSaveAll
            // 
            this.toolStripButtonSaveAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveAll.Image = Properties.ImageResources.SaveAll;
            this.toolStripButtonSaveAll.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonSaveAll.Name = "toolStripButtonSaveAll";
            this.toolStripButtonSaveAll.Size = new Size(23, 22);
            this.toolStripButtonSaveAll.Text = "Save All";
            this.toolStripButtonSaveAll.Click += new EventHandler(this.toolStripButtonSaveAll_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 25);
            // 
            // toolStripButtonRemoveProject
            // 
            this.toolStripButtonRemoveProject.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRemoveProject.Enabled = false;
            this.toolStripButtonRemoveProject.Image = (Image)resources.GetObject("toolStripButtonRemoveProject.Image");
            this.toolStripButtonRemoveProject.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonRemoveProject.Name = "toolStripButtonRemoveProject";
            this.toolStripButtonRemoveProject.Size = new Size(23, 22);
            this.toolStripButtonRemoveProject.Text = "Delete";
            this.toolStripButtonRemoveProject.ToolTipText = "Delete";
            this.toolStripButtonRemoveProject.Click += new EventHandler(this.toolStripButtonRemoveProject_Click);
            // 
            // toolStripButtonCloseProject
            // 
            this.toolStripButtonCloseProject.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCloseProject.Enabled = false;
            this.toolStripButtonCloseProject.Image = (Image)resources.GetObject("toolStripButtonCloseProject.Image");
            this.toolStripButtonCloseProject.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonCloseProject.Name = "toolStripButtonCloseProject";
            this.toolStripButtonCloseProject.Size = new Size(23, 22);
            this.toolStripButtonCloseProject.Text = "Exclude";
            this.toolStripButtonCloseProject.Click += new EventHandler(this.toolStripButtonCloseProject_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 25);
            // 
            // toolStripButtonCloneProject
            // 
            this.toolStripButtonCloneProject.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCloneProject.Enabled = false;
            this.toolStripButtonCloneProject.Image = (Image)resources.GetObject("toolStripButtonCloneProject.Image");
            this.toolStripButtonCloneProject.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonCloneProject.Name = "toolStripButtonCloneProject";
            this.toolStripButtonCloneProject.Size = new Size(23, 22);
            this.toolStripButtonCloneProject.Text = "Clone";
            this.toolStripButtonCloneProject.Click += new EventHandler(this.toolStripButtonCloneProject_Click);
            // 
            // toolStripTraceControl
            // 
            this.toolStripTraceControl.Dock = DockStyle.None;
            this.toolStripTraceControl.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonActivateProject,
                this.toolStripSeparator2,
                this.toolStripButtonRunStartCommand,
                this.toolStripSeparator3,
                this.toolStripButtonRecordingStart,
                this.toolStripButtonRecordingStop,
                this.toolStripSeparator1,
                this.toolStripButtonShowTraceProfile,
                this.toolStripButtonShowProfileOnly});
            this.toolStripTraceControl.Location = new Point(3, 25);
            this.toolStripTraceControl.Name = "toolStripTraceControl";
            this.toolStripTraceControl.Size = new Size(166, 25);
            this.toolStripTraceControl.TabIndex = 2;
            this.toolStripTraceControl.Text = "Trace Control";
            // 
            // toolStripButtonActivateProject
            // 
            this.toolStripButtonActivateProject.CheckOnClick = true;
            this.toolStripButtonActivateProject.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonActivateProject.Enabled = false;
            this.toolStripButtonActivateProject.Image = (Image)resources.GetObject("toolStripButtonActivateProject.Image");
            this.toolStripButtonActivateProject.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonActivateProject.Name = "toolStripButtonActivateProject";
            this.toolStripButtonActivateProject.Size = new Size(23, 22);
            this.toolStripButtonActivateProject.Text = "Activate Project";
            this.toolStripButtonActivateProject.Click += new EventHandler(this.toolStripButtonActivateProject_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // toolStripButtonRunStartCommand
            // 
            this.toolStripButtonRunStartCommand.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRunStartCommand.Enabled = false;
            this.toolStripButtonRunStartCommand.Image = (Image)resources.GetObject("toolStripButtonRunStartCommand.Image");
            this.toolStripButtonRunStartCommand.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonRunStartCommand.Name = "toolStripButtonRunStartCommand";
            this.toolStripButtonRunStartCommand.Size = new Size(23, 22);
            this.toolStripButtonRunStartCommand.Text = "Run Start Command";
            this.toolStripButtonRunStartCommand.Click += new EventHandler(this.toolStripButtonRunStartCommand_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 25);
            // 
            // toolStripButtonRecordingStart
            // 
            this.toolStripButtonRecordingStart.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRecordingStart.Enabled = false;
            this.toolStripButtonRecordingStart.Image = (Image)resources.GetObject("toolStripButtonRecordingStart.Image");
            this.toolStripButtonRecordingStart.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonRecordingStart.Name = "toolStripButtonRecordingStart";
            this.toolStripButtonRecordingStart.Size = new Size(23, 22);
            this.toolStripButtonRecordingStart.Text = "Start Recording";
            this.toolStripButtonRecordingStart.ToolTipText = "Start Recording";
            this.toolStripButtonRecordingStart.Click += new EventHandler(this.toolStripButtonRecordingStart_Click);
            // 
            // toolStripButtonRecordingStop
            // 
            this.toolStripButtonRecordingStop.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRecordingStop.Enabled = false;
            this.toolStripButtonRecordingStop.Image = (Image)resources.GetObject("toolStripButtonRecordingStop.Image");
            this.toolStripButtonRecordingStop.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonRecordingStop.Name = "toolStripButtonRecordingStop";
            this.toolStripButtonRecordingStop.Size = new Size(23, 22);
            this.toolStripButtonRecordingStop.Text = "Stop Recording";
            this.toolStripButtonRecordingStop.ToolTipText = "Stop Recording";
            this.toolStripButtonRecordingStop.Click += new EventHandler(this.toolStripButtonRecordingStop_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 25);
            // 
            // toolStripButtonShowTraceProfile
            // 
            this.toolStripButtonShowTraceProfile.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShowTraceProfile.Enabled = false;
            this.toolStripButtonShowTraceProfile.Image = (Image)resources.GetObject("toolStripButtonShowTraceProfile.Image");
            this.toolStripButtonShowTraceProfile.ImageTransparentColor = Color.Teal;
            this.toolStripButtonShowTraceProfile.Name = "toolStripButtonShowTraceProfile";
            this.toolStripButtonShowTraceProfile.Size = new Size(23, 22);
            this.toolStripButtonShowTraceProfile.Text = "Show Trace And Profile";
            this.toolStripButtonShowTraceProfile.ToolTipText = "Show Trace And Profile";
            this.toolStripButtonShowTraceProfile.Click += new EventHandler(this.toolStripButtonShowTraceProfile_Click);
            // 
            // toolStripButtonShowProfileOnly
            // 
            this.toolStripButtonShowProfileOnly.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShowProfileOnly.Enabled = false;
            this.toolStripButtonShowProfileOnly.Image = (Image)resources.GetObject("toolStripButtonShowProfileOnly.Image");
            this.toolStripButtonShowProfileOnly.ImageTransparentColor = Color.Teal;
            this.toolStripButtonShowProfileOnly.Name = "toolStripButtonShowProfileOnly";
            this.toolStripButtonShowProfileOnly.Size = new Size(23, 22);
            this.toolStripButtonShowProfileOnly.Text = "Show Profile Only";
            this.toolStripButtonShowProfileOnly.ToolTipText = "Show Profile Only";
            this.toolStripButtonShowProfileOnly.Click += new EventHandler(this.toolStripButtonShowProfileOnly_Click);
            // 
            // contextMenuProjects
            // 
            this.contextMenuProjects.Items.AddRange(new ToolStripItem[] {
                this.addNewToolStripMenuItem,
                this.toolStripMenuItemAddExistingProject,
                this.toolStripSeparator8,
                this.toolStripMenuItemSaveAllProjects});
            this.contextMenuProjects.Name = "contextMenuWorkspace";
            this.contextMenuProjects.Size = new Size(182, 76);
            // 
            // addNewToolStripMenuItem
            // 
            this.addNewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.genericProjectToolStripMenuItem,
                this.windowsServiceProjectToolStripMenuItem,
                this.aSPNETProjectToolStripMenuItem});
            this.addNewToolStripMenuItem.Image = Properties.ImageResources.AddNewProject;
            this.addNewToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.addNewToolStripMenuItem.Name = "addNewToolStripMenuItem";
            this.addNewToolStripMenuItem.Size = new Size(181, 22);
            this.addNewToolStripMenuItem.Text = "Add &New";
            // 
            // genericProjectToolStripMenuItem
            // 
            this.genericProjectToolStripMenuItem.Image = Properties.ImageResources.AddGenericProject;
            this.genericProjectToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.genericProjectToolStripMenuItem.Name = "genericProjectToolStripMenuItem";
            this.genericProjectToolStripMenuItem.Size = new Size(203, 22);
            this.genericProjectToolStripMenuItem.Text = "Generic Project";
            this.genericProjectToolStripMenuItem.Click += new EventHandler(this.newGenericProject_Click);
            // 
            // windowsServiceProjectToolStripMenuItem
            // 
            this.windowsServiceProjectToolStripMenuItem.Image = Properties.ImageResources.AddServiceProject;
            this.windowsServiceProjectToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.windowsServiceProjectToolStripMenuItem.Name = "windowsServiceProjectToolStripMenuItem";
            this.windowsServiceProjectToolStripMenuItem.Size = new Size(203, 22);
            this.windowsServiceProjectToolStripMenuItem.Text = "Windows Service Project";
            this.windowsServiceProjectToolStripMenuItem.Click += new EventHandler(this.newWindowsServiceProject_Click);
            // 
            // aSPNETProjectToolStripMenuItem
            // 
            this.aSPNETProjectToolStripMenuItem.Image = Properties.ImageResources.AddWebProject1;
            this.aSPNETProjectToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.aSPNETProjectToolStripMenuItem.Name = "aSPNETProjectToolStripMenuItem";
            this.aSPNETProjectToolStripMenuItem.Size = new Size(203, 22);
            this.aSPNETProjectToolStripMenuItem.Text = "ASP.NET Project";
            this.aSPNETProjectToolStripMenuItem.Click += new EventHandler(this.newAspNetProject_Click);
            // 
            // toolStripMenuItemAddExistingProject
            // 
            this.toolStripMenuItemAddExistingProject.Image = (Image)resources.GetObject("toolStripMenuItemAddExistingProject.Image");
            this.toolStripMenuItemAddExistingProject.ImageTransparentColor = Color.Teal;
            this.toolStripMenuItemAddExistingProject.Name = "toolStripMenuItemAddExistingProject";
            this.toolStripMenuItemAddExistingProject.Size = new Size(181, 22);
            this.toolStripMenuItemAddExistingProject.Text = "&Add Existing Project";
            this.toolStripMenuItemAddExistingProject.Click += new EventHandler(this.toolStripMenuItemAddExistingProject_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new Size(178, 6);
            // 
            // toolStripMenuItemSaveAllProjects
            // 
            this.toolStripMenuItemSaveAllProjects.Image = Properties.ImageResources.SaveAll;
            this.toolStripMenuItemSaveAllProjects.ImageTransparentColor = Color.Magenta;
            this.toolStripMenuItemSaveAllProjects.Name = "toolStripMenuItemSaveAllProjects";
            this.toolStripMenuItemSaveAllProjects.Size = new Size(181, 22);
            this.toolStripMenuItemSaveAllProjects.Text = "Save &All";
            this.toolStripMenuItemSaveAllProjects.Click += new EventHandler(this.toolStripMenuItemSaveAllProjects_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Dock = DockStyle.Bottom;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.testToolStripMenuItem,
                this.traceToolStripMenuItem,
                this.traceResultsToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 307);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(533, 24);
            this.menuStrip1.TabIndex = 3;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            this.menuStrip1.MenuActivate += new EventHandler(this.menuStrip1_MenuActivate);
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.addToolStripMenuItem,
                this.toolStripMenuItem6});
            this.testToolStripMenuItem.MergeAction = MergeAction.MatchOnly;
            this.testToolStripMenuItem.MergeIndex = 0;
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Size = new Size(35, 20);
            this.testToolStripMenuItem.Text = "&File";
            this.testToolStripMenuItem.Visible = false;
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.newGenericProjectToolStripMenuItem,
                this.newWindowsServiceProjectToolStripMenuItem,
                this.newASPNETProjectToolStripMenuItem1});
            this.addToolStripMenuItem.MergeAction = MergeAction.Insert;
            this.addToolStripMenuItem.MergeIndex = 0;
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new Size(104, 22);
            this.addToolStripMenuItem.Text = "&Add";
            // 
            // newGenericProjectToolStripMenuItem
            // 
            this.newGenericProjectToolStripMenuItem.Image = Properties.ImageResources.AddGenericProject;
            this.newGenericProjectToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.newGenericProjectToolStripMenuItem.Name = "newGenericProjectToolStripMenuItem";
            this.newGenericProjectToolStripMenuItem.Size = new Size(227, 22);
            this.newGenericProjectToolStripMenuItem.Text = "New &Generic Project";
            this.newGenericProjectToolStripMenuItem.Click += new EventHandler(this.newGenericProject_Click);
            // 
            // newWindowsServiceProjectToolStripMenuItem
            // 
            this.newWindowsServiceProjectToolStripMenuItem.Image = Properties.ImageResources.AddServiceProject;
            this.newWindowsServiceProjectToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.newWindowsServiceProjectToolStripMenuItem.Name = "newWindowsServiceProjectToolStripMenuItem";
            this.newWindowsServiceProjectToolStripMenuItem.Size = new Size(227, 22);
            this.newWindowsServiceProjectToolStripMenuItem.Text = "New Windows &Service Project";
            this.newWindowsServiceProjectToolStripMenuItem.Click += new EventHandler(this.newWindowsServiceProject_Click);
            // 
            // newASPNETProjectToolStripMenuItem1
            // 
            this.newASPNETProjectToolStripMenuItem1.Image = Properties.ImageResources.AddWebProject1;
            this.newASPNETProjectToolStripMenuItem1.ImageTransparentColor = Color.Teal;
            this.newASPNETProjectToolStripMenuItem1.Name = "newASPNETProjectToolStripMenuItem1";
            this.newASPNETProjectToolStripMenuItem1.Size = new Size(227, 22);
            this.newASPNETProjectToolStripMenuItem1.Text = "New &ASP.NET Project";
            this.newASPNETProjectToolStripMenuItem1.Click += new EventHandler(this.newAspNetProject_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.MergeAction = MergeAction.Insert;
            this.toolStripMenuItem6.MergeIndex = 0;
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new Size(101, 6);
            // 
            // traceToolStripMenuItem
            // 
            this.traceToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.activateSelectedProjectToolStripMenuItem,
                this.deactivateProjectToolStripMenuItem,
                this.toolStripMenuItem1,
                this.runStartCommandToolStripMenuItem,
                this.toolStripMenuItem2,
                this.startRecordingToolStripMenuItem,
                this.stopRecordingToolStripMenuItem});
            this.traceToolStripMenuItem.Name = "traceToolStripMenuItem";
            this.traceToolStripMenuItem.Size = new Size(84, 20);
            this.traceToolStripMenuItem.Text = "&Trace Control";
            this.traceToolStripMenuItem.Visible = false;
            // 
            // activateSelectedProjectToolStripMenuItem
            // 
            this.activateSelectedProjectToolStripMenuItem.Image = (Image)resources.GetObject("activateSelectedProjectToolStripMenuItem.Image");
            this.activateSelectedProjectToolStripMenuItem.Name = "activateSelectedProjectToolStripMenuItem";
            this.activateSelectedProjectToolStripMenuItem.Size = new Size(206, 22);
            this.activateSelectedProjectToolStripMenuItem.Text = "&Activate Selected Project";
            this.activateSelectedProjectToolStripMenuItem.Click += new EventHandler(this.activateSelectedProjectToolStripMenuItem_Click);
            // 
            // deactivateProjectToolStripMenuItem
            // 
            this.deactivateProjectToolStripMenuItem.Image = (Image)resources.GetObject("deactivateProjectToolStripMenuItem.Image");
            this.deactivateProjectToolStripMenuItem.Name = "deactivateProjectToolStripMenuItem";
            this.deactivateProjectToolStripMenuItem.Size = new Size(206, 22);
            this.deactivateProjectToolStripMenuItem.Text = "&Deactivate  Project";
            this.deactivateProjectToolStripMenuItem.Click += new EventHandler(this.deactivateProjectToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(203, 6);
            // 
            // runStartCommandToolStripMenuItem
            // 
            this.runStartCommandToolStripMenuItem.Image = (Image)resources.GetObject("runStartCommandToolStripMenuItem.Image");
            this.runStartCommandToolStripMenuItem.Name = "runStartCommandToolStripMenuItem";
            this.runStartCommandToolStripMenuItem.Size = new Size(206, 22);
            this.runStartCommandToolStripMenuItem.Text = "&Run Start Command";
            this.runStartCommandToolStripMenuItem.Click += new EventHandler(this.toolStripButtonRunStartCommand_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(203, 6);
            // 
            // startRecordingToolStripMenuItem
            // 
            this.startRecordingToolStripMenuItem.Image = (Image)resources.GetObject("startRecordingToolStripMenuItem.Image");
            this.startRecordingToolStripMenuItem.Name = "startRecordingToolStripMenuItem";
            this.startRecordingToolStripMenuItem.Size = new Size(206, 22);
            this.startRecordingToolStripMenuItem.Text = "St&art Recording";
            this.startRecordingToolStripMenuItem.Click += new EventHandler(this.toolStripButtonRecordingStart_Click);
            // 
            // stopRecordingToolStripMenuItem
            // 
            this.stopRecordingToolStripMenuItem.Image = Properties.ImageResources.stop;
            this.stopRecordingToolStripMenuItem.Name = "stopRecordingToolStripMenuItem";
            this.stopRecordingToolStripMenuItem.Size = new Size(206, 22);
            this.stopRecordingToolStripMenuItem.Text = "St&op Recording";
            this.stopRecordingToolStripMenuItem.Click += new EventHandler(this.toolStripButtonRecordingStop_Click);
            // 
            // traceResultsToolStripMenuItem
            // 
            this.traceResultsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.showTraceProfileResultsToolStripMenuItem,
                this.showProfileResultsToolStripMenuItem});
            this.traceResultsToolStripMenuItem.Name = "traceResultsToolStripMenuItem";
            this.traceResultsToolStripMenuItem.Size = new Size(84, 20);
            this.traceResultsToolStripMenuItem.Text = "Trace &Results";
            this.traceResultsToolStripMenuItem.Visible = false;
            // 
            // showTraceProfileResultsToolStripMenuItem
            // 
            this.showTraceProfileResultsToolStripMenuItem.Image = Properties.ImageResources.TraceProfileStart;
            this.showTraceProfileResultsToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.showTraceProfileResultsToolStripMenuItem.Name = "showTraceProfileResultsToolStripMenuItem";
            this.showTraceProfileResultsToolStripMenuItem.Size = new Size(223, 22);
            this.showTraceProfileResultsToolStripMenuItem.Text = "Show &Trace + Profile Results";
            this.showTraceProfileResultsToolStripMenuItem.Click += new EventHandler(this.showTraceProfileToolStripMenuItem_Click);
            // 
            // showProfileResultsToolStripMenuItem
            // 
            this.showProfileResultsToolStripMenuItem.Image = Properties.ImageResources.ProfileStart;
            this.showProfileResultsToolStripMenuItem.ImageTransparentColor = Color.Teal;
            this.showProfileResultsToolStripMenuItem.Name = "showProfileResultsToolStripMenuItem";
            this.showProfileResultsToolStripMenuItem.Size = new Size(223, 22);
            this.showProfileResultsToolStripMenuItem.Text = "Show &Profile Results";
            this.showProfileResultsToolStripMenuItem.Click += new EventHandler(this.toolStripButtonShowProfileOnly_Click);
            // 
            // WorkspaceExplorerView
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(533, 331);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.toolStripContainer1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "WorkspaceExplorerView";
            this.SizeGripStyle = SizeGripStyle.Show;
            this.TabText = "Workspace";
            this.Text = "Workspace";
            this.TransparencyKey = Color.Teal;
            this.FormClosing += new FormClosingEventHandler(this.WorkspaceExplorerView_FormClosing);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.contextMenuWorkspace.ResumeLayout(false);
            this.toolStripAddNewProject.ResumeLayout(false);
            this.toolStripAddNewProject.PerformLayout();
            this.toolStripTraceControl.ResumeLayout(false);
            this.toolStripTraceControl.PerformLayout();
            this.contextMenuProjects.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Never blocks shutdown. Unsaved changes are dealt with through PromptSaveChanges and the
        /// FormClosing handler, not through this guard.
        /// </summary>
        public bool IsShutDownAllowed
        {
            get {
                return true;
            }
        }

        /// <summary>
        /// Fills the tree before resetting the buttons, so that the reset applies to the loaded
        /// state. It then shows the configuration of the current project node, which is null when
        /// no project is selected or active.
        /// </summary>
        private void WorkspaceExplorerView_Load(object sender, EventArgs e)
        {
            buildWorkspaceTree();
            resetToolBarButtons();
            ProjectNode node = getCurrentProjectNode();
            LogConfiguration(node);
        }


        #region API_IViewActiveDocument

        /// <summary>
        /// Writes free text straight to the main form's tracer. LogTrace and LogStatus, by
        /// contrast, pass a message key and its arguments.
        /// </summary>
        public void LogMessage(string text)
        {
            MainForm.Tracer.WriteMessage(text);
        }

        /// <summary>
        /// Passes a message key such as "ERR_CNF_RMF" and optional arguments to the main form's
        /// message list.
        /// </summary>
        public void LogTrace(string text, params object[] args)
        {
            MainForm.AddMessage(text, args);
        }

        /// <summary>
        /// Same key-and-arguments form as LogTrace, sent to the main form's status output instead.
        /// </summary>
        public void LogStatus(string text, params object[] args)
        {
            MainForm.AddStatusMessage(text, args);
        }

        /// <summary>
        /// Asks the main form to show the given node's configuration; callers pass
        /// getCurrentProjectNode, which can be null.
        /// </summary>
        public void LogConfiguration(ProjectNode node)
        {
            MainForm.ShowState(node);
        }

        /// <summary>
        /// Asks the main form to apply the given node's state. onCollectorEvents queues it with
        /// BeginInvoke after each state change.
        /// </summary>
        public void LogConfigurationStatus(ProjectNode node)
        {
            MainForm.ApplyState(node);
        }

        #endregion API_IViewActiveDocument


        private void setLayout(bool b)
        {
        }

        /// <summary>
        /// Disables every project-specific command. The activate button and its main-form
        /// counterparts are left alone while the button is checked, so a running activation can
        /// still be switched off. Unlike setButtonsForWorkspaceNode, it does not touch Save As.
        /// </summary>
        private void resetToolBarButtons()
        {
            if (!toolStripButtonActivateProject.Checked)
            {
                toolStripButtonActivateProject.Enabled = false;
                MainForm.Instance.SetActivateEnabled(false);
                MainForm.Instance.SetDeactivateEnabled(false);
            }
            toolStripButtonShowProfileOnly.Enabled = false;
            toolStripButtonShowTraceProfile.Enabled = false;
            toolStripButtonSaveProject.Enabled = false;
            toolStripButtonCloneProject.Enabled = false;
            toolStripButtonCloseProject.Enabled = false;
            toolStripButtonRemoveProject.Enabled = false;
            cloneWorkspaceMenuItem.Enabled = false;
            saveWorkspaceMenuItem.Enabled = false;
            archiveWorkspaceMenuItem.Enabled = false;
            deleteWorkspaceMenuItem.Enabled = false;
            excludeWorkspaceMenuItem.Enabled = false;
            renameWorkspaceMenuItem.Enabled = false;
            propertiesWorkspaceMenuItem.Enabled = false;
            showProfileOnlyToolStripMenuItem.Enabled = false;
            showTraceProfileToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Used when the root node is selected. None of the project or output commands apply to it,
        /// so all are disabled, Save As included. The activate button is handled separately by the
        /// AfterSelect handler.
        /// </summary>
        private void setButtonsForWorkspaceNode()
        {
            toolStripButtonShowProfileOnly.Enabled = false;
            toolStripButtonShowTraceProfile.Enabled = false;
            toolStripButtonSaveProject.Enabled = false;
            toolStripButtonCloseProject.Enabled = false;
            toolStripButtonRemoveProject.Enabled = false;
            toolStripButtonCloneProject.Enabled = false;
            cloneWorkspaceMenuItem.Enabled = false;
            saveWorkspaceMenuItem.Enabled = false;
            archiveWorkspaceMenuItem.Enabled = false;
            deleteWorkspaceMenuItem.Enabled = false;
            excludeWorkspaceMenuItem.Enabled = false;
            renameWorkspaceMenuItem.Enabled = false;
            propertiesWorkspaceMenuItem.Enabled = false;
            showProfileOnlyToolStripMenuItem.Enabled = false;
            showTraceProfileToolStripMenuItem.Enabled = false;
            saveAsToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// An output node supports showing results, removing, excluding, renaming, archiving and
        /// properties. Archive is enabled only for output nodes, and clone and save are disabled
        /// because they act on projects.
        /// </summary>
        private void setButtonsForOutputNode()
        {
            toolStripButtonShowProfileOnly.Enabled = true;
            toolStripButtonShowTraceProfile.Enabled = true;
            toolStripButtonCloneProject.Enabled = false;
            toolStripButtonSaveProject.Enabled = false;
            toolStripButtonCloseProject.Enabled = true;
            toolStripButtonRemoveProject.Enabled = true;
            saveWorkspaceMenuItem.Enabled = false;
            saveAsToolStripMenuItem.Enabled = false;
            cloneWorkspaceMenuItem.Enabled = false;
            archiveWorkspaceMenuItem.Enabled = true;
            deleteWorkspaceMenuItem.Enabled = true;
            excludeWorkspaceMenuItem.Enabled = true;
            renameWorkspaceMenuItem.Enabled = true;
            propertiesWorkspaceMenuItem.Enabled = true;
            showProfileOnlyToolStripMenuItem.Enabled = true;
            showTraceProfileToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Enables activation and all project commands. Archive and the context-menu show items are
        /// disabled, because those need an output node. The toolbar show buttons are set by the
        /// caller, depending on whether the project has outputs.
        /// </summary>
        private void setButtonsForProjectNode()
        {
            toolStripButtonActivateProject.Enabled = true;
            MainForm.Instance.SetActivateEnabled(true);
            toolStripButtonSaveProject.Enabled = true;
            toolStripButtonCloneProject.Enabled = true;
            toolStripButtonCloseProject.Enabled = true;
            toolStripButtonRemoveProject.Enabled = true;
            cloneWorkspaceMenuItem.Enabled = true;
            saveWorkspaceMenuItem.Enabled = true;
            archiveWorkspaceMenuItem.Enabled = false;
            deleteWorkspaceMenuItem.Enabled = true;
            excludeWorkspaceMenuItem.Enabled = true;
            renameWorkspaceMenuItem.Enabled = true;
            propertiesWorkspaceMenuItem.Enabled = true;
            saveAsToolStripMenuItem.Enabled = true;
            showProfileOnlyToolStripMenuItem.Enabled = false;
            showTraceProfileToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Called from the finally blocks of remove and exclude, so the project count stays right
        /// even when those operations fail part way.
        /// </summary>
        private void updateWorkspaceNodeText()
        {
            workspaceRootNode.Text = getWorkspaceNodeText();
        }

        /// <summary>
        /// Counts map entries, not tree children; with three mapped projects it gives "Workspace (3
        /// projects)".
        /// </summary>
        private string getWorkspaceNodeText()
        {
            return string.Format("Workspace ({0} projects)", projectsByNode.Count);
        }

        /// <summary>
        /// Handles every change of selection. It brings the selected project's view forward, stores
        /// the values of the project being left, sets the images and title, and enables the
        /// commands for the new node type. previousNode is updated last because every branch reads
        /// the former selection from it.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Null when the root or an output node is selected, in which case the view
                // handling below is skipped.
                ProjectNode selectedNode = treeView1.SelectedNode as ProjectNode;
                if (selectedNode != null)
                {
                    PropertyPagesView selectedView = null;
                    // Throws if the node has no map entry; the outer catch only logs it, and
                    // previousNode is then not updated.
                    Project selectedProject = projectsByNode[selectedNode];
                    selectedView = MainForm.Instance.FindProjectView(selectedProject);
                    if (selectedView != null)
                    {
                        if (!selectedView.IsHidden)
                        {
                            selectedView.Activate();
                        }
                        // Activating the project view would take focus, so the explorer is
                        // activated again afterwards to keep the keyboard in the tree.
                        base.Activate();
                    }
                    // selectProjectNode runs before previousNode changes, so it still sees the
                    // node that was selected before this one.
                    selectProjectNode(selectedNode, selectedView);
                }
                // Disables activation first; setButtonsForProjectNode below re-enables it for
                // project nodes. The net effect is that activation is offered only on a project
                // node, or while an activation is already running.
                if (!toolStripButtonActivateProject.Checked)
                {
                    toolStripButtonActivateProject.Enabled = false;
                    MainForm.Instance.SetActivateEnabled(false);
                }
                // Both result buttons use the project's last output child, so they are enabled
                // only when the project has at least one child node.
                if (e.Node is ProjectNode)
                {
                    setButtonsForProjectNode();
                    if (e.Node.Nodes.Count > 0)
                    {
                        toolStripButtonShowProfileOnly.Enabled = true;
                        toolStripButtonShowTraceProfile.Enabled = true;
                    }
                    else
                    {
                        toolStripButtonShowProfileOnly.Enabled = false;
                        toolStripButtonShowTraceProfile.Enabled = false;
                    }
                }
                else if (e.Node is OutputNode)
                {
                    // The window title carries the output file name, for example "Workspace
                    // config1.prf" style text built from the node text.
                    setButtonsForOutputNode();
                    Text = "Workspace " + e.Node.Text;
                    // Leaving a project for one of the outputs: the project's edited values are
                    // saved into its Configuration before its view loses focus. Its highlight is
                    // dropped unless it is the activated project.
                    ProjectNode lastProjectNode = previousNode as ProjectNode;
                    if (lastProjectNode != null)
                    {
                        Project lastProject = projectsByNode[lastProjectNode];
                        PropertyPagesView lastView = MainForm.Instance.FindProjectView(lastProject);
                        if (lastView != null)
                        {
                            // Copies what the user typed in the view into the node's
                            // Configuration, so later saves and comparisons see it even if the
                            // view is closed.
                            lastView.StoreConfiguration(lastProjectNode.Configuration);
                        }
                        // An active project keeps its active image; any other project falls back
                        // to the inactive image once it is no longer selected.
                        if (lastProjectNode.ImageIndex != ActiveProjectImageIndex)
                        {
                            lastProjectNode.ImageIndex = InactiveProjectImageIndex;
                            lastProjectNode.SelectedImageIndex = InactiveProjectImageIndex;
                        }
                        refreshProjectNode(lastProjectNode);
                    }
                }
                else
                {
                    // Root node selected: the same store-and-reset is done for the project that
                    // was left, and the title goes back to the plain "Workspace".
                    setButtonsForWorkspaceNode();
                    Text = "Workspace";
                    ProjectNode formerProjectNode = previousNode as ProjectNode;
                    if (formerProjectNode != null)
                    {
                        Project formerProject = projectsByNode[formerProjectNode];
                        PropertyPagesView formerView = MainForm.Instance.FindProjectView(formerProject);
                        if (formerView != null)
                        {
                            formerView.StoreConfiguration(formerProjectNode.Configuration);
                        }
                        if (formerProjectNode.ImageIndex != ActiveProjectImageIndex)
                        {
                            formerProjectNode.ImageIndex = InactiveProjectImageIndex;
                            formerProjectNode.SelectedImageIndex = InactiveProjectImageIndex;
                        }
                        refreshProjectNode(formerProjectNode);
                    }
                }
                // Recorded only after all branches succeed, so an exception leaves the earlier
                // node as the reference for the next selection.
                previousNode = e.Node;
            }
            catch (Exception ex)
            {
                // Selection errors are logged and swallowed, so the tree stays usable.
                MainForm.LogException(ex);
            }
        }

        /// <summary>
        /// Marks the newly selected project and, when a different project was selected before,
        /// stores that project's view values and resets its image. It finishes by showing the
        /// current project node's configuration. Any failure ends in the outer catch, which logs
        /// it.
        /// </summary>
        private void selectProjectNode(TreeNode treeNode, PropertyPagesView view)
        {
            try
            {
                ProjectNode newNode = null;
                ProjectNode oldNode = null;
                newNode = treeNode as ProjectNode;
                if (newNode != null)
                {
                    LogMessage("nodenew " + newNode.ConfigFilename);
                    // The modified image marks the selected but inactive project. An active
                    // project keeps its active image and also leaves the title unchanged.
                    if (newNode.ImageIndex != ActiveProjectImageIndex)
                    {
                        newNode.ImageIndex = ModifiedProjectImageIndex;
                        newNode.SelectedImageIndex = ModifiedProjectImageIndex;
                        Text = "Workspace " + newNode.Text;
                    }
                    oldNode = previousNode as ProjectNode;
                    if (oldNode != null)
                    {
                        LogMessage("nodeold " + oldNode.ConfigFilename);
                    }
                    // Skipped when the same project is selected again or when the previous node
                    // was not a project, for example the root or an output.
                    if (oldNode != newNode && oldNode != null)
                    {
                        try
                        {
                            Project oldProject = projectsByNode[oldNode];
                            PropertyPagesView oldView = MainForm.Instance.FindProjectView(oldProject);
                            if (oldView != null)
                            {
                                // Same store step as in the AfterSelect handler, so the leaving
                                // project's edits reach its Configuration whichever path changes
                                // the selection.
                                oldView.StoreConfiguration(oldNode.Configuration);
                            }
                            if (oldNode.ImageIndex != ActiveProjectImageIndex)
                            {
                                oldNode.ImageIndex = InactiveProjectImageIndex;
                                oldNode.SelectedImageIndex = InactiveProjectImageIndex;
                            }
                        }
                        catch (Exception ex)
                        {
                            MainForm.LogException(ex);
                            // Rethrowing after logging skips refreshProjectNode and
                            // LogConfiguration. The outer catch logs the wrapped exception a
                            // second time.
                            throw new Exception(ex.Message + Environment.NewLine + "Attribute = ", ex);
                        }
                        refreshProjectNode(oldNode);
                    }
                    // This is the active project's node when one is activated, otherwise the node
                    // just selected.
                    ProjectNode currentNode = getCurrentProjectNode();
                    LogConfiguration(currentNode);
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
            }
        }

        private void refreshProjectNode(ProjectNode node)
        {
        }

        /// <summary>
        /// The trailing "*" marks unsaved changes: a node with ConfigFilename "config1.xpt" reads
        /// "config1.xpt*" when modified and "config1.xpt" after a save.
        /// </summary>
        private static void setModifiedMark(ProjectNode node, bool modified)
        {
            try
            {
                if (modified)
                {
                    node.Text = node.ConfigFilename + "*";
                }
                else
                {
                    node.Text = node.ConfigFilename;
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
            }
        }

        private void saveConfiguration(ProjectNode node)
        {
            if (node != null)
            {
                string prefix = "";
                if (node.ConfigurationOriginal == null || node.Configuration.Serialize() != node.ConfigurationOriginal.Serialize())
                {
                    try
                    {
                        string configPath = node.GetConfigPath();
                        node.Configuration.SaveAs(configPath);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(node.Text + ": " + ex.Message, ex);
                    }
                    node.ConfigurationOriginal = node.Configuration.Clone();
                    if (node.Configuration.Project != null)
                    {
                        node.ConfigurationOriginal.Project.GUID = node.Configuration.Project.GUID;
                        node.ConfigurationOriginal.Project.Name = node.Configuration.Project.Name;
                    }
                    LogMessage(prefix + " changed" + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Saving applies only to a project node. With the root or an output selected, the user
        /// gets a message instead.
        /// </summary>
        private void toolStripButtonSaveProject_Click(object sender, EventArgs e)
        {
            ProjectNode node = getSelectedProjectNode();
            if (node != null)
            {
                saveProject(node);
                return;
            }
            MessageBox.Show("It must be selected a configuration");
        }

        /// <summary>
        /// Returns null for the root node, an output node or no selection, so callers must check
        /// the result.
        /// </summary>
        private ProjectNode getSelectedProjectNode()
        {
            ProjectNode node = treeView1.SelectedNode as ProjectNode;
            return node;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        /// <summary>
        /// Asks which pending items to keep before shutdown. Modified projects can be saved and
        /// output files can be archived; whatever is left is released, and the workspace list is
        /// written. It returns false if any checked project failed to save or if an exception
        /// occurred, and true otherwise, including when nothing was pending.
        /// </summary>
        public bool PromptSaveChanges()
        {
            bool result = true;
            try
            {
                bool outputsPending = false;
                bool projectsModified = false;
                // Filled while the projects are scanned, but shown only when at least one project
                // or output is pending.
                SaveChangesDialog dialog = new SaveChangesDialog();
                foreach (TreeNode treeNode in workspaceRootNode.Nodes)
                {
                    ProjectNode node = treeNode as ProjectNode;
                    if (node != null)
                    {
                        // Copies open view values into the Configuration first, so edits still
                        // sitting in a view count as changes.
                        PropertyPagesView view = null;
                        Project project = projectsByNode[node];
                        view = MainForm.Instance.FindProjectView(project);
                        if (view != null)
                        {
                            view.StoreConfiguration(node.Configuration);
                        }
                        node.Configuration.Serialize();
                        if (node.ConfigurationOriginal != null)
                        {
                            node.ConfigurationOriginal.Serialize();
                        }
                        // A missing ConfigurationOriginal means the project was never saved, so it
                        // counts as modified. Otherwise a difference in serialized text does.
                        if (node.ConfigurationOriginal == null || node.Configuration.Serialize() != node.ConfigurationOriginal.Serialize())
                        {
                            dialog.AddProject(node.ConfigFilename);
                            projectsModified = true;
                        }
                        // Every output under a project is listed, whether or not it has been
                        // looked at; only direct children are checked.
                        foreach (TreeNode child in node.Nodes)
                        {
                            if (child is OutputNode)
                            {
                                OutputNode output = (OutputNode)child;
                                dialog.AddOutput(output.Text);
                                outputsPending = true;
                            }
                        }
                    }
                }
                // With nothing modified and no outputs, the dialog is skipped entirely and the
                // method goes straight to releasing outputs and saving the workspace.
                if (outputsPending || projectsModified)
                {
                    if (outputsPending)
                    {
                        dialog.ShowOutputList();
                    }
                    else
                    {
                        dialog.HideOutputList();
                    }
                    if (projectsModified)
                    {
                        dialog.ShowProjectList();
                    }
                    else
                    {
                        dialog.HideProjectList();
                    }
                    // The dialog's result value is not read; only the checked items in its two
                    // lists decide what happens next.
                    dialog.ShowDialog();
                    // Checked entries are matched back to nodes by ConfigFilename. The first
                    // project with that file name gets the save.
                    for (int i = 0; i < dialog.ProjectList.CheckedItems.Count; i++)
                    {
                        foreach (TreeNode treeNode in workspaceRootNode.Nodes)
                        {
                            ProjectNode checkedNode = treeNode as ProjectNode;
                            if (checkedNode != null && checkedNode.ConfigFilename == dialog.ProjectList.CheckedItems[i].ToString())
                            {
                                // The save runs first, so later checked projects are still
                                // saved after an earlier save has failed.
                                result = saveProject(checkedNode) && result;
                                break;
                            }
                        }
                    }
                    // Each checked output is matched by its text, searching projects in tree order
                    // and each project's children from last to first. Matching by text means that,
                    // with duplicate names, the last such output of the first owning project is
                    // taken.
                    for (int i = 0; i < dialog.OutputList.CheckedItems.Count; i++)
                    {
                        foreach (TreeNode treeNode in workspaceRootNode.Nodes)
                        {
                            bool found = false;
                            ProjectNode ownerNode = treeNode as ProjectNode;
                            if (ownerNode != null)
                            {
                                for (int j = ownerNode.Nodes.Count - 1; j >= 0; j--)
                                {
                                    TreeNode child = ownerNode.Nodes[j];
                                    if (child is OutputNode)
                                    {
                                        OutputNode output = (OutputNode)child;
                                        if (output.Text == dialog.OutputList.CheckedItems[i].ToString())
                                        {
                                            // Archiving hands the output to the main form's output
                                            // list before the node leaves the tree, the same pair
                                            // of calls used by saveAllProjects and the archive
                                            // menu item.
                                            MainForm.Instance.ShowOutputItem(output);
                                            output.Remove();
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (found)
                            {
                                break;
                            }
                        }
                    }
                }
                // Runs whether or not the dialog was shown. Every output still in the tree,
                // checked or not, is released before the workspace list is stored.
                foreach (TreeNode treeNode in workspaceRootNode.Nodes)
                {
                    ProjectNode node = treeNode as ProjectNode;
                    if (node != null)
                    {
                        foreach (TreeNode child in node.Nodes)
                        {
                            if (child is OutputNode)
                            {
                                OutputNode output = (OutputNode)child;
                                output.Release();
                            }
                        }
                    }
                }
                // Written after the project saves, so projects saved just now for the first time
                // have a ConfigurationOriginal and appear in the list.
                saveWorkspace();
                return result;
            }
            catch (Exception ex)
            {
                // Any failure makes the method return false, even if some saves already succeeded.
                MainForm.LogException(ex);
                LogTrace("ERR_CNF_UPF");
                return false;
            }
        }

        /// <summary>
        /// Closing the window runs saveOnClose. Its exceptions are logged so they cannot stop the
        /// form from closing.
        /// </summary>
        private void WorkspaceExplorerView_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                saveOnClose();
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the workspace descriptor from scratch on each call. Only project nodes with a
        /// ConfigurationOriginal, meaning saved at least once, are written, so unsaved new projects
        /// do not appear in the stored workspace.
        /// </summary>
        private void saveWorkspace()
        {
            WorkspaceDescriptor workspace = new WorkspaceDescriptor();
            int count = 0;
            foreach (TreeNode treeNode in workspaceRootNode.Nodes)
            {
                ProjectNode node = treeNode as ProjectNode;
                if (node != null)
                {
                    TraceConfig entry = new TraceConfig();
                    // Projects that have never been saved have no file yet and are left out of the
                    // list.
                    if (node.ConfigurationOriginal != null)
                    {
                        // The selected project is flagged as the active entry.
                        if (treeView1.SelectedNode == node)
                        {
                            entry.Active = true;
                        }
                        // When the saved Project.Name no longer equals the node's current config
                        // path, as after a rename that has not been saved, the entry keeps the
                        // saved location, split into file name and directory with a trailing
                        // separator.
                        if (node.GetConfigPath() != node.ConfigurationOriginal.Project.Name)
                        {
                            string fileName = Path.GetFileName(node.ConfigurationOriginal.Project.Name);
                            entry.Filename = fileName;
                            string directory = Path.GetDirectoryName(node.ConfigurationOriginal.Project.Name);
                            entry.Path = directory + Path.DirectorySeparatorChar;
                        }
                        else
                        {
                            entry.Filename = node.ConfigFilename;
                            // Paths under the application folder become relative: with AppDir
                            // "C:\App" and Path "C:\App\Config\Projects\", the entry stores
                            // ".\Config\Projects\".
                            entry.Path = node.Path.Replace(MainForm.AppDir, ".");
                        }
                        workspace.Contents.Add(entry);
                    }
                }
                // Counts every root child, including projects left out above, so the logged figure
                // can be larger than the number of stored entries.
                count++;
            }
            LogMessage("SaveCurrentSuperConfig(): " + count.ToString() + " Files");
            // Store persists the descriptor; callers run it after every removal, exclusion and
            // bulk save.
            workspace.Store();
        }

        private void newWindowsServiceProject_Click(object sender, EventArgs e)
        {
            CreateWindowsServiceProject();
        }

        /// <summary>
        /// The template path is relative, "Config\Projects\Defaults\WindowsServiceDefault.xpt", and
        /// is passed to createProjectFromTemplate just as the other two project kinds are.
        /// </summary>
        public void CreateWindowsServiceProject()
        {
            createProjectFromTemplate("Config\\Projects\\Defaults\\WindowsServiceDefault.xpt");
        }

        private void newAspNetProject_Click(object sender, EventArgs e)
        {
            CreateAspNetProject();
        }

        /// <summary>
        /// Same path through createProjectFromTemplate, using the ASP.NET default template.
        /// </summary>
        public void CreateAspNetProject()
        {
            createProjectFromTemplate("Config\\Projects\\Defaults\\ASPNETDefault.xpt");
        }

        private void addGenericProject_Click(object sender, EventArgs e)
        {
            CreateGenericProject();
        }

        private void newGenericProject_Click(object sender, EventArgs e)
        {
            CreateGenericProject();
        }

        /// <summary>
        /// Same path through createProjectFromTemplate, using the generic default template.
        /// </summary>
        public void CreateGenericProject()
        {
            createProjectFromTemplate("Config\\Projects\\Defaults\\GenericDefault.xpt");
        }

        private void updateView()
        {
        }

        /// <summary>
        /// Counts up from config1.xpt and returns the first name that neither exists as a file in
        /// the project directory nor is used by a project node. For example, if config1.xpt exists
        /// on disk and an unsaved node already uses config2.xpt, the result is config3.xpt. The
        /// loop ends only when such a name is found.
        /// </summary>
        private string getUniqueConfigFilename()
        {
            string baseName = "config";
            string candidate = "";
            int number = 0;
            bool unique = false;
            while (!unique)
            {
                number++;
                candidate = baseName + number + ".xpt";
                // The disk check comes first; the tree is searched only for names that passed it.
                if (!File.Exists(Path.Combine(StoragePaths.ProjectDir, candidate)))
                {
                    unique = true;
                }
                // The tree is checked too because new projects may not have been written to disk
                // yet.
                if (unique)
                {
                    foreach (TreeNode treeNode in workspaceRootNode.Nodes)
                    {
                        ProjectNode node = treeNode as ProjectNode;
                        if (node != null && candidate == node.ConfigFilename)
                        {
                            unique = false;
                        }
                    }
                }
            }
            return candidate;
        }

        /// <summary>
        /// Both the toolbar Delete button and the context-menu Delete item end in
        /// removeSelectedNode.
        /// </summary>
        private void toolStripButtonRemoveProject_Click(object sender, EventArgs e)
        {
            removeSelectedNode();
        }

        /// <summary>
        /// Deletes the selected project, including its config file, or the selected output after a
        /// Yes/No confirmation. The explorer then selects and shows whichever project the tree
        /// selected next, and rewrites the workspace list. Errors are logged, and the root node
        /// text is refreshed in every case.
        /// </summary>
        private void removeSelectedNode()
        {
            try
            {
                try
                {
                    if (treeView1.SelectedNode != null)
                    {
                        ProjectNode projectNode = treeView1.SelectedNode as ProjectNode;
                        if (projectNode != null)
                        {
                            DialogResult answer = MessageDialogs.ShowMessage("Do you want to remove " + projectNode.Text, "Acknowledgement", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (answer == DialogResult.Yes)
                            {
                                // The node is shut down before its file is deleted or its view
                                // closed.
                                projectNode.Shutdown();
                                // The file is deleted at Path + ConfigFilename, so Path is
                                // expected to end with a separator.
                                if (File.Exists(projectNode.Path + projectNode.ConfigFilename))
                                {
                                    File.Delete(projectNode.Path + projectNode.ConfigFilename);
                                }
                                string removedName = projectNode.Text;
                                Project project = projectsByNode[projectNode];
                                PropertyPagesView view = MainForm.Instance.FindProjectView(project);
                                if (view != null)
                                {
                                    view.Close();
                                }
                                // The map entry goes before the tree node, keeping projectsByNode
                                // in step with the tree and the root count right.
                                projectsByNode.Remove(projectNode);
                                // Removing the node can change the selection and raise
                                // AfterSelect. Clearing previousNode first keeps that handler from
                                // looking up the removed node in the map.
                                previousNode = null;
                                // Removal lets the tree pick a new selection, which is read below
                                // as the next node.
                                projectNode.Remove();
                                projectNode = null;
                                if (workspaceRootNode.Nodes.Count == 0)
                                {
                                    updateView();
                                }
                                else
                                {
                                    // If the new selection is a project, its view is opened when
                                    // needed, wired to propertyView_Modified, loaded with its
                                    // Configuration and selected, as showProjectView does.
                                    ProjectNode nextNode = treeView1.SelectedNode as ProjectNode;
                                    if (nextNode != null)
                                    {
                                        view = null;
                                        project = projectsByNode[nextNode];
                                        view = MainForm.Instance.FindProjectView(project);
                                        // The Modified handler is added only to a newly opened
                                        // view, so an existing view does not get it twice.
                                        if (view == null)
                                        {
                                            view = MainForm.Instance.OpenProjectView(project);
                                            view.Modified += new PropertyPagesView.ModifiedHandler(propertyView_Modified);
                                            view.LoadConfiguration(nextNode.Configuration);
                                            if (nextNode.ConfigurationOriginal != null)
                                            {
                                                view.ProjectConfigOrig = nextNode.ConfigurationOriginal.Project;
                                            }
                                            else
                                            {
                                                view.ProjectConfigOrig = null;
                                            }
                                        }
                                        selectProjectNode(nextNode, view);
                                    }
                                }
                                // Written after the removal, so the deleted project no longer
                                // appears in the stored workspace.
                                saveWorkspace();
                                LogStatus("MSG_CNF_RMV", removedName);
                            }
                        }
                        // Read again after the project branch, so this branch sees the selection
                        // as it is now.
                        OutputNode outputNode = treeView1.SelectedNode as OutputNode;
                        if (outputNode != null)
                        {
                            DialogResult confirm = MessageDialogs.ShowMessage("Do you want to remove " + outputNode.Text, "Acknowledgement", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (confirm == DialogResult.Yes)
                            {
                                string outputName = outputNode.Text;
                                // Removing an output releases it before the node leaves the tree;
                                // excluding an output only removes the node.
                                outputNode.Release();
                                outputNode.Remove();
                                outputNode = null;
                                if (workspaceRootNode.Nodes.Count == 0)
                                {
                                    updateView();
                                }
                                else
                                {
                                    ProjectNode ownerNode = treeView1.SelectedNode as ProjectNode;
                                    if (ownerNode != null)
                                    {
                                        PropertyPagesView ownerView = null;
                                        Project ownerProject = projectsByNode[ownerNode];
                                        ownerView = MainForm.Instance.FindProjectView(ownerProject);
                                        if (ownerView == null)
                                        {
                                            ownerView = MainForm.Instance.OpenProjectView(ownerProject);
                                            ownerView.Modified += new PropertyPagesView.ModifiedHandler(propertyView_Modified);
                                            ownerView.LoadConfiguration(ownerNode.Configuration);
                                            if (ownerNode.ConfigurationOriginal != null)
                                            {
                                                ownerView.ProjectConfigOrig = ownerNode.ConfigurationOriginal.Project;
                                            }
                                            else
                                            {
                                                ownerView.ProjectConfigOrig = null;
                                            }
                                        }
                                        selectProjectNode(ownerNode, ownerView);
                                    }
                                }
                                saveWorkspace();
                                LogStatus("MSG_OUT_RMV", outputName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MainForm.LogException(ex);
                    LogTrace("ERR_CNF_RMF");
                }
            }
            finally
            {
                // Runs after both success and logged failure, so the count in the root text
                // matches projectsByNode.
                updateWorkspaceNodeText();
            }
        }

        private void toolStripButtonCloneProject_Click(object sender, EventArgs e)
        {
            cloneSelectedProject();
        }

        private void toolStripButtonCloseProject_Click(object sender, EventArgs e)
        {
            excludeSelectedNode();
        }

        /// <summary>
        /// Takes the selected project or output out of the workspace, like removeSelectedNode, but
        /// without shutting the node down or deleting any file. Excluded project files stay on disk
        /// and can be added back; they drop out of the stored list because saveWorkspace no longer
        /// sees them.
        /// </summary>
        private void excludeSelectedNode()
        {
            try
            {
                try
                {
                    ProjectNode projectNode = treeView1.SelectedNode as ProjectNode;
                    if (projectNode != null)
                    {
                        DialogResult answer = MessageDialogs.ShowMessage("Do you want to exclude " + projectNode.Text + "?", "Acknowledgement", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (answer == DialogResult.Yes)
                        {
                            Project project = projectsByNode[projectNode];
                            PropertyPagesView view = MainForm.Instance.FindProjectView(project);
                            if (view != null)
                            {
                                view.Close();
                            }
                            // Same order as in removal: the map entry first, then previousNode,
                            // then the tree node, for the same reason.
                            projectsByNode.Remove(projectNode);
                            previousNode = null;
                            projectNode.Remove();
                            projectNode = null;
                            if (workspaceRootNode.Nodes.Count == 0)
                            {
                                setLayout(false);
                                updateView();
                            }
                            else
                            {
                                ProjectNode nextNode = treeView1.SelectedNode as ProjectNode;
                                if (nextNode != null)
                                {
                                    project = projectsByNode[nextNode];
                                    view = MainForm.Instance.FindProjectView(project);
                                    if (view == null)
                                    {
                                        view = MainForm.Instance.OpenProjectView(project);
                                        view.Modified += new PropertyPagesView.ModifiedHandler(propertyView_Modified);
                                        view.LoadConfiguration(nextNode.Configuration);
                                        if (nextNode.ConfigurationOriginal != null)
                                        {
                                            view.ProjectConfigOrig = nextNode.ConfigurationOriginal.Project;
                                        }
                                        else
                                        {
                                            view.ProjectConfigOrig = null;
                                        }
                                    }
                                    selectProjectNode(nextNode, view);
                                }
                            }
                            // Rewrites the workspace list without the excluded project.
                            saveWorkspace();
                        }
                    }
                    OutputNode outputNode = treeView1.SelectedNode as OutputNode;
                    if (outputNode != null)
                    {
                        DialogResult confirm = MessageDialogs.ShowMessage("Do you want to exclude " + outputNode.Text + "?", "Acknowledgement", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (confirm == DialogResult.Yes)
                        {
                            // Output exclusion neither releases the output nor archives it; the
                            // node just leaves the tree.
                            outputNode.Remove();
                            outputNode = null;
                            if (workspaceRootNode.Nodes.Count == 0)
                            {
                                setLayout(false);
                                updateView();
                            }
                            else
                            {
                                ProjectNode ownerNode = treeView1.SelectedNode as ProjectNode;
                                if (ownerNode != null)
                                {
                                    Project ownerProject = projectsByNode[ownerNode];
                                    PropertyPagesView ownerView = null;
                                    ownerView = MainForm.Instance.FindProjectView(ownerProject);
                                    if (ownerView == null)
                                    {
                                        ownerView = MainForm.Instance.OpenProjectView(ownerProject);
                                        ownerView.Modified += new PropertyPagesView.ModifiedHandler(propertyView_Modified);
                                        ownerView.LoadConfiguration(ownerNode.Configuration);
                                        if (ownerNode.ConfigurationOriginal != null)
                                        {
                                            ownerView.ProjectConfigOrig = ownerNode.ConfigurationOriginal.Project;
                                        }
                                        else
                                        {
                                            ownerView.ProjectConfigOrig = null;
                                        }
                                    }
                                    selectProjectNode(ownerNode, ownerView);
                                }
                            }
                            saveWorkspace();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MainForm.LogException(ex);
                    LogTrace("ERR_CNF_CEF");
                }
            }
            finally
            {
                updateWorkspaceNodeText();
            }
        }

        /// <summary>
        /// Raised by property views when their modified state changes. The matching node gets or
        /// loses its "*" mark, and the title shows the new text.
        /// </summary>
        private void propertyView_Modified(PropertyPagesView view, bool modified)
        {
            // The node is found by the view's project GUID, not by view instance, so any view of
            // the same project matches.
            ProjectNode node = findProjectNode(view.ProjectConfig);
            if (node != null)
            {
                setModifiedMark(node, modified);
                Text = "Workspace " + node.Text;
            }
        }

        /// <summary>
        /// Linear search of the map for the first project with the same GUID. It returns null for a
        /// null project or when no entry matches, and skips entries whose project is null.
        /// </summary>
        private ProjectNode findProjectNode(Project project)
        {
            if (project == null)
            {
                return null;
            }
            foreach (ProjectNode node in projectsByNode.Keys)
            {
                Project candidate = projectsByNode[node];
                if (candidate != null && candidate.GUID == project.GUID)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Does the same as the toolbar save button, and is reached through the Ctrl+S shortcut of
        /// the context menu.
        /// </summary>
        private void saveWorkspaceMenuItem_Click(object sender, EventArgs e)
        {
            ProjectNode node = getSelectedProjectNode();
            if (node != null)
            {
                saveProject(node);
                return;
            }
            MessageBox.Show("It must be selected a configuration");
        }

        private void deleteWorkspaceMenuItem_Click(object sender, EventArgs e)
        {
            removeSelectedNode();
        }

        private void excludeWorkspaceMenuItem_Click(object sender, EventArgs e)
        {
            excludeSelectedNode();
        }

        private void cloneWorkspaceMenuItem_Click(object sender, EventArgs e)
        {
            cloneSelectedProject();
        }

        private void toolStripMenuItemAddExistingProject_Click(object sender, EventArgs e)
        {
            addExistingProject();
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked when Click fires, so a checked button means the
        /// user asked to activate and an unchecked one means deactivate. The thread priority is
        /// raised before either and is not lowered afterwards.
        /// </summary>
        private void toolStripButtonActivateProject_Click(object sender, EventArgs e)
        {
            Thread.CurrentThread.Priority = ThreadPriority.Highest;
            resetProjectImages();
            // Project images are reset first, so the newly activated node is the only one that
            // ActivateSelectedProject gives the active image.
            if (toolStripButtonActivateProject.Checked)
            {
                ActivateSelectedProject();
                return;
            }
            DeactivateAllProjects();
        }

        /// <summary>
        /// Every root child gets the inactive image. The selected child keeps the modified image
        /// only as its selected image, so it shows as highlighted while selected and as inactive
        /// once deselected.
        /// </summary>
        private void resetProjectImages()
        {
            foreach (TreeNode treeNode in workspaceRootNode.Nodes)
            {
                if (!treeNode.IsSelected)
                {
                    treeNode.ImageIndex = treeNode.SelectedImageIndex = InactiveProjectImageIndex;
                }
                else
                {
                    treeNode.SelectedImageIndex = ModifiedProjectImageIndex;
                    treeNode.ImageIndex = InactiveProjectImageIndex;
                }
            }
        }

        /// <summary>
        /// Makes the selected project the active one. It stores the view's values, wires the node's
        /// events, checks the start-command settings, activates the node, and locks the property
        /// views. Any failure clears activeProject, unchecks the button and logs an error; without
        /// a selected project, the button is just unchecked.
        /// </summary>
        public void ActivateSelectedProject()
        {
            try
            {
                // Locks on the view itself; DeactivateAllProjects and reattachProjectNode take the
                // same lock.
                lock (this)
                {
                    ProjectNode node = treeView1.SelectedNode as ProjectNode;
                    if (node != null)
                    {
                        // Set before the checks below, so getCurrentProjectNode already returns
                        // this node while the checks run.
                        activeProject = projectsByNode[node];
                        // Besides finding the open view, this copies its current values into
                        // node.Configuration, so activation uses what the user has typed.
                        PropertyPagesView view = getSelectedProjectView();
                        // Both handlers are removed before they are added, so repeated activations
                        // leave each subscribed once; removing a handler that was never added has
                        // no effect.
                        node.InvokeConfigArrived -= new MessageHandler(projectNode_ConfigArrived);
                        node.InvokeCollectorEvents -= new StateChangedHandler(projectNode_CollectorEvents);
                        LogMessage("Add Eventhandler");
                        LogStatus("");
                        LogStatus("");
                        LogStatus("MSG_CNF_ACT", node.ConfigFilename);
                        node.InvokeConfigArrived += new MessageHandler(projectNode_ConfigArrived);
                        node.InvokeCollectorEvents += new StateChangedHandler(projectNode_CollectorEvents);
                        // Only the first target computer and its first process are checked; a
                        // configuration with none throws here and ends in the failure path.
                        if (!node.Configuration.Project.TargetComputer[0].TargetProcess[0].StartCommand.Enabled)
                        {
                            if (view == null)
                            {
                                view = MainForm.Instance.OpenProjectView(projectsByNode[node]);
                            }
                            showProjectView(node);
                            toolTipInfo.SetToolTip(view.startCommandEnabledCheck, toolTipInfo.ToolTipTitle);
                            // A disabled start command does not stop activation: the view is shown
                            // with a hint that the application must be started by other means, and
                            // the code goes on.
                            toolTipInfo.Show("Please start your application outside SpeedTrace ...", view.startCommandEnabledCheck, 2500);
                        }
                        else if (node.Configuration.Project.TargetComputer[0].TargetProcess[0].StartCommand.Location.Trim() == "")
                        {
                            if (view == null)
                            {
                                view = MainForm.Instance.OpenProjectView(projectsByNode[node]);
                            }
                            showProjectView(node);
                            toolTipError.SetToolTip(view.startCommandEnabledCheck, toolTipError.ToolTipTitle);
                            toolTipError.Show("Missing location of start command !", view.startCommandEnabledCheck, 2500);
                            // A blank or whitespace location stops the activation after the error
                            // tooltip is shown, and the button is unchecked again.
                            toolStripButtonActivateProject.Checked = false;
                            return;
                        }
                        // Validation runs only when a view is open; with no open view, the
                        // callback API settings are not checked here.
                        if (view != null && !view.ValidateCallbackApi(false))
                        {
                            throw new Exception("error in callback-api configuration");
                        }
                        // Once the node is activated, the main form applies its state, and the
                        // node shows the active image both selected and unselected.
                        node.Activate();
                        MainForm.ApplyState(node);
                        node.SelectedImageIndex = ActiveProjectImageIndex;
                        node.ImageIndex = ActiveProjectImageIndex;
                        // All open property views become read-only while a project is active;
                        // deactivateProjectNode makes them editable again.
                        setPropertyViewsEditable(false);
                    }
                    else
                    {
                        toolStripButtonActivateProject.Checked = false;
                        return;
                    }
                    // The button now shows the deactivate icon and text, and the main-form
                    // activate and deactivate commands swap state to match.
                    toolStripButtonActivateProject.Checked = true;
                    toolStripButtonActivateProject.Image = Properties.ImageResources.LIGHTON;
                    toolStripButtonActivateProject.Text = "Deactivate Project";
                    MainForm.Instance.SetActivateEnabled(false);
                    MainForm.Instance.SetDeactivateEnabled(true);
                }
            }
            catch (Exception ex)
            {
                // The button is unchecked because the user's click had checked it before the
                // activation failed.
                activeProject = null;
                toolStripButtonActivateProject.Checked = false;
                MainForm.LogException(ex);
                LogTrace("ERR_ACT_FAI");
            }
        }

        /// <summary>
        /// Marks every root child inactive and deactivates it, stopping at the first node that
        /// reports failure. Buttons, images and activeProject are reset through
        /// deactivateProjectNode when the Detached collector state arrives, not here.
        /// </summary>
        public void DeactivateAllProjects()
        {
            try
            {
                lock (this)
                {
                    foreach (TreeNode treeNode in workspaceRootNode.Nodes)
                    {
                        ProjectNode node = treeNode as ProjectNode;
                        // Each root child is cast with "as" and used without a null check, so a
                        // root child that is not a ProjectNode throws and ends in the catch.
                        node.ConfigActivity = EnumConfigActivity.Inactive;
                        if (!node.Deactivate())
                        {
                            throw new Exception("Deactivation failed");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch checks the button again, since the click that asked for deactivation
                // had unchecked it, and clears activeProject.
                toolStripButtonActivateProject.Checked = true;
                activeProject = null;
                MainForm.LogException(ex);
                LogTrace("ERR_CNF_DEF");
            }
        }

        /// <summary>
        /// Restores the idle state after a project has detached: event wiring, images, recording
        /// buttons, property view editing and the activate button. activeProject is cleared even
        /// when the node is null.
        /// </summary>
        private void deactivateProjectNode(ProjectNode node)
        {
            if (node != null)
            {
                LogMessage("Sub Eventhandler");
                LogStatus("MSG_CNF_DEA", node.ConfigFilename);
                // Only the config event handler is removed. The collector handler stays
                // subscribed, and ActivateSelectedProject removes it before adding it again, so it
                // is not doubled.
                node.InvokeConfigArrived -= new MessageHandler(projectNode_ConfigArrived);
                // The detached node keeps the modified image and title when it is still selected,
                // and gets the inactive image otherwise.
                if (treeView1.SelectedNode is ProjectNode && node == treeView1.SelectedNode)
                {
                    node.SelectedImageIndex = ModifiedProjectImageIndex;
                    node.ImageIndex = ModifiedProjectImageIndex;
                    Text = "Workspace " + node.Text;
                }
                else
                {
                    node.SelectedImageIndex = InactiveProjectImageIndex;
                    node.ImageIndex = InactiveProjectImageIndex;
                }
                toolStripButtonRunStartCommand.Enabled = false;
                toolStripButtonRecordingStart.Enabled = false;
                toolStripButtonRecordingStop.Enabled = false;
                MainForm.Instance.SetRunStartEnabled(false);
                MainForm.Instance.SetStartRecordingEnabled(false);
                MainForm.Instance.SetStopRecordingEnabled(false);
                // Reverses the read-only lock that ActivateSelectedProject put on the property
                // views.
                setPropertyViewsEditable(true);
                if (treeView1.SelectedNode is ProjectNode)
                {
                    toolStripButtonActivateProject.Enabled = true;
                    MainForm.Instance.SetActivateEnabled(true);
                }
                else
                {
                    toolStripButtonActivateProject.Enabled = false;
                    MainForm.Instance.SetActivateEnabled(false);
                }
                toolStripButtonActivateProject.Checked = false;
                toolStripButtonActivateProject.Image = Properties.ImageResources.LIGHTOFF;
                toolStripButtonActivateProject.Text = "Activate Project";
                MainForm.Instance.SetActivateEnabled(true);
                MainForm.Instance.SetDeactivateEnabled(false);
            }
            // Cleared last, so getCurrentProjectNode goes back to the selected node.
            activeProject = null;
        }

        /// <summary>
        /// Changes only the PropertyPagesView documents in this dock panel, and sets ReadOnly only
        /// on views whose value differs.
        /// </summary>
        private void setPropertyViewsEditable(bool editable)
        {
            foreach (WeifenLuo.WinFormsUI.Content content in base.DockPanel.Contents)
            {
                PropertyPagesView view = content as PropertyPagesView;
                if (view != null)
                {
                    bool readOnly = !editable;
                    if (view.ReadOnly != readOnly)
                    {
                        view.ReadOnly = readOnly;
                    }
                }
            }
        }

        /// <summary>
        /// Collector events may be raised on a thread other than the control's, so the handling is
        /// marshalled with Invoke, which waits until onCollectorEvents has run.
        /// </summary>
        private void projectNode_CollectorEvents(object sender, EnumState state)
        {
            CollectorStateHandler handler = new CollectorStateHandler(onCollectorEvents);
            Invoke(handler, new object[] { sender, state });
        }

        /// <summary>
        /// Maps each collector state to recording button states, on this view and on the main form,
        /// and sets the status text. It then queues a state refresh for the node that was current
        /// when the event arrived.
        /// </summary>
        private void onCollectorEvents(object sender, EnumState state)
        {
            try
            {
                // Read before the switch; in the Detached case this is still the formerly active
                // project's node, because activeProject is cleared only inside the switch.
                ProjectNode node = getCurrentProjectNode();
                LogMessage("OnCollectorEvents() --- " + state.ToString());
                switch (state)
                {
                    // While waiting for a trigger or recording, only Stop is offered; starting,
                    // running and showing results are disabled.
                    case EnumState.Waiting:
                        toolStripButtonRecordingStop.Enabled = true;
                        toolStripButtonRecordingStart.Enabled = false;
                        toolStripButtonRunStartCommand.Enabled = false;
                        toolStripButtonShowProfileOnly.Enabled = false;
                        toolStripButtonShowTraceProfile.Enabled = false;
                        MainForm.Instance.SetRunStartEnabled(false);
                        MainForm.Instance.SetStartRecordingEnabled(false);
                        MainForm.Instance.SetStopRecordingEnabled(true);
                        MainForm.Instance.SetStatusText("Waiting");
                        break;
                    case EnumState.Recording:
                        toolStripButtonRecordingStop.Enabled = true;
                        toolStripButtonRecordingStart.Enabled = false;
                        toolStripButtonRunStartCommand.Enabled = false;
                        toolStripButtonShowProfileOnly.Enabled = false;
                        toolStripButtonShowTraceProfile.Enabled = false;
                        MainForm.Instance.SetRunStartEnabled(false);
                        MainForm.Instance.SetStartRecordingEnabled(false);
                        MainForm.Instance.SetStopRecordingEnabled(true);
                        MainForm.Instance.SetStatusText("Recording");
                        break;
                    // Start becomes possible again only while a project is active.
                    case EnumState.Stopped:
                        toolStripButtonRecordingStop.Enabled = false;
                        MainForm.Instance.SetStopRecordingEnabled(false);
                        if (activeProject != null)
                        {
                            toolStripButtonRecordingStart.Enabled = true;
                            MainForm.Instance.SetStartRecordingEnabled(true);
                        }
                        else
                        {
                            toolStripButtonRecordingStart.Enabled = false;
                            MainForm.Instance.SetStartRecordingEnabled(false);
                        }
                        MainForm.Instance.SetStatusText("Stopped");
                        break;
                    // Detaching is the point where an activation really ends;
                    // deactivateProjectNode resets buttons, images and activeProject.
                    case EnumState.Detached:
                        deactivateProjectNode(findProjectNode(activeProject));
                        MainForm.Instance.SetStatusText("Detached");
                        break;
                    // Once attached, Start is offered unless the trigger is armed immediately. In
                    // that case recording starts without the user, so the button stays off; Run is
                    // disabled because the process is already attached.
                    case EnumState.Attached:
                        toolStripButtonRecordingStop.Enabled = false;
                        toolStripButtonRecordingStart.Enabled = true;
                        MainForm.Instance.SetStartRecordingEnabled(true);
                        MainForm.Instance.SetStopRecordingEnabled(false);
                        if (activeProject != null)
                        {
                            // Reads the trigger of the first target computer and its first
                            // process, the same ones ActivateSelectedProject checks.
                            toolStripButtonRecordingStart.Enabled = !activeProject.TargetComputer[0].TargetProcess[0].Trigger.Start.Arming.Immediate;
                            MainForm.Instance.SetStartRecordingEnabled(toolStripButtonRecordingStart.Enabled);
                        }
                        else
                        {
                            toolStripButtonRecordingStart.Enabled = false;
                            MainForm.Instance.SetStartRecordingEnabled(false);
                        }
                        toolStripButtonRunStartCommand.Enabled = false;
                        MainForm.Instance.SetRunStartEnabled(false);
                        MainForm.Instance.SetStatusText("Attaced");
                        break;
                    // Neither recording button applies before the process has started.
                    case EnumState.NotStarted:
                        toolStripButtonRecordingStop.Enabled = false;
                        toolStripButtonRecordingStart.Enabled = false;
                        MainForm.Instance.SetStartRecordingEnabled(false);
                        MainForm.Instance.SetStopRecordingEnabled(false);
                        MainForm.Instance.SetStatusText("Not Started");
                        break;
                }
                ProjectNodeHandler handler = new ProjectNodeHandler(LogConfigurationStatus);
                // Queued with BeginInvoke, so the state refresh runs after this handler returns
                // and does not block the event's caller.
                BeginInvoke(handler, new object[] { node });
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Raised when the active node's configuration has arrived. It enables Run for a start
        /// command that is enabled and not set to run automatically, marks the current node active,
        /// and then tries an automatic start.
        /// </summary>
        private void projectNode_ConfigArrived(object sender, string message)
        {
            try
            {
                LogMessage("OnConfigArrived()");
                // A sender that is not a mapped ProjectNode makes the lookup throw, and the
                // exception is only logged.
                Project project = projectsByNode[sender as ProjectNode];
                if (project != null)
                {
                    bool runEnabled = false;
                    ProjectTargetComputerTargetProcessStartCommand startCommand = project.TargetComputer[0].TargetProcess[0].StartCommand;
                    // For example, with Enabled true and AutoRun false the user must press Run;
                    // with AutoRun true the button stays off and autoRunStartCommand starts the
                    // process.
                    runEnabled = !startCommand.AutoRun && startCommand.Enabled;
                    toolStripButtonRunStartCommand.Enabled = runEnabled;
                    toolStripButtonRecordingStop.Enabled = false;
                    MainForm.Instance.SetRunStartEnabled(runEnabled);
                    MainForm.Instance.SetStopRecordingEnabled(false);
                    ProjectNode node = getCurrentProjectNode();
                    // The node marked active is the current project node, found through
                    // activeProject, not necessarily the sender.
                    node.ConfigActivity = EnumConfigActivity.Active;
                }
                // Called even when the project lookup returned null; autoRunStartCommand makes its
                // own checks.
                autoRunStartCommand();
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
            }
        }

        /// <summary>
        /// Marshals trace output onto the control's thread with Invoke before it touches the tree.
        /// </summary>
        private void onTraceOutputArrived(string configFilename, string traceData, uint recordCount)
        {
            TraceOutputHandler handler = new TraceOutputHandler(handleTraceOutput);
            Invoke(handler, new object[] { configFilename, traceData, recordCount });
        }

        /// <summary>
        /// Turns a finished recording into a saved .prf file and an OutputNode under the project
        /// whose ConfigFilename matches. An empty file name ends an auto-run session, and a zero
        /// record count only logs a message.
        /// </summary>
        private void handleTraceOutput(string configFilename, string traceData, uint recordCount)
        {
            try
            {
                bool autoRun = false;
                ProjectNode current = getCurrentProjectNode();
                if (current != null)
                {
                    autoRun = current.Configuration.Project.TargetComputer[0].TargetProcess[0].StartCommand.AutoRun;
                }
                // An empty configFilename carries no output. For an auto-run start command it also
                // ends the session by deactivating all projects.
                if (configFilename.CompareTo("") == 0)
                {
                    if (autoRun)
                    {
                        DeactivateAllProjects();
                    }
                    return;
                }
                // Zero records produce no file and no node; only the message key is logged.
                if (recordCount == 0u)
                {
                    LogTrace("ERR_TRA_NRE");
                    return;
                }
                ProjectNode target = null;
                // Projects are matched by ConfigFilename in tree order; the first match receives
                // the output.
                foreach (TreeNode treeNode in workspaceRootNode.Nodes)
                {
                    ProjectNode node = treeNode as ProjectNode;
                    if (node != null && node.ConfigFilename == configFilename)
                    {
                        target = node;
                        break;
                    }
                }
                if (target != null)
                {
                    try
                    {
                        // The name is the local time as yyyyMMdd_HHmmssfff, an underscore, the
                        // config name without extension, and ".prf"; "config1.xpt" gives a name
                        // ending in "_config1.prf". The milliseconds keep names from successive
                        // recordings apart.
                        string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + "_";
                        string outputName = timestamp + Path.GetFileNameWithoutExtension(configFilename) + ".prf";
                        OutputNode.Save(traceData, outputName);
                        OutputNode output = new OutputNode();
                        output.Text = outputName;
                        target.Nodes.Add(output);
                        // The new output is added last, so it becomes the project's LastNode,
                        // which openTraceAnalyzer uses when the project itself is selected.
                        target.ExpandAll();
                        string fullName = output.GetFullName();
                        LogStatus("MSG_OUT_GEN", fullName);
                        updateView();
                        toolStripButtonShowProfileOnly.Enabled = true;
                        toolStripButtonShowTraceProfile.Enabled = true;
                    }
                    catch (Exception ex)
                    {
                        LogTrace("ERR_OUT_GEF", configFilename);
                        MainForm.LogException(ex);
                    }
                }
                else
                {
                    // No project has this config file name, so the data is not saved and a message
                    // with the name is logged.
                    LogTrace("MSG_OUT_NPE", configFilename);
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_OPT_UPF");
            }
        }

        /// <summary>
        /// While a project is active, its node is returned whatever is selected. Otherwise the
        /// selected node is returned if it is a project, and null if not.
        /// </summary>
        private ProjectNode getCurrentProjectNode()
        {
            if (activeProject == null)
            {
                ProjectNode node = treeView1.SelectedNode as ProjectNode;
                return node;
            }
            return findProjectNode(activeProject);
        }

        /// <summary>
        /// Runs the start command only when both AutoRun and Enabled are set, and reports the
        /// location only when the node says the start succeeded.
        /// </summary>
        private void autoRunStartCommand()
        {
            try
            {
                ProjectNode node = getCurrentProjectNode();
                if (node != null && node.Configuration.Project.TargetComputer[0].TargetProcess[0].StartCommand.AutoRun && node.Configuration.Project.TargetComputer[0].TargetProcess[0].StartCommand.Enabled)
                {
                    bool started = node.RunStartCommand();
                    if (started)
                    {
                        LogStatus("MSG_STA_AUT", node.Configuration.Project.TargetComputer[0].TargetProcess[0].StartCommand.Location);
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_ASC_FAI");
            }
        }

        /// <summary>
        /// Returns the open view of the selected project, or null. As a side effect, it copies the
        /// view's values into the node's Configuration, which callers rely on.
        /// </summary>
        private PropertyPagesView getSelectedProjectView()
        {
            PropertyPagesView view = null;
            ProjectNode node = treeView1.SelectedNode as ProjectNode;
            if (node != null)
            {
                Project project = projectsByNode[node];
                view = MainForm.Instance.FindProjectView(project);
                if (view != null)
                {
                    // This side effect is why ActivateSelectedProject calls the method before
                    // reading the configuration.
                    view.StoreConfiguration(node.Configuration);
                }
            }
            return view;
        }

        private void toolStripButtonShowProfileOnly_Click(object sender, EventArgs e)
        {
            bool withTrace = false;
            showResults(withTrace);
        }

        private void toolStripButtonShowTraceProfile_Click(object sender, EventArgs e)
        {
            bool withTrace = true;
            showResults(withTrace);
        }

        private void showTraceProfileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool withTrace = true;
            showResults(withTrace);
        }

        private void showProfileOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool withTrace = false;
            showResults(withTrace);
        }

        /// <summary>
        /// All four result commands pass through here; true opens trace and profile, false opens
        /// the profile only.
        /// </summary>
        private void showResults(bool withTrace)
        {
            openTraceAnalyzer(withTrace);
        }

        /// <summary>
        /// Opens the analyzer on the selected output, or on the last child of the selected node
        /// when that child is an output, which is the newest recording. Nothing happens when
        /// neither is an output, and errors are logged.
        /// </summary>
        private void openTraceAnalyzer(bool withTrace)
        {
            try
            {
                TreeNode selected = treeView1.SelectedNode;
                OutputNode output = selected as OutputNode;
                if (output == null)
                {
                    // With no selection at all, LastNode throws, and the catch logs an error.
                    output = selected.LastNode as OutputNode;
                }
                // The analyzer's parent form is set before Run so that its windows belong to the
                // main form.
                App.Ui.AppContext.ParentForm = MainForm.Instance;
                if (output != null)
                {
                    string filePath = output.GetFilePath();
                    string options = null;
                    if (withTrace)
                    {
                        App.Ui.AppContext.Run(new string[] { filePath }, false);
                    }
                    else
                    {
                        // Concatenating null with "/traceoff" gives "/traceoff", which is passed
                        // as a second argument to switch the trace part off.
                        options += "/traceoff";
                        App.Ui.AppContext.Run(new string[] { filePath, options }, false);
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_OUT_SHF");
            }
        }

        /// <summary>
        /// Returns the selected output node, or shows a message and returns null for any other
        /// selection.
        /// </summary>
        private OutputNode getSelectedOutputNode()
        {
            TreeNode selected = treeView1.SelectedNode;
            if (selected is OutputNode)
            {
                return (OutputNode)selected;
            }
            MessageDialogs.ShowMessage("Please select a data-node");
            return null;
        }

        /// <summary>
        /// Archiving hands the output to the main form's output list and then removes it from the
        /// tree; the file itself is not touched here.
        /// </summary>
        private void archiveWorkspaceMenuItem_Click(object sender, EventArgs e)
        {
            OutputNode output = getSelectedOutputNode();
            if (output != null)
            {
                MainForm.Instance.ShowOutputItem(output);
                output.Remove();
            }
        }

        /// <summary>
        /// Starts the current project's process. The run buttons are disabled first, so a second
        /// click cannot start it twice; here only projectNode_ConfigArrived turns them back on.
        /// </summary>
        public void RunStartCommand()
        {
            try
            {
                toolStripButtonRunStartCommand.Enabled = false;
                MainForm.Instance.SetRunStartEnabled(false);
                ProjectNode node = getCurrentProjectNode();
                if (node != null)
                {
                    LogStatus("MSG_CNF_RUN", node.Configuration.Project.TargetComputer[0].TargetProcess[0].StartCommand.Location);
                    node.RunStartCommand();
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_STA_FAI");
            }
        }

        private void toolStripButtonRunStartCommand_Click(object sender, EventArgs e)
        {
            RunStartCommand();
        }

        /// <summary>
        /// Starts recording on the current project node; the buttons change only when the node
        /// reports success, so a failed start leaves them as they were.
        /// </summary>
        public void StartRecording()
        {
            try
            {
                bool started = false;
                ProjectNode node = getCurrentProjectNode();
                if (node != null)
                {
                    started = node.StartRecording();
                    if (started)
                    {
                        toolStripButtonRecordingStart.Enabled = false;
                        MainForm.Instance.SetStartRecordingEnabled(false);
                        toolStripButtonRecordingStop.Enabled = true;
                        MainForm.Instance.SetStopRecordingEnabled(true);
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_RCD_FAI");
            }
        }

        /// <summary>
        /// Stops recording on the current node. On success only Stop is disabled; Start comes back
        /// through the Stopped collector event while a project is active.
        /// </summary>
        public void StopRecording()
        {
            try
            {
                ProjectNode node = getCurrentProjectNode();
                if (node != null)
                {
                    bool stopped = node.StopRecording();
                    if (stopped)
                    {
                        toolStripButtonRecordingStop.Enabled = false;
                        MainForm.Instance.SetStopRecordingEnabled(false);
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_RCD_FAI");
            }
        }

        private void toolStripButtonRecordingStart_Click(object sender, EventArgs e)
        {
            StartRecording();
        }

        private void toolStripButtonRecordingStop_Click(object sender, EventArgs e)
        {
            StopRecording();
        }

        /// <summary>
        /// Opens in-place editing on the selected node; treeView1_AfterLabelEdit decides what the
        /// new name becomes.
        /// </summary>
        private void renameWorkspaceMenuItem_Click(object sender, EventArgs e)
        {
            treeView1.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// Checks a finished label edit and applies it itself. Project nodes get a unique .xpt file
        /// name and an updated title, and output nodes have their file moved to the new .prf name.
        /// The tree's own label change is always cancelled, so node text is set only by this code.
        /// </summary>
        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // Label is null when the edit ended without new text; nothing is changed then.
                if (e.Label != null)
                {
                    if (e.Label.Length > 0)
                    {
                        // Stars are stripped because "*" is the modified mark, so typing "trace*"
                        // is treated as "trace".
                        string label = e.Label.Replace("*", "");
                        // Names with characters that are not valid in file names are refused, and
                        // the edit is reopened.
                        if (label.IndexOfAny(Path.GetInvalidFileNameChars()) == -1)
                        {
                            ProjectNode projectNode = treeView1.SelectedNode as ProjectNode;
                            if (projectNode != null)
                            {
                                Project project = projectsByNode[projectNode];
                                PropertyPagesView view = MainForm.Instance.FindProjectView(project);
                                // The extension check is case-sensitive: "trace" becomes
                                // "trace.xpt", and "trace.XPT" becomes "trace.XPT.xpt".
                                ensureExtension(ref label, ".xpt");
                                string oldFilename = projectNode.ConfigFilename;
                                projectNode.ConfigFilename = label;
                                // A name is accepted when no other project node uses it and either
                                // it is unchanged or no file with that name exists in the
                                // project's folder.
                                if (isUniqueConfigFilename(projectNode, label) && (label == oldFilename || !File.Exists(projectNode.Path + label)))
                                {
                                    projectNode.ConfigFilename = label;
                                    e.Node.EndEdit(false);
                                }
                                else
                                {
                                    // A rejected name is replaced by the next free configN.xpt
                                    // name, not by the old name, and the user is told the name
                                    // must be unique.
                                    string fallbackName = getUniqueConfigFilename();
                                    projectNode.ConfigFilename = fallbackName;
                                    e.CancelEdit = true;
                                    MessageDialogs.ShowMessage("Name must be singular");
                                }
                                // Cancelling the edit keeps the tree from writing the typed text
                                // over the node text that is set on the next line.
                                e.CancelEdit = true;
                                // The rename is shown as an unsaved change, for example
                                // "trace.xpt*".
                                projectNode.Text = projectNode.ConfigFilename + "*";
                                // The project's Name follows the new config path, which is how
                                // saveWorkspace later sees that the saved location differs.
                                projectNode.Configuration.Project.Name = projectNode.GetConfigPath();
                                if (view != null)
                                {
                                    view.TabText = view.Text = projectNode.GetConfigPath();
                                }
                                // The properties window title gets just the file name of the new
                                // config path.
                                PropertiesWindow propertiesWindow = MainForm.Instance.ActivateDocument(project.GUID);
                                if (propertiesWindow != null)
                                {
                                    propertiesWindow.SetTitle(Path.GetFileName(projectNode.GetConfigPath()));
                                }
                            }
                            else
                            {
                                OutputNode outputNode = treeView1.SelectedNode as OutputNode;
                                // Output names get ".prf" in the same case-sensitive way as
                                // project names get ".xpt".
                                ensureExtension(ref label, ".prf");
                                if (outputNode != null)
                                {
                                    string previousText = outputNode.Text;
                                    try
                                    {
                                        // The file is moved first, and the node text changes only
                                        // if the move succeeds; on failure the old text is put
                                        // back and an error is logged with it.
                                        outputNode.MoveTo(outputNode.Path + label);
                                        outputNode.Text = label;
                                    }
                                    catch (Exception)
                                    {
                                        outputNode.Text = previousText;
                                        LogTrace("ERR_OUT_RNF", outputNode.Text);
                                    }
                                    e.Node.EndEdit(false);
                                    e.CancelEdit = true;
                                }
                                else
                                {
                                    // Only project and output nodes can be renamed; for the root
                                    // node, the edit is cancelled and then reopened.
                                    e.CancelEdit = true;
                                    MessageDialogs.ShowMessage("Node not editable");
                                    e.Node.BeginEdit();
                                }
                            }
                        }
                        else
                        {
                            e.CancelEdit = true;
                            MessageBox.Show("Invalid tree node label, invalid characters used !\n");
                            e.Node.BeginEdit();
                        }
                    }
                    else
                    {
                        // An empty label is refused and editing starts again, so the user cannot
                        // leave a node without a name.
                        e.CancelEdit = true;
                        MessageDialogs.ShowMessage("Invalid tree node label.\nThe label cannot be blank");
                        e.Node.BeginEdit();
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_RNM_FAI");
                MessageDialogs.ShowMessage("Problem: Renaming failed");
            }
        }

        /// <summary>
        /// Appends the extension unless the name already ends with it, using a case-sensitive
        /// comparison.
        /// </summary>
        private void ensureExtension(ref string fileName, string extension)
        {
            if (!fileName.EndsWith(extension))
            {
                fileName = fileName + extension;
            }
        }

        /// <summary>
        /// True when no project node other than the given one has exactly this ConfigFilename;
        /// on-disk files are checked by the caller.
        /// </summary>
        private bool isUniqueConfigFilename(ProjectNode node, string fileName)
        {
            bool unique = true;
            foreach (TreeNode treeNode in workspaceRootNode.Nodes)
            {
                ProjectNode other = treeNode as ProjectNode;
                if (other != null && other != node && other.ConfigFilename == fileName)
                {
                    unique = false;
                }
            }
            return unique;
        }

        private void toolStripButtonAddExistingProject_Click(object sender, EventArgs e)
        {
            addExistingProject();
        }

        private void saveAllProjects_Click(object sender, EventArgs e)
        {
            saveAllProjects();
        }

        /// <summary>
        /// Saves every project whose configuration differs from its saved original or was never
        /// saved, archives every output node, and writes the workspace list. Returns false if any
        /// save failed or an exception occurred.
        /// </summary>
        private bool saveAllProjects()
        {
            bool result = true;
            try
            {
                foreach (TreeNode treeNode in workspaceRootNode.Nodes)
                {
                    ProjectNode node = treeNode as ProjectNode;
                    if (node != null)
                    {
                        PropertyPagesView view = null;
                        Project project = projectsByNode[node];
                        view = MainForm.Instance.FindProjectView(project);
                        if (view != null)
                        {
                            // Open view values are stored first, so unsaved edits in a view are
                            // part of the comparison below.
                            view.StoreConfiguration(node.Configuration);
                        }
                        // Same change test as PromptSaveChanges; unchanged projects are not
                        // written again.
                        if (node.ConfigurationOriginal == null || node.Configuration.Serialize() != node.ConfigurationOriginal.Serialize())
                        {
                            result = saveProject(node) && result;
                        }
                        // Walking the children backwards keeps the indexes of nodes not yet
                        // visited valid while outputs are removed.
                        for (int i = node.Nodes.Count - 1; i >= 0; i--)
                        {
                            TreeNode child = node.Nodes[i];
                            if (child is OutputNode)
                            {
                                OutputNode output = (OutputNode)child;
                                MainForm.Instance.ShowOutputItem(output);
                                output.Remove();
                            }
                        }
                    }
                }
                // Written after the project saves, so newly saved projects appear in the list.
                saveWorkspace();
                return result;
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_CNF_UPF");
                return false;
            }
        }

        /// <summary>
        /// Double-clicking a project opens or brings forward its property view; double-clicking an
        /// output opens the analyzer with trace and profile.
        /// </summary>
        private void treeView1_DoubleClick(object sender, EventArgs e)
        {
            ProjectNode projectNode = treeView1.SelectedNode as ProjectNode;
            if (projectNode != null)
            {
                showProjectView(projectNode);
                return;
            }
            OutputNode outputNode = treeView1.SelectedNode as OutputNode;
            if (outputNode != null)
            {
                openTraceAnalyzer(true);
            }
        }

        /// <summary>
        /// Opens or brings forward the project's property view and attaches the saved original for
        /// comparison. A view not yet docked in this panel is docked and shown; otherwise it is
        /// activated, and the explorer is activated again to keep focus.
        /// </summary>
        private void showProjectView(ProjectNode node)
        {
            if (node != null)
            {
                PropertyPagesView view = null;
                Project project = projectsByNode[node];
                view = MainForm.Instance.FindProjectView(project);
                if (view == null)
                {
                    view = MainForm.Instance.OpenProjectView(project);
                    view.LoadConfiguration(node.Configuration);
                    // A new view opened during an activation starts read-only, matching the lock
                    // that setPropertyViewsEditable put on the others.
                    if (activeProject != null)
                    {
                        view.ReadOnly = true;
                    }
                    // The Modified handler is attached only when the view is created here, so
                    // reopening an existing view does not subscribe twice.
                    view.Modified += new PropertyPagesView.ModifiedHandler(propertyView_Modified);
                }
                if (view != null)
                {
                    // Every call refreshes the original the view compares against, or clears it
                    // for a project that has never been saved.
                    if (node.ConfigurationOriginal != null)
                    {
                        view.ProjectConfigOrig = node.ConfigurationOriginal.Project;
                    }
                    else
                    {
                        view.ProjectConfigOrig = null;
                    }
                }
                // A view docked elsewhere, or not docked at all, is moved into this dock panel and
                // shown; it becomes writable only when no project is active.
                if (view.DockPanel != base.DockPanel)
                {
                    view.DockPanel = base.DockPanel;
                    if (activeProject == null)
                    {
                        view.ReadOnly = false;
                    }
                    view.Show(base.DockPanel);
                    return;
                }
                // The project view is activated first and the explorer afterwards, so the tree
                // keeps focus, as in AfterSelect.
                view.Activate();
                base.Activate();
            }
        }

        /// <summary>
        /// The menu items copy the toolbar buttons' current state when the menu opens, so the
        /// buttons are the one place that state is kept. Activate and deactivate split the single
        /// toggle button by its Checked value.
        /// </summary>
        private void menuStrip1_MenuActivate(object sender, EventArgs e)
        {
            activateSelectedProjectToolStripMenuItem.Enabled = toolStripButtonActivateProject.Enabled && !toolStripButtonActivateProject.Checked;
            deactivateProjectToolStripMenuItem.Enabled = toolStripButtonActivateProject.Enabled && toolStripButtonActivateProject.Checked;
            runStartCommandToolStripMenuItem.Enabled = toolStripButtonRunStartCommand.Enabled;
            startRecordingToolStripMenuItem.Enabled = toolStripButtonRecordingStart.Enabled;
            stopRecordingToolStripMenuItem.Enabled = toolStripButtonRecordingStop.Enabled;
            showTraceProfileResultsToolStripMenuItem.Enabled = toolStripButtonShowTraceProfile.Enabled;
            showProfileResultsToolStripMenuItem.Enabled = toolStripButtonShowProfileOnly.Enabled;
        }

        private void activateSelectedProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActivateSelectedProject();
            toolStripButtonActivateProject.Checked = true;
        }

        /// <summary>
        /// The menu path does not go through the button's CheckOnClick, so the check state and
        /// activeProject are cleared here after deactivating.
        /// </summary>
        private void deactivateProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeactivateAllProjects();
            toolStripButtonActivateProject.Checked = false;
            activeProject = null;
        }

        /// <summary>
        /// Called when an already running traced process reports in. It finds the project node
        /// whose text equals configName, reattaches it, copies the remote process data, and shows
        /// it as active. An error is logged if no node matches or the reattach fails.
        /// </summary>
        public void BindRemoteProcess(string configName, ProjectNode remoteNode)
        {
            LogStatus("MSG_CNF_REE", configName);
            bool found = false;
            foreach (TreeNode treeNode in workspaceRootNode.Nodes)
            {
                // Matching uses the displayed text, so a node showing the modified mark, like
                // "config1.xpt*", does not match "config1.xpt".
                if (treeNode.Text == configName)
                {
                    found = true;
                    // found drops back to false if the reattach fails, so the not-found error is
                    // logged even though a node matched and its text was updated.
                    found &= reattachProjectNode(treeNode, remoteNode);
                    remoteNode.Text = treeNode.Text;
                    if (treeNode is ProjectNode)
                    {
                        ProjectNode node = (ProjectNode)treeNode;
                        node.ProcessID = remoteNode.ProcessID;
                        node.ProcessName = remoteNode.ProcessName;
                        node.ConfigActivity = remoteNode.ConfigActivity;
                        node.RemoteServerState = remoteNode.RemoteServerState;
                    }
                    // The active image is set whether or not the reattach succeeded.
                    treeNode.SelectedImageIndex = ActiveProjectImageIndex;
                    treeNode.ImageIndex = ActiveProjectImageIndex;
                    LogStatus("MSG_REE_CMP", treeNode.Text);
                    break;
                }
            }
            if (!found)
            {
                LogTrace("ERR_CNF_REF", configName);
            }
        }

        /// <summary>
        /// Puts the UI into the activated state for a node whose process is already running. It
        /// records activeProject, attaches the node, wires its events, and enables the recording
        /// buttons that fit the remote state. A non-project node returns true with nothing changed,
        /// and exceptions return false after logging.
        /// </summary>
        private bool reattachProjectNode(TreeNode treeNode, ProjectNode remoteNode)
        {
            try
            {
                lock (this)
                {
                    // Takes the same lock as activation and deactivation, so these state changes
                    // do not interleave.
                    if (treeNode is ProjectNode)
                    {
                        toolStripButtonActivateProject.Enabled = true;
                        toolStripButtonActivateProject.Checked = true;
                        toolStripButtonActivateProject.Image = Properties.ImageResources.LIGHTON;
                        toolStripButtonActivateProject.Text = "Deactivate Project";
                        MainForm.Instance.SetActivateEnabled(false);
                        MainForm.Instance.SetDeactivateEnabled(true);
                        ProjectNode node = (ProjectNode)treeNode;
                        node.RemoteServerState = remoteNode.RemoteServerState;
                        node.ProcessID = remoteNode.ProcessID;
                        // Makes this node the current project, so getCurrentProjectNode and the
                        // collector handlers act on it.
                        activeProject = projectsByNode[node];
                        node.Attach();
                        setLayout(false);
                        node.InvokeConfigArrived += new MessageHandler(projectNode_ConfigArrived);
                        node.InvokeCollectorEvents += new StateChangedHandler(projectNode_CollectorEvents);
                        // Recording offers Stop. Waiting offers Stop, plus Start unless the
                        // trigger is armed immediately. Stopped offers Start.
                        if (node.RemoteServerState == EnumState.Recording)
                        {
                            toolStripButtonRecordingStop.Enabled = true;
                            MainForm.Instance.SetStopRecordingEnabled(true);
                        }
                        else if (node.RemoteServerState == EnumState.Waiting)
                        {
                            toolStripButtonRecordingStop.Enabled = true;
                            MainForm.Instance.SetStopRecordingEnabled(true);
                            // Only the first target computer's first process trigger is looked at,
                            // as in onCollectorEvents.
                            if (!node.Configuration.Project.TargetComputer[0].TargetProcess[0].Trigger.Start.Arming.Immediate)
                            {
                                toolStripButtonRecordingStart.Enabled = true;
                                MainForm.Instance.SetStartRecordingEnabled(true);
                            }
                            else
                            {
                                toolStripButtonRecordingStop.Enabled = true;
                                MainForm.Instance.SetStopRecordingEnabled(true);
                            }
                        }
                        else if (node.RemoteServerState == EnumState.Stopped)
                        {
                            toolStripButtonRecordingStart.Enabled = true;
                            MainForm.Instance.SetStartRecordingEnabled(true);
                        }
                    }
                }
                // True means no exception occurred; it does not mean the tree node was a project.
                return true;
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                return false;
            }
        }

        private void toolStripMenuItemSaveAllProjects_Click(object sender, EventArgs e)
        {
            saveAllProjects();
        }

        private void toolStripButtonSaveAll_Click(object sender, EventArgs e)
        {
            saveAllProjects();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveSelectedProjectAs();
        }

        private void toolStripAddNewProject_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        /// <summary>
        /// Clicking the split button opens its dropdown of new-project kinds, so the button part
        /// and the arrow behave alike.
        /// </summary>
        private void toolStripSplitButton1_Click(object sender, EventArgs e)
        {
            toolStripSplitButton1.ShowDropDown();
        }

        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Indexes into imageListTree, shared as static fields so that node classes can use the
        /// same image numbers.
        /// </summary>
        public static int RootImageIndex = 0;
        public static int ConfigImageIndex = 2;
        public static int FolderImageIndex = 4;
        public static int DataImageIndex = 5;
        /// <summary>
        /// Project nodes move between three images: inactive (23) when not selected, modified (25)
        /// when selected but not active, and active (24) while activated or reattached.
        /// </summary>
        public static int InactiveProjectImageIndex = 23;
        /// <summary>
        /// Nodes with this image keep it when deselected, because the selection handlers reset only
        /// nodes that do not have it.
        /// </summary>
        public static int ActiveProjectImageIndex = 24;
        public static int OutputImageIndex = 22;
        public static int ProfileImageIndex = 8;
        public static int TraceImageIndex = 9;
        public static int SuspendedImageIndex = 10;
        public static int CompletedImageIndex = 11;
        public static int CancelledImageIndex = 12;
        public static int ErrorImageIndex = 14;
        public static int WarningImageIndex = 15;
        public static int StoppedImageIndex = 16;
        public static int RecordingImageIndex = 17;
        public static int AttachedImageIndex = 18;
        public static int WaitingImageIndex = 19;
        public static int ReadyImageIndex = 20;
        public static int SpareImageIndex = 21;
        /// <summary>
        /// Set on the selected project node by selectProjectNode and deactivateProjectNode;
        /// resetProjectImages also uses it as the selected image.
        /// </summary>
        public static int ModifiedProjectImageIndex = 25;

        /// <summary>
        /// This and the two delegates below are used with Invoke and BeginInvoke to run handlers on
        /// the control's thread.
        /// </summary>
        private delegate void TraceOutputHandler(string configFilename, string traceData, uint recordCount);

        private delegate void ProjectNodeHandler(ProjectNode node);

        private delegate void CollectorStateHandler(object sender, EnumState state);
    }
}
