// Stand-in for the docking library's 1.x API (WeifenLuo.WinFormsUI): DockPanel and its contents
// collection, written from the callers in the shell and the analyzer over plain Windows Forms.
// Documents show as tabs in the middle, the other contents as tabs in areas docked left, right,
// top or bottom (sized by splitters), floating ones in small owned windows; hidden ones are not
// shown. The layout is saved to and read back from XML. In the DockingMdi style, on a form that is
// an MDI container, the chosen document's menu items join the form's menu as an MDI child's do.
namespace WeifenLuo.WinFormsUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>The contents of a DockPanel, in the order they joined it.</summary>
    public class DockContentCollection : ReadOnlyCollectionBase
    {
        internal DockContentCollection()
        {
        }

        public IDockContent this[int index]
        {
            get { return (IDockContent)InnerList[index]; }
        }

        internal void Add(IDockContent content)
        {
            InnerList.Add(content);
        }

        internal void Remove(IDockContent content)
        {
            InnerList.Remove(content);
        }

        internal bool Contains(IDockContent content)
        {
            return InnerList.Contains(content);
        }
    }

    /// <summary>A control that shows its contents docked inside itself.</summary>
    public class DockPanel : Control
    {
        private DockContentCollection m_contents = new DockContentCollection();
        private DocumentStyles m_documentStyle = DocumentStyles.DockingMdi;
        private IDockContent m_activeAutoHideContent;
        private TabControl m_documentTabs;
        private Dictionary<DockState, DockArea> m_areas = new Dictionary<DockState, DockArea>();
        private Form m_mergedDocument;
        private List<MergedItem> m_mergedItems = new List<MergedItem>();

        /// <summary>
        /// An item of a document's menu moved into the form's menu (from Parent at Index), or one
        /// whose sub-items joined the form's item Target, which then pops up with it (Relay).
        /// </summary>
        private class MergedItem
        {
            public MenuItem Item;
            public Menu Parent;
            public int Index;
            public MenuItem Target;
            public EventHandler Relay;
        }

        /// <summary>One side area: a panel of tabs with the splitter that sizes it.</summary>
        private class DockArea
        {
            public Panel Panel;
            public Splitter Splitter;
            public TabControl Tabs;
            public double Portion = 0.25;
        }

        /// <summary>The window of a floating content. Closing it closes the content.</summary>
        private class FloatWindow : Form
        {
            private DockContentHandler m_handler;
            internal bool Dropping;

            public FloatWindow(DockContentHandler handler)
            {
                m_handler = handler;
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
            }

            protected override void OnFormClosing(FormClosingEventArgs e)
            {
                base.OnFormClosing(e);
                if (!Dropping && e.CloseReason == CloseReason.UserClosing)
                {
                    // Closed once the title bar's click is done: closing disposes this window.
                    e.Cancel = true;
                    BeginInvoke(new MethodInvoker(m_handler.Close));
                }
            }
        }

        public DockPanel()
        {
            m_documentTabs = new TabControl();
            m_documentTabs.Dock = DockStyle.Fill;
            m_documentTabs.SelectedIndexChanged += delegate { MergeMenu(); };
            Controls.Add(m_documentTabs);
            // Added in reverse docking order: left and right take the full height, top and bottom
            // the width between them, the documents what is left.
            AddArea(DockState.DockBottom, DockStyle.Bottom);
            AddArea(DockState.DockTop, DockStyle.Top);
            AddArea(DockState.DockRight, DockStyle.Right);
            AddArea(DockState.DockLeft, DockStyle.Left);
        }

        /// <summary>
        /// The contents go with the panel, hidden ones too, which lie in none of its windows; the
        /// windows of a content that outlives its Dispose end here, as they end with their thread
        /// on Windows.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IDockContent content in new ArrayList(m_contents))
                {
                    content.DockHandler.Form.Dispose();
                    DockContent form = content as DockContent;
                    if (form != null)
                    {
                        form.DestroyWindows();
                    }
                }
            }
            base.Dispose(disposing);
        }

        public DockContentCollection Contents
        {
            get { return m_contents; }
        }

        /// <summary>The contents docked as documents, hidden ones included.</summary>
        public IDockContent[] Documents
        {
            get
            {
                List<IDockContent> documents = new List<IDockContent>();
                foreach (IDockContent content in m_contents)
                {
                    if (content.DockHandler.DockState == DockState.Document)
                    {
                        documents.Add(content);
                    }
                }
                return documents.ToArray();
            }
        }

        public DocumentStyles DocumentStyle
        {
            get { return m_documentStyle; }
            set { m_documentStyle = value; }
        }

        /// <summary>Kept for the designer; contents are never auto-hidden here.</summary>
        public IDockContent ActiveAutoHideContent
        {
            get { return m_activeAutoHideContent; }
            set { m_activeAutoHideContent = value; }
        }

        /// <summary>Height of the bottom area: a fraction of the panel when up to 1, else pixels.</summary>
        public double DockBottomPortion
        {
            get { return m_areas[DockState.DockBottom].Portion; }
            set
            {
                m_areas[DockState.DockBottom].Portion = value;
                SizeArea(m_areas[DockState.DockBottom]);
            }
        }

        /// <summary>Takes a content out of this panel; it is then unplaced, hidden and in no panel.</summary>
        public void RemoveContent(IDockContent content)
        {
            if (!m_contents.Contains(content))
            {
                return;
            }
            DockContentHandler handler = content.DockHandler;
            DropPane(handler);
            m_contents.Remove(content);
            handler.Attach(null);
            UpdateAreas();
            MergeMenu();
        }

        /// <summary>Writes each content's persist string, dock state and hidden flag.</summary>
        public void SaveAsXml(string fileName)
        {
            XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8);
            try
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("DockPanel");
                writer.WriteAttributeString("DockBottomPortion", DockBottomPortion.ToString(CultureInfo.InvariantCulture));
                foreach (IDockContent content in m_contents)
                {
                    DockContentHandler handler = content.DockHandler;
                    writer.WriteStartElement("Content");
                    writer.WriteAttributeString("PersistString", handler.PersistString);
                    writer.WriteAttributeString("DockState", handler.DockState.ToString());
                    writer.WriteAttributeString("IsHidden", handler.IsHidden.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            finally
            {
                writer.Close();
            }
        }

        /// <summary>Reads a layout written by SaveAsXml and places the content the delegate gives for each entry.</summary>
        public void LoadFromXml(string fileName, DeserializeDockContent deserializeContent)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            XmlElement root = document.DocumentElement;
            if (root.HasAttribute("DockBottomPortion"))
            {
                DockBottomPortion = double.Parse(root.GetAttribute("DockBottomPortion"), CultureInfo.InvariantCulture);
            }
            foreach (XmlElement element in root.SelectNodes("Content"))
            {
                IDockContent content = deserializeContent(element.GetAttribute("PersistString"));
                if (content == null)
                {
                    continue;
                }
                DockContentHandler handler = content.DockHandler;
                DockState dockState = (DockState)Enum.Parse(typeof(DockState), element.GetAttribute("DockState"));
                handler.SetDockPanel(this);
                if (dockState == DockState.Unknown || bool.Parse(element.GetAttribute("IsHidden")))
                {
                    handler.Hide();
                    handler.DockState = dockState;
                }
                else
                {
                    handler.DockState = dockState;
                    handler.Show();
                }
            }
        }

        internal void AddContent(DockContentHandler handler)
        {
            m_contents.Add(handler.Content);
            handler.Attach(this);
        }

        /// <summary>Puts a content where its dock state says, shown or hidden.</summary>
        internal void Place(DockContentHandler handler)
        {
            DockState dockState = handler.DockState;
            if (dockState == DockState.Unknown)
            {
                DropPane(handler);
            }
            else if (dockState == DockState.Float)
            {
                FloatWindow window = handler.Pane as FloatWindow;
                if (window == null)
                {
                    DropPane(handler);
                    window = new FloatWindow(handler);
                    Rectangle bounds = handler.FloatBounds;
                    if (bounds.IsEmpty)
                    {
                        Point origin = PointToScreen(Point.Empty);
                        bounds = new Rectangle(origin.X + 40, origin.Y + 40, handler.Form.Width, handler.Form.Height);
                    }
                    window.Bounds = bounds;
                    Embed(handler, window);
                }
                if (handler.IsHidden)
                {
                    window.Hide();
                }
                else if (!window.Visible)
                {
                    window.Show(FindForm());
                }
            }
            else
            {
                TabControl tabs = dockState == DockState.Document ? m_documentTabs : m_areas[dockState].Tabs;
                TabPage page = handler.Pane as TabPage;
                if (page == null)
                {
                    DropPane(handler);
                    page = new TabPage();
                    Embed(handler, page);
                }
                TabControl owner = page.Parent as TabControl;
                if (owner != null && (handler.IsHidden || owner != tabs))
                {
                    owner.TabPages.Remove(page);
                    owner = null;
                }
                if (!handler.IsHidden && owner == null)
                {
                    tabs.TabPages.Add(page);
                }
            }
            UpdateAreas();
            MergeMenu();
        }

        /// <summary>Brings a shown content forward and gives it the focus.</summary>
        internal void ActivateContent(DockContentHandler handler)
        {
            TabPage page = handler.Pane as TabPage;
            if (page != null && page.Parent is TabControl)
            {
                ((TabControl)page.Parent).SelectedTab = page;
            }
            else if (handler.Pane is FloatWindow)
            {
                ((FloatWindow)handler.Pane).Activate();
            }
            handler.Form.Focus();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (m_areas.Count > 0)
            {
                foreach (DockArea area in m_areas.Values)
                {
                    SizeArea(area);
                }
            }
        }

        private void AddArea(DockState dockState, DockStyle dockStyle)
        {
            DockArea area = new DockArea();
            area.Splitter = new Splitter();
            area.Splitter.Dock = dockStyle;
            area.Splitter.Visible = false;
            area.Splitter.SplitterMoved += delegate(object sender, SplitterEventArgs e)
            {
                // A drag keeps its size on later resizes: the portion follows the splitter.
                int extent = IsVertical(area) ? Width : Height;
                int size = IsVertical(area) ? area.Panel.Width : area.Panel.Height;
                area.Portion = area.Portion <= 1 && extent > 0 ? (double)size / extent : size;
            };
            area.Tabs = new TabControl();
            area.Tabs.Dock = DockStyle.Fill;
            area.Panel = new Panel();
            area.Panel.Dock = dockStyle;
            area.Panel.Visible = false;
            area.Panel.Controls.Add(area.Tabs);
            Controls.Add(area.Splitter);
            Controls.Add(area.Panel);
            m_areas[dockState] = area;
        }

        private static bool IsVertical(DockArea area)
        {
            return area.Panel.Dock == DockStyle.Left || area.Panel.Dock == DockStyle.Right;
        }

        private void SizeArea(DockArea area)
        {
            int extent = IsVertical(area) ? Width : Height;
            int size = (int)(area.Portion <= 1 ? extent * area.Portion : area.Portion);
            if (IsVertical(area))
            {
                area.Panel.Width = size;
            }
            else
            {
                area.Panel.Height = size;
            }
        }

        /// <summary>Shows an area only while it has a shown content.</summary>
        private void UpdateAreas()
        {
            foreach (DockArea area in m_areas.Values)
            {
                bool visible = area.Tabs.TabPages.Count > 0;
                if (visible && !area.Panel.Visible)
                {
                    SizeArea(area);
                }
                area.Panel.Visible = visible;
                area.Splitter.Visible = visible;
            }
        }

        /// <summary>
        /// Shows the menu of the chosen document merged into the form's: its items, the items
        /// themselves so that they keep the state the views give them, are placed by MergeOrder,
        /// and one that merges its items into the form's item of the same order adds its sub-items
        /// to that item. The items go back when another document is chosen, or none.
        /// </summary>
        private void MergeMenu()
        {
            Form form = FindForm();
            Form document = null;
            foreach (IDockContent content in m_contents)
            {
                if (content.DockHandler.Pane != null && content.DockHandler.Pane == m_documentTabs.SelectedTab)
                {
                    document = content.DockHandler.Form;
                }
            }
            if (form == null || !form.IsMdiContainer || m_documentStyle != DocumentStyles.DockingMdi || form.Menu == null)
            {
                document = null;
            }
            if (document == m_mergedDocument)
            {
                return;
            }
            UnmergeMenu();
            if (document != null && document.Menu != null)
            {
                m_mergedDocument = document;
                MergeItems(form.Menu, document.Menu);
            }
        }

        private void MergeItems(Menu target, Menu source)
        {
            foreach (MenuItem item in new ArrayList(source.MenuItems))
            {
                MenuItem match = null;
                foreach (MenuItem candidate in target.MenuItems)
                {
                    if (candidate.MergeOrder == item.MergeOrder && candidate.MergeType == MenuMerge.MergeItems && item.MergeType == MenuMerge.MergeItems)
                    {
                        match = candidate;
                        break;
                    }
                }
                MergedItem merged = new MergedItem();
                merged.Item = item;
                if (match != null)
                {
                    MenuItem popupItem = item;
                    merged.Target = match;
                    merged.Relay = delegate(object sender, EventArgs e)
                    {
                        typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popupItem, new object[] { e });
                    };
                    match.Popup += merged.Relay;
                    m_mergedItems.Add(merged);
                    MergeItems(match, item);
                    continue;
                }
                int index = 0;
                while (index < target.MenuItems.Count && target.MenuItems[index].MergeOrder <= item.MergeOrder)
                {
                    index++;
                }
                merged.Parent = source;
                merged.Index = item.Index;
                m_mergedItems.Add(merged);
                source.MenuItems.Remove(item);
                target.MenuItems.Add(index, item);
            }
        }

        /// <summary>Gives the merged document's menu its items back, in their places.</summary>
        private void UnmergeMenu()
        {
            for (int i = m_mergedItems.Count - 1; i >= 0; i--)
            {
                MergedItem merged = m_mergedItems[i];
                if (merged.Relay != null)
                {
                    merged.Target.Popup -= merged.Relay;
                }
                else if (merged.Item.Parent != null)
                {
                    // (an item of a form's menu that was disposed has no parent)
                    merged.Item.Parent.MenuItems.Remove(merged.Item);
                    merged.Parent.MenuItems.Add(merged.Index, merged.Item);
                }
            }
            m_mergedItems.Clear();
            m_mergedDocument = null;
        }

        /// <summary>Puts the content's form inside its host as a borderless child.</summary>
        private void Embed(DockContentHandler handler, Control host)
        {
            Form form = handler.Form;
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            host.Text = handler.TabText;
            host.Controls.Add(form);
            form.Visible = true;
            handler.Pane = host;
        }

        /// <summary>Takes the content's form out of its host and drops the host.</summary>
        private void DropPane(DockContentHandler handler)
        {
            Control pane = handler.Pane;
            if (pane == null)
            {
                return;
            }
            handler.Pane = null;
            if (!handler.Form.IsDisposed)
            {
                pane.Controls.Remove(handler.Form);
            }
            TabControl owner = pane.Parent as TabControl;
            if (owner != null)
            {
                owner.TabPages.Remove((TabPage)pane);
            }
            FloatWindow window = pane as FloatWindow;
            if (window != null)
            {
                window.Dropping = true;
                window.Close();
            }
            pane.Dispose();
        }
    }
}
