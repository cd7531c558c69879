// Stand-in for the docking library's 1.x API (WeifenLuo.WinFormsUI): IDockContent, DockContent and
// its older name Content, written from the callers in the shell and the analyzer. A content is a
// Form; shown in a DockPanel it is embedded there, otherwise it stays a plain window.
namespace WeifenLuo.WinFormsUI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>Anything a DockPanel holds.</summary>
    public interface IDockContent
    {
        DockContentHandler DockHandler { get; }
    }

    /// <summary>A form that can be docked in a DockPanel. Its state lives in its DockHandler.</summary>
    public class DockContent : Form, IDockContent
    {
        private DockContentHandler m_dockHandler;

        public DockContent()
        {
            m_dockHandler = new DockContentHandler(this, new GetPersistStringCallback(GetPersistString));
            AutoScale = false;
        }

        internal void DestroyWindows()
        {
            if (IsHandleCreated)
            {
                DestroyHandle();
            }
        }

        public DockContentHandler DockHandler
        {
            get { return m_dockHandler; }
        }

        /// <summary>The panel this content belongs to; setting it moves the content there, unplaced and hidden.</summary>
        public DockPanel DockPanel
        {
            get { return m_dockHandler.DockPanel; }
            set { m_dockHandler.SetDockPanel(value); }
        }

        /// <summary>The control that hosts the content in its panel (a tab page or a floating window), null while unplaced.</summary>
        public Control Pane
        {
            get { return m_dockHandler.Pane; }
        }

        public DockState DockState
        {
            get { return m_dockHandler.DockState; }
            set { m_dockHandler.DockState = value; }
        }

        public bool IsHidden
        {
            get { return m_dockHandler.IsHidden; }
        }

        public bool HideOnClose
        {
            get { return m_dockHandler.HideOnClose; }
            set { m_dockHandler.HideOnClose = value; }
        }

        public string TabText
        {
            get { return m_dockHandler.TabText; }
            set { m_dockHandler.TabText = value; }
        }

        public DockAreas DockableAreas
        {
            get { return m_dockHandler.DockableAreas; }
            set { m_dockHandler.DockableAreas = value; }
        }

        public DockState ShowHint
        {
            get { return m_dockHandler.ShowHint; }
            set { m_dockHandler.ShowHint = value; }
        }

        public bool AllowRedocking
        {
            get { return m_dockHandler.AllowRedocking; }
            set { m_dockHandler.AllowRedocking = value; }
        }

        public double AutoHidePortion
        {
            get { return m_dockHandler.AutoHidePortion; }
            set { m_dockHandler.AutoHidePortion = value; }
        }

        public new void Show()
        {
            m_dockHandler.Show();
        }

        public void Show(DockPanel dockPanel)
        {
            m_dockHandler.Show(dockPanel);
        }

        public void Show(DockPanel dockPanel, DockState dockState)
        {
            m_dockHandler.Show(dockPanel, dockState);
        }

        public void Show(DockPanel dockPanel, Rectangle floatWindowBounds)
        {
            m_dockHandler.Show(dockPanel, floatWindowBounds);
        }

        public new void Activate()
        {
            m_dockHandler.Activate();
        }

        public new void Hide()
        {
            m_dockHandler.Hide();
        }

        public new void Close()
        {
            m_dockHandler.Close();
        }

        /// <summary>The string SaveAsXml stores for this content: its full type name unless overridden.</summary>
        protected virtual string GetPersistString()
        {
            return GetType().ToString();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            m_dockHandler.RefreshCaption();
        }
    }

    /// <summary>The 1.x name of DockContent, which the views derive from.</summary>
    public class Content : DockContent
    {
    }
}
