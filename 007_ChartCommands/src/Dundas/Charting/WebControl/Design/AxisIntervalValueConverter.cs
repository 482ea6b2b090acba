using System;
using System.Collections;
using System.Globalization;
using Dundas.Charting.WebControl;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Security.Permissions;
using System.ComponentModel.Design;
using ChartCommands;


namespace Dundas.Charting.WebControl.Design
{
	//*************************************************************
	//*** Axis Interval Value Converter
	//*************************************************************

	/// <summary>
	/// The AxisIntervalValueConverter class is used to convert x axis  
	/// interval values to and from strings.
	///
	/// CONTRACT: ConvertTo takes a double value and returns a string
	/// 		  ConvertFrom takes a double or string and returns a double value
	/// </summary>
	public class AxisIntervalValueConverter : DoubleConverter
	{
		/// <summary>
		/// When false, the "not set" value is offered in the standard values list.
		/// </summary>
		internal bool IncludeNaN = true;

		//********************************************
		//** Override methods
		//********************************************

		/// <summary>
		/// The GetStandardValuesSupported method is a member of the TypeConverter.
		/// </summary>
		/// <param name="context">Type descriptor context</param>
		/// <returns>true if context has standart values, false otherwise</returns>
		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			return true;
		}

		/// <summary>
		/// The GetStandardValuesExclusive method is a member of the TypeConverter.
		/// </summary>
		/// <param name="context">Type descriptor context</param>
		/// <returns>true if context has only the standart values, false otherwise</returns>
		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
		{
			return false;
		}
		

		/// <summary>
		/// Gets the standard values of the converter
		/// </summary>
		/// <param name="context">Type descriptor context</param>
		/// <returns>standard values collection</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			// Collection that stores the standard values
			ArrayList standardValues = new ArrayList();
			if(!IncludeNaN)
			{
				standardValues.Add(double.NaN);
			}
			standardValues.Add(0D);
			// return deafult number list
			return new TypeConverter.StandardValuesCollection(standardValues);			
		}

		
		//********************************************
		//** Conversion methods
		//********************************************
		
		/// <summary>
		/// Converts the given object to the type of this converter, using the 
		/// specified context and culture information
		/// </summary>
		///<param name="context">Type descriptor context</param>
		/// <param name="culture">Culture Info</param>
		/// <param name="value">Object to convert to string</param>
		/// <param name="destinationType">Destination type that supports string.</param>
		/// <returns>Returns string representation of the double value.</returns>
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType )
		{
			double	valueAsDouble = (double)value;

			// Check destenation type
			if( destinationType == typeof( System.String ) )
			{
				if( Double.IsNaN(valueAsDouble))
				{
					return StringDecoder.a("ᒷᓘᓝᒼᓎᓝ");
				}	
				else if(valueAsDouble == 0)
				{
					return StringDecoder.a("ᒪᓞᓝᓘ");
				}
			}

			// ConvertTo default implementation
			return base.ConvertTo(context, culture, value, destinationType);
		}
		

		/// <summary>
		/// Converts the given object to the type of this converter, using the 
		/// specified context and culture information
		/// </summary>
		/// <param name="context">Type descriptor context</param>
		/// <param name="culture">Culture Info</param>
		/// <param name="value">Object to convert to double</param>
		/// <returns>Returns the double representation of the given value.</returns>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{			
			if( value is string )
			{			
				// Convert old auto to zero
				string v = (string)value;
				if( string.Compare( v, "Auto", true, System.Globalization.CultureInfo.InvariantCulture ) == 0)
				{
					return 0.0;
				}	
				else if( string.Compare( v, StringDecoder.a("ᒷᒸᒽᒼᒮᒽ"), true, System.Globalization.CultureInfo.InvariantCulture ) == 0)
				{
					return double.NaN;
				}	
			}
			// ConvertFrom default implementation
			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>
	/// The AxisElementIntervalValueConverter class is used to convert x axis element 
	/// interval values to and from strings.
	/// </summary>
	public class AxisElementIntervalValueConverter : AxisIntervalValueConverter
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public AxisElementIntervalValueConverter()
		{
			IncludeNaN = false;
		}
	}
}
