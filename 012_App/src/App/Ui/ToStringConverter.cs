using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace App.Ui
{
	public class ToStringConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext i, Type j)
		{
			return base.CanConvertTo(i, j);
		}
		public override object ConvertTo(ITypeDescriptorContext i, CultureInfo j, object k, Type l)
		{
			// Only IDisplayable values become strings; any other value or target type yields null
			// rather than deferring to the base converter.
			if (l == typeof(string) && k is IDisplayable)
			{
				return ((IDisplayable)k).ToDisplayString();
			}
			else
				return null;
		}
	} 
} // end of namespace
