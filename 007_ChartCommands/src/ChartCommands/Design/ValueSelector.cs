using System;
using System.Windows.Forms;

namespace ChartCommands
{
	/// <summary>
	/// Drop-down of ValueDropDownEditor: a number box with an OK button. OK, or Enter in the box,
	/// reports the value as chosen.
	/// </summary>
	internal class ValueSelector : UserControl
	{
		private NumericUpDown valueBox;
		private Button okButton;
		private EventHandler valueSelected;

		public ValueSelector()
		{
			this.valueBox = new NumericUpDown();
			this.valueBox.Minimum = int.MinValue;
			this.valueBox.Maximum = int.MaxValue;
			this.valueBox.SetBounds(4, 4, 80, 20);
			this.valueBox.KeyDown += new KeyEventHandler(this.OnValueKeyDown);
			this.okButton = new Button();
			this.okButton.Text = "OK";
			this.okButton.SetBounds(88, 3, 44, 22);
			this.okButton.Click += new EventHandler(this.OnOk);
			this.Controls.Add(this.valueBox);
			this.Controls.Add(this.okButton);
			this.Size = new System.Drawing.Size(136, 29);
		}

		/// <summary>
		/// Sets the handler called when a value is chosen.
		/// </summary>
		public void SetValueSelectedHandler(EventHandler handler)
		{
			this.valueSelected = handler;
		}

		/// <summary>
		/// Sets the value shown.
		/// </summary>
		public void SetValue(int value)
		{
			this.valueBox.Value = value;
		}

		/// <summary>
		/// Gets the value shown.
		/// </summary>
		public int GetValue()
		{
			return (int)this.valueBox.Value;
		}

		private void OnValueKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				this.OnOk(sender, EventArgs.Empty);
			}
		}

		private void OnOk(object sender, EventArgs e)
		{
			if (this.valueSelected != null)
			{
				this.valueSelected(this, EventArgs.Empty);
			}
		}
	}
}
