/*
 * Shows a file's properties in a dockable window, next to read-only project property pages when
 * the project document carries a project. The constructor only builds the pages and hands them
 * back through the ref argument. The Load handler creates and docks them along with the file panel
 * and sets the title. ShowPanel and SetTitle let the host bring the window forward again, and page
 * modification events are relayed through Modified.
 */
namespace Shell
{
 using System;
 using System.Drawing;
 using System.ComponentModel;
 using System.Windows.Forms;
 using System.IO;
    public class PropertiesWindow : WeifenLuo.WinFormsUI.Content, PluginContracts.IPluginDescriptor
  {
        /// <summary>
        ///  ModifiedHandler - property page has been modified
        /// </summary>
        public event PropertyPagesView.ModifiedHandler Modified;
        #region IPluginDescriptor implement
        public string GUID
        {
            get
            {
                return guid;
            }
        }		
        /// <summary>
        /// IPluginDescriptor member
        /// </summary>
        public void ShowPanel()
        {
            // filePanel is built in Properties_Load, so this expects the window to have loaded
            // first.
            if (filePanel.IsHidden) filePanel.Show();
            if (propertyPages!=null)
            {
                propertyPages.ReadOnly=true;
                propertyPages.DockPanel=dockPanel;
                propertyPages.Show(dockPanel);
            }
            filePanel.Activate();
        }
        /// <summary>
        /// IPluginDescriptor member
        /// </summary>
        public void SetTitle(string header)
        {
            // For a file named run.log the window title becomes "Properties of run.log".
            Text=String.Format("Properties of {0}",header);
            if (propertyPages!=null)
                propertyPages.Text="Project Properties (Read Only)";
        }
        #endregion
        /// <summary>
        /// The properties of a file (an output), with the read-only property pages of the project
        /// it was recorded with; pages hands those pages to the caller.
        /// </summary>
        public PropertiesWindow(FileInfo file, ProjectStorage.ProjectDocument cfg, string guid, ref PropertyPagesView pages)
        {
            InitializeComponent();
            this.file = file;
            this.guid = guid;
            // When cfg or its Project is null, pages receives null and createPages stays false, so
            // Load skips Create.
            if (cfg != null && cfg.Project != null)
            {
                propertyPages = new PropertyPagesView(cfg.Project);
                createPages = true;
            }
            pages = propertyPages;
        }
        #region private members
        private WeifenLuo.WinFormsUI.DockPanel dockPanel;
        private IContainer components;
        private FileInfo file;
        private PropertyPagesView propertyPages;
        private FilePropertiesPanel filePanel;
        private bool createPages;
        private string guid;
        /// <summary>
        /// clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing )
        {
            if( disposing ){
                if(components != null){
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesWindow));
            dockPanel = new WeifenLuo.WinFormsUI.DockPanel();
            SuspendLayout();
            // 
            // Manager
            // 
            dockPanel.ActiveAutoHideContent = null;
            dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            dockPanel.Location = new System.Drawing.Point(0,0);
            dockPanel.Name = "dockManager1";
            dockPanel.Size = new System.Drawing.Size(669, 417);
            dockPanel.TabIndex = 9;
            // 
            // Properties
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            AutoSize = true;
            ClientSize = new System.Drawing.Size(669, 417);
            Controls.Add(dockPanel);
            Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
            Name = "FormProperties";
            Text = "Properties";
            TransparencyKey = System.Drawing.Color.Teal;
            Load += new System.EventHandler(this.Properties_Load);
            ResumeLayout(false);
        }
        /// <summary>
        /// layout liitialization
        /// </summary>
        private void Properties_Load(object sender, EventArgs e)
        {
            if (propertyPages!=null)
            {
                propertyPages.ReadOnly=true;
            }
            // createPages is true only when the constructor built propertyPages, so Create is
            // never called on null; read-only is set before Create runs.
            if (createPages)
            {
                propertyPages.Create(guid);
                propertyPages.Modified+=new PropertyPagesView.ModifiedHandler(this.ModifiedSlot);
            }
            if (propertyPages!=null)
                propertyPages.DockPanel=dockPanel;
            filePanel=new FilePropertiesPanel(file);
            filePanel.Show(dockPanel);
            // The title comes from the file name; SetTitle also relabels the pages when they
            // exist.
            this.SetTitle(file.Name);
            if (propertyPages!=null)
                propertyPages.Show(dockPanel);
            // Both panels share dockPanel; activating the file panel last leaves it in front of
            // the property pages.
            filePanel.Activate();
        }
        private void ModifiedSlot(PropertyPagesView page, bool modified)
        {
            // Null when nobody has subscribed; otherwise the page and its flag pass through
            // unchanged.
            if (Modified!=null)
            {
                Modified(page,modified);
            }
        }
        #endregion
        /// <summary>
        /// Return property page
        /// </summary>
        public PropertyPagesView PropertyPages
        {
            get {return propertyPages;}
        }
    }
}
