/*
 * Dockable archive panel that lists stored trace and profile output files in a flat tree and keeps
 * that list persisted through WorkspaceDescriptor. InitializeOutputs runs at construction and
 * again on load; it reads the stored workspace and adds one ArchiveNode for each referenced file
 * that still exists on disk. Every change to the list (add, remove, exclude, rename) ends with
 * ReWriteConfig, which rebuilds a "Persistent" entry from the current top-level nodes and stores
 * it. Selecting an ArchiveNode enables the toolbar actions, and the show actions pass the selected
 * file to App.Ui.AppContext.Run, adding "/traceoff" for profile only.
 */
#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI;
using ipTrackUserInterfacePro.Properties;
using System.Collections.Generic;
using PluginContracts;
using Shell;


#endregion

namespace ipTrackUserInterfacePro.Views
{
	/// <summary>
	/// Explorer listing the archived trace and profile outputs.
	/// </summary>
	public partial class OutputsExplorerView : WeifenLuo.WinFormsUI.Content, IShutdownGuard
	{
        #region members
        /// <summary>
        /// Positions in imageListOutput, which must follow the order of the SetKeyName calls in
        /// InitializeComponent; for example index 22 is Output.bmp, the image used both for
        /// inactive nodes and for outputs.
        /// </summary>
        public static int MyComputerImageIndex = 0;
        public static int GearsImageIndex = 2;
        public static int ActiveNodeImageIndex = 4;
        public static int ProcessIdImageIndex = 5;
        public static int InactiveNodeImageIndex = 22;
        public static int OutputImageIndex = 22;
        public static int MyComputerGreyImageIndex = 8;
        public static int MyComputerActiveImageIndex = 9;
        public static int MyComputerRunningImageIndex = 10;
        public static int MyComputerStoppedImageIndex = 11;
        public static int GearsGrayImageIndex = 12;
        public static int DragRedImageIndex = 13;
        public static int ActiveStatusImageIndex = 14;//active tracing
        public static int PassiveStatusImageIndex = 15;
        public static int ErrorCircleImageIndex = 16;
        public static int TriInactiveImageIndex = 17;
        public static int TriWaitImageIndex = 18;
        public static int TriRecordingImageIndex = 19;
        public static int TriStoppedImageIndex = 20;
        public static int TriClosedImageIndex = 21;
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// The archive list is kept flat: nodes are added at the top level, and ReWriteConfig reads
        /// only the top level.
        /// </summary>
        private ExpandingTreeView treeView1;
        private ToolStripContainer toolStripContainer1;
        private ToolStrip toolStripAddNewProject;
        private ToolStripButton toolStripButtonAddExistingOutput;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripButtonRemoveOutput;
        private ToolStripButton toolStripButtonExcludeOutput;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStrip toolStripTraceControl;
        private ToolStripButton toolStripButtonShowTraceProfile;
        private ToolStripButton toolStripButtonShowProfileOnly;
        private ImageList imageListOutput;
        private ContextMenuStrip contextMenuOutput;
        private ToolStripMenuItem showTraceProfileToolStripMenuItem;
        private ToolStripMenuItem showProfileOnlyToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem excludeToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ToolStripButton toolStripButtonSaveOutput;
        public OutputsExplorerView()
        {
            InitializeComponent();
            // Fills the content panel, so the tree takes all the space under the toolbars.
            treeView1.Dock = DockStyle.Fill;
            InitializeOutputs();
            // Closing only hides the panel, so the instance and its tree survive and appear again
            // when it is shown.
            this.HideOnClose = true;
            // SOLVES : This content can only have its default state in the current layout styles forbidden.
            this.DockableAreas &= ~(WeifenLuo.WinFormsUI.DockAreas.Document);

        }

        #region Exceptions Handling
        /// <summary>
        /// The three trace helpers forward a message ID to MainForm: TraceMessage writes it to the
        /// tracer, TraceFormat adds it with arguments as a message, and TraceDetail adds it as a
        /// status message. The error paths in this view use TraceFormat.
        /// </summary>
        public void TraceMessage(string messageID)
        {
            MainForm.Tracer.WriteMessage(messageID);
        }

        public void TraceFormat(string messageID, params Object[] args)
        {
            MainForm.AddMessage(messageID, args);
        }

        public void TraceDetail(string messageID, params Object[] args)
        {
            MainForm.AddStatusMessage(messageID, args);
        }
        #endregion
        


