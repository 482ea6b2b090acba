using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ChartCommands
{
	/// <summary>
	/// Smart-tag editor of an enum property whose editor paints its values (hatch styles,
	/// palettes): a drop-down list showing each value's painted preview beside its name.
	/// </summary>
	internal class PaintValueEditorWrapper : ChartEditorWrapper
	{
		/// <summary>Width of the painted preview in each list row.</summary>
		private const int PreviewWidth = 24;

		private ChartPropertyDescriptor descriptor;
		private IWindowsFormsEditorService editorService;

		public PaintValueEditorWrapper()
		{
		}

		internal PaintValueEditorWrapper(UITypeEditor editor, ChartPropertyDescriptor descriptor)
			: base(editor, descriptor)
		{
			this.descriptor = descriptor;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Lists the enum values with their previews and returns the one clicked; the value stays
		/// unchanged when the list closes without a click.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			this.editorService = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (this.editorService == null || this.descriptor == null)
			{
				return value;
			}
			using (ListBox list = new ListBox())
			{
				list.BorderStyle = BorderStyle.None;
				list.DrawMode = DrawMode.OwnerDrawFixed;
				list.ItemHeight = 18;
				foreach (object item in Enum.GetValues(this.descriptor.PropertyType))
				{
					list.Items.Add(item);
				}
				list.Height = Math.Min(list.Items.Count, 12) * list.ItemHeight;
				list.SelectedItem = value;
				list.DrawItem += new DrawItemEventHandler(this.OnDrawItem);
				list.Click += new EventHandler(this.OnItemClick);
				this.editorService.DropDownControl(list);
				if (list.Tag != null)
				{
					value = list.Tag;
				}
			}
			return value;
		}

		/// <summary>
		/// Marks the clicked value as chosen and closes the drop-down.
		/// </summary>
		private void OnItemClick(object sender, EventArgs e)
		{
			ListBox list = (ListBox)sender;
			list.Tag = list.SelectedItem;
			this.editorService.CloseDropDown();
		}

		/// <summary>
		/// Draws a row: the value painted by the wrapped editor, then its name.
		/// </summary>
		private void OnDrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
			{
				return;
			}
			ListBox list = (ListBox)sender;
			object item = list.Items[e.Index];
			e.DrawBackground();
			Rectangle preview = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, PreviewWidth, e.Bounds.Height - 4);
			this.PaintValue(new PaintValueEventArgs(null, item, e.Graphics, preview));
			e.Graphics.DrawRectangle(SystemPens.WindowText, preview);
			using (Brush textBrush = new SolidBrush(e.ForeColor))
			{
				e.Graphics.DrawString(item.ToString(), e.Font, textBrush, preview.Right + 4, e.Bounds.Y + 2);
			}
			e.DrawFocusRectangle();
		}
	}
}
