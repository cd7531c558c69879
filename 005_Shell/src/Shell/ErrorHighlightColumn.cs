/*
 * Read-only grid text column that paints a row's text red when that row's "Category" value is
 * "Error". Paint looks up the category from the bound list for each row it draws. Edit does
 * nothing, so cells never enter edit mode. Binding the column to a grid measures the longest value
 * in the column.
 */
namespace Shell
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class ErrorHighlightColumn:System.Windows.Forms.DataGridTextBoxColumn{
		private int autofit = 0;
		private ulong clockSpeedLong;

		public ulong ClockSpeedLong
		{
			get { return clockSpeedLong; }
			set { clockSpeedLong = value; }
		}
  
		public  ErrorHighlightColumn()
		{
		}
  
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			object o = source.GetItemProperties()[this.MappingName].GetValue(source.List[rowNum]);

			// Every source this column is bound to needs a "Category" property, since each painted
			// row reads it.
			object categroyVal = source.GetItemProperties()["Category"].GetValue(source.List[rowNum]);

			if(categroyVal.ToString() == "Error")
			{
				foreBrush = new SolidBrush(Color.Red);
			}
				
			
			// Call the base class Paint procedure.
			base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
		}
  
		protected override void Edit(CurrencyManager source,int rowNum,Rectangle bounds, bool selected,string displayText,bool readOnly)
		{
			// Don't ever go into edit mode! Just show the text.
		}

		protected override void SetDataGridInColumn(DataGrid value) {
			base.SetDataGridInColumn(value);
			if (value != null && value.DataSource != null) {
				string longest = "";
				CurrencyManager source = (CurrencyManager) value.BindingContext[value.DataSource];
				// Picks the value with the most characters, not the widest in pixels; only that
				// one string is then measured in the grid's font.
				for (int i = 0; i < source.List.Count; i++) 
				{
					string val = source.GetItemProperties()[this.MappingName].GetValue(source.List[i]).ToString();
					
					if (val.Length>longest.Length) {
						longest=val;
					}
				}
				Graphics g = value.CreateGraphics();
				autofit = (int) ((g.MeasureString(longest,value.Font )).ToSize().Width);
				g.Dispose();
			}
		}
	}
  
}