        /// <summary>
        /// Rebuilds the tree from the stored workspace. It clears the nodes first, so running it
        /// from both the constructor and the Load handler does not produce duplicate entries.
        /// </summary>
        private void InitializeOutputs()
        {
             try
            {
                
                WorkspaceDescriptor wksDesc = new WorkspaceDescriptor();
                // The result of Load replaces the freshly created descriptor.
                wksDesc = wksDesc.Load();
                treeView1.Nodes.Clear();

                GroupNode root = null;


                // Each stored entry becomes a group node, but only the entry named "Persistent"
                // (the name ReWriteConfig writes) has its file references turned into archive
                // nodes.
                foreach (TraceConfig wks in wksDesc.Contents)
                {
                    root = null;
                    // This name must match the one ReWriteConfig gives its entry, or the stored
                    // archive list is not read back.
                    if (wks.Filename == "Persistent")
                    {
                        root = new PersistentGroupNode();
                    }
                    else
                    {
                        root = new GroupNode();
                    }

                    root.Text = wks.Filename;
                    // An active entry gets the active icon and is made the selection; any other
                    // entry gets the inactive icon.
                    if (wks.Active)
                    {
                        
                        root.SelectedImageIndex = ActiveNodeImageIndex;
                        root.ImageIndex = ActiveNodeImageIndex;
                        treeView1.SelectedNode = root;
                    }
                    else
                    {
                        root.SelectedImageIndex = InactiveNodeImageIndex;
                        root.ImageIndex = InactiveNodeImageIndex;
                    }
                    if (root is PersistentGroupNode)
                    {
                        // TracesProfiles is an untyped ArrayList, so the foreach casts each item
                        // to FileReference. An item of another type throws and sends the whole
                        // load into the catch.
                        foreach (FileReference tp in wks.TracesProfiles)
                        {
                            ArchiveNode node = new ArchiveNode();
                            node.ConfigName = "*****";
                            node.Text = tp.Filename;
                            node.Path = tp.Path;
                            // References whose file is no longer on disk are skipped, so a missing
                            // file drops out of the list, and out of the store at the next
                            // ReWriteConfig.
                            if (File.Exists(Path.Combine(tp.Path, tp.Filename)))
                            {
                                treeView1.Nodes.Add(node);
                            }
                        }
                    }
                }


            }
            catch (Exception cp1)
            {
                // Any load failure is logged and reported as ERR_OUT_LD, and nodes added before
                // the failure stay in the tree.
                MainForm.LogException(cp1);            
                TraceFormat("ERR_OUT_LD");
            }
            // All selection-dependent buttons start disabled, even after a failed load;
            // treeView1_AfterSelect enables them once an archive node is selected.
            toolStripButtonShowProfileOnly.Enabled = false;
            toolStripButtonSaveOutput.Enabled = false;
            toolStripButtonShowTraceProfile.Enabled = false;

            toolStripButtonRemoveOutput.Enabled = false;
            toolStripButtonExcludeOutput.Enabled = false;

        }

        /// <summary>
        /// Archives an output node produced elsewhere. It asks the node for its ArchiveNode
        /// counterpart, adds that at the top level, calls CollapseFile on its full file name, and
        /// then stores the updated list. A failure is reported with the source node's text.
        /// </summary>
        public void AddConfigurationNode(OutputNode traceOrProfileNode)
        {
            try
            {
                ArchiveNode newNode = traceOrProfileNode.CreateArchiveNode();
                treeView1.Nodes.Add((TreeNode)newNode);
                newNode.CollapseFile(newNode.GetFullFileName());
                ReWriteConfig();
            }
            catch (Exception cp1)
            {
                MainForm.LogException(cp1);
                TraceFormat("ERR_OUT_PEF", traceOrProfileNode.Text);
            }
        }

