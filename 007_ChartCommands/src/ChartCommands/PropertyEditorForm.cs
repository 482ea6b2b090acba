/*
 * Shows a PropertyGrid dialog for ObjectEditor, which is its owner and supplies the selected list
 * index, the site and the designer services. SetEditedObject stores the object and refills the
 * grid and caption; for an IList, the grid shows only the item at the owner's selected index. Each
 * grid edit marks the edited component's ASP.NET ControlDesigner dirty and refreshes its
 * design-time HTML. The dialog's bounds are saved in a static field when it closes and are reused
 * by the next instance.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing;

using Dundas.Charting.WebControl.Utilities;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// Dialog that edits an object, or the selected item of a list, in a property grid.
    /// </summary>
    internal class PropertyEditorForm : System.Windows.Forms.Form
    {
        #region private members

        private ObjectEditor _owner;
        private object _objectToEdit;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PropertyGrid propGrid;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Static, so it is shared by every instance; it stays Empty until some form has closed,
        /// which keeps the CenterParent start position.
        /// </summary>
        private static Rectangle _formBounds = Rectangle.Empty;
        #endregion private members

        #region public methods
        internal PropertyEditorForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // After an earlier close, the dialog reopens at the saved bounds. Manual is required
            // or CenterParent would override them.
            if (!_formBounds.IsEmpty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Bounds = _formBounds;
            }
        }

        internal PropertyEditorForm(ObjectEditor owner)
            : this()
        {
            this._owner = owner;
			// The grid resolves designer services through the owner's site.
			this.propGrid.Site = this._owner.GetSite();
        }


        internal DialogResult ShowEditorDialog(IWindowsFormsEditorService _editorService)
        {
            // Without an editor service the result is Cancel, which makes ObjectEditor cancel its
            // transaction and keep the old value.
            return (_editorService != null) ? _editorService.ShowDialog(this) : DialogResult.Cancel;
        }

        internal object GetEditedObject()
        {
            return this._objectToEdit;
        }

        internal void SetEditedObject(object value)
        {
            this._objectToEdit = value;
            // ObjectEditor passes null here when it finishes, which empties the grid.
            this.PopulatePropertyGrid();
        }

        internal int GetSelectedIndex()
        {
            // Needs the owner constructor; the parameterless one leaves _owner null.
            return _owner.GetSelectedIndex();
        }

        /// <summary>
        /// OnParentChanged override.
        /// </summary>
        /// <param name="e">EventArgs instance</param>
        protected override void OnParentChanged(EventArgs e)
        {
            // A new parent moves the form only once bounds have been saved.
            if (!_formBounds.IsEmpty && this.Parent != null)
            {
                this.Location = this.Parent.Location;
            }
        }

        #endregion public methods
        #region private methods

        private void PopulatePropertyGrid()
        {
            // Cleared first, so a null object leaves the grid empty and the caption unchanged.
            this.propGrid.SelectedObject = null;
            if( this._objectToEdit != null )
            {
                object obj = this._objectToEdit;
                if( this._objectToEdit is System.Collections.IList )
                {
                    // in case of array
                    System.Collections.IList list = (System.Collections.IList)this._objectToEdit;
                    // -1 means the index was never set. An index at or past Count is also
                    // rejected; with 3 items, index 3 throws.
                    if( this.GetSelectedIndex() != -1 && this.GetSelectedIndex() < list.Count)
                    {
                        obj = list[this.GetSelectedIndex()];
                        this.propGrid.SelectedObject = obj;
                    }
                    else
                    {
                        throw new ArgumentException(SR.ExceptionSelectedIndexMustBeExplicitlySetOnThisTypeCollection);
                    }
                }
                else
                {
                    this.propGrid.SelectedObject = obj;
                }

                // The caption is the type name plus any Name property, found case-insensitively. A
                // type Series with Name "S1" gives "Series (S1)".
                PropertyDescriptor prp = TypeDescriptor.GetProperties(obj).Find("Name", true);
                if( prp != null )
                    label1.Text = obj.GetType().Name + " (" + prp.GetValue(obj) + ")"; 
                else
                    label1.Text = obj.GetType().Name;
            }
        }

		private void propertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
            //
            // update autodesigner
            //
            IDesignerHost host = this._owner.GetDesignerService(typeof(IDesignerHost)) as IDesignerHost;
			// Only an IComponent instance can have a designer looked up.
			if (host != null && this._owner.GetDescriptorContext().Instance is IComponent) 
			{
                System.Web.UI.Design.ControlDesigner designer = (host.GetDesigner((IComponent)this._owner.GetDescriptorContext().Instance)) as System.Web.UI.Design.ControlDesigner;

                if (designer != null)
                {
                    // Marks the design surface dirty and re-renders it after every edit, not only
                    // when OK is pressed.
                    designer.IsDirty = true;
                    designer.UpdateDesignTimeHtml();
                }
			}
		}

        /// <summary>
        /// Runs on OK and Cancel alike, so the next dialog always reopens where this one was.
        /// </summary>
        private void propertyGrid_OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // remember form bounds
            _formBounds = this.Bounds;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on explicit disposal; base cleanup always runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.propGrid = new System.Windows.Forms.PropertyGrid();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(270, 13);
            this.label1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 383);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(270, 35);
            this.panel1.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(99, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(184, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            // 
            // propGrid
            // 
            this.propGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propGrid.Location = new System.Drawing.Point(0, 13);
            this.propGrid.Name = "propGrid";
            this.propGrid.Size = new System.Drawing.Size(270, 370);
            this.propGrid.TabIndex = 2;
            this.propGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            // 
            // PropertyEditorForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(270, 418);
            this.Controls.Add(this.propGrid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "LayoutScreenForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Layout Screen Collection";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.propertyGrid_OnFormClosing);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
        #endregion private methods

    }
}
