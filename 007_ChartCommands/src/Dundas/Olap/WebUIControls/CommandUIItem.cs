using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using Dundas.Charting.WebControl.Utilities;
using Dundas.Charting.WebControl;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Represents a UI item bound to a command of the ChartUI.
    /// </summary>
	public class CommandUIItem :
        CommandElement
	{

        private Command _command = null;
        private string _commandName = ChartCommandType.Separator.ToString();
        private string _parameters=String.Empty;
        private object _tag = null;

        public CommandUIItem()
        {
        }

        public CommandUIItem(string commandName, string parameters)
        {
            this._commandName = commandName;
            this._parameters = parameters;
        }

        /// <summary>
        /// Gets or sets the command associated with this CommandUIItem.
        /// </summary>
        /// <value>The command associated with this CommandUIItem.</value>
        [Browsable(true)]
        [Description("The Command to execute")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(null)]
        [Editor(typeof(CommandDropDownEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SerializationVisibility(SerializationVisibility.Hidden)]
	    public Command Command
		{
			get
			{
                return this._command;
			}
			set
			{
                if (this._command != value)
				{
                    this._command = value;
                    if( value != null )
                    {
                        this._commandName = this._command.ToString();
                    }
					else
					{
                        this._commandName = String.Empty;
					}
  				}
			}
		}

        /// <summary>
        /// Gets or sets the name of the command to apply.
        /// </summary>
        /// <value>The name of the command to apply.</value>
        [Description("The name of the command which defines which command to execute")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public string CommandName
        {
            get
            {
                if( this._command != null )
                    return this.Command.ToString();
                return this._commandName;
            }
            set
            {
                _commandName = value;
                ResolveCommand();
            }
        }

        /// <summary>
        /// Gets information if CommandName property should be serialized.
        /// </summary>
        /// <returns>True if the item is bound to an initialized collection.</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Description("Gets information if CommandType property should be serialized.")]
        public bool ShouldSerializeCommandName()
        {
            return (this.isBound);
        }

        /// <summary>
        /// Resets the command name.
        /// </summary>
        [Description("Resets the command name. Clears the command property.")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetCommandName()
        {
            this._commandName = String.Empty;
        }

        /// <summary>
        /// The parameter(s) used to execute this command.
        /// </summary>
        /// <value>The parameter(s) used to execute this command.</value>
        [Description("The command parameter(s) used to execute this command.")]
		[DefaultValue("")]
		public string Parameters
		{
            get
            {
                return this._parameters;
            }
            set
            {
                this._parameters = value;
                this.SetInitializing(true);
            }
        }

        /// <summary>
        /// Gets the object that contains data about the CommandUIItem.
        /// </summary>
        /// <returns>The object that contains data about the CommandUIItem.</returns>
		internal object GetHostObject()
		{
            return this._tag;
		}

        /// <summary>
        /// Sets the object that contains data about the CommandUIItem.
        /// </summary>
        /// <param name="value">The object that contains data about the CommandUIItem.</param>
		internal void SetHostObject(object value)
		{
            this._tag = value;
		}

        internal bool isBound
        {
            get
            {
                return (this.Collection != null && this.Collection.IsInitialized);
            }
        }

        internal void SetInitializing(bool value)
        {
            if (this.Collection != null)
            {
                this.Collection.SetInitialized(value);
            }
        }


        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.CommandName;
        }

        internal override void OnAdded()
        {
            base.OnAdded();
            this.ReapplyCommandName();
        }

        internal override void OnRemove()
        {
            this.Command = null;
            base.OnRemove();
        }

		internal override void OnCommandMessage(CommandMessage msg, object source, object parameters)
		{
			base.OnCommandMessage(msg, source, parameters);
			
			switch(msg)
			{
				case CommandMessage.EndInit:
                    this.ReapplyCommandName();
					break;
			}
		}

		internal void ResolveCommand()
		{
            if( !this.isBound )
                return;
            if (this._commandName != String.Empty)
                this.Command = this.ChartUI.Commands.FindCommand(this._commandName);
            else
                this.Command = null;
		}

        internal void ReapplyCommandName()
        {
            if (!this.isBound)
                return;
            if (this._commandName != String.Empty)
                CommandName = this._commandName;
        }

        internal class CommandNameConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                if (context != null && context.Instance != null)
                {
                    CommandUIItem element = null;
                    if (context.Instance is CommandUIItem)
                    {
                        element = (CommandUIItem)context.Instance;
                    }
                    if (element == null && context.Instance is Array)
                    {
                        Array arr = (Array)context.Instance;
                        if (arr.Length > 0 && arr.GetValue(0) is CommandUIItem)
                            element = (CommandUIItem)arr.GetValue(0);
                    }

                    if (element != null && element.Parent != null)
                    {
                        ChartUI cont = element.Parent.Chart.ChartUI;

                        foreach (Command value in cont.Commands)
                        {
                            list.Add(value.ToString());
                        }
                    }
                }
                return new TypeConverter.StandardValuesCollection(list);
            }
        }
    }
}
