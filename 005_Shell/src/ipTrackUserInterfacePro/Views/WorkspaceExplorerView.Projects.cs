using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ProjectStorage;
using velnotec.SpeedTrace.Migration;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using Shell;

namespace ipTrackUserInterfacePro.Views
{
    /// <summary>
    /// The project jobs of the Workspace Explorer: the workspace tree read from the workspace
    /// file, new projects from a template, existing projects added, projects saved, saved under
    /// another name and cloned, and the properties of the selected node.
    /// </summary>
    public partial class WorkspaceExplorerView
    {
        public WorkspaceExplorerView()
        {
            InitializeComponent();
            projectsByNode = new Dictionary<TreeNode, Project>();
            workspaceRootNode = new TreeNode();
            workspaceRootNode.ImageIndex = workspaceRootNode.SelectedImageIndex = RootImageIndex;
            workspaceRootNode.ContextMenuStrip = contextMenuProjects;
            toolTipError = new ToolTip(components);
            toolTipError.ToolTipIcon = ToolTipIcon.Error;
            toolTipError.ToolTipTitle = "Error";
            toolTipInfo = new ToolTip(components);
            toolTipInfo.ToolTipIcon = ToolTipIcon.Info;
            toolTipInfo.ToolTipTitle = "Info";
            Load += new EventHandler(WorkspaceExplorerView_Load);
        }

        /// <summary>
        /// Fills the tree with the projects the workspace file lists; the one stored as active is
        /// selected. A project whose file is gone or unreadable is left out.
        /// </summary>
        private void buildWorkspaceTree()
        {
            treeView1.Nodes.Clear();
            workspaceRootNode.Nodes.Clear();
            projectsByNode.Clear();
            treeView1.Nodes.Add(workspaceRootNode);
            ProjectNode activeNode = null;
            try
            {
                foreach (TraceConfig entry in new WorkspaceDescriptor().Load().Contents)
                {
                    if (entry.Filename == WorkspaceDescriptor.PersistentName)
                    {
                        continue;
                    }
                    string folder = entry.Path.StartsWith(".") ? MainForm.AppDir + entry.Path.Substring(1) : entry.Path;
                    ProjectNode node = openProject(Path.Combine(folder, entry.Filename));
                    if (node != null && entry.Active)
                    {
                        activeNode = node;
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_CNF_LDF");
            }
            workspaceRootNode.Expand();
            updateWorkspaceNodeText();
            if (activeNode != null)
            {
                treeView1.SelectedNode = activeNode;
            }
        }

        /// <summary>
        /// Adds the project stored in the file as a saved (unmodified) project, or returns null
        /// when the file does not read.
        /// </summary>
        private ProjectNode openProject(string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    LogTrace("ERR_FIL_NFD", fileName);
                    return null;
                }
                ProjectNode node = new ProjectNode(ProjectDocument.Create(ProjectMigration.fromXml(fileName)), fileName);
                node.ConfigurationOriginal = node.Configuration.Clone();
                node.ConfigurationOriginal.Project.GUID = node.Configuration.Project.GUID;
                node.ConfigurationOriginal.Project.Name = node.Configuration.Project.Name;
                addProjectNode(node);
                return node;
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_CNF_OPF", fileName);
                return null;
            }
        }

        private void addProjectNode(ProjectNode node)
        {
            node.ImageIndex = node.SelectedImageIndex = InactiveProjectImageIndex;
            projectsByNode[node] = node.Configuration.Project;
            node.InvokeTraceOutput += new TraceLineHandler(onTraceOutputArrived);
            workspaceRootNode.Nodes.Add(node);
            workspaceRootNode.Expand();
            updateWorkspaceNodeText();
        }

        /// <summary>
        /// Adds a new project made from the template (a path below the program's folder) under
        /// the first free configN.xpt name in the project folder, selects it and opens its
        /// property pages. It stays unsaved (marked "*") until it is saved.
        /// </summary>
        private void createProjectFromTemplate(string template)
        {
            try
            {
                string templatePath = Path.Combine(MainForm.AppDir, template.Replace('\\', Path.DirectorySeparatorChar));
                Project project = ProjectMigration.fromXml(templatePath);
                project.GUID = Guid.NewGuid().ToString();
                string fileName = Path.Combine(StoragePaths.ProjectDir, getUniqueConfigFilename());
                ProjectNode node = new ProjectNode(ProjectDocument.Create(project), fileName);
                project.Name = node.GetConfigPath();
                addProjectNode(node);
                setModifiedMark(node, true);
                treeView1.SelectedNode = node;
                showProjectView(node);
                LogStatus("MSG_CNF_NEW", node.ConfigFilename);
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_CNF_NEW", template);
            }
        }