        /// <summary>
        /// Builds a fresh descriptor whose "Persistent" entry lists every top-level node as a file
        /// name and path, then stores it; InitializeOutputs reads that entry back.
        /// </summary>
        void ReWriteConfig()
        {
             try
            {
                WorkspaceDescriptor wksDesc = new WorkspaceDescriptor();
                TraceConfig persistentWorkspace = new TraceConfig();
                persistentWorkspace.Filename = "Persistent";
                wksDesc.Contents.Add(persistentWorkspace);

                TreeNode node;
                for (int i = 0; i < treeView1.Nodes.Count; i++)
                {
                    node = treeView1.Nodes[i];

                    // ArchiveNode is tested first, so archive entries are stored under
                    // GetStoredFileName, while other OutputNode entries use GetFileName.
                    if (node is ArchiveNode)
                    {
                        ArchiveNode tpNode;
                        tpNode = (ArchiveNode)node;
                        FileReference oo;
                        oo = new FileReference();
                        oo.Filename = tpNode.GetStoredFileName();
                        oo.Path = tpNode.Path;
                        persistentWorkspace.TracesProfiles.Add(oo);
                        //persitence
                    }
                    else if (node is OutputNode)
                    {
                        OutputNode mdiNode;
                        mdiNode = (OutputNode)node;
                        FileReference oo;
                        oo = new FileReference();
                        oo.Filename = mdiNode.GetFileName();
                        oo.Path = mdiNode.Path;
                        persistentWorkspace.TracesProfiles.Add(oo);//persitence
                    }
                }
                // Store runs only after the loop, so an exception while reading a node leaves the
                // previously stored list untouched.
                wksDesc.Store();

            }
            catch (Exception cp1)
            {
                MainForm.LogException(cp1);
                TraceFormat("ERR_OUT_SVE");
            }

        }


        #region Event Handler



        /// <summary>
        /// This view never blocks shutdown.
        /// </summary>
        public bool IsShutDownAllowed
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Only enables buttons: selecting an archive node turns on the five node actions.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Change menu depending on the selected node
            if (treeView1.SelectedNode != null &&  treeView1.SelectedNode is ArchiveNode)
            {
                toolStripButtonShowProfileOnly.Enabled = true;
                toolStripButtonSaveOutput.Enabled = true;
                toolStripButtonShowTraceProfile.Enabled = true;

                toolStripButtonRemoveOutput.Enabled = true;
                toolStripButtonExcludeOutput.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the full trace together with the profile.
        /// </summary>
        private void showTraceProfileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool showTrace = true; 
            ShowOutput(showTrace);
        }


        /// <summary>
        /// Shows the profile without the trace.
        /// </summary>
        private void showProfileOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool showTrace = false;
            ShowOutput(showTrace);
        }

        private void ShowOutput(bool showTrace)
        {
            StartProcessing(showTrace);
        }

        /// <summary>
        /// Opens the selected archive file in the viewer. WksNodeSelected has already warned the
        /// user and returned null when no archive node is selected. The viewer's parent form is set
        /// to the main window before Run. The full view passes just {path}, while profile only
        /// passes {path, "/traceoff"}.
        /// </summary>
        private void StartProcessing(bool showTrace)
        {
           
            try
            {
                TreeNode wksNode = WksNodeSelected();
                if (wksNode != null && wksNode is OutputNode)
                {
                    OutputNode node = (OutputNode)wksNode;
                    string tpFullPath = node.GetFullPath();
                    string Options = null;
                    App.Ui.AppContext.ParentForm = MainForm.Instance;
                    if (showTrace)
                    {
                        // no options needed 
                        string[] aArgs = { tpFullPath };
                        App.Ui.AppContext.Run(aArgs, false);
                    }
                    else//profile only
                    {
                        // Options starts as null, and appending to null gives exactly "/traceoff".
                        Options += "/traceoff";//enable profile only,diable Trace
                        string[] aArgs = { tpFullPath, Options };
                        App.Ui.AppContext.Run(aArgs, false);
                    }

                }
            }
            catch (Exception cp1)
            {
                // Failures from the viewer start are logged and reported as ERR_OUT_SHF.
                MainForm.LogException(cp1);
                TraceFormat("ERR_OUT_SHF");
            }
        }
        /// <summary>
        /// Returns the selection only when it is an ArchiveNode. Otherwise, including when nothing
        /// is selected, it shows a prompt and returns null, so callers only test for null.
        /// </summary>
        private ArchiveNode WksNodeSelected()
        {
            TreeNode nTmp = treeView1.SelectedNode;
            if (nTmp is ArchiveNode)
            {
                return (ArchiveNode)nTmp;
            }
            else
            {
                MessageDialogs.ShowMessage("Please select a data-node");
                return null;
            }
            

        }


