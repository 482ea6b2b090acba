namespace Dundas.Olap.Manager
{
	using System.Xml;

	/// <summary>
	/// A control that registers with the <see cref="LocalizationManager"/> and stores its texts
	/// in the localization file.
	/// </summary>
	public interface ILocalizableControl
	{
		/// <summary>
		/// Gets the types and properties of the control that are localized.
		/// </summary>
		LocalizationParams Parameters { get; }

		/// <summary>
		/// Saves the localization data of the control into the given element of the localization file.
		/// </summary>
		/// <param name="dialogs">The element the control data is added to.</param>
		void SaveLocalization(XmlElement dialogs);
	}
}
