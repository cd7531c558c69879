// Stand-in for the column, style, binding and event types of a commercial tree-grid control
// (namespace Infralution.Controls.VirtualTree), which no registry serves. Written from its callers
// in this repository, over plain Windows Forms, with only the members they call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Controls.VirtualTree
{
	public enum SelectionMode { One, MainCellText, MultiRow, MultipleRows, MultiSelection, MultiExtended }

	public enum SelectionChange { Primary, Extend, Toggle }

	public enum ColumnAutoSizePolicy { Manual, AutoIncrease, TrackContent }

	public enum CellEditorDisplayMode { OnEdit, Always, ReplaceContents }

	/// <summary>
	/// Drawing attributes. Unset attributes (empty colours, no font, no alignment) fall back to the
	/// next style in the chain: cell data, cell binding, row binding, column, tree.
	/// </summary>
	public class Style
	{
		private StringAlignment? horzAlignment;
		private StringAlignment? vertAlignment;
		private byte? alphaBlend;
		private int? borderWidth;

		public Color BackColor { get; set; } = Color.Empty;
		public Color ForeColor { get; set; } = Color.Empty;
		public Color BorderColor { get; set; } = Color.Empty;
		public Font Font { get; set; }

		public byte AlphaBlend
		{
			get { return alphaBlend ?? byte.MaxValue; }
			set { alphaBlend = value; }
		}

		public int BorderWidth
		{
			get { return borderWidth ?? 0; }
			set { borderWidth = value; }
		}

		public StringAlignment HorzAlignment
		{
			get { return horzAlignment ?? StringAlignment.Near; }
			set { horzAlignment = value; }
		}

		public StringAlignment VertAlignment
		{
			get { return vertAlignment ?? StringAlignment.Center; }
			set { vertAlignment = value; }
		}

		/// <summary>The first set value of each attribute along the chain (nulls skipped).</summary>
		internal static Style Resolve(params Style[] chain)
		{
			Style result = new Style();
			foreach (Style s in chain)
			{
				if (s == null)
				{
					continue;
				}
				if (result.BackColor.IsEmpty) result.BackColor = s.BackColor;
				if (result.ForeColor.IsEmpty) result.ForeColor = s.ForeColor;
				if (result.BorderColor.IsEmpty) result.BorderColor = s.BorderColor;
				if (result.Font == null) result.Font = s.Font;
				if (result.alphaBlend == null) result.alphaBlend = s.alphaBlend;
				if (result.borderWidth == null) result.borderWidth = s.borderWidth;
				if (result.horzAlignment == null) result.horzAlignment = s.horzAlignment;
				if (result.vertAlignment == null) result.vertAlignment = s.vertAlignment;
			}
			return result;
		}
	}

	public class Column
	{
		private int width = 100;
		private bool active = true;
		internal VirtualTree Tree;

		public string Name { get; set; }
		public string Caption { get; set; }
		public string ToolTip { get; set; }
		public Icon Icon { get; set; }

		// a column shown or hidden is drawn at once
		public bool Active
		{
			get { return active; }
			set { active = value; Tree?.Invalidate(); }
		}

		public bool Movable { get; set; } = true;
		public bool Resizable { get; set; } = true;
		public bool Sortable { get; set; } = true;
		public bool Pinned { get; set; }
		public int MinWidth { get; set; } = 10;
		public ListSortDirection SortDirection { get; set; }
		public ColumnAutoSizePolicy AutoSizePolicy { get; set; }
		public CellEditor CellEditor { get; set; }
		public Style CellStyle { get; } = new Style();
		public Style HeaderStyle { get; } = new Style();

		public int Width
		{
			get { return width; }
			set { width = Math.Max(value, MinWidth); }
		}

		public override string ToString()
		{
			return Caption ?? Name;
		}
	}

	public class ColumnList : IEnumerable
	{
		private readonly List<Column> list = new List<Column>();
		private readonly VirtualTree tree;

		internal ColumnList(VirtualTree tree)
		{
			this.tree = tree;
		}

		public int Count { get { return list.Count; } }

		public Column this[int index] { get { return list[index]; } }

		internal Column Find(string name)
		{
			return list.Find(c => c.Name == name);
		}

		public void Add(Column column)
		{
			column.Tree = tree;
			list.Add(column);
			tree.Invalidate();
		}

		internal void Move(Column column, int index)
		{
			list.Remove(column);
			list.Insert(Math.Min(index, list.Count), column);
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	/// <summary>Puts a control over a cell to edit its value.</summary>
	public class CellEditor
	{
		public Control Control { get; set; }
		public CellEditorDisplayMode DisplayMode { get; set; }
		public bool UseCellHeight { get; set; } = true;
		public bool UseCellWidth { get; set; } = true;

		public event CellEditorInitializeHandler InitializeControl;

		internal void OnInitializeControl(object sender, CellEditorInitializeEventArgs e)
		{
			InitializeControl?.Invoke(sender, e);
		}
	}

	public class CellEditorList : List<CellEditor>
	{
	}

	/// <summary>The style (and optionally the item's field) of one column for rows of a binding.</summary>
	public class ObjectCellBinding
	{
		public Column Column { get; set; }
		/// <summary>Name of the item's property that gives the cell value; null leaves it to GetCellData.</summary>
		public string Field { get; set; }
		public bool DrawPreviewBorder { get; set; } = true;
		public Style Style { get; } = new Style();
		public Style EvenStyle { get; } = new Style();
		public Style OddStyle { get; } = new Style();
	}

	public class CellBindingList : List<ObjectCellBinding>
	{
		/// <summary>The binding of the given column, or null.</summary>
		public ObjectCellBinding this[Column column]
		{
			get { return Find(b => b.Column == column); }
		}
	}

	/// <summary>How the rows chosen for it by GetBinding are drawn.</summary>
	public class ObjectRowBinding
	{
		public string Name { get; set; }
		public Style Style { get; } = new Style();
		public CellBindingList CellBindings { get; } = new CellBindingList();
	}

	public class RowBindingList : List<ObjectRowBinding>
	{
	}

	/// <summary>The value and styles of one cell, filled in by GetCellData.</summary>
	public class CellData
	{
		public CellData(Column column)
		{
			Column = column;
		}

		internal Column Column { get; private set; }
		public object Value { get; set; }
		/// <summary>Composite format for the value, as for String.Format.</summary>
		public string Format { get; set; } = "{0}";
		public Style EvenStyle { get; set; }
		public Style OddStyle { get; set; }

		internal string Text
		{
			get { return Value == null ? "" : string.Format(Format ?? "{0}", Value); }
		}
	}

	public class GetChildrenEventArgs : EventArgs
	{
		public GetChildrenEventArgs(Row row)
		{
			Row = row;
		}

		public Row Row { get; private set; }
		public IList Children { get; set; }
	}

	public class GetCellDataEventArgs : EventArgs
	{
		public GetCellDataEventArgs(Row row, Column column, CellData cellData)
		{
			Row = row;
			Column = column;
			CellData = cellData;
		}

		public Row Row { get; private set; }
		public Column Column { get; private set; }
		public CellData CellData { get; private set; }
	}

	public class SetCellValueEventArgs : EventArgs
	{
		public SetCellValueEventArgs(Row row, Column column, object value)
		{
			Row = row;
			Column = column;
			Value = value;
		}

		public Row Row { get; private set; }
		public Column Column { get; private set; }
		public object Value { get; private set; }
	}

	public class GetBindingEventArgs : EventArgs
	{
		public GetBindingEventArgs(Row row)
		{
			Row = row;
		}

		public Row Row { get; private set; }
		public ObjectRowBinding RowBinding { get; set; }
	}

	public class GetContextMenuEventArgs : EventArgs
	{
		public GetContextMenuEventArgs(Row row, ContextMenu contextMenu)
		{
			Row = row;
			ContextMenu = contextMenu;
		}

		public Row Row { get; private set; }
		public ContextMenu ContextMenu { get; set; }
	}

	public class SelectionChangingEventArgs : EventArgs
	{
		public SelectionChangingEventArgs(Row endRow, SelectionChange change)
		{
			EndRow = endRow;
			Change = change;
		}

		/// <summary>The row the user clicked or moved to.</summary>
		public Row EndRow { get; private set; }
		public SelectionChange Change { get; private set; }
	}

	public class CellEditorInitializeEventArgs : EventArgs
	{
		public CellEditorInitializeEventArgs(Row row, Column column, Control control)
		{
			Row = row;
			Column = column;
			Control = control;
		}

		public Row Row { get; private set; }
		public Column Column { get; private set; }
		public Control Control { get; private set; }
	}

	public delegate void GetChildrenHandler(object sender, GetChildrenEventArgs e);
	public delegate void GetCellDataHandler(object sender, GetCellDataEventArgs e);
	public delegate void SetCellValueHandler(object sender, SetCellValueEventArgs e);
	public delegate void GetBindingHandler(object sender, GetBindingEventArgs e);
	public delegate void GetContextMenuHandler(object sender, GetContextMenuEventArgs e);
	public delegate void SelectionChangingHandler(object sender, SelectionChangingEventArgs e);
	public delegate void CellEditorInitializeHandler(object sender, CellEditorInitializeEventArgs e);
}
