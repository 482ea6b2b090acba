/*
 * Carries data for command events. CommandFiredArgs holds the command passed to its constructor
 * and exposes it read-only. CommandFiringArgs adds a context object that handlers may replace, and
 * an Abort method that sets an internal flag other code in the assembly can read.
 */
using System.ComponentModel;
namespace Dundas.Olap.WebUIControls {
    public class CommandFiredArgs {
        private Command sourceCommand;
        public CommandFiredArgs( Command command ) {
            sourceCommand = command;
        }
        [Browsable(false)]
        [Description( "The command which fires this event." )]
        public Command Command {
            get {
                return sourceCommand;
            }
        }
    }
    public class CommandFiringArgs : CommandFiredArgs {
        private object executionContext;
        /// <summary>
        /// Only Abort sets this and nothing here clears it, so one Abort call stays in effect for
        /// this argument object.
        /// </summary>
        internal bool aborted = false;
        public CommandFiringArgs( Command command, object context ) : base(command) {
            executionContext = context;
        }
        [Description( "The object context of command execution. Can be changed in the event handling.")]
        [Browsable( false )]
        public object Context {
            get {
                return executionContext;
            }
            set {
                executionContext = value;
            }
        }
        public void Abort() {
            aborted = true;
        }
    }
}
