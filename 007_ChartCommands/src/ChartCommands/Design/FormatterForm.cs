using System;
using System.Globalization;
using System.Windows.Forms;

namespace ChartCommands
{
	/// <summary>
	/// Dialog of StringEditor: picks a standard number or date-time format, or takes a custom one,
	/// and previews it on a sample value.
	/// </summary>
	internal class FormatterForm : Form
	{
		/// <summary>Standard formats offered: none, number formats, then date-time formats.</summary>
		private static readonly string[] standardFormats = { "", "N0", "N2", "C", "P", "E", "G", "d", "D", "t", "T", "g", "M", "Y" };

		private string initialFormat = string.Empty;
		private ListBox formatList;
		private TextBox formatBox;
		private Label previewLabel;

		public FormatterForm()
		{
			this.Text = "Format String";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.ClientSize = new System.Drawing.Size(260, 250);
			this.formatList = new ListBox();
			this.formatList.SetBounds(8, 8, 244, 140);
			for (int i = 0; i < standardFormats.Length; i++)
			{
				this.formatList.Items.Add(standardFormats[i].Length == 0 ? "(none)" : standardFormats[i]);
			}
			this.formatList.SelectedIndexChanged += new EventHandler(this.OnFormatPicked);
			this.formatBox = new TextBox();
			this.formatBox.SetBounds(8, 156, 244, 20);
			this.formatBox.TextChanged += new EventHandler(this.OnFormatChanged);
			this.previewLabel = new Label();
			this.previewLabel.SetBounds(8, 182, 244, 20);
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.SetBounds(96, 214, 75, 25);
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(177, 214, 75, 25);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
			this.Controls.AddRange(new Control[] { this.formatList, this.formatBox, this.previewLabel, okButton, cancelButton });
		}

		/// <summary>
		/// Gets or sets the format. It reads as the edited format once the dialog was closed with
		/// OK, and as the format it was given otherwise.
		/// </summary>
		public string SelectedFormat
		{
			get
			{
				return this.DialogResult == DialogResult.OK ? this.formatBox.Text : this.initialFormat;
			}
			set
			{
				this.initialFormat = value == null ? string.Empty : value;
				this.formatBox.Text = this.initialFormat;
			}
		}

		private void OnFormatPicked(object sender, EventArgs e)
		{
			if (this.formatList.SelectedIndex >= 0)
			{
				this.formatBox.Text = standardFormats[this.formatList.SelectedIndex];
			}
		}

		/// <summary>
		/// Shows the format applied to a number, or to a date for the date-time formats.
		/// </summary>
		private void OnFormatChanged(object sender, EventArgs e)
		{
			string format = this.formatBox.Text;
			try
			{
				bool isDate = format.Length == 1 && "dDtTgMY".IndexOf(format[0]) >= 0;
				this.previewLabel.Text = isDate
					? new DateTime(2000, 12, 31, 13, 45, 0).ToString(format, CultureInfo.CurrentCulture)
					: 12345.678.ToString(format, CultureInfo.CurrentCulture);
			}
			catch (FormatException)
			{
				this.previewLabel.Text = string.Empty;
			}
		}
	}
}
