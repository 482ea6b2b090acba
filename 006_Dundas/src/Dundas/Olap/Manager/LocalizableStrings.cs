namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Base of the string sets a control exposes for localization. The localization manager saves
	/// every public property of a set as an attribute, and the identifier names the property of the
	/// control that holds the set.
	/// </summary>
	public class LocalizableStrings
	{
		private string id = typeof(LocalizableStrings).Name;

		/// <summary>
		/// Gets or sets the name of the control property that holds this set.
		/// </summary>
		public virtual string ID
		{
			get { return this.id; }
			set { this.id = value; }
		}
	}
}
