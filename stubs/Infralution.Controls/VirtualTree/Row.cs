// Stand-in for the row of a commercial tree-grid control (Infralution.Controls.VirtualTree),
// which no registry serves. Written from its callers in this repository, with only the members
// they call. A row holds one item; its children are asked from the tree (GetChildren) when first
// needed and kept until the next UpdateRows.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infralution.Controls.VirtualTree
{
	public class Row
	{
		public delegate void ExpandProgressHandler(Row row, ref bool cancel);

		/// <summary>Raised for each row that ExpandChildren expands; a handler may cancel the rest.</summary>
		public static event ExpandProgressHandler ExpandProgress;

		private readonly VirtualTree tree;
		private readonly Row parentRow;
		private readonly object item;
		private IList childItems;
		private List<Row> childRows;
		internal bool expanded;
		internal int rowIndex = -1;

		internal Row(VirtualTree tree, Row parentRow, object item)
		{
			this.tree = tree;
			this.parentRow = parentRow;
			this.item = item;
		}

		public VirtualTree Tree { get { return tree; } }
		public Row ParentRow { get { return parentRow; } }
		public object Item { get { return item; } }

		/// <summary>Nesting level: 0 for the root row.</summary>
		public int Level { get { return parentRow == null ? 0 : parentRow.Level + 1; } }

		/// <summary>The items from the root's child down to this row (empty for the root).</summary>
		public IList Path
		{
			get
			{
				ArrayList path = new ArrayList();
				for (Row row = this; row.parentRow != null; row = row.parentRow)
				{
					path.Insert(0, row.item);
				}
				return path;
			}
		}

		/// <summary>Index of the row among the rows shown when expanded (the root is 0), or -1.</summary>
		public int RowIndex
		{
			get
			{
				tree.EnsureRowList();
				return rowIndex;
			}
		}

		public IList ChildItems
		{
			get
			{
				LoadChildren();
				return childItems;
			}
		}

		public int NumChildren
		{
			get
			{
				LoadChildren();
				return childRows.Count;
			}
		}

		public Row ChildRowByIndex(int index)
		{
			LoadChildren();
			return childRows[index];
		}

		public bool Expanded
		{
			get { return expanded; }
			set
			{
				if (expanded != value)
				{
					expanded = value;
					tree.RowsChanged();
				}
			}
		}

		public void ExpandChildren(bool recursive)
		{
			bool cancel = false;
			ExpandChildren(recursive, ref cancel);
			tree.RowsChanged();
		}

		private void ExpandChildren(bool recursive, ref bool cancel)
		{
			for (int i = 0; i < NumChildren && !cancel; i++)
			{
				Row child = childRows[i];
				if (child.NumChildren == 0)
				{
					continue;
				}
				child.expanded = true;
				ExpandProgress?.Invoke(child, ref cancel);
				if (recursive)
				{
					child.ExpandChildren(true, ref cancel);
				}
			}
		}

		public void CollapseChildren(bool recursive)
		{
			if (childRows != null)
			{
				foreach (Row child in childRows)
				{
					child.expanded = false;
					if (recursive)
					{
						child.CollapseChildren(true);
					}
				}
			}
			tree.RowsChanged();
		}

		/// <summary>Expands the ancestors and scrolls the tree so that the row shows.</summary>
		public void EnsureVisible()
		{
			for (Row row = parentRow; row != null; row = row.parentRow)
			{
				if (!row.expanded)
				{
					row.expanded = true;
					tree.RowsChanged();
				}
			}
			tree.ScrollIntoView(this);
		}

		internal bool ChildrenLoaded { get { return childRows != null; } }

		internal List<Row> LoadedChildren { get { return childRows; } }

		private void LoadChildren()
		{
			if (childRows != null)
			{
				return;
			}
			childItems = tree.FetchChildren(this) ?? new ArrayList();
			childRows = new List<Row>(childItems.Count);
			foreach (object child in childItems)
			{
				childRows.Add(new Row(tree, this, child));
			}
		}

		/// <summary>
		/// Asks the children again. Rows whose item is still there are kept, with their expansion,
		/// and refreshed in turn if they were expanded; the others are dropped.
		/// </summary>
		internal void Reload()
		{
			if (childRows == null)
			{
				return;
			}
			List<Row> oldRows = childRows;
			childRows = null;
			LoadChildren();
			for (int i = 0; i < childRows.Count; i++)
			{
				int old = oldRows.FindIndex(r => Equals(r.item, childRows[i].item));
				if (old >= 0)
				{
					childRows[i] = oldRows[old];
					oldRows.RemoveAt(old);
					if (childRows[i].expanded)
					{
						childRows[i].Reload();
					}
					else
					{
						childRows[i].childRows = null;
					}
				}
			}
		}

		internal bool IsAttached
		{
			get
			{
				Row row = this;
				while (row.parentRow != null)
				{
					if (row.parentRow.childRows == null || !row.parentRow.childRows.Contains(row))
					{
						return false;
					}
					row = row.parentRow;
				}
				return row == tree.RootRow;
			}
		}
	}
}
