/*
 * Converts any object that implements IDisplayable to its display string for TypeConverter users
 * such as property grids. Every other value or target type converts to null, while CanConvertTo
 * keeps the base answer.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace App.Ui
{
	public class ToStringConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is IDisplayable)
			{
				return ((IDisplayable)value).ToDisplayString();
			}
			else
				return null;
		}
	} 
} // end of namespace