        /// <summary>
        /// Removes the selected node from the list and the store. For an archive node the user must
        /// confirm first, and then its file is deleted. Any other node is removed without asking
        /// and without touching files.
        /// </summary>
        private void RemoveTraceProfile()
        {
            try
            {
                TreeNode selectedNode = treeView1.SelectedNode;
                if (selectedNode != null)
                {
                    if (selectedNode is ArchiveNode)
                    {
                        System.Windows.Forms.DialogResult result =
                                                      MessageDialogs.ShowMessage("Do you want to remove " + selectedNode.Text,
                                                      "Acknowledgement", MessageBoxButtons.YesNo,
                                                      MessageBoxIcon.Question);

                        // If the no button was pressed ... 
                        if (result == DialogResult.No)
                        {
                            return;
                        }

                        (selectedNode as ArchiveNode).DeleteFile();
                    }

                    // If DeleteFile throws, the catch skips this removal, so the node stays
                    // listed.
                    selectedNode.Remove();
                    ReWriteConfig();
                }
            }
            catch (Exception cp1)
            {
                MainForm.LogException(cp1);
                TraceFormat("ERR_CNF_RMV");
            }

        }

        /// <summary>
        /// Drops the node from the list and the store but leaves its file on disk, so it can be
        /// added back later through Open.
        /// </summary>
        private void ExcludeTraceProfile()
        {
            try
            {
                TreeNode selectedNode = treeView1.SelectedNode;
                if (selectedNode != null)
                {
                    if (selectedNode is ArchiveNode)
                    {
                        System.Windows.Forms.DialogResult result =
                                                      MessageDialogs.ShowMessage("Do you want to exclude " + selectedNode.Text,
                                                      "Acknowledgement", MessageBoxButtons.YesNo,
                                                      MessageBoxIcon.Question);

                        // If the no button was pressed ... 
                        if (result == DialogResult.No)
                        {
                            return;
                        }
                    }
                    selectedNode.Remove();
                    ReWriteConfig();
                }
            }
            catch (Exception cp1)
            {
                MainForm.LogException(cp1);
                TraceFormat("ERR_OUT_EXF");
            }

        }


        /// <summary>
        /// Double-clicking opens the trace and profile view. A non-archive output node gets the
        /// selection prompt from WksNodeSelected instead.
        /// </summary>
        void treeView1_DoubleClick(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = treeView1.SelectedNode;
            if (selectedNode is OutputNode)
            {
                StartProcessing(true);
            }

        }

        /// <summary>
        /// Splits a chosen full path into a name and a folder. For C:\out\run1.prf the node text is
        /// run1.prf and Path is C:\out\ with its trailing separator, which matches the Path + name
        /// joins used by rename and properties. Both '\' and '/' count as separators. The caller
        /// stores the list afterwards.
        /// </summary>
        private void AddExistingOutput(string fileName)
        {
            ArchiveNode newNode = new ArchiveNode();
            newNode.LoadConfiguration(fileName);
            string[] pathArray = fileName.Split('\\', '/');
            newNode.Text = pathArray[pathArray.Length - 1];
            string pathFile = fileName.Substring(0, fileName.Length - newNode.Text.Length);
            newNode.Path = pathFile;
            treeView1.Nodes.Add(newNode);
            
        }

