using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI.Design;

namespace ChartCommands
{
	/// <summary>
	/// URL editor of string properties: opens the page designer's URL picker on the current value.
	/// </summary>
	internal class UrlTypeEditor : UITypeEditor
	{
		/// <summary>Caption of the URL picker.</summary>
		protected virtual string Caption
		{
			get { return "Select URL"; }
		}

		/// <summary>File filter of the URL picker.</summary>
		protected virtual string Filter
		{
			get { return "All Files (*.*)|*.*"; }
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Returns the URL picked, or the value unchanged when the picker is cancelled or the host
		/// has none.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWebFormsBuilderUIService builder = this.GetBuilder(context, provider);
			if (builder == null)
			{
				return value;
			}
			string url = builder.BuildUrl(null, value as string ?? string.Empty, string.Empty, this.Caption, this.Filter, UrlBuilderOptions.None);
			return url ?? value;
		}

		/// <summary>
		/// Gets the host's URL picker from the provider.
		/// </summary>
		protected virtual IWebFormsBuilderUIService GetBuilder(ITypeDescriptorContext context, IServiceProvider provider)
		{
			return provider == null ? null : provider.GetService(typeof(IWebFormsBuilderUIService)) as IWebFormsBuilderUIService;
		}
	}
}

namespace Dundas.Olap.WebUIControls.Design
{
	/// <summary>
	/// URL editor of the items of a collection. A collection editor's property grid may not pass
	/// the host's services on, so the picker is also looked up through the context.
	/// </summary>
	internal class CollectionItemUrlEditor : ChartCommands.UrlTypeEditor
	{
		protected override IWebFormsBuilderUIService GetBuilder(ITypeDescriptorContext context, IServiceProvider provider)
		{
			IWebFormsBuilderUIService builder = base.GetBuilder(context, provider);
			if (builder == null && context != null)
			{
				builder = context.GetService(typeof(IWebFormsBuilderUIService)) as IWebFormsBuilderUIService;
			}
			return builder;
		}
	}
}
