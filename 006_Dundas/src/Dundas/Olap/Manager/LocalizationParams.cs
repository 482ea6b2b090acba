namespace Dundas.Olap.Manager
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Describes what the <see cref="LocalizationManager"/> stores for a localizable control: the
	/// control classes named by type, the types whose instances are saved, the properties saved per
	/// type and the names of the types whose items are localized.
	/// </summary>
	public class LocalizationParams
	{
		private List<Type> controlClassNames = new List<Type>();
		private List<Type> serializableTypes = new List<Type>();
		private Dictionary<Type, ArrayList> classPropertyHash = new Dictionary<Type, ArrayList>();
		private List<string> dataSerializable = new List<string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizationParams"/> class.
		/// </summary>
		public LocalizationParams()
		{
		}

		/// <summary>
		/// Gets the control classes whose instances are identified by their type name in the localization file.
		/// </summary>
		public List<Type> ControlClassNames
		{
			get { return this.controlClassNames; }
		}

		/// <summary>
		/// Gets the types whose instances are saved to the localization file. A control class
		/// named in <see cref="ControlClassNames"/> is always one of them.
		/// </summary>
		public List<Type> SerializableTypes
		{
			get
			{
				foreach (Type type in this.controlClassNames)
				{
					if (!this.serializableTypes.Contains(type))
					{
						this.serializableTypes.Add(type);
					}
				}
				return this.serializableTypes;
			}
		}

		/// <summary>
		/// Gets the names of the properties saved for each type.
		/// </summary>
		public Dictionary<Type, ArrayList> ClassPropertyHash
		{
			get { return this.classPropertyHash; }
		}

		/// <summary>
		/// Gets the names of the types whose items are localized.
		/// </summary>
		public List<string> DataSerializable
		{
			get { return this.dataSerializable; }
		}
	}
}
