// Stand-in for the tree-grid control of a commercial control library
// (Infralution.Controls.VirtualTree.VirtualTree), which no registry serves. Written from its
// callers in this repository, over plain Windows Forms, with only the members they call.
// Rows come from DataSource and the GetChildren event, cells from GetCellData; the rows are
// drawn as an indented tree in columns under a header, and can be expanded, collapsed, selected,
// sorted by a header click, edited through cell editors, and the column layout read from and
// written to XML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Infralution.Controls.VirtualTree
{
	public class VirtualTree : Control, ISupportInitialize
	{
		private const int ExpanderSize = 9;
		private const int RowHeaderWidth = 14;

		private readonly ColumnList columns;
		private readonly RowSelectionList selectedRows;
		private object dataSource;
		private Row rootRow;
		private bool showRootRow = true;
		private Column mainColumn;
		private Column sortColumn;
		private bool showColumnHeaders = true;
		private bool showRowHeaders;
		private int rowHeight = 18;
		private int topRowIndex;
		private int mainColumnScrollOffsetX;
		private int indentWidth = 16;
		private ContextMenu headerContextMenu;
		private List<Row> rowList;
		private Row focusRow;
		private readonly VScrollBar vScroll = new VScrollBar();
		private readonly HScrollBar hScroll = new HScrollBar();
		private readonly ToolTip toolTip = new ToolTip();
		private Column resizeColumn;
		private int resizeStartX;
		private int resizeStartWidth;
		private Column pressedHeader;
		private Column headerMenuColumn;
		private Row editRow;
		private Column editColumn;
		private Control editControl;
		private string toolTipText;

		public event GetChildrenHandler GetChildren;
		public event GetCellDataHandler GetCellData;
		public event SetCellValueHandler SetCellValue;
		public event GetBindingHandler GetBinding;
		public event GetContextMenuHandler GetContextMenu;
		public event SelectionChangingHandler SelectionChanging;
		public event EventHandler SelectionChanged;
		public event EventHandler SortColumnChanged;
		public event EventHandler CellClick;
		public event EventHandler CellDoubleClick;

		public VirtualTree()
		{
			columns = new ColumnList(this);
			selectedRows = new RowSelectionList(this);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			TabStop = true;
			vScroll.Visible = false;
			hScroll.Visible = false;
			vScroll.Scroll += delegate { TopRowIndex = vScroll.Value; };
			hScroll.Scroll += delegate { EndEdit(); Invalidate(); };
			Controls.Add(vScroll);
			Controls.Add(hScroll);
			headerContextMenu = CreateHeaderContextMenu(false);
		}

		#region Properties

		public ColumnList Columns { get { return columns; } }
		public RowBindingList RowBindings { get; } = new RowBindingList();
		public CellEditorList Editors { get; } = new CellEditorList();
		public Style RowStyle { get; } = new Style();
		public Style RowSelectedStyle { get; } = new Style();
		public Style RowSelectedUnfocusedStyle { get; } = new Style();
		public SelectionMode SelectionMode { get; set; } = SelectionMode.MultiRow;
		public bool AllowMultiSelect { get; set; } = true;

		/// <summary>The items of the root row's children (an IList or IEnumerable), or null for no root row.</summary>
		public object DataSource
		{
			get { return dataSource; }
			set
			{
				EndEdit();
				bool hadSelection = selectedRows.Count > 0;
				dataSource = value;
				selectedRows.ClearSilently();
				focusRow = null;
				rootRow = value == null ? null : new Row(this, null, value) { expanded = true };
				topRowIndex = 0;
				RowsChanged();
				if (hadSelection)
				{
					OnSelectionChanged();
				}
			}
		}

		public Row RootRow { get { return rootRow; } }

		public bool ShowRootRow
		{
			get { return showRootRow; }
			set { showRootRow = value; RowsChanged(); }
		}

		public virtual Column MainColumn
		{
			get { return mainColumn; }
			set { mainColumn = value; Invalidate(); }
		}

		/// <summary>The column the rows are sorted by; GetChildren handlers sort by it.</summary>
		public Column SortColumn
		{
			get { return sortColumn; }
			set
			{
				if (sortColumn != value)
				{
					sortColumn = value;
					OnSortColumnChanged();
				}
			}
		}

		public bool ShowColumnHeaders
		{
			get { return showColumnHeaders; }
			set { showColumnHeaders = value; RowsChanged(); }
		}

		public bool ShowRowHeaders
		{
			get { return showRowHeaders; }
			set { showRowHeaders = value; Invalidate(); }
		}

		public int RowHeight
		{
			get { return rowHeight; }
			set { rowHeight = Math.Max(1, value); RowsChanged(); }
		}

		public ContextMenu HeaderContextMenu
		{
			get { return headerContextMenu; }
			set
			{
				headerContextMenu = value;
				if (value != null)
				{
					foreach (MenuItem item in value.MenuItems)
					{
						item.Click -= HeaderMenuItem_Click;
						item.Click += HeaderMenuItem_Click;
					}
				}
			}
		}

		/// <summary>Pixels the content of the main column is shifted to the left.</summary>
		public int MainColumnScrollOffsetX
		{
			get { return mainColumnScrollOffsetX; }
			set { mainColumnScrollOffsetX = value; Invalidate(); }
		}

		public int IndentWidth
		{
			get { return indentWidth; }
			set { indentWidth = value; Invalidate(); }
		}

		/// <summary>Index (as in Row.RowIndex) of the first row in view.</summary>
		public int TopRowIndex
		{
			get
			{
				EnsureRowList();
				return topRowIndex;
			}
			set
			{
				EnsureRowList();
				int top = Math.Max(FirstRowIndex, Math.Min(value, LastRowIndex - PageRows + 1));
				if (top != topRowIndex)
				{
					EndEdit();
					topRowIndex = top;
					UpdateScrollBars();
					Invalidate();
				}
			}
		}

		/// <summary>Number of rows in view.</summary>
		public int NumVisibleRows
		{
			get { return Math.Max(0, Math.Min(PageRows, LastRowIndex - TopRowIndex + 1)); }
		}

		/// <summary>Index of the last row that shows when scrolled to.</summary>
		public int LastRowIndex
		{
			get
			{
				EnsureRowList();
				return rowList.Count - 1;
			}
		}

		public RowSelectionList SelectedRows { get { return selectedRows; } }

		public Row SelectedRow
		{
			get
			{
				if (focusRow != null && selectedRows.Contains(focusRow))
				{
					return focusRow;
				}
				return selectedRows.Count > 0 ? selectedRows[0] : null;
			}
			set
			{
				focusRow = value;
				selectedRows.SetOnly(value);
				if (value != null)
				{
					value.EnsureVisible();
				}
			}
		}

		public object SelectedItem
		{
			get
			{
				Row row = SelectedRow;
				return row == null ? null : row.Item;
			}
			set { SelectedRow = value == null ? null : FindLoadedRow(rootRow, value); }
		}

		/// <summary>The items of the selected rows.</summary>
		public IList SelectedItems
		{
			get
			{
				ArrayList items = new ArrayList();
				foreach (Row row in selectedRows)
				{
					items.Add(row.Item);
				}
				return items;
			}
		}

		private bool MultiSelect
		{
			get { return AllowMultiSelect && SelectionMode != SelectionMode.One && SelectionMode != SelectionMode.MainCellText; }
		}

		private int FirstRowIndex { get { return showRootRow ? 0 : 1; } }

		private int HeaderHeight { get { return showColumnHeaders ? rowHeight + 4 : 0; } }

		private int DataWidth { get { return ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0); } }

		private int DataBottom { get { return ClientSize.Height - (hScroll.Visible ? hScroll.Height : 0); } }

		private int PageRows { get { return Math.Max(1, (DataBottom - HeaderHeight) / rowHeight); } }

		#endregion

		#region Rows

		public Row GetVisibleRow(int index)
		{
			EnsureRowList();
			return index >= 0 && index < rowList.Count ? rowList[index] : null;
		}

		/// <summary>The row of the given items (from the root's child down), or null.</summary>
		public Row FindRow(IList path)
		{
			Row row = rootRow;
			if (row == null || path == null)
			{
				return null;
			}
			foreach (object item in path)
			{
				int index = IndexOf(row.ChildItems, item);
				if (index < 0)
				{
					return null;
				}
				row = row.ChildRowByIndex(index);
			}
			return row;
		}

		/// <summary>Asks all shown rows' children and cell data again.</summary>
		public virtual void UpdateRows()
		{
			if (rootRow != null)
			{
				rootRow.Reload();
			}
			foreach (Row row in new List<Row>(selectedRows.Rows))
			{
				if (!row.IsAttached)
				{
					selectedRows.RemoveSilently(row);
				}
			}
			if (focusRow != null && !focusRow.IsAttached)
			{
				focusRow = null;
			}
			RowsChanged();
			// hiding the editor repaints at once: the rows are asked again before
			EndEdit();
		}

		public virtual void UpdateRows(bool refresh)
		{
			UpdateRows();
			if (refresh)
			{
				Refresh();
			}
		}

		/// <summary>Asks the cell data again.</summary>
		public void UpdateRowData()
		{
			Invalidate();
		}

		internal IList FetchChildren(Row row)
		{
			GetChildrenEventArgs e = new GetChildrenEventArgs(row);
			if (row == rootRow)
			{
				e.Children = dataSource as IList;
				if (e.Children == null && dataSource is IEnumerable && !(dataSource is string))
				{
					e.Children = new ArrayList();
					foreach (object item in (IEnumerable)dataSource)
					{
						e.Children.Add(item);
					}
				}
			}
			GetChildren?.Invoke(this, e);
			return e.Children;
		}

		internal void RowsChanged()
		{
			if (rowList != null)
			{
				foreach (Row row in rowList)
				{
					row.rowIndex = -1;
				}
			}
			rowList = null;
			topRowIndex = Math.Max(FirstRowIndex, topRowIndex);
			if (IsHandleCreated)
			{
				topRowIndex = Math.Max(FirstRowIndex, Math.Min(topRowIndex, LastRowIndex - PageRows + 1));
				UpdateScrollBars();
			}
			Invalidate();
		}

		internal void EnsureRowList()
		{
			if (rowList != null)
			{
				return;
			}
			rowList = new List<Row>();
			if (rootRow != null)
			{
				AddRows(rootRow);
			}
		}

		private void AddRows(Row row)
		{
			row.rowIndex = rowList.Count;
			rowList.Add(row);
			if (row.expanded)
			{
				for (int i = 0; i < row.NumChildren; i++)
				{
					AddRows(row.ChildRowByIndex(i));
				}
			}
		}

		internal void ScrollIntoView(Row row)
		{
			int index = row.RowIndex;
			if (index < 0)
			{
				return;
			}
			if (index < TopRowIndex)
			{
				TopRowIndex = index;
			}
			else if (index >= TopRowIndex + PageRows)
			{
				TopRowIndex = index - PageRows + 1;
			}
		}

		private static int IndexOf(IList list, object item)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (Equals(list[i], item))
				{
					return i;
				}
			}
			return -1;
		}

		private static Row FindLoadedRow(Row row, object item)
		{
			if (row == null)
			{
				return null;
			}
			if (row.Level > 0 && Equals(row.Item, item))
			{
				return row;
			}
			if (row.ChildrenLoaded)
			{
				foreach (Row child in row.LoadedChildren)
				{
					Row found = FindLoadedRow(child, item);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		#endregion

		#region Selection and sorting

		internal void OnSelectionChanged()
		{
			Invalidate();
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void SelectByUser(Row row, Keys modifiers)
		{
			SelectionChange change = SelectionChange.Primary;
			if (MultiSelect && (modifiers & Keys.Control) != 0)
			{
				change = SelectionChange.Toggle;
			}
			else if (MultiSelect && (modifiers & Keys.Shift) != 0 && focusRow != null && focusRow.RowIndex >= 0)
			{
				change = SelectionChange.Extend;
			}
			SelectionChanging?.Invoke(this, new SelectionChangingEventArgs(row, change));
			if (change == SelectionChange.Toggle)
			{
				focusRow = row;
				if (selectedRows.Contains(row))
				{
					selectedRows.Remove(row);
				}
				else
				{
					selectedRows.Add(row);
				}
			}
			else if (change == SelectionChange.Extend)
			{
				int from = Math.Min(focusRow.RowIndex, row.RowIndex);
				int to = Math.Max(focusRow.RowIndex, row.RowIndex);
				List<Row> range = rowList.GetRange(from, to - from + 1);
				selectedRows.SetRange(range);
			}
			else
			{
				focusRow = row;
				selectedRows.SetOnly(row);
			}
			ScrollIntoView(row);
		}

		private void OnSortColumnChanged()
		{
			SortColumnChanged?.Invoke(this, EventArgs.Empty);
			UpdateRows();
		}

		private void SortBy(Column column, ListSortDirection direction)
		{
			column.SortDirection = direction;
			if (sortColumn == column)
			{
				OnSortColumnChanged();
			}
			else
			{
				SortColumn = column;
			}
		}

		#endregion

		#region Columns, header menu and layout XML

		/// <summary>The active columns in drawing order (pinned first) with their left edges.</summary>
		private List<KeyValuePair<Column, int>> DisplayColumns()
		{
			List<KeyValuePair<Column, int>> result = new List<KeyValuePair<Column, int>>();
			int x = showRowHeaders ? RowHeaderWidth : 0;
			foreach (Column column in columns)
			{
				if (column.Active && column.Pinned)
				{
					result.Add(new KeyValuePair<Column, int>(column, x));
					x += column.Width;
				}
			}
			x -= hScroll.Visible ? hScroll.Value : 0;
			foreach (Column column in columns)
			{
				if (column.Active && !column.Pinned)
				{
					result.Add(new KeyValuePair<Column, int>(column, x));
					x += column.Width;
				}
			}
			return result;
		}

		private Column ColumnAt(int x)
		{
			foreach (KeyValuePair<Column, int> c in DisplayColumns())
			{
				if (x >= c.Value && x < c.Value + c.Key.Width)
				{
					return c.Key;
				}
			}
			return null;
		}

		private Row RowAt(int y)
		{
			if (y < HeaderHeight || y >= DataBottom)
			{
				return null;
			}
			return GetVisibleRow(TopRowIndex + (y - HeaderHeight) / rowHeight);
		}

		private Rectangle CellBounds(Row row, Column column)
		{
			int index = row.RowIndex - TopRowIndex;
			foreach (KeyValuePair<Column, int> c in DisplayColumns())
			{
				if (c.Key == column && index >= 0 && index < PageRows)
				{
					return new Rectangle(c.Value, HeaderHeight + index * rowHeight, column.Width, rowHeight);
				}
			}
			return Rectangle.Empty;
		}

		protected virtual ContextMenu CreateHeaderContextMenu(bool addMenusToDesigner)
		{
			ContextMenu menu = new ContextMenu();
			string[,] items =
			{
				{ "sortAscendingMenuItem", "Sort Ascending" }, { "sortDescendingMenuItem", "Sort Descending" },
				{ "separator1", "-" }, { "bestFitMenuItem", "Best Fit" }, { "bestFitAllMenuItem", "Best Fit All" },
				{ "autoFitMenuItem", "Auto Fit (No Scroll)" }, { "separator2", "-" }, { "pinnedMenuItem", "Pinned" },
				{ "separator3", "-" }, { "customizeMenuItem", "Customize Columns" }
			};
			for (int i = 0; i < items.GetLength(0); i++)
			{
				MenuItem item = items[i, 1] == "-" ? new MenuItem("-") : new EnhancedMenuItem(items[i, 1], null);
				item.Tag = items[i, 0];
				item.Click += HeaderMenuItem_Click;
				menu.MenuItems.Add(item);
				if (addMenusToDesigner)
				{
					AddToContainer(item, items[i, 0]);
				}
			}
			return menu;
		}

		/// <summary>Adds a component to the designer's container, when the tree is being designed.</summary>
		protected void AddToContainer(IComponent component, string name)
		{
			if (Site != null && Site.Container != null)
			{
				Site.Container.Add(component, name);
			}
		}

		private void HeaderMenuItem_Click(object sender, EventArgs e)
		{
			Column column = headerMenuColumn;
			switch (((MenuItem)sender).Tag as string)
			{
				case "sortAscendingMenuItem":
					if (column != null && column.Sortable) SortBy(column, ListSortDirection.Ascending);
					break;
				case "sortDescendingMenuItem":
					if (column != null && column.Sortable) SortBy(column, ListSortDirection.Descending);
					break;
				case "bestFitMenuItem":
					if (column != null) BestFit(column);
					break;
				case "bestFitAllMenuItem":
					foreach (Column c in columns)
					{
						if (c.Active) BestFit(c);
					}
					break;
				case "autoFitMenuItem":
					AutoFit();
					break;
				case "pinnedMenuItem":
					if (column != null) column.Pinned = !column.Pinned;
					break;
				case "customizeMenuItem":
					ShowColumnCustomizeForm();
					break;
			}
			RowsChanged();
		}

		private void BestFit(Column column)
		{
			using (Graphics g = CreateGraphics())
			{
				int width = (int)g.MeasureString(column.Caption ?? "", Font).Width + 8;
				EnsureRowList();
				for (int i = FirstRowIndex; i < rowList.Count; i++)
				{
					width = Math.Max(width, ContentWidth(g, rowList[i], column));
				}
				column.Width = width;
			}
		}

		/// <summary>Scales the active columns so that together they fill the width in view.</summary>
		private void AutoFit()
		{
			int total = 0;
			foreach (Column c in columns)
			{
				if (c.Active) total += c.Width;
			}
			int available = DataWidth - (showRowHeaders ? RowHeaderWidth : 0);
			if (total <= 0 || available <= 0)
			{
				return;
			}
			foreach (Column c in columns)
			{
				if (c.Active) c.Width = c.Width * available / total;
			}
		}

		public virtual void ShowColumnCustomizeForm()
		{
			ColumnCustomizeForm form = new ColumnCustomizeForm();
			form.Tree = this;
			form.Show(FindForm());
		}

		/// <summary>Writes the column layout as an element of the given name.</summary>
		public void WriteXml(XmlWriter writer, string elementName)
		{
			writer.WriteStartElement(elementName);
			if (sortColumn != null)
			{
				writer.WriteAttributeString("SortColumn", sortColumn.Name);
			}
			foreach (Column column in columns)
			{
				writer.WriteStartElement("Column");
				writer.WriteAttributeString("Name", column.Name);
				writer.WriteAttributeString("Width", XmlConvert.ToString(column.Width));
				writer.WriteAttributeString("Active", XmlConvert.ToString(column.Active));
				writer.WriteAttributeString("Pinned", XmlConvert.ToString(column.Pinned));
				writer.WriteAttributeString("SortDirection", column.SortDirection.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.Flush();
		}

		/// <summary>Reads a column layout written by WriteXml; columns it names are set and put in its order.</summary>
		public void ReadXml(XmlReader reader)
		{
			reader.MoveToContent();
			string sortName = reader.GetAttribute("SortColumn");
			int position = 0;
			XmlReader subtree = reader.ReadSubtree();
			while (subtree.Read())
			{
				if (subtree.NodeType != XmlNodeType.Element || subtree.Name != "Column")
				{
					continue;
				}
				Column column = columns.Find(subtree.GetAttribute("Name"));
				if (column == null)
				{
					continue;
				}
				string value = subtree.GetAttribute("Width");
				if (value != null) column.Width = XmlConvert.ToInt32(value);
				value = subtree.GetAttribute("Active");
				if (value != null) column.Active = XmlConvert.ToBoolean(value);
				value = subtree.GetAttribute("Pinned");
				if (value != null) column.Pinned = XmlConvert.ToBoolean(value);
				value = subtree.GetAttribute("SortDirection");
				if (value != null) column.SortDirection = (ListSortDirection)Enum.Parse(typeof(ListSortDirection), value);
				columns.Move(column, position++);
			}
			subtree.Close();
			sortColumn = sortName == null ? null : columns.Find(sortName);
			RowsChanged();
		}

		#endregion

		#region Cells

		private ObjectRowBinding BindingOf(Row row)
		{
			GetBindingEventArgs e = new GetBindingEventArgs(row);
			GetBinding?.Invoke(this, e);
			return e.RowBinding;
		}

		private CellData CellDataOf(Row row, Column column, ObjectRowBinding binding)
		{
			CellData cellData = new CellData(column);
			ObjectCellBinding cellBinding = binding == null ? null : binding.CellBindings[column];
			if (cellBinding != null && cellBinding.Field != null && row.Item != null)
			{
				System.Reflection.PropertyInfo property = row.Item.GetType().GetProperty(cellBinding.Field);
				cellData.Value = property == null ? null : property.GetValue(row.Item, null);
			}
			else if (GetCellData == null && column == mainColumn)
			{
				cellData.Value = row.Item;
			}
			GetCellData?.Invoke(this, new GetCellDataEventArgs(row, column, cellData));
			return cellData;
		}

		private int Indent(Row row)
		{
			return (row.Level - FirstRowIndex) * indentWidth - mainColumnScrollOffsetX + ExpanderSize + 6;
		}

		private int ContentWidth(Graphics g, Row row, Column column)
		{
			CellData cellData = CellDataOf(row, column, BindingOf(row));
			int width = (int)g.MeasureString(cellData.Text, Font).Width + 6;
			return column == mainColumn ? width + Indent(row) : width;
		}

		private void BeginEdit(Row row, Column column)
		{
			Control control = column.CellEditor.Control;
			CellData cellData = CellDataOf(row, column, BindingOf(row));
			if (control is CheckBox)
			{
				// a check box cell toggles on the click
				SetCellValue?.Invoke(this, new SetCellValueEventArgs(row, column, !(cellData.Value is bool && (bool)cellData.Value)));
				Invalidate();
				return;
			}
			Rectangle bounds = CellBounds(row, column);
			if (bounds.IsEmpty)
			{
				return;
			}
			if (control is UniversalEditBox)
			{
				((UniversalEditBox)control).Value = cellData.Value;
				((UniversalEditBox)control).ValueChanged += EditControl_ValueChanged;
			}
			else
			{
				control.Text = cellData.Text;
				control.Leave += EditControl_ValueChanged;
			}
			editRow = row;
			editColumn = column;
			editControl = control;
			column.CellEditor.OnInitializeControl(this, new CellEditorInitializeEventArgs(row, column, control));
			if (!column.CellEditor.UseCellHeight)
			{
				bounds = new Rectangle(bounds.X, bounds.Y + (bounds.Height - control.Height) / 2, bounds.Width, control.Height);
			}
			if (!column.CellEditor.UseCellWidth)
			{
				bounds.Width = Math.Min(bounds.Width, control.Width);
			}
			control.Bounds = bounds;
			if (control.Parent != this)
			{
				Controls.Add(control);
			}
			control.Visible = true;
			control.BringToFront();
			control.Focus();
		}

		private void EditControl_ValueChanged(object sender, EventArgs e)
		{
			if (editRow == null)
			{
				return;
			}
			object value = editControl is UniversalEditBox ? ((UniversalEditBox)editControl).Value : editControl.Text;
			SetCellValue?.Invoke(this, new SetCellValueEventArgs(editRow, editColumn, value));
			Invalidate();
		}

		private void EndEdit()
		{
			if (editControl == null)
			{
				return;
			}
			Control control = editControl;
			editControl = null;
			editRow = null;
			editColumn = null;
			if (control is UniversalEditBox)
			{
				((UniversalEditBox)control).ValueChanged -= EditControl_ValueChanged;
			}
			else
			{
				control.Leave -= EditControl_ValueChanged;
			}
			control.Visible = false;
		}

		#endregion

		#region Painting

		private void UpdateScrollBars()
		{
			if (rowList == null)
			{
				EnsureRowList();
			}
			int width = showRowHeaders ? RowHeaderWidth : 0;
			foreach (Column c in columns)
			{
				if (c.Active) width += c.Width;
			}
			int rows = rowList.Count - FirstRowIndex;
			vScroll.Visible = rows > (ClientSize.Height - HeaderHeight) / rowHeight;
			hScroll.Visible = width > DataWidth;
			vScroll.Visible = rows > PageRows;
			vScroll.Bounds = new Rectangle(ClientSize.Width - vScroll.Width, 0, vScroll.Width, DataBottom);
			hScroll.Bounds = new Rectangle(0, ClientSize.Height - hScroll.Height, DataWidth, hScroll.Height);
			vScroll.Minimum = FirstRowIndex;
			vScroll.Maximum = Math.Max(FirstRowIndex, rowList.Count - 1);
			vScroll.LargeChange = PageRows;
			vScroll.Value = Math.Max(vScroll.Minimum, Math.Min(topRowIndex, vScroll.Maximum));
			hScroll.Maximum = Math.Max(0, width);
			hScroll.LargeChange = Math.Max(1, DataWidth);
			if (!hScroll.Visible)
			{
				hScroll.Value = 0;
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			RowsChanged();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			EnsureRowList();
			List<KeyValuePair<Column, int>> display = DisplayColumns();
			g.SetClip(new Rectangle(0, 0, DataWidth, DataBottom));
			bool widthsChanged = false;
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.Trimming = StringTrimming.EllipsisCharacter;
				int top = TopRowIndex;
				for (int i = top; i < rowList.Count && i <= top + PageRows; i++)
				{
					widthsChanged |= PaintRow(g, rowList[i], HeaderHeight + (i - top) * rowHeight, display, format);
				}
				if (showColumnHeaders)
				{
					PaintHeader(g, display, format);
				}
			}
			if (widthsChanged)
			{
				RowsChanged();
			}
		}

		private bool PaintRow(Graphics g, Row row, int y, List<KeyValuePair<Column, int>> display, StringFormat format)
		{
			bool widthsChanged = false;
			ObjectRowBinding binding = BindingOf(row);
			bool selected = selectedRows.Contains(row);
			Style selectedStyle = Focused
				? Style.Resolve(RowSelectedStyle, new Style { BackColor = SystemColors.Highlight, ForeColor = SystemColors.HighlightText })
				: Style.Resolve(RowSelectedUnfocusedStyle, new Style { BackColor = SystemColors.Control, ForeColor = SystemColors.ControlText });
			bool even = row.RowIndex % 2 == 0;
			foreach (KeyValuePair<Column, int> c in display)
			{
				Column column = c.Key;
				Rectangle cell = new Rectangle(c.Value, y, column.Width, rowHeight);
				CellData cellData = CellDataOf(row, column, binding);
				ObjectCellBinding cellBinding = binding == null ? null : binding.CellBindings[column];
				bool highlight = selected && (SelectionMode != SelectionMode.MainCellText || column == mainColumn);
				Style style = Style.Resolve(highlight ? selectedStyle : null, even ? cellData.EvenStyle : cellData.OddStyle,
					cellBinding == null ? null : (even ? cellBinding.EvenStyle : cellBinding.OddStyle),
					cellBinding == null ? null : cellBinding.Style, binding == null ? null : binding.Style, column.CellStyle, RowStyle,
					new Style { ForeColor = ForeColor, Font = Font });
				if (!style.BackColor.IsEmpty)
				{
					using (Brush brush = new SolidBrush(Color.FromArgb(style.AlphaBlend, style.BackColor)))
					{
						g.FillRectangle(brush, cell);
					}
				}
				Rectangle text = Rectangle.Inflate(cell, -2, 0);
				if (column == mainColumn)
				{
					int indent = Indent(row);
					if (row.NumChildren > 0)
					{
						Rectangle box = new Rectangle(cell.X + indent - ExpanderSize - 3, y + (rowHeight - ExpanderSize) / 2, ExpanderSize - 1, ExpanderSize - 1);
						g.DrawRectangle(SystemPens.GrayText, box);
						g.DrawLine(SystemPens.WindowText, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
						if (!row.Expanded)
						{
							g.DrawLine(SystemPens.WindowText, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
						}
					}
					text = new Rectangle(cell.X + indent, cell.Y, Math.Max(0, cell.Width - indent - 2), cell.Height);
				}
				if (cellData.Value is bool)
				{
					ControlPaint.DrawCheckBox(g, cell.X + (cell.Width - 13) / 2, y + (rowHeight - 13) / 2, 13, 13,
						(bool)cellData.Value ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
				}
				else
				{
					format.Alignment = style.HorzAlignment;
					format.LineAlignment = style.VertAlignment;
					using (Brush brush = new SolidBrush(style.ForeColor))
					{
						g.DrawString(cellData.Text, style.Font, brush, text, format);
					}
					if (column.AutoSizePolicy != ColumnAutoSizePolicy.Manual)
					{
						int needed = (int)g.MeasureString(cellData.Text, style.Font).Width + 6 + (column == mainColumn ? Indent(row) : 0);
						if (needed > column.Width)
						{
							column.Width = needed;
							widthsChanged = true;
						}
					}
				}
				if (style.BorderWidth > 0 && !style.BorderColor.IsEmpty)
				{
					using (Pen pen = new Pen(style.BorderColor, style.BorderWidth))
					{
						g.DrawRectangle(pen, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
					}
				}
				g.DrawLine(SystemPens.ControlLight, cell.Right - 1, cell.Y, cell.Right - 1, cell.Bottom - 1);
			}
			if (showRowHeaders)
			{
				Rectangle header = new Rectangle(0, y, RowHeaderWidth, rowHeight);
				ControlPaint.DrawButton(g, header, ButtonState.Normal);
				if (row == focusRow)
				{
					int cy = y + rowHeight / 2;
					g.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(4, cy - 4), new Point(8, cy), new Point(4, cy + 4) });
				}
			}
			return widthsChanged;
		}

		private void PaintHeader(Graphics g, List<KeyValuePair<Column, int>> display, StringFormat format)
		{
			Rectangle bar = new Rectangle(0, 0, DataWidth, HeaderHeight);
			g.FillRectangle(SystemBrushes.Control, bar);
			foreach (KeyValuePair<Column, int> c in display)
			{
				Column column = c.Key;
				Rectangle cell = new Rectangle(c.Value, 0, column.Width, HeaderHeight);
				ControlPaint.DrawButton(g, cell, column == pressedHeader ? ButtonState.Pushed : ButtonState.Normal);
				Style style = Style.Resolve(column.HeaderStyle, new Style { ForeColor = SystemColors.ControlText, Font = Font });
				Rectangle text = Rectangle.Inflate(cell, -4, 0);
				if (column.Icon != null)
				{
					g.DrawIcon(column.Icon, new Rectangle(text.X, (HeaderHeight - 16) / 2, 16, 16));
					text = new Rectangle(text.X + 18, text.Y, Math.Max(0, text.Width - 18), text.Height);
				}
				if (column == sortColumn)
				{
					int ax = cell.Right - 12, ay = HeaderHeight / 2;
					Point[] arrow = column.SortDirection == ListSortDirection.Ascending
						? new Point[] { new Point(ax, ay + 2), new Point(ax + 8, ay + 2), new Point(ax + 4, ay - 2) }
						: new Point[] { new Point(ax, ay - 2), new Point(ax + 8, ay - 2), new Point(ax + 4, ay + 2) };
					g.FillPolygon(SystemBrushes.ControlDark, arrow);
					text.Width = Math.Max(0, text.Width - 12);
				}
				format.Alignment = style.HorzAlignment;
				format.LineAlignment = StringAlignment.Center;
				using (Brush brush = new SolidBrush(style.ForeColor))
				{
					g.DrawString(column.Caption ?? "", style.Font, brush, text, format);
				}
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		#endregion

		#region Mouse and keyboard

		private Column ResizeBorderAt(int x)
		{
			foreach (KeyValuePair<Column, int> c in DisplayColumns())
			{
				if (c.Key.Resizable && Math.Abs(x - (c.Value + c.Key.Width)) <= 3)
				{
					return c.Key;
				}
			}
			return null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			EndEdit();
			if (e.Y < HeaderHeight)
			{
				if (e.Button == MouseButtons.Left)
				{
					resizeColumn = ResizeBorderAt(e.X);
					if (resizeColumn != null)
					{
						resizeStartX = e.X;
						resizeStartWidth = resizeColumn.Width;
					}
					else
					{
						Column column = ColumnAt(e.X);
						pressedHeader = column != null && column.Sortable ? column : null;
						Invalidate();
					}
				}
				return;
			}
			Row row = RowAt(e.Y);
			Column cellColumn = ColumnAt(e.X);
			if (row == null)
			{
				return;
			}
			if (e.Button == MouseButtons.Left && cellColumn == mainColumn && row.NumChildren > 0)
			{
				int left = 0;
				foreach (KeyValuePair<Column, int> c in DisplayColumns())
				{
					if (c.Key == cellColumn) left = c.Value;
				}
				int boxRight = left + Indent(row) - 3;
				if (e.X >= boxRight - ExpanderSize - 2 && e.X <= boxRight + 1)
				{
					row.Expanded = !row.Expanded;
					return;
				}
			}
			if (e.Button == MouseButtons.Left || !selectedRows.Contains(row))
			{
				SelectByUser(row, ModifierKeys);
			}
			if (e.Button == MouseButtons.Left)
			{
				CellClick?.Invoke(this, EventArgs.Empty);
				if (cellColumn != null && cellColumn.CellEditor != null && cellColumn.CellEditor.Control != null && ModifierKeys == Keys.None)
				{
					BeginEdit(row, cellColumn);
				}
			}
		}

		/// <summary>The tooltip's timers go with the tree.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				toolTip.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (resizeColumn != null)
			{
				resizeColumn.Width = resizeStartWidth + e.X - resizeStartX;
				RowsChanged();
				return;
			}
			bool onHeader = e.Y < HeaderHeight;
			Cursor = onHeader && ResizeBorderAt(e.X) != null ? Cursors.VSplit : Cursors.Default;
			Column column = onHeader ? ColumnAt(e.X) : null;
			string tip = column == null ? null : column.ToolTip;
			if (tip != toolTipText)
			{
				toolTipText = tip;
				toolTip.SetToolTip(this, tip);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			resizeColumn = null;
			if (pressedHeader != null)
			{
				Column column = pressedHeader;
				pressedHeader = null;
				if (e.Y < HeaderHeight && ColumnAt(e.X) == column)
				{
					SortBy(column, sortColumn == column && column.SortDirection == ListSortDirection.Ascending
						? ListSortDirection.Descending : (sortColumn == column ? ListSortDirection.Ascending : column.SortDirection));
				}
				Invalidate();
			}
			if (e.Button == MouseButtons.Right)
			{
				ShowContextMenu(e.Location);
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			Row row = RowAt(e.Y);
			if (row == null || e.Button != MouseButtons.Left)
			{
				return;
			}
			CellDoubleClick?.Invoke(this, EventArgs.Empty);
			if (ColumnAt(e.X) == mainColumn && row.NumChildren > 0)
			{
				row.Expanded = !row.Expanded;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			TopRowIndex -= e.Delta / 120 * 3;
		}

		private void ShowContextMenu(Point p)
		{
			if (p.Y < HeaderHeight)
			{
				headerMenuColumn = ColumnAt(p.X);
				if (headerContextMenu == null)
				{
					return;
				}
				foreach (MenuItem item in headerContextMenu.MenuItems)
				{
					string tag = item.Tag as string;
					if (tag == "pinnedMenuItem")
					{
						item.Checked = headerMenuColumn != null && headerMenuColumn.Pinned;
					}
					else if (tag == "sortAscendingMenuItem" || tag == "sortDescendingMenuItem")
					{
						item.Enabled = headerMenuColumn != null && headerMenuColumn.Sortable;
					}
				}
				headerContextMenu.Show(this, p);
				return;
			}
			ContextMenu menu = RowMenu(RowAt(p.Y));
			if (menu != null)
			{
				menu.Show(this, p);
			}
			else if (ContextMenuStrip != null)
			{
				ContextMenuStrip.Show(this, p);
			}
		}

		// a command key runs the item with that shortcut in the menu that the selected row would
		// show (the GetContextMenu answer, else ContextMenu), as a click on the shown menu would:
		// the menu's Popup first, then the item if it is enabled
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			ContextMenu menu = RowMenu(SelectedRow);
			MenuItem item = menu == null ? null : ShortcutItem(menu.MenuItems, (Shortcut)keyData);
			if (item != null)
			{
				typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { EventArgs.Empty });
				if (item.Enabled)
				{
					item.PerformClick();
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		// the menu a row shows: the GetContextMenu answer, else ContextMenu
		private ContextMenu RowMenu(Row row)
		{
			GetContextMenuEventArgs args = new GetContextMenuEventArgs(row, ContextMenu);
			GetContextMenu?.Invoke(this, args);
			return args.ContextMenu;
		}

		private static MenuItem ShortcutItem(Menu.MenuItemCollection items, Shortcut key)
		{
			foreach (MenuItem item in items)
			{
				MenuItem found = item.Shortcut == key ? item : ShortcutItem(item.MenuItems, key);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_CONTEXTMENU = 0x7B;
			if (m.Msg == WM_CONTEXTMENU)
			{
				// right clicks are handled on mouse up; only the keyboard's menu key arrives here
				if (m.LParam.ToInt64() == -1)
				{
					Row row = SelectedRow;
					int y = row != null && row.RowIndex >= TopRowIndex ? HeaderHeight + (row.RowIndex - TopRowIndex) * rowHeight : HeaderHeight;
					ShowContextMenu(new Point(20, y + rowHeight / 2));
				}
				return;
			}
			base.WndProc(ref m);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
				case Keys.Home: case Keys.End: case Keys.PageUp: case Keys.PageDown:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			EnsureRowList();
			Row row = SelectedRow;
			int index = row == null ? TopRowIndex - 1 : row.RowIndex;
			switch (e.KeyCode)
			{
				case Keys.Up: index--; break;
				case Keys.Down: index++; break;
				case Keys.PageUp: index -= PageRows; break;
				case Keys.PageDown: index += PageRows; break;
				case Keys.Home: index = FirstRowIndex; break;
				case Keys.End: index = rowList.Count - 1; break;
				case Keys.Right: case Keys.Add:
					if (row != null) row.Expanded = true;
					return;
				case Keys.Left: case Keys.Subtract:
					if (row != null && row.Expanded) row.Expanded = false;
					else if (row != null && row.ParentRow != null && row.ParentRow.RowIndex >= FirstRowIndex) SelectByUser(row.ParentRow, Keys.None);
					return;
				default:
					return;
			}
			index = Math.Max(FirstRowIndex, Math.Min(index, rowList.Count - 1));
			if (index >= 0 && index < rowList.Count)
			{
				SelectByUser(rowList[index], e.Modifiers & Keys.Shift);
			}
			e.Handled = true;
		}

		#endregion

		#region ISupportInitialize

		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			HeaderContextMenu = headerContextMenu;
			foreach (CellEditor editor in Editors)
			{
				if (editor.Control != null && editor.Control.Parent != this)
				{
					editor.Control.Visible = false;
					Controls.Add(editor.Control);
				}
			}
			ResumeLayout(true);
		}

		#endregion
	}

	/// <summary>The selected rows of a tree; changes raise the tree's SelectionChanged.</summary>
	public class RowSelectionList : IEnumerable
	{
		private readonly VirtualTree tree;
		private readonly List<Row> rows = new List<Row>();

		internal RowSelectionList(VirtualTree tree)
		{
			this.tree = tree;
		}

		internal int Count { get { return rows.Count; } }

		internal Row this[int index] { get { return rows[index]; } }

		internal List<Row> Rows { get { return rows; } }

		internal bool Contains(Row row)
		{
			return rows.Contains(row);
		}

		internal void Add(Row row)
		{
			if (!rows.Contains(row))
			{
				rows.Add(row);
				tree.OnSelectionChanged();
			}
		}

		internal void Remove(Row row)
		{
			if (rows.Remove(row))
			{
				tree.OnSelectionChanged();
			}
		}

		public void Clear()
		{
			if (rows.Count > 0)
			{
				rows.Clear();
				tree.OnSelectionChanged();
			}
		}

		internal void SetOnly(Row row)
		{
			if (row == null ? rows.Count == 0 : rows.Count == 1 && rows[0] == row)
			{
				return;
			}
			rows.Clear();
			if (row != null)
			{
				rows.Add(row);
			}
			tree.OnSelectionChanged();
		}

		internal void SetRange(List<Row> range)
		{
			rows.Clear();
			rows.AddRange(range);
			tree.OnSelectionChanged();
		}

		internal void ClearSilently()
		{
			rows.Clear();
		}

		internal void RemoveSilently(Row row)
		{
			rows.Remove(row);
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Row>(rows).GetEnumerator();
		}
	}
}
