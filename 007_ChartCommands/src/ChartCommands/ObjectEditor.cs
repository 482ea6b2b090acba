using System;
using System.Data;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Dundas.Charting.WebControl.Utilities;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// Modal type editor that edits an object, or the selected item of a list, in a property grid dialog.
    /// </summary>
    internal class ObjectEditor :
        UITypeEditor
    {
        private ITypeDescriptorContext _context;
        private bool _propertyChanged;
        private bool _uiChanged;
        private ISite _site;
        private int _selectedIndex = -1;

        #region ctor
        internal ObjectEditor()
        {
        }
        #endregion ctor

        #region properties
        internal int GetSelectedIndex()
        {
            return this._selectedIndex;
        }

        internal void SetSelectedIndex(int value)
        {
            this._selectedIndex = value;
        }

        internal ITypeDescriptorContext GetDescriptorContext()
        {
            return this._context;
        }

        internal void SetDescriptorContext(ITypeDescriptorContext value)
        {
            this._context = value;
        }

        internal ISite GetSite()
        {
            return this._site;
        }

        internal void SetSite(ISite value)
        {
            this._site = value;
        }
        #endregion properties

        #region private methods
        private PropertyEditorForm createTypeEditorForm()
        {
            PropertyEditorForm form = new PropertyEditorForm(this);
            return form;
        }

        private string GetName(object value)
        {
            object obj = value;
            if( value is IList )
            {
                // in case of array
                IList list = (IList)value;
                if( this.GetSelectedIndex() != -1 && this.GetSelectedIndex() < list.Count)
                    obj = list[this.GetSelectedIndex()];
                else
                    throw new ArgumentException(SR.ExceptionSelectedIndexMustBeExplicitlySetOnThisTypeCollection);
            }

            PropertyDescriptor prp = TypeDescriptor.GetProperties(obj).Find("Name", true);
            if( prp != null )
                return obj.GetType().Name + " (" + prp.GetValue(obj) + ")";
            else
                return obj.GetType().Name;
        }
        #endregion private methods

        #region public methods

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the GetEditStyle method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The value to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ((provider != null))
            {
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if ((edSvc != null))
                {
                    this._context = context;
                    this._uiChanged = false;
                    this._propertyChanged = false;
                    PropertyEditorForm form = this.createTypeEditorForm();

                    System.ComponentModel.Design.DesignerTransaction tran = null;
                    IDesignerHost host = (IDesignerHost)this.GetDesignerService(typeof(IDesignerHost));
                    try
                    {
                        if ((host != null))
                        {
                            tran = host.CreateTransaction("Edit " + this.GetName(value));
                        }
                    }
                    catch (CheckoutException ex)
                    {
                        if (ex == CheckoutException.Canceled)
                        {
                            return value;
                        }
                        throw ex;
                    }

                    System.ComponentModel.Design.IComponentChangeService changeService = null;
                    bool commitTran = true;
                    try
                    {
                        changeService = (host != null) ? (IComponentChangeService)host.GetService(typeof(IComponentChangeService)) : null;

                        if (changeService != null)
                        {
                            changeService.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
                            changeService.ComponentChanging += new ComponentChangingEventHandler(OnComponentChanging);
                        }

                        // set the propertygrid object
                        form.SetEditedObject(value);

                        if ((form.ShowEditorDialog(edSvc) == DialogResult.OK))
                        {
                            value = form.GetEditedObject();
                            return value;
                        }

                        commitTran = false;
                    }
                    finally
                    {
                        form.SetEditedObject(null);
                        if (tran != null)
                        {
                            if (commitTran)
                            {
                                tran.Commit();
                            }
                            else
                            {
                                tran.Cancel();
                            }
                        }

                        if (changeService != null)
                        {
                            changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
                            changeService.ComponentChanging -= new ComponentChangingEventHandler(OnComponentChanging);
                        }
                        form.Dispose();
                    }
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Gets a service from the current type descriptor context.
        /// </summary>
        /// <param name="serviceType">The type of service to get.</param>
        /// <returns>The service, or null if there is no context.</returns>
        internal object GetDesignerService(Type serviceType)
        {
            if (this.GetDescriptorContext() != null)
            {
                return this.GetDescriptorContext().GetService(serviceType);
            }
            return null;
        }

        #region override of OnComponentChanged, OnComponentChanging
        /// <summary>
        /// Called when component has been changed.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnComponentChanged(object sender, ComponentChangedEventArgs args)
        {
            if (!this._propertyChanged && args.Component != this.GetDescriptorContext().Instance)
            {
                this._propertyChanged = true;
                this.GetDescriptorContext().OnComponentChanged();
            }
        }
        /// <summary>
        /// Called when component is changing.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnComponentChanging(object sender, ComponentChangingEventArgs args)
        {
            if (!this._uiChanged && args.Component != this.GetDescriptorContext().Instance)
            {
                this._uiChanged = true;
                this.GetDescriptorContext().OnComponentChanging();
            }
        }
        #endregion override of OnComponentChanged, OnComponentChanging
        #endregion public methods
    }
}
