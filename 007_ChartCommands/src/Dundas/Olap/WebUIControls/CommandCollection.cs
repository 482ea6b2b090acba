/*
 * Holds Command objects whose owning element may itself be a Command, as with SubCommands. Id,
 * type and name lookups climb to the topmost collection and then search items before recursing
 * into their SubCommands. Adding or inserting a non-built-in command with CommandID 0 merges its
 * settings into an existing same-type command here rather than adding a second one. Built-in
 * commands cannot be replaced through the indexer, and Remove refuses commands whose CanRemove is
 * false. Insert, ReorderCommand and EndEdit keep each command's index field in step with its
 * position.
 */
using System;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Defines a collection of <see cref="Command"/> objects.
    /// </summary>
    /// <remarks>
    /// This collection extends the functionality of <see cref="CommandElementCollection"/>.
    /// </remarks>
    public class CommandCollection : CommandElementCollection, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
    {
        #region Constructor

        internal CommandCollection( ChartCommands.ChartElement parent )
            : base( parent )
        {
        }

        #endregion//Constructor

        #region Public Methods

        /// <summary>
        /// Gets or sets the <see cref="Command"/> at the specified index.
        /// </summary>
        public Command this[int index]
        {
            get
            {
                return (Command)this.List[index];
            }
            // The setter throws an ApplicationException when the command currently at that
            // position is built-in. The new value's index field is not updated here.
            set
            {
                Command command = (Command)this.List[index];
                if (command.IsBuiltIn())
                {
                    throw new ApplicationException(
                        ChartUI.a( ChartCommands.StringDecoder.a( "ᒬᓘᓖᓖᓊᓗᓍᒬᓊᓗᓗᓘᓝᒾᓙᓍᓊᓝᓎᓍ" ), command.CommandType.ToString() )
                        );
                }
                else
                {
                    this.List[index] = value;
                }
            }
        }

        /// <summary>
        /// Finds a command in the command collection.
        /// </summary>
        public Command FindCommand( ChartCommandType type )
        {
            // The enum value is cast to int and matched like any numeric id.
            return FindCommand( (int)type );
        }

        /// <summary>
        /// Finds a command in the command collection.
        /// </summary>
        public Command FindCommand( int id )
        {
            // In a sub-command collection the search restarts at the parent command's collection,
            // which climbs further, so lookups run from the top of the tree.
            if ( ( (ChartCommands.ChartElement)this ).Parent is Command )
            {
                Command parentCommand = (Command)( (ChartCommands.ChartElement)this ).Parent;
                if ( parentCommand.Collection != null )
                {
                    return ( (CommandCollection)parentCommand.Collection ).FindCommand( id );
                }
            }
            return this.FindCommandById( id );
        }

        /// <summary>
        /// Every direct item is checked before any descent, so a match at this level beats one
        /// inside a sub-command. The descent is depth-first in collection order.
        /// </summary>
        internal Command FindCommandById( int id )
        {
            //recurse sub elements
            foreach ( Command command in this )
            {
                if ( command.GetLookupKey() == id )
                {
                    return command;
                }
            }
            foreach ( Command command2 in this )
            {
                if ( command2.SubCommands.Count > 0 )
                {
                    Command command;
                    command = command2.SubCommands.FindCommandById( id );
                    if ( command != null )
                    {
                        return command;
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Finds the <see cref="Command"/> by command name.
        /// </summary>
        public Command FindCommand( string commandName )
        {
            if ( commandName == null || commandName.Trim() == string.Empty )
            {
                return null;
            }
            Command res = null;

            // "Custom_5" looks up id 5. Only the second part is parsed, so "a_b_5" fails on "b"
            // and returns null; parse errors are swallowed.
            string[] cp = commandName.Split( '_' );
            int id = 0;
            ChartCommandType ct = ChartCommandType.UserDefined;
            if ( cp.Length > 1 )
            {
                try
                {
                    id = int.Parse( cp[1].Trim() );
                    res = FindCommand( id );
                    return res;
                }
                catch
                {

                }
                return null;
            }
            else
            {
                try
                {
                    // Case is ignored, so "saveimage" finds SaveImage. Enum.Parse also accepts a
                    // numeric string such as "3", which becomes id 3, and unknown names give null.
                    ct = (ChartCommandType)Enum.Parse(typeof(ChartCommandType), cp[0].Trim(), true );
                    res = FindCommand( ct );
                    return res;
                }
                catch
                {

                }
                return null;
            }
        }

        /// <summary>
        /// Adds the <see cref="Command"/> to the command
        /// collection.
        /// </summary>
        public int Add( Command value )
        {
            return this.List.Add( value );
        }

        /// <summary>
        /// If OnInsertComplete throws, the item is removed and the exception rethrown, leaving the
        /// list unchanged.
        /// </summary>
        private int AddToInnerList( object value )
        {
            OnValidate( value );

            OnInsert( this.InnerList.Count, value );
            int index = -1;
            index = this.InnerList.Add( value );

            try
            {
                OnInsertComplete( index, value );
            }
            catch ( Exception ex )
            {
                this.InnerList.RemoveAt( index );
                throw;
            }

            return index;
        }

        /// <summary>
        /// The method has three outcomes. A non-built-in command with CommandID 0 whose type
        /// already sits in this collection is merged and the existing position returned. Otherwise,
        /// unless updates are suspended, a command whose Index lies inside the items is inserted
        /// there. In every other case it is appended.
        /// </summary>
        int System.Collections.IList.Add( object value )
        {
            int index = -1;
            OnValidate( value );

            Command command = (Command)value;

            if ( !command.IsBuiltIn() && command.CommandID == 0 )      //non-system?
            {
                //find this command by type, if available 
                Command c = this.FindCommand( command.CommandType );
                // The type lookup may climb to a parent collection, so IndexOf confirms the match
                // belongs to this one.
                if ( c != null && this.IndexOf( c ) != -1 )
                {
                    this[this.IndexOf( c )].CopySettingsFrom( command );
                    index = this.IndexOf( c );
                }
            }
            else if ( !this.IsUpdateSuspended && command.Index != -1 && command.Index < this.Count )
            {
                this.Insert( command.Index, command );
                index = command.Index;
            }

            // An Index equal to Count fails the range test above and is appended, which lands it
            // at that same position.
            if ( index == -1 )
            {
                index = this.AddToInnerList( value );
            }
            if ( command.GetCommandDefinition() != null && !command.IsInDesignMode() )
            {
                command.GetCommandDefinition().OnUpdateUI( UpdateUIPart.State );
            }
            return index;
        }

        public int IndexOf( Command value )
        {
            return this.List.IndexOf( value );
        }

        /// <summary>
        /// Count is a valid index and appends; any index outside 0..Count throws before any hook
        /// runs.
        /// </summary>
        private void InsertIntoInnerList( int index, object value )
        {
            if ( index < 0 || index > this.InnerList.Count )
            {
                throw new ArgumentOutOfRangeException( ChartCommands.StringDecoder.a( "ᓒᓗᓍᓎᓡ" ) );
            }

            OnValidate( value );

            OnInsert( index, value );
            this.InnerList.Insert( index, value );

            try
            {
                OnInsertComplete( index, value );
            }
            catch ( Exception ex )
            {
                this.InnerList.RemoveAt( index );
                throw;
            }
        }

        void System.Collections.IList.Insert( int index, object value )
        {
            Command command = (Command)value;
            if ( !command.IsBuiltIn() && command.CommandID == 0 )      //non-system?
            {
                //find this command by type, if available 
                Command c = this.FindCommand( command.CommandType );
                if ( c != null && this.IndexOf( c ) != -1 )
                {
                    this[this.IndexOf( c )].CopySettingsFrom( command );
                    return;
                }
            }


            this.InsertIntoInnerList( index, value );
            // Renumbers the following commands, so inserting at 2 into five items sets the index
            // fields of positions 3 to 5. The inserted command's own index is left as the caller
            // set it.
            for ( int i = index + 1;i < this.Count;i++ )
            {
                this[i].index = i;
            }
        }

        /// <summary>
        /// Inserts the specified <see cref="Command"/> into the
        /// collection at the specified index.
        /// </summary>
        /// <param name="index">Index of where the item should be inserted.</param>
        /// <param name="value">Instance of the <see cref="Command"/>.</param>
        public void Insert( int index, Command value )
        {
            this.List.Insert( index, value );
        }

        /// <summary>
        /// Removes the specified <see cref="Command"/> from the
        /// command collection.
        /// </summary>
        /// <param name="value">Instance of the <see cref="Command"/> to remove.</param>
        public void Remove( Command value )
        {
            if ( !value.CanRemove() )
            {
                throw new System.ApplicationException(
                    Dundas.Olap.WebUIControls.ChartUI.a( ChartCommands.StringDecoder.a( "ᒬᓘᓖᓖᓊᓗᓍᒬᓊᓗᓗᓘᓝᒻᓎᓖᓘᓟᓎᓍ" ), value.CommandType.ToString() )
                    );
            }
            else
            {
                this.List.Remove( value );

            }
        }

        /// <summary>
        /// Specifies if the <see cref="Command"/> exists in the
        /// collection.
        /// </summary>
        /// <param name="value">Instance of the <see cref="Command"/> to check.</param>
        /// <returns>True if the instance exists; Otherwise, false.</returns>
        public bool Contains( Command value )
        {
            return this.List.Contains( value );
        }

        public void UpdateUI()
        {
            foreach ( Command command in this )
            {
                command.RefreshAllUI();
            }
        }

        internal void RemoveCustomCommands()
        {
            // The loop runs over a snapshot because Remove changes this collection. Built-in
            // commands are kept and have their properties reset; all others are removed.
            System.Collections.ArrayList clone = new System.Collections.ArrayList( this );
            foreach ( Command command in clone )
            {
                if ( command.IsBuiltIn() )
                {
                    command.ResetAllProperties();
                }
                else
                {
                    this.Remove( command );
                }
            }
        }

        /// <summary>
        /// One command is added per top-level type, and then the modified flag is cleared.
        /// </summary>
        internal void AddPredefinedCommands()
        {
            Command command;
            foreach ( ChartCommandType type in ChartCommands.CommandDefinitionRegistry.TopLevelTypes )
            {
                command = new Command( type );
                this.Add( command );
            }

            Command command2 = this.FindCommand( ChartCommandType.SaveImage );

            base.SetModified( false );
        }

        /// <summary>
        /// Only direct items are checked, not sub-commands.
        /// </summary>
        internal bool HasFlaggedCommand()
        {
            foreach ( Command cmd in this )
            {
                if ( cmd.HasNonDefaultState() )
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Ids are probed from 1 upward and the first unused one is returned: with 1 and 2 taken it
        /// gives 3. If 1 through 1000 are all taken, it throws.
        /// </summary>
        internal int NextAvailableId()
        {
            if ( ( (ChartCommands.ChartElement)this ).Parent != null )
            {
                if ( ( (ChartCommands.ChartElement)this ).Parent is Command )
                {
                    Command pcmd = (Command)( ( (ChartCommands.ChartElement)this ).Parent );
                    if ( pcmd.Collection != null )
                    {
                        return ( (CommandCollection)pcmd.Collection ).NextAvailableId();
                    }
                }
            }
            int c = 0;
            while ( this.FindCommand( ++c ) != null )
            {
                if ( c > 999 )
                {
                    throw new System.ApplicationException(
                        Dundas.Olap.WebUIControls.ChartUI.a( ChartCommands.StringDecoder.a( "ᒬᓘᓖᓖᓊᓗᓍᒲᒭᒸᓟᓎᓛᓏᓕᓘᓠ" ) )
                        );
                }
            }
            return c;
        }


        /// <summary>
        /// The command moves to its stored Index, and an Index past the end is clamped, so with
        /// four items 9 becomes 3. The move works on InnerList directly, so no hooks run and other
        /// index fields are not renumbered.
        /// </summary>
        internal void ReorderCommand( Command command )
        {
            int cindex = this.IndexOf( command );
            if ( cindex != -1 && cindex != command.Index )
            {
                //the location of the item is outside the array boundaries
                if ( command.Index > this.Count - 1 )
                {
                    command.index = this.Count - 1;
                }
                this.InnerList.RemoveAt( cindex );
                this.InnerList.Insert( command.index, command );
            }
        }
        #endregion//Public Methods

        #region Protected Methods

        /// <summary>
        /// Sets each command's index field to its actual position, including after indexer
        /// assignments or direct InnerList moves.
        /// </summary>
        internal override void EndEdit()
        {
            foreach ( Command cmd in this )
            {

                int iIndex = base.IndexOf( cmd );
                if ( cmd.index != iIndex )
                {
                    cmd.index = iIndex;
                }
            }
        }


        /// <summary>
        /// Called after an element has been removed from the collection.
        /// </summary>
        protected override void OnRemoveComplete( int index, object value )
        {
            base.OnRemoveComplete( index, value );
        }

        #endregion

    }
}
