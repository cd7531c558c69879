#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using Infralution.Controls;
using Infralution.Controls.VirtualTree;

#endregion

namespace App.Ui
{
	/// <summary>
	/// Virtual tree that can automatically scroll the main column to the visible nesting level
	/// </summary>
	public class CallHistoryTree : Infralution.Controls.VirtualTree.VirtualTree
	{
		#region Constructors and disposer

		/// <summary>
		/// Default constructor
		/// </summary>
		public CallHistoryTree()
		{
            RowSelectedUnfocusedStyle.BackColor = Color.DimGray;
            RowSelectedUnfocusedStyle.ForeColor = System.Drawing.SystemColors.ControlLightLight;

            SelectionMode = Infralution.Controls.VirtualTree.SelectionMode.One;

		}
		#endregion



        #region Properties
 
        /// <summary>
		/// Get/set the title of the Column Customize Dialog
		/// </summary>
		public string ColumnCustomizeFormTitle 
		{
			get
			{
				return columnCustomizeFormTitle;
			}
			set
			{
                columnCustomizeFormTitle = value;
			}
		}


        public override void ShowColumnCustomizeForm()
		{
			// The dialog is created once and reused, so changing the title after the first call
			// does not affect it.
			if (columnCustomizeForm == null) 
			{
				columnCustomizeForm = new ColumnCustomizeForm();
                columnCustomizeForm.Text = ColumnCustomizeFormTitle;
                columnCustomizeForm.Tree = this;
				columnCustomizeForm.StartPosition = FormStartPosition.Manual;
				// The tree must already be on a form by the first call, because the owner is used
				// to position the dialog and a null owner throws on the next line.
				columnCustomizeForm.Owner = FindForm();
				columnCustomizeForm.Location = columnCustomizeForm.Owner.PointToScreen(new Point(Right-columnCustomizeForm.Width, Bottom-columnCustomizeForm.Height));
			}
			columnCustomizeForm.Show();
		}

        /// <summary>
        /// Get the Reset to default records context menu item
        /// </summary>
        public Infralution.Controls.EnhancedMenuItem ContextMenuResetToDefaults
        {
            get
            {
                // This stays null until the header context menu has been created.
                return resetMenuItem;
            }

        }

        protected override global::System.Windows.Forms.ContextMenu CreateHeaderContextMenu(bool addMenusToDesigner)
        {
            ContextMenu menu = base.CreateHeaderContextMenu(addMenusToDesigner);
            AddSeparator(menu, "separator1MenuItem", addMenusToDesigner);
            // Added after the base items and the separator, so Reset To Default is always the last
            // item in the header menu.
            resetMenuItem = AddMenuItem(menu, "resetMenuItem", "Reset To Default", null, addMenusToDesigner);

            return menu;
        }

        /// <summary>
		/// Add a menu item tag with a name and created from the resource tag in the class
		/// </summary>
		/// <param name="menu">the menu to add the item to</param>
		/// <param name="menuItem">the unique name of the menu item</param>
		/// <param name="text">the text to use in the menu</param>
		/// <param name="iconResource">the name of the resource for the icon associated with this menu (can be null if no icon)</param>
		/// <param name="addToDesignerContainer">flag to indicate that we should add the component to the designer container</param>
		private Infralution.Controls.EnhancedMenuItem AddMenuItem(ContextMenu menu, string menuItem, string text, string iconResource, bool addToDesignerContainer)
		{
			// create a menu item with an icon (or not if iconResource is null 
			Icon icon = null;
			if (iconResource != null)
			{
				// The icon comes from the resources of the Virtual Tree library assembly, not this
				// one.
				icon = new Icon(typeof(Infralution.Controls.VirtualTree.VirtualTree), iconResource);
			}

			Infralution.Controls.EnhancedMenuItem item = new Infralution.Controls.EnhancedMenuItem(text, icon);
			item.Tag = menuItem;
			if (icon != null)
			{
				item.IconSize = icon.Width;
			}
			menu.MenuItems.Add(item);
            if (addToDesignerContainer)
            {
                AddToContainer(item, menuItem);
            }

			return item;
		}


