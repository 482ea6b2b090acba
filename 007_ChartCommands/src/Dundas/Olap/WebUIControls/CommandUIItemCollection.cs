using System;
using System.Collections;

using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Represents the collection of <see cref="CommandUIItem">CommandUIItem</see> objects.
    /// </summary>
	public class CommandUIItemCollection : CommandElementCollection
	{
        private bool _initializing = false;

        internal CommandUIItemCollection(ChartElement parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets or sets the item at the specified index.
        /// </summary>
        /// <value>The CommandUIItem at the specified index.</value>
        public CommandUIItem this[int index]
        {
            get
            {
                return (CommandUIItem)(this.List[index]);
            }
            set
            {
                this.List[index] = value;
            }
        }

        /// <summary>
        /// Adds a Command to the collection.
        /// </summary>
        /// <param name="value">The Command to be added.</param>
        /// <returns>The zero-based index at which the specified CommandUIItem has been inserted into the collection.</returns>
        public int Add(Command value)
        {
            return this.List.Add(new CommandUIItem(value.Name,String.Empty));
        }

        /// <summary>
        /// Adds a Command to the collection.
        /// </summary>
        /// <param name="value">The Command to be added.</param>
        /// <param name="param">The command parameter(s).</param>
        /// <returns>The zero-based index at which the specified CommandUIItem has been inserted into the collection.</returns>
        public int Add(Command value, string param)
        {
            return this.List.Add(new CommandUIItem(value.Name, param));
        }

        /// <summary>
        /// Adds a CommandUIItem to the collection.
        /// </summary>
        /// <param name="value">The ChartUI CommandUIItem to be added.</param>
        /// <returns>The zero-based index at which the specified CommandUIItem has been inserted into the collection.</returns>
        public int Add(CommandUIItem value)
        {
            return this.List.Add(value);
        }

        /// <summary>
        /// Searches for an CommandUIItem associated with the Command and returns its zero-based index.
        /// </summary>
        /// <param name="value">The Command to locate.</param>
        /// <returns>The zero-based index of the first occurrence of associated Command within the entire collection, if found; otherwise, –1.</returns>
        public int IndexOf(Command value)
        {
            int index = 0;
            foreach (CommandUIItem item in this.List)
            {
                if (item.CommandName == value.Name)
                    return index;
                index++;
            }

            return -1;
        }

        /// <summary>
        /// Searches for an CommandUIItem and returns its zero-based index.
        /// </summary>
        /// <param name="value">The CommandUIItem to locate.</param>
        /// <returns>The zero-based index of the first occurrence of value within the entire collection, if found; otherwise, –1.</returns>
        public int IndexOf(CommandUIItem value)
        {
            return this.List.IndexOf(value);
        }

        /// <summary>
        /// Inserts an Command to the collection at a specified index location.
        /// </summary>
        /// <param name="index">The index at which to insert the ChartUI Command.</param>
        /// <param name="value">The Command to be inserted.</param>
        public void Insert(int index, Command value)
        {
            this.List.Insert(index, new CommandUIItem(value.Name, String.Empty));
        }

        /// <summary>
        /// Inserts an Command to the collection at a specified index location.
        /// </summary>
        /// <param name="index">The index at which to insert the ChartUI Command.</param>
        /// <param name="value">The Command to be inserted.</param>
        /// <param name="param">The command parameter(s).</param>
        public void Insert(int index, Command value, string param)
        {
            this.List.Insert(index, new CommandUIItem(value.Name, param));
        }

        /// <summary>
        /// Inserts an CommandUIItem to the collection at a specified index location.
        /// </summary>
        /// <param name="index">The index at which to insert the ChartUI CommandUIItem.</param>
        /// <param name="value">The CommandUIItem to be inserted.</param>
        public void Insert(int index, CommandUIItem value)
        {
            this.List.Insert(index, value);
        }

        /// <summary>
        /// Removes a CommandUIItem associated with Command from the collection.
        /// </summary>
        /// <param name="value">The Command to remove from the collection.</param>
        public void Remove(Command value)
        {
            int index = 0;
            foreach (CommandUIItem item in this.List)
            {
                if (item.CommandName == value.Name)
                {
                    this.List.RemoveAt(index);
                    return;
                }
                index++;
            }
        }

        /// <summary>
        /// Removes a CommandUIItem from the collection.
        /// </summary>
        /// <param name="value">The CommandUIItem to remove from the collection.</param>
        public void Remove(CommandUIItem value)
        {
            this.List.Remove(value);
        }

        /// <summary>
        /// Determines whether an ChartCommandUIItem is in the collection.
        /// </summary>
        /// <param name="value">The ChartCommandUIItem to locate in the collection.</param>
        /// <returns>True if CommandUIItem is found in the collection; otherwise, false</returns>
        public bool Contains(CommandUIItem value)
        {
            return this.List.Contains(value);
        }

        internal override void OnCommandMessage( CommandMessage msg, object sender, object parameters ) 
        {
            base.OnCommandMessage(msg, sender, parameters);
            switch( msg ) 
            {
                case CommandMessage.BeginInit:
                    this._initializing = true;
                    break;
                case CommandMessage.EndInit:
                    this._initializing = false;
                    break;
                case CommandMessage.CommandElementRemoved:

                    // remove the CommandUIItem elements of a removed command

                    if( sender is Command )
                    {
                        Command commandRemoved = (Command)sender;
                        ArrayList elementsToRemove = new ArrayList();
                        foreach(CommandUIItem ui in this)
                        {
                            if(ui.Command == commandRemoved)
                            {
                                elementsToRemove.Add(ui);
                            }
                        }
                        foreach(CommandUIItem ui in elementsToRemove)
                        {
                            this.Remove(ui);
                        }
                    }
                    break;

                case CommandMessage.CommandElementAdded:
                    // add a new CommandUIItem element on command addition

                    if( sender is Command )
                    {
                        Command commandAdded = (Command)sender;
                        bool isUntypedCommand = (bool)parameters;
                        bool autoAddCommandElement = (this.isBound && this.ChartUI.LayoutManager.AutoAddCommandElements);

                        if( autoAddCommandElement && !isUntypedCommand &&
                            !(((ChartElement)commandAdded.Collection).Parent is Command))
                        {
                            CommandUIItem uiElem = new CommandUIItem(commandAdded.Name, String.Empty);
                            this.Add(uiElem);
                        }
                    }
                    break;
            }
        }

        internal override void EndEdit()
        {
        }

        protected override void OnInsert(int index, object value)
        {
            if (!this.isBound && this._initializing) // get rid of default elements (after serialization)
            {
                this.Clear();
                _initializing = false;
            }

            base.OnInsert(index, value);
        }

        protected override void OnValidate(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (!(value is CommandUIItem))
                throw new ArgumentException("value");
        }
    }
}