        /// <summary>
        /// Stores the open property pages into the project, writes its file when it changed, and
        /// takes the saved state as the new original. False when the save failed.
        /// </summary>
        private bool saveProject(ProjectNode node)
        {
            try
            {
                PropertyPagesView view = MainForm.Instance.FindProjectView(projectsByNode[node]);
                if (view != null)
                {
                    view.StoreConfiguration(node.Configuration);
                }
                saveConfiguration(node);
                setModifiedMark(node, false);
                if (view != null)
                {
                    view.ProjectConfigOrig = node.ConfigurationOriginal.Project;
                }
                saveWorkspace();
                LogStatus("MSG_CNF_SAV", node.GetConfigPath());
                return true;
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_CNF_SVF", node.Text);
                return false;
            }
        }

        /// <summary>
        /// Closing the view writes the workspace file.
        /// </summary>
        private void saveOnClose()
        {
            saveWorkspace();
        }

        /// <summary>
        /// Adds a copy of the selected project, with the edits of its property pages and a new
        /// GUID, under the next free configN.xpt name beside it; the copy is unsaved.
        /// </summary>
        private void cloneSelectedProject()
        {
            try
            {
                ProjectNode node = getSelectedProjectNode();
                if (node == null)
                {
                    MessageBox.Show("It must be selected a configuration");
                    return;
                }
                PropertyPagesView view = MainForm.Instance.FindProjectView(projectsByNode[node]);
                if (view != null)
                {
                    view.StoreConfiguration(node.Configuration);
                }
                ProjectNode clone = new ProjectNode(node.Configuration.Clone(), node.Path + getUniqueConfigFilename());
                clone.Configuration.Project.Name = clone.GetConfigPath();
                addProjectNode(clone);
                setModifiedMark(clone, true);
                treeView1.SelectedNode = clone;
                LogStatus("MSG_CNF_CLN", node.ConfigFilename, clone.ConfigFilename);
            }
            catch (Exception ex)
            {
                MainForm.LogException(ex);
                LogTrace("ERR_CNF_CLF");
            }
        }

        public void OnAddExistingProject()
        {
            addExistingProject();
        }

        private void addExistingProject()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = StoragePaths.ProjectDir;
            dialog.RestoreDirectory = true;
            dialog.Filter = "Projects (*.xpt)|*.xpt|All Files (*.*)|*.*";
            dialog.CheckFileExists = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                addExistingProject(dialog.FileName);
            }
        }

        /// <summary>
        /// Adds the project file to the workspace and selects it; a file that is already in the
        /// workspace is only selected.
        /// </summary>
        private void addExistingProject(string fileName)
        {
            string fullName = Path.GetFullPath(fileName);
            foreach (TreeNode treeNode in workspaceRootNode.Nodes)
            {
                ProjectNode existing = treeNode as ProjectNode;
                if (existing != null && Path.GetFullPath(existing.GetConfigPath()) == fullName)
                {
                    treeView1.SelectedNode = existing;
                    return;
                }
            }
            ProjectNode node = openProject(fullName);
            if (node != null)
            {
                treeView1.SelectedNode = node;
                saveWorkspace();
            }
        }

        private void saveSelectedProjectAs()
        {
            ProjectNode node = getSelectedProjectNode();
            if (node == null)
            {
                MessageBox.Show("It must be selected a configuration");
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = node.Path;
            dialog.RestoreDirectory = true;
            dialog.Filter = "Projects (*.xpt)|*.xpt|All Files (*.*)|*.*";
            dialog.FileName = node.ConfigFilename;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                saveProjectAs(node, dialog.FileName);
            }
        }

        /// <summary>
        /// The project goes on under the new file, which is written; the old file stays.
        /// </summary>
        private bool saveProjectAs(ProjectNode node, string fileName)
        {
            string label = Path.GetFileName(fileName);
            ensureExtension(ref label, ".xpt");
            node.Path = Path.GetDirectoryName(Path.GetFullPath(fileName)) + Path.DirectorySeparatorChar;
            node.ConfigFilename = label;
            node.Configuration.Project.Name = node.GetConfigPath();
            node.ConfigurationOriginal = null;
            bool saved = saveProject(node);
            PropertyPagesView view = MainForm.Instance.FindProjectView(projectsByNode[node]);
            if (view != null)
            {
                view.TabText = view.Text = node.GetConfigPath();
            }
            return saved;
        }

        /// <summary>
        /// A project shows its property pages; an output shows its file and the pages of its
        /// project, read-only, in a properties window.
        /// </summary>
        private void propertiesWorkspaceMenuItem_Click(object sender, EventArgs e)
        {
            ProjectNode projectNode = treeView1.SelectedNode as ProjectNode;
            if (projectNode != null)
            {
                showProjectView(projectNode);
                return;
            }
            OutputNode outputNode = treeView1.SelectedNode as OutputNode;
            ProjectNode ownerNode = outputNode == null ? null : outputNode.Parent as ProjectNode;
            if (ownerNode != null)
            {
                string guid = outputNode.GetFullPath();
                if (MainForm.Instance.ActivateDocument(guid) == null)
                {
                    PropertyPagesView pages = null;
                    PropertiesWindow window = new PropertiesWindow(new FileInfo(guid), ownerNode.Configuration.Clone(), guid, ref pages);
                    window.Show(DockPanel, new System.Drawing.Rectangle(0, 0, 600, 400));
                }
            }
        }
    }
}
