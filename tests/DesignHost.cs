using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.UI.Design;

namespace Dundas.Olap.Tests
{
    /// <summary>
    /// Stand-in for the property grid and the page designer around a converter or editor: the
    /// edited object, its property and the page's components; the editor service runs a script on
    /// a drop-down or form and returns at once, so nothing modal is opened; the page designer's
    /// URL picker answers with PickUrl.
    /// </summary>
    sealed class DesignHost : ITypeDescriptorContext, IWindowsFormsEditorService, IWebFormsBuilderUIService
    {
        public object Instance { get; set; }
        public PropertyDescriptor PropertyDescriptor { get; set; }
        public IContainer Container { get; set; }
        public Action<Control> DropDown { get; set; }
        public Func<Form, DialogResult> Dialog { get; set; }
        public bool Closed { get; private set; }
        public Func<string, string> PickUrl { get; set; }
        /// <summary>The page designer's services (designer host, change service), if any.</summary>
        public IServiceProvider Page { get; set; }
        /// <summary>Changes the grid was told of.</summary>
        public int Changes { get; private set; }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService) || serviceType == typeof(IWebFormsBuilderUIService) && PickUrl != null)
                return this;
            return Page == null ? null : Page.GetService(serviceType);
        }

        string IWebFormsBuilderUIService.BuildColor(Control owner, string initialColor) { return initialColor; }
        string IWebFormsBuilderUIService.BuildUrl(Control owner, string initialUrl, string baseUrl, string caption, string filter, UrlBuilderOptions options)
        {
            return PickUrl(initialUrl);
        }

        public void DropDownControl(Control control)
        {
            Closed = false;
            control.CreateControl();
            DropDown?.Invoke(control);
        }

        public void CloseDropDown() { Closed = true; }

        public DialogResult ShowDialog(Form dialog)
        {
            dialog.Show();
            DialogResult result = Dialog == null ? DialogResult.Cancel : Dialog(dialog);
            dialog.DialogResult = result;
            dialog.Hide();
            return result;
        }

        public bool OnComponentChanging() { return true; }
        public void OnComponentChanged() { Changes++; }

        /// <summary>A design-time class of the product, made by its type name.</summary>
        public static T Make<T>(string typeName, params object[] args)
        {
            Type type = typeof(WebUIControls.Chart).Assembly.GetType(typeName, true);
            return (T)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, args, null);
        }
    }
}