        /// <summary>
        /// Adds an output file chosen by the user to the archive list.
        /// </summary>
        private void OpenExistingOutput()
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = "Trace outputs (*.prf)|*.prf|All files (*.*)|*.*";
                // The dialog opens in the project's output folder, and nothing is added or stored
                // unless it returns OK.
                dialog.InitialDirectory = ProjectStorage.StoragePaths.OutputDir;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The node is added before the list is stored, so ReWriteConfig includes it.
                    AddExistingOutput(dialog.FileName);
                    ReWriteConfig();
                }
            }
            catch (Exception cp1)
            {
                MainForm.LogException(cp1);
                TraceFormat("ERR_OUT_LD");
            }
        }

        /// <summary>
        /// Stores a copy of the selected output (with its trace words) under a name chosen by the
        /// user.
        /// </summary>
        private void SaveTraceProfile()
        {
            try
            {
                ArchiveNode node = WksNodeSelected();
                if (node != null)
                {
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.Filter = "Trace outputs (*.prf)|*.prf";
                    // The dialog starts from the node's own name and folder; the copy is not added
                    // to the archive list.
                    dialog.FileName = node.Text;
                    dialog.InitialDirectory = node.Path;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // Both copies overwrite an existing target. The companion .rawdata file is
                        // copied under the new name plus .rawdata (run1.prf.rawdata becomes
                        // copy.prf.rawdata), and only when that file exists.
                        File.Copy(node.GetFullFileName(), dialog.FileName, true);
                        if (File.Exists(node.GetFullFileName() + ".rawdata"))
                        {
                            File.Copy(node.GetFullFileName() + ".rawdata", dialog.FileName + ".rawdata", true);
                        }
                    }
                }
            }
            catch (Exception cp1)
            {
                MainForm.LogException(cp1);
                TraceFormat("ERR_OUT_SVE");
            }
        }

        /// <summary>
        /// Save As
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
             SaveTraceProfile();
        }


        private void excludeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExcludeTraceProfile();
        }

        /// <summary>
        /// Starts in-place editing; LabelEdit is enabled on the tree in InitializeComponent, and
        /// treeView1_AfterLabelEdit validates the result.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                treeView1.SelectedNode.BeginEdit();
            }
        }

		/// <summary>
		/// Validates and applies a rename. A null label means the edit was cancelled, and nothing
		/// happens. Stars are stripped and .prf is appended when missing, so "run*2" becomes
		/// "run2.prf", and the result must contain no invalid file-name characters. Blank or
		/// invalid input cancels the edit, shows a message and reopens editing.
		/// </summary>
		private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			try
			{
				if(e.Label != null)
				{
                    if (e.Label.Length > 0)
                    {
                        string tmp = e.Label.Replace("*", "");
                        CheckFileExtension(ref tmp, ".prf");
                        if (tmp.IndexOfAny(Path.GetInvalidFileNameChars()) == -1)
                        {
                            if (treeView1.SelectedNode is ArchiveNode)
                            {
                                ArchiveNode selectedNode = (ArchiveNode)treeView1.SelectedNode;
                                string oldName = selectedNode.Text;
                                try
                                {

                                    // The file is renamed first, and the node text changes only
                                    // after that succeeds. On failure the old text is restored and
                                    // the store is not rewritten.
                                    selectedNode.RenameFile(selectedNode.Path + tmp);
                                    selectedNode.Text = tmp;
                                    ReWriteConfig();
                                }
                                catch (Exception)
                                {
                                    selectedNode.Text = oldName;
                                    TraceFormat("ERR_RNM_FAI", oldName);
                                }
                                // The tree's own edit is always cancelled because the node text
                                // has already been set or restored directly; completing the edit
                                // would replace it with the raw label, including stars and without
                                // the added extension.
                                e.Node.EndEdit(false);
                                e.CancelEdit = true;
                            }
                            else
                            {
                                // Only archive nodes can be renamed; any other node is refused.
                                e.CancelEdit = true;
                                MessageDialogs.ShowMessage("Node not editable");
                                e.Node.BeginEdit();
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
                        e.CancelEdit = true;
                        MessageDialogs.ShowMessage("Invalid tree node label.\nThe label cannot be blank");
                        e.Node.BeginEdit();
                    }
				}
			}
			catch ( Exception cp1 )
			{
                MainForm.LogException(cp1);
                TraceFormat("ERR_RNM_FAI");
			}
		}

        /// <summary>
        /// Appends the extension when the name does not already end with it. The comparison is
        /// case-sensitive, so run.PRF becomes run.PRF.prf.
        /// </summary>
        private void CheckFileExtension(ref string Fichier, string sExtension)
        {
            if (!Fichier.EndsWith(sExtension))
            {
                Fichier = Fichier + sExtension;
            }
        }


        /// <summary>
        /// Opens a properties window for the selected archive file, loading its configuration on
        /// first use. The node's GUID identifies the document, so if MainForm can activate an
        /// existing window with that GUID, no second window is created.
        /// </summary>
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (treeView1.SelectedNode != null &&  treeView1.SelectedNode is ArchiveNode)
            {
                ArchiveNode selectedNode = (ArchiveNode)treeView1.SelectedNode;
                string fullFileName = Path.GetFullPath(selectedNode.Path + selectedNode.Text);
                FileInfo file = new FileInfo(fullFileName);
                                
                if (selectedNode.Configuration == null)
                {
                    selectedNode.LoadConfiguration(fullFileName);
                }

                if (MainForm.Instance.ActivateDocument(selectedNode.GUID) == null)
                {
                    PropertyPagesView newTraceProfile = null;
                    PropertiesWindow tDoc = new PropertiesWindow(file, selectedNode.Configuration,selectedNode.GUID,ref newTraceProfile);
                    // Shown through this panel's DockPanel with bounds of 600 by 400 at the
                    // origin.
                    tDoc.Show(DockPanel, new System.Drawing.Rectangle(0, 0, 600, 400));
                }

            }
        }

        private void toolStripButtonSaveOutput_Click(object sender, EventArgs e)
        {
            SaveTraceProfile();
        }

        /// <summary>
        /// The toolbar Delete button and the context-menu Delete item, which InitializeComponent
        /// wires to this same handler, both call RemoveTraceProfile.
        /// </summary>
        private void toolStripButtonRemoveOutput_Click(object sender, EventArgs e)
        {
            RemoveTraceProfile();
        }

        private void toolStripButtonAddExistingOutput_Click(object sender, EventArgs e)
        {
            OpenExistingOutput();
        }

        private void toolStripButtonExcludeOutput_Click(object sender, EventArgs e)
        {
            ExcludeTraceProfile();
        }

        /// <summary>
        /// The toolbar show buttons reuse the context-menu handlers, passing null sender and
        /// arguments, which those handlers ignore.
        /// </summary>
        private void toolStripButtonShowProfileOnly_Click(object sender, System.EventArgs e)
        {
            showProfileOnlyToolStripMenuItem_Click(null, null);
        }

        private void toolStripButtonShowTraceProfile_Click(object sender, EventArgs e)
        {
            showTraceProfileToolStripMenuItem_Click(null, null);

        }
        #endregion
        #region Windows Form Designer generated code


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container, which holds the context menu and image list, before
			// the base class releases the rest.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Designer layout: it builds the two toolbars, the context menu and the image list, wires
        /// the tree and item events, and hooks Load to SolutionExplorerView_Load. The save and show
        /// buttons start disabled here, while remove and exclude are disabled later by
        /// InitializeOutputs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputsExplorerView));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.treeView1 = new ExpandingTreeView();
            this.contextMenuOutput = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showTraceProfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showProfileOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excludeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListOutput = new System.Windows.Forms.ImageList(this.components);
            this.toolStripAddNewProject = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAddExistingOutput = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveOutput = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonRemoveOutput = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonExcludeOutput = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripTraceControl = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonShowTraceProfile = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonShowProfileOnly = new System.Windows.Forms.ToolStripButton();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.contextMenuOutput.SuspendLayout();
            this.toolStripAddNewProject.SuspendLayout();
            this.toolStripTraceControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.treeView1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(468, 264);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            this.toolStripContainer1.Size = new System.Drawing.Size(468, 314);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripAddNewProject);
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripTraceControl);
            // 
            // treeView1
            // 
            this.treeView1.BackColor = System.Drawing.Color.White;
            this.treeView1.ContextMenuStrip = this.contextMenuOutput;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.ImageIndex = 22;
            this.treeView1.ImageList = this.imageListOutput;
            this.treeView1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.treeView1.LabelEdit = true;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 22;
            this.treeView1.ShowRootLines = false;
            this.treeView1.Size = new System.Drawing.Size(468, 264);
            this.treeView1.StateImageList = this.imageListOutput;
            this.treeView1.TabIndex = 1;
            this.treeView1.DoubleClick += new System.EventHandler(treeView1_DoubleClick);
            this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // contextMenuOutput
            // 
            this.contextMenuOutput.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showTraceProfileToolStripMenuItem,
            this.showProfileOnlyToolStripMenuItem,
            this.toolStripMenuItem1,
            this.saveAsToolStripMenuItem,
            this.toolStripMenuItem3,
            this.deleteToolStripMenuItem,
            this.excludeToolStripMenuItem,
            this.toolStripMenuItem4,
            this.renameToolStripMenuItem,
            this.propertiesToolStripMenuItem});
            this.contextMenuOutput.Name = "contextMenuOutput";
            this.contextMenuOutput.Size = new System.Drawing.Size(197, 176);
            // 
            // showTraceProfileToolStripMenuItem
            // 
            this.showTraceProfileToolStripMenuItem.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.TraceProfileStart;
            this.showTraceProfileToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.showTraceProfileToolStripMenuItem.Name = "showTraceProfileToolStripMenuItem";
            this.showTraceProfileToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.showTraceProfileToolStripMenuItem.Text = "Show &Trace And Profile";
            this.showTraceProfileToolStripMenuItem.Click += new System.EventHandler(this.showTraceProfileToolStripMenuItem_Click);
            // 
            // showProfileOnlyToolStripMenuItem
            // 
            this.showProfileOnlyToolStripMenuItem.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.ProfileStart;
            this.showProfileOnlyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.showProfileOnlyToolStripMenuItem.Name = "showProfileOnlyToolStripMenuItem";
            this.showProfileOnlyToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.showProfileOnlyToolStripMenuItem.Text = "Show &Profile Only";
            this.showProfileOnlyToolStripMenuItem.Click += new System.EventHandler(this.showProfileOnlyToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(193, 6);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(193, 6);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.AppDeleteConfig;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonRemoveOutput_Click);
            // 
            // excludeToolStripMenuItem
            // 
            this.excludeToolStripMenuItem.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.FOLDER01;
            this.excludeToolStripMenuItem.Name = "excludeToolStripMenuItem";
            this.excludeToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.excludeToolStripMenuItem.Text = "E&xclude";
            this.excludeToolStripMenuItem.Click += new System.EventHandler(this.excludeToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(193, 6);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.renameToolStripMenuItem.Text = "&Rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.Properties;
            this.propertiesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.propertiesToolStripMenuItem.Text = "&Properties";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // imageListOutput
            // 
            this.imageListOutput.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListOutput.ImageStream")));
            this.imageListOutput.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListOutput.Images.SetKeyName(0, "MYCOMP.ICO");
            this.imageListOutput.Images.SetKeyName(1, "MONITR01.ICO");
            this.imageListOutput.Images.SetKeyName(2, "GEARS.ico");
            this.imageListOutput.Images.SetKeyName(3, "GEARSH.ico");
            this.imageListOutput.Images.SetKeyName(4, "DRAG2PG.ICO");
            this.imageListOutput.Images.SetKeyName(5, "processid.ICO");
            this.imageListOutput.Images.SetKeyName(6, "DRAG2PGG.ICO");
            this.imageListOutput.Images.SetKeyName(7, "FROZEN.ICO");
            this.imageListOutput.Images.SetKeyName(8, "MYCOMPGrey.ICO");
            this.imageListOutput.Images.SetKeyName(9, "MYCOMPActive.ICO");
            this.imageListOutput.Images.SetKeyName(10, "MYCOMPRunning.ICO");
            this.imageListOutput.Images.SetKeyName(11, "MYCOMPStopped.ICO");
            this.imageListOutput.Images.SetKeyName(12, "GEARSGray.ico");
            this.imageListOutput.Images.SetKeyName(13, "DRAG2PRed.ICO");
            this.imageListOutput.Images.SetKeyName(14, "active.ico");
            this.imageListOutput.Images.SetKeyName(15, "passive.ico");
            this.imageListOutput.Images.SetKeyName(16, "error_circle.ico");
            this.imageListOutput.Images.SetKeyName(17, "tri_inactive.ico");
            this.imageListOutput.Images.SetKeyName(18, "tri_wait.ico");
            this.imageListOutput.Images.SetKeyName(19, "tri_recording.ico");
            this.imageListOutput.Images.SetKeyName(20, "tri_stopped.ico");
            this.imageListOutput.Images.SetKeyName(21, "tri_closed.ico");
            this.imageListOutput.Images.SetKeyName(22, "Output.bmp");
            // 
            // toolStripAddNewProject
            // 
            this.toolStripAddNewProject.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripAddNewProject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAddExistingOutput,
            this.toolStripButtonSaveOutput,
            this.toolStripSeparator4,
            this.toolStripButtonRemoveOutput,
            this.toolStripButtonExcludeOutput,
            this.toolStripSeparator5});
            this.toolStripAddNewProject.Location = new System.Drawing.Point(3, 0);
            this.toolStripAddNewProject.Name = "toolStripAddNewProject";
            this.toolStripAddNewProject.Size = new System.Drawing.Size(114, 25);
            this.toolStripAddNewProject.TabIndex = 3;
            this.toolStripAddNewProject.Text = "Workspace";
            // 
            // toolStripButtonAddExistingOutput
            // 
            this.toolStripButtonAddExistingOutput.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddExistingOutput.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.AddExistingProject;
            this.toolStripButtonAddExistingOutput.ImageTransparentColor = System.Drawing.Color.Teal;
            this.toolStripButtonAddExistingOutput.Name = "toolStripButtonAddExistingOutput";
            this.toolStripButtonAddExistingOutput.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonAddExistingOutput.Text = "Open";
            this.toolStripButtonAddExistingOutput.ToolTipText = "Open";
            this.toolStripButtonAddExistingOutput.Click += new System.EventHandler(this.toolStripButtonAddExistingOutput_Click);
            // 
            // toolStripButtonSaveOutput
            // 
            this.toolStripButtonSaveOutput.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveOutput.Enabled = false;
            this.toolStripButtonSaveOutput.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSaveOutput.Image")));
            this.toolStripButtonSaveOutput.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSaveOutput.Name = "toolStripButtonSaveOutput";
            this.toolStripButtonSaveOutput.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSaveOutput.Text = "Save As";
            this.toolStripButtonSaveOutput.ToolTipText = "Save As";
            this.toolStripButtonSaveOutput.Click += new System.EventHandler(this.toolStripButtonSaveOutput_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonRemoveOutput
            // 
            this.toolStripButtonRemoveOutput.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRemoveOutput.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRemoveOutput.Image")));
            this.toolStripButtonRemoveOutput.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRemoveOutput.Name = "toolStripButtonRemoveOutput";
            this.toolStripButtonRemoveOutput.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonRemoveOutput.Text = "Delete";
            this.toolStripButtonRemoveOutput.ToolTipText = "Delete";
            this.toolStripButtonRemoveOutput.Click += new System.EventHandler(this.toolStripButtonRemoveOutput_Click);
            // 
            // toolStripButtonExcludeOutput
            // 
            this.toolStripButtonExcludeOutput.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonExcludeOutput.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonExcludeOutput.Image")));
            this.toolStripButtonExcludeOutput.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonExcludeOutput.Name = "toolStripButtonExcludeOutput";
            this.toolStripButtonExcludeOutput.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonExcludeOutput.Text = "Exclude";
            this.toolStripButtonExcludeOutput.Click += new System.EventHandler(this.toolStripButtonExcludeOutput_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripTraceControl
            // 
            this.toolStripTraceControl.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripTraceControl.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonShowTraceProfile,
            this.toolStripButtonShowProfileOnly});
            this.toolStripTraceControl.Location = new System.Drawing.Point(3, 25);
            this.toolStripTraceControl.Name = "toolStripTraceControl";
            this.toolStripTraceControl.Size = new System.Drawing.Size(56, 25);
            this.toolStripTraceControl.TabIndex = 4;
            this.toolStripTraceControl.Text = "Trace Control";
            // 
            // toolStripButtonShowTraceProfile
            // 
            this.toolStripButtonShowTraceProfile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShowTraceProfile.Enabled = false;
            this.toolStripButtonShowTraceProfile.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.TraceProfileStart;
            this.toolStripButtonShowTraceProfile.ImageTransparentColor = System.Drawing.Color.Teal;
            this.toolStripButtonShowTraceProfile.Name = "toolStripButtonShowTraceProfile";
            this.toolStripButtonShowTraceProfile.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonShowTraceProfile.Text = "Show Trace And Profile";
            this.toolStripButtonShowTraceProfile.ToolTipText = "Show Trace And Profile";
            this.toolStripButtonShowTraceProfile.Click += new System.EventHandler(this.toolStripButtonShowTraceProfile_Click);
            // 
            // toolStripButtonShowProfileOnly
            // 
            this.toolStripButtonShowProfileOnly.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShowProfileOnly.Enabled = false;
            this.toolStripButtonShowProfileOnly.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.ProfileStart;
            this.toolStripButtonShowProfileOnly.ImageTransparentColor = System.Drawing.Color.Teal;
            this.toolStripButtonShowProfileOnly.Name = "toolStripButtonShowProfileOnly";
            this.toolStripButtonShowProfileOnly.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonShowProfileOnly.Text = "Show Profile Only";
            this.toolStripButtonShowProfileOnly.ToolTipText = "Show Profile Only";
            this.toolStripButtonShowProfileOnly.Click += new System.EventHandler(this.toolStripButtonShowProfileOnly_Click);
            // 
            // OutputsExplorerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(468, 314);
            this.Controls.Add(this.toolStripContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "OutputsExplorerView";
            this.Text = "Archive";
            this.TransparencyKey = System.Drawing.Color.Teal;
            this.Load += new System.EventHandler(this.SolutionExplorerView_Load);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.contextMenuOutput.ResumeLayout(false);
            this.toolStripAddNewProject.ResumeLayout(false);
            this.toolStripAddNewProject.PerformLayout();
            this.toolStripTraceControl.ResumeLayout(false);
            this.toolStripTraceControl.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Runs InitializeOutputs again when the panel loads, so the list matches the store at that
        /// moment; the clear at its start prevents duplicate entries.
        /// </summary>
        private void SolutionExplorerView_Load(object sender, EventArgs e)
        {
            InitializeOutputs();
        }
       
    }
}
