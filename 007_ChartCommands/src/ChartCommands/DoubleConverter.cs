using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Type converter that allows using date-time format for the StripLine objects.
	/// </summary>
	internal class	DateTimeIntervalConverter : DoubleConverter
	{		
		// Override ConvertTo method
		/// <summary>
		/// Converts the given value object to the specified type, using the arguments.
		/// </summary>
		///<param name="context">Instance context</param>
		/// <param name="culture">Culture</param>
		/// <param name="value">Date and time semantic.</param>
		/// <param name="destinationType">The type of destination.</param>
		/// <returns>date and time representation of the given value.</returns>
		public override object  ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if( context != null && context.Instance != null && destinationType == typeof(System.String))
			{
				// Get Type of interval type
				DateTimeIntervalType	dateIntervalType = DateTimeIntervalType.Auto;
				double				dateIntervalValue = 0.0;

				//Check StripLine Type
				PropertyInfo	pi = context.Instance.GetType().GetProperty("IntervalType");
				if(pi != null)
				{
					// Get IntervalType property using late binding
					dateIntervalType = (DateTimeIntervalType)pi.GetValue(context.Instance, null);
				}
        
				//Handle Interval value property
				pi = context.Instance.GetType().GetProperty("Interval");
				if(pi != null)
				{
					// Get Interval property value using late binding
					dateIntervalValue = (double)pi.GetValue(context.Instance, null);
				}
            
				if( dateIntervalType == DateTimeIntervalType.Auto )
				{
					// Get axis object
					Axis axis = null;
					if( context.Instance is Axis )
					{
						axis = (Axis)context.Instance;
					}
					else
					{
						MethodInfo mi = context.Instance.GetType().GetMethod("GetAxis");
						if( mi != null )
						{
							axis = (Axis)mi.Invoke(context.Instance, null);
						}
					}
					if( axis != null )
					{
						dateIntervalType = axis.CalcAxisMinorIntervalType();
					}
				}
            
				// Check if current context is a strip line and we are using value as a date time semantic.
				if( (context.Instance.GetType() != typeof(StripLine) || dateIntervalValue == 0.0))
				{
					if(dateIntervalType != DateTimeIntervalType.Number && dateIntervalType != DateTimeIntervalType.Auto )
					{
						if( dateIntervalType < DateTimeIntervalType.Hours )
						{
							DateTime	time = DateTime.FromOADate((double)value);
							return time.ToShortDateString();
						}
						else
						{
							return DateTime.FromOADate((double)value).ToString(StringDecoder.a("ᓐ"), CultureInfo.CurrentCulture) ;
						}
					}
				}	
			}

			// Use double converter
			return base.ConvertTo(context, culture, value, destinationType);
		}


		/// <summary>
		/// Converts the given object to the type of this converter, using the 
		/// specified context and culture information
		///
		/// CONTRACT: it will always return DateTime object.
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="culture">Culture</param>
		/// <param name="value">Value</param>
		/// <returns>Parsed value</returns>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			object returnValue = null;
			bool isDateTime = false;
			
			// Check context
			if( context != null && context.Instance != null )
			{
				// Get Type of interval type
				DateTimeIntervalType	dateIntervalType = DateTimeIntervalType.Auto;

				//Check StripLine Type
				PropertyInfo	pi = context.Instance.GetType().GetProperty("IntervalType");
				if(pi != null)
				{
					// Get IntervalType property using late binding
					dateIntervalType = (DateTimeIntervalType)pi.GetValue(context.Instance, null);
				}

				// Handled "auto" interval type
				if( dateIntervalType == DateTimeIntervalType.Auto  )
				{
					// Get axis object
					Axis axis = null;
					if( context.Instance is Axis )
					{
						axis = (Axis)context.Instance;
					}
					else
					{
						MethodInfo mi = context.Instance.GetType().GetMethod("GetAxis");
						if( mi != null )
						{
							axis = (Axis)mi.Invoke(context.Instance, null);
						}
					}
					if( axis != null )
					{
						dateIntervalType = axis.CalcAxisMinorIntervalType();
					}
				}
				if( value is string && 
					dateIntervalType != DateTimeIntervalType.Number && 
					dateIntervalType != DateTimeIntervalType.Auto )
				{
					isDateTime = true;
				}

			}
			// Try to convert with double converter
			try
			{
				returnValue = base.ConvertFrom(context, culture, value);
			}
			catch( System.Exception )
			{
				returnValue = null;
			}
			// Date time double
			if(value is string)
			{					
				if( isDateTime || returnValue == null )	
				{
					try
					{
						returnValue = DateTime.Parse( (string)value,  CultureInfo.CurrentCulture).ToOADate(); ;
						if( returnValue != null )
						{
							return returnValue;
						}	
					}
					catch( System.Exception )
					{
						returnValue = null;
					}
				}
			}
			return base.ConvertFrom(context, culture, value);
			}

	}

	/// <summary>
	/// Type converter that allows using date-time format for the axis legend, major/minor intervals.
	///
	/// CONTRACT: during ConvertTo it returns String, during ConvertFrom - Double or String
	/// </summary>
	internal class	AxisValueConverter : DoubleConverter
	{						
		//**************************************************************
		//** Overridden public methods
		//**************************************************************

		// Override ConvertTo method
		/// <summary>
		/// Converts the given value object to the specified type, using the arguments.
		/// </summary>
		/// <param name="context">Instance context</param>
		/// <param name="culture">Culture</param>
		/// <param name="value">Date and time semantic.</param>
		/// <param name="destinationType">The type of destination.</param>
		/// <returns>date and time representation of the given value.</returns>
		public override object  ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Validate context
			if( context != null && context.Instance != null && context.Instance is Axis )
			{
				// Get Axis object
				Axis axis = (Axis)context.Instance;

				// Check if we are requesting a translation to a string value
				if( destinationType == typeof( System.String) )
				{
					// Check if we are using Automatic scaling
					if (axis.ScaleType==DateTimeIntervalType.Auto)
					{
						// Check if we are using DateTime values
						if( axis.ValueType == ChartValueTypes.DateTime || axis.ValueType == ChartValueTypes.Time || axis.ValueType == ChartValueTypes.Date ) 
						{
							DateTime	time = DateTime.FromOADate((double)value);
							return time.ToString(StringDecoder.a("ᓐ"), CultureInfo.CurrentCulture) ;
						}
					}

					// Check if we are using Time/Date/DateTime scaling
					else if (axis.ScaleType!=DateTimeIntervalType.Number)
					{
						// For intervals larger than days show date only in axis labels.
						if( axis.ScaleType < DateTimeIntervalType.Hours )
						{
							DateTime	time = DateTime.FromOADate((double)value);
							return time.ToShortDateString();
						}
						else
						{
							return DateTime.FromOADate((double)value).ToString(StringDecoder.a("ᓐ"), CultureInfo.CurrentCulture) ;
						}
					}
				}
			}

			// Use double converter
			return base.ConvertTo(context, culture, value, destinationType);
		}

		
		/// <summary>
		/// Converts the given object to the type of this converter, using the 
		/// specified context and culture information
		///
		/// CONTRACT: may return Double and String
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="culture">Culture</param>
		/// <param name="value">Value</param>
		/// <returns>Parsed value</returns>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			object returnValue = null;
			bool isDateTime = false;
			// Check context
			if( context != null && context.Instance != null && context.Instance is Axis )
			{			
				// Get Axis object
				Axis axis = (Axis)context.Instance;

				if(value is string)
				{
					// Special case - convert axis values
					if (axis.ScaleType==DateTimeIntervalType.Auto)
					{
						// Check if we are using DateTime values
						if( axis.ValueType == ChartValueTypes.DateTime || axis.ValueType == ChartValueTypes.Date || axis.ValueType == ChartValueTypes.Time ) 
						{
							isDateTime = true;
						}
					}
				
					else if (axis.ScaleType!=DateTimeIntervalType.Number)
					{
						isDateTime = true;
					}

				}
			}
			// Try to convert with double converter
			try
			{
				returnValue = base.ConvertFrom(context, culture, value);
			}
			catch( System.Exception )
			{
				returnValue = null;
			}
			// Date time double
			if(value is string)
			{					
				if( isDateTime || returnValue == null )	
				{
					// Parse DateTime
					try
					{
						returnValue = DateTime.Parse( (string)value, CultureInfo.CurrentCulture).ToOADate(); 
						if( returnValue != null )
						{
							return returnValue;
						}	
					}
					catch( System.Exception )
					{
						returnValue = null;
					}
				}
			}
			// Use base converter
			return base.ConvertFrom(context, culture, value);
			
		}
	}
	
	/// <summary>
	/// Type converter that allows double.NaN, MinValue and MaxValue values in the axis min/max.
	///
	/// CONTRACT: ConvertTo returns string. ConvertFrom returns double.
	/// </summary>
	internal class	DoubleSpecialValueConverter : AxisValueConverter
	{
		/// <summary>
		/// Returns whether the collection of standard values returned from
		/// GetStandardValues is an exclusive list.
		/// </summary>
		/// <param name="context">Context</param>
		public override bool GetStandardValuesSupported( ITypeDescriptorContext context)
		{
			// true means combobox is active, false - combobox is unactive.
			return true;
		}
		

		/// <summary>
		/// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
		/// </summary>
		/// <param name="context">Context</param>
		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context)
		{	
			// false means the user can write his own values, true - only the values from the standard list.
			return false;
		}
		

		/// <summary>
		/// Get the standard values list attached to the property.
		/// </summary>
		/// <param name="context">Context</param>
		public override  TypeConverter.StandardValuesCollection  GetStandardValues( ITypeDescriptorContext context)
		{
			ArrayList items = new ArrayList();
			items.Add(double.NaN);
			items.Add(double.MinValue);
			items.Add(double.MaxValue);
			// return array of numbers - each number will be in the drop down
			return new TypeConverter.StandardValuesCollection(items);			
		}
		
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType )
		{
			double v = (double)value;
			// Check if destenation type is string
			if( destinationType == typeof( System.String ) )
			{
				// Check if this is NaN ( not specified values)
				if( Double.IsNaN(v))
				{
					return StringDecoder.a("ᒪᓞᓝᓘ");
				}	
				else if( v == double.MinValue ) { return StringDecoder.a("ᒶᓒᓗ"); }
				else if( v == double.MaxValue ) { return StringDecoder.a("ᒶᓊᓡ"); }
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		

		/// <summary>
		/// Converts the given object to the type of this converter, using the 
		/// specified context and culture information
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="culture">Culture</param>
		/// <param name="value">Value</param>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			//
			// Search in the collection of all possible values
			//
			if( value is string )
			{					
				// If this is not a valid number, its possible its the <Auto> designation						
				string v = (string)value;
				if( string.Compare( v, StringDecoder.a("ᒪᒾᒽᒸ"), true, System.Globalization.CultureInfo.InvariantCulture ) == 0)
				{
					return double.NaN;
				}	
				if (string.Compare(v, StringDecoder.a("ᒶᒲᒷ"), true, System.Globalization.CultureInfo.InvariantCulture) == 0) { return double.MinValue; }
				if (string.Compare(v, StringDecoder.a("ᒶᒪᓁ"), true, System.Globalization.CultureInfo.InvariantCulture) == 0) { return double.MaxValue; }
			}
			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>
	/// Checks if some values are not set
	/// </summary>
	internal class	NaNValueConverter : AxisValueConverter
	{

		/// <summary>
		/// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
		/// </summary>
		/// <param name="context">Context for checkings</param>
		/// <returns>Can only select from the list</returns>
		public override bool GetStandardValuesSupported( ITypeDescriptorContext context)
		{
			// true means combobox is active, false - combobox is inactive.
			return true;
		}
		

		/// <summary>
		/// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
		/// </summary>
		/// <returns>Gets whether it is possible to values out of the list</returns>
		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context)
		{	
			// false means the user can write his own values, true - only the values from the standard list.
			return false;
		}
		

		/// <summary>
		/// Get the standard values list attached to the property.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>Return all available values</returns>
		public override  TypeConverter.StandardValuesCollection  GetStandardValues( ITypeDescriptorContext context)
		{
			// Store array of items
			ArrayList items = new ArrayList();

			items.Add(double.NaN);
	
			return new TypeConverter.StandardValuesCollection(items);
			
		}
		
		/// <summary>
		/// Converts the given object to the type of this converter, using the 
		/// specified context and culture information
		/// </summary>
		/// <param name="context">Context for cheking</param>
		/// <param name="culture">Area where managed</param>
		/// <param name="value">Value which is converted</param>
		/// <param name="destinationType">Destination type</param>
		/// <returns>Array of items after the conversion</returns>
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType )
		{
			double v = (double)value;
			if( destinationType == typeof( System.String ) )
			{
				if( Double.IsNaN(v))
				{
					return StringDecoder.a("ᒪᓞᓝᓘ");
				}	
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		

		/// <summary>
		/// Converts the given object to the type of this converter, using the 
		/// specified context and culture information.
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="culture">Culture</param>
		/// <param name="value">Value</param>
		/// <returns>Parsed value</returns>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			//
			// Search in the collection of all possible values
			//

			if( value is string )
			{			
				string v = (string)value;
				

				// If this is not a valid number, its possible its the <Auto> designation
						
				if( string.Compare( v, StringDecoder.a("ᒪᒾᒽᒸ"), true, System.Globalization.CultureInfo.InvariantCulture ) == 0)
				{
					return double.NaN;
				}	
			}
			return base.ConvertFrom(context, culture, value);
		}
	} 
	

	/// <summary>
	/// Checks  whether a value was defined correctly
	/// </summary>
	internal class	RotationAngleConverter : System.ComponentModel.Int32Converter
	{
		/// <summary>
		/// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
		/// </summary>
		/// <param name="context">Context for checking</param>
		/// <returns>Show whether it is possible to work when value list is set</returns>
		public override bool GetStandardValuesSupported( ITypeDescriptorContext context)
		{
			// true means combobox is active, false - combobox is inactive.
			return true;
		}
		

		/// <summary>
		/// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
		/// </summary>
		/// <returns>Gets whether it is possible to values out of the list</returns>
		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context)
		{	
			// false means the user can write his own values, true - only the values from the standard list.
			return true;
		}
		

		/// <summary>
		/// Get the standard values list attached to the property.
		/// </summary>
		public override  TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context)
		{
			ArrayList items = new ArrayList();
			items.Add(0);					// no rotation
			items.Add(90);					// rotate 90 degrees
			items.Add(180);					// rotate 180 degrees
			items.Add(270);					// rotate 270 degrees

			return new TypeConverter.StandardValuesCollection(items);			
		}
	}
}
