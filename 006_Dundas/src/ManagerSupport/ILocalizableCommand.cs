namespace ManagerSupport
{
	/// <summary>
	/// A toolbar command whose caption and description are stored in the localization file.
	/// </summary>
	internal interface ILocalizableCommand
	{
		/// <summary>
		/// Gets or sets the caption of the command.
		/// </summary>
		string DisplayText { get; set; }

		/// <summary>
		/// Gets or sets the description (tooltip) of the command.
		/// </summary>
		string Description { get; set; }
	}
}
