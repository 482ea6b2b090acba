namespace ChartCommands
{
    using System;
    using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;

	/// <summary>
	/// Type mapper class for mapping types to TypeConverters to expose their data.
	/// </summary>
    internal class DefaultConstructorConverter : TypeConverter
    {
		#region Private Members

		/// <summary>
		/// Object type.
		/// </summary>
		internal Type	TargetType = typeof(object);

		#endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DefaultConstructorConverter()
        {
        }

        /// <summary>
        /// Constructs a TypeMapper with the give type.
        /// </summary>
        /// <param name="type">The type to construct with.</param>
        public DefaultConstructorConverter(Type type) : this()
        {
			this.TargetType = type;
        }


		/// <summary>
		/// CanConvertTo override.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="destinationType">Type of the destination.</param>
		/// <returns><c>True</c> if you can convert to the specified type.</returns>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			// We're compatible with anything that InstanceDescriptor is compatible with.
			if( destinationType == typeof( InstanceDescriptor ) )
			{
				return true;
			}

			return base.CanConvertTo( context, destinationType );
		}

        /// <summary>
        /// Converts the specified value object to the specified type.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>The converted object.</returns>
		public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType )
		{
			if( destinationType == typeof( InstanceDescriptor ) )
			{
				ConstructorInfo constructorInfo = TargetType.GetConstructor( Type.EmptyTypes );
				return new InstanceDescriptor( constructorInfo, null, false );
			}
			return base.ConvertTo( context, culture, value, destinationType );
		}
	}
}