		/// <summary>
		/// Add a menu item separator to the context menu
		/// </summary>
		/// <param name="menu">the menu to add to</param>
		/// <param name="menuName">the menu name of the new item</param>
		private void AddSeparator(ContextMenu menu, string menuName, bool addToDesignerContainer)
		{
			// create a menu item separator
			MenuItem separator = new MenuItem("-");
			menu.MenuItems.Add(separator);
            if (addToDesignerContainer)
            {
                AddToContainer(separator, menuName);
            }
		}

        /// <summary>
		/// Get/set the minimum visible nesting levels 
		/// </summary>
		/// <remarks>
		/// Setting Int32.MaxValue leaves the current level unchanged.
		/// </remarks>
		public int MinLevel
		{
			get
			{
				return minLevel;
			}
			set
			{
                // Int32.MaxValue means no level was found, so the old level is kept and the offset
                // below is still reapplied. For example, MinLevel 2 with IndentWidth 16 shifts the
                // main column by 32 pixels.
                if (value < Int32.MaxValue)
                {
                    minLevel = value;
                }
                MainColumnScrollOffsetX = MinLevel * IndentWidth;                
			}
		}

        /// <summary>
        /// Get/set whether MinLevel is recalculated automatically when painting
        /// </summary>
        public bool AllowAutoScrollMainColumn
        {
            get

            {
                return allowAutoScrolllMainColumn;

            }
            set
            {
                allowAutoScrolllMainColumn = value;
            }
        }

        public override Column MainColumn
        {
            set
            {
                base.MainColumn = value;
            }
            get
            {
                return base.MainColumn;
            }
        }


		/// <summary>
		/// Override the paint event so that we automatically scroll the main column
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
            // This runs before the base paint so the new scroll offset shows up in the same frame.
            UpdateMinLevel();
			// base class paint event
			base.OnPaint(e);
		}


        /// <summary>
        /// Recalculate the minimum nesting level of the visible rows
        /// </summary>
        public void UpdateMinLevel()
        {
            // This is off by default, and while it is off MinLevel keeps whatever value was set by
            // hand.
            if (AllowAutoScrollMainColumn)
            {
                // Main column automatically scroll base on the current view
                int minLevel = Int32.MaxValue;
                int topRowIndex = this.TopRowIndex;
                // The inclusive bound takes one row past NumVisibleRows to include a partly shown
                // row, and LastRowIndex caps it at the end of the list.
                for (int i = topRowIndex, n = System.Math.Min(topRowIndex + NumVisibleRows, LastRowIndex); i <= n; i++)
                {
                    Row row = this.GetVisibleRow(i);
                    // The root row is skipped and levels shift down by one, so a Level 1 row
                    // counts as 0 and a Level 3 row as 2.
                    if (row != null && row != this.RootRow && row.Level - 1 < minLevel)
                    {
                        minLevel = Math.Min(minLevel, row.Level - 1);
                    }
                }
                // If no row qualifies, this passes Int32.MaxValue, which leaves MinLevel
                // unchanged.
                MinLevel = minLevel;
            }
        }
		/// <summary>
		/// Override the mouse wheel - this actually responds faster if we paint before we wait for other
		/// messages (in particular the WM_MOUSEMOVE due to the mouse wheel)
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			// update before we handle waiting messages
			Update();
		}

        public override void UpdateRows()
        {
            this.UpdateRows(true);
            
            // If no row is visible, the root row is scrolled into view and layout is redone.
            if (NumVisibleRows == 0 && this.RootRow != null)
            {
                // ensure the root row is visible
                this.RootRow.EnsureVisible(); 
                this.PerformLayout(); 
            }
        }

        public override void UpdateRows(bool refresh)
        {
            // base.UpdateRows() is a non-virtual call, so it does not recurse back into the
            // override above.
            base.UpdateRows();
            
            if (refresh)
            {                
                Refresh();
                this.PerformLayout();
            }
        }

        #endregion



        		#region Member variables
        
		private   ColumnCustomizeForm columnCustomizeForm = null;
		private   string columnCustomizeFormTitle = "Customize Columns";
        private EnhancedMenuItem resetMenuItem = null; 
        
		private   int minLevel = 0;			// the minimum visible nested level in the control
        private    bool allowAutoScrolllMainColumn = false;
        
        #endregion	
	}
}
