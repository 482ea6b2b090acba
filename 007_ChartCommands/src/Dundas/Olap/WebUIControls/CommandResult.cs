/*
 * Holds the outcome of a chart command as a success flag plus a message; the parameterless
 * constructor means success with an empty message.
 */
namespace Dundas.Olap.WebUIControls
{
    /// <summary>Outcome of running a chart command: success, or the reason it failed.</summary>
    internal class CommandResult
    {
        private readonly bool success;
        private readonly string errorMessage;

        public CommandResult()
            : this(true, string.Empty)
        {
        }

        public CommandResult(bool success, string errorMessage)
        {
            this.success = success;
            // Null becomes empty, so ErrorMessage never returns null.
            this.errorMessage = errorMessage ?? string.Empty;
        }

        public bool Success()
        {
            return this.success;
        }

        public bool HasError
        {
            // HasError is always the negation of Success().
            get { return !this.success; }
        }

        public string ErrorMessage
        {
            get { return this.errorMessage; }
        }
    }
}
