using Infralution.Controls.VirtualTree;

namespace App.Ui
{
    /// <summary>
    /// The source view's tree: a CallHistoryTree whose rows and cells are asked through
    /// ChildrenRequired and CellDataRequired.
    /// </summary>
    public class SourceTreeControl : CallHistoryTree
    {
        /// <summary>
        /// The rows are the lines of the file below a hidden root, so a row's index is its line
        /// number.
        /// </summary>
        public SourceTreeControl()
        {
            ShowRootRow = false;
        }

        public event GetChildrenHandler ChildrenRequired
        {
            add { GetChildren += value; }
            remove { GetChildren -= value; }
        }

        public event GetCellDataHandler CellDataRequired
        {
            add { GetCellData += value; }
            remove { GetCellData -= value; }
        }
    }
}
