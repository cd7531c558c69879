// Stand-in for the small controls of a commercial Windows Forms control library (namespace
// Infralution.Controls), which no registry serves. Written from its callers in this repository,
// over plain Windows Forms, with only the members they call.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Controls
{
	/// <summary>
	/// A push button; the stand-in draws it as a plain button, and draws the text over the whole
	/// button where it is too low for the plain button's text margins.
	/// </summary>
	public class ThemedButton : Button
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (Image == null && ClientSize.Height - 8 < Font.Height)
				TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText);
		}
	}

	/// <summary>A menu item that carries an icon.</summary>
	public class EnhancedMenuItem : MenuItem
	{
		public EnhancedMenuItem()
		{
		}

		public EnhancedMenuItem(string text, Icon icon) : base(text)
		{
			Icon = icon;
		}

		public Icon Icon { get; set; }

		public int IconSize { get; set; } = 16;
	}

	/// <summary>
	/// An edit box for a value of any type: the value is shown as text and the edited text is
	/// turned back into the value's type by its type converter.
	/// </summary>
	public class UniversalEditBox : UserControl
	{
		private readonly TextBox textBox = new TextBox();
		private object value;

		public event EventHandler ValueChanged;

		public UniversalEditBox()
		{
			textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			textBox.Dock = DockStyle.Fill;
			textBox.KeyDown += delegate (object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return)
				{
					Commit();
				}
			};
			textBox.Leave += delegate { Commit(); };
			Controls.Add(textBox);
		}

		public new System.Windows.Forms.BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}

		/// <summary>Whether a preview of the value is drawn beside the text; the stand-in draws none.</summary>
		public bool ShowPreview { get; set; } = true;

		public object Value
		{
			get { return value; }
			set
			{
				this.value = value;
				textBox.Text = Convert.ToString(value);
			}
		}

		private void Commit()
		{
			string text = textBox.Text;
			if (text == Convert.ToString(value))
			{
				return;
			}
			object newValue = text;
			if (value != null && !(value is string))
			{
				try
				{
					newValue = TypeDescriptor.GetConverter(value.GetType()).ConvertFromString(text);
				}
				catch (Exception)
				{
					textBox.Text = Convert.ToString(value);
					return;
				}
			}
			value = newValue;
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
