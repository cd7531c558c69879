/*
 * An IComparer for rows, created through an empty constructor.
 */
using System.Collections;
using System.Windows.Forms;
using Infralution.Controls.VirtualTree;


namespace Shell
{
	public partial class RowComparer : IComparer
	{
		public RowComparer()
		{
		}
	}//end RowComparer

}//end namespace
