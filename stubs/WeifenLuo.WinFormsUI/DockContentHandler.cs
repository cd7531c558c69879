// Stand-in for the docking library's 1.x API (WeifenLuo.WinFormsUI): DockContentHandler, the dock
// state of one content, written from the callers in the shell and the analyzer. The DockPanel
// places the content by this state.
namespace WeifenLuo.WinFormsUI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    internal delegate string GetPersistStringCallback();

    /// <summary>Keeps where a content is docked and whether it is shown, and carries out Show, Hide, Activate and Close.</summary>
    public class DockContentHandler
    {
        private Form m_form;
        private GetPersistStringCallback m_getPersistString;
        private DockPanel m_dockPanel;
        private DockState m_dockState = DockState.Unknown;
        private bool m_isHidden = true;
        private bool m_hideOnClose;
        private string m_tabText;
        private DockAreas m_dockableAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document;
        private DockState m_showHint = DockState.Unknown;
        private bool m_allowRedocking = true;
        private double m_autoHidePortion = 0.25;
        private Rectangle m_floatBounds = Rectangle.Empty;
        private Control m_pane;

        /// <summary>
        /// A form closed for real leaves its panel here; the library's Form_Disposed also sets
        /// DockPanel to null.
        /// </summary>
        internal DockContentHandler(Form form, GetPersistStringCallback getPersistString)
        {
            m_form = form;
            m_getPersistString = getPersistString;
            // A content closed for real leaves its panel.
            m_form.Disposed += new EventHandler(Form_Disposed);
        }

        internal Form Form
        {
            get { return m_form; }
        }

        internal IDockContent Content
        {
            get { return (IDockContent)m_form; }
        }

        internal string PersistString
        {
            get { return m_getPersistString(); }
        }

        public DockPanel DockPanel
        {
            get { return m_dockPanel; }
        }

        public bool IsHidden
        {
            get { return m_isHidden; }
        }

        internal Control Pane
        {
            get { return m_pane; }
            set { m_pane = value; }
        }

        internal Rectangle FloatBounds
        {
            get { return m_floatBounds; }
        }

        internal DockState DockState
        {
            get { return m_dockState; }
            set
            {
                m_dockState = value;
                if (m_dockPanel != null)
                {
                    m_dockPanel.Place(this);
                }
            }
        }

        internal bool HideOnClose
        {
            get { return m_hideOnClose; }
            set { m_hideOnClose = value; }
        }

        internal string TabText
        {
            get { return m_tabText != null ? m_tabText : m_form.Text; }
            set
            {
                m_tabText = value;
                RefreshCaption();
            }
        }

        internal DockAreas DockableAreas
        {
            get { return m_dockableAreas; }
            set { m_dockableAreas = value; }
        }

        internal DockState ShowHint
        {
            get { return m_showHint; }
            set { m_showHint = value; }
        }

        internal bool AllowRedocking
        {
            get { return m_allowRedocking; }
            set { m_allowRedocking = value; }
        }

        internal double AutoHidePortion
        {
            get { return m_autoHidePortion; }
            // Takes any value here, 0 and below included; the library throws
            // ArgumentOutOfRangeException for a value of 0 or less.
            set { m_autoHidePortion = value; }
        }

        /// <summary>Moves the content to another panel (or out of its panel), unplaced and hidden.</summary>
        internal void SetDockPanel(DockPanel dockPanel)
        {
            if (dockPanel == m_dockPanel)
            {
                return;
            }
            if (m_dockPanel != null)
            {
                m_dockPanel.RemoveContent(Content);
            }
            if (dockPanel != null)
            {
                dockPanel.AddContent(this);
            }
        }

        /// <summary>Called by the panel when the content joins or leaves it.</summary>
        internal void Attach(DockPanel dockPanel)
        {
            m_dockPanel = dockPanel;
            m_dockState = DockState.Unknown;
            m_isHidden = true;
        }

        public void Show()
        {
            if (m_dockPanel == null)
            {
                // Not in a panel: a plain window.
                m_form.Show();
                return;
            }
            if (m_dockState == DockState.Unknown)
            {
                m_dockState = DefaultDockState();
            }
            m_isHidden = false;
            m_dockPanel.Place(this);
        }

        internal void Show(DockPanel dockPanel)
        {
            SetDockPanel(dockPanel);
            Show();
        }

        internal void Show(DockPanel dockPanel, DockState dockState)
        {
            SetDockPanel(dockPanel);
            m_dockState = dockState;
            Show();
        }

        internal void Show(DockPanel dockPanel, Rectangle floatWindowBounds)
        {
            SetDockPanel(dockPanel);
            m_floatBounds = floatWindowBounds;
            m_dockState = DockState.Float;
            Show();
        }

        internal void Hide()
        {
            if (m_dockPanel == null)
            {
                m_form.Hide();
                return;
            }
            m_isHidden = true;
            m_dockPanel.Place(this);
        }

        public void Activate()
        {
            // A hidden content stays hidden here; the library's Activate shows it again (IsHidden
            // becomes false) before it activates it.
            if (m_dockPanel == null)
            {
                m_form.Activate();
            }
            else if (!m_isHidden)
            {
                m_dockPanel.ActivateContent(this);
            }
        }

        /// <summary>Hides the content when HideOnClose is set, else closes the form, which then leaves its panel.</summary>
        public void Close()
        {
            if (m_hideOnClose)
            {
                Hide();
                return;
            }
            m_form.Close();
        }

        internal void RefreshCaption()
        {
            if (m_pane != null)
            {
                m_pane.Text = TabText;
            }
        }

        /// <summary>Where Show puts a content that has no place yet: its ShowHint, else the first area it allows.</summary>
        private DockState DefaultDockState()
        {
            if (m_showHint != DockState.Unknown)
            {
                return m_showHint;
            }
            if ((m_dockableAreas & DockAreas.Document) != 0)
            {
                return DockState.Document;
            }
            if ((m_dockableAreas & DockAreas.DockLeft) != 0)
            {
                return DockState.DockLeft;
            }
            if ((m_dockableAreas & DockAreas.DockRight) != 0)
            {
                return DockState.DockRight;
            }
            if ((m_dockableAreas & DockAreas.DockTop) != 0)
            {
                return DockState.DockTop;
            }
            if ((m_dockableAreas & DockAreas.DockBottom) != 0)
            {
                return DockState.DockBottom;
            }
            return DockState.Float;
        }

        private void Form_Disposed(object sender, EventArgs e)
        {
            if (m_dockPanel != null && !m_dockPanel.IsDisposed && !m_dockPanel.Disposing)
            {
                m_dockPanel.RemoveContent(Content);
            }
        }
    }
}
