using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Linq;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    #region FloatArrayConverter

    /// <summary>
    /// Values array converter.
    /// </summary>
    /// <remarks>
    /// Values array converter.
    /// </remarks>
    internal class FloatArrayConverter : ArrayConverter
    {
        /// <summary>
        /// Determines whether this converter can convert an object of the given type
        /// to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context">
        /// An System.ComponentModel.ITypeDescriptorContext that provides a format
        /// context.
        /// </param>
        /// <param name="sourceType">
        /// A Type that represents the type you want to convert from.
        /// </param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        /// <remarks>
        /// Determines whether this converter can convert an object of the given type
        /// to the type of this converter, using the specified context.
        /// </remarks>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof (string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Converts the given value object to the specified type, using the specified
        /// context and culture information.
        /// </summary>
        /// <param name="context">
        /// An System.ComponentModel.ITypeDescriptorContext that provides a format
        /// context.
        /// </param>
        /// <param name="culture">
        /// A System.Globalization.CultureInfo. If null is passed, the current culture
        /// is assumed.
        /// </param>
        /// <param name="value">The System.Object to convert.</param>
        /// <returns>
        /// An System.Object that represents the converted value.
        /// </returns>
        /// <exception cref="System.NotSupportedException">
        /// The conversion cannot be performed.
        /// </exception>
        /// <remarks>
        /// Converts the given value object to the specified type, using the specified
        /// context and culture information.
        /// </remarks>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string[] parts = ((string)value).Split(',');
                float[] returnValue = new float[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                    returnValue[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
                return returnValue;
            }

            return base.ConvertFrom(context, culture, value);
        }
        /// <summary>
        /// Converts the given value object to the specified type, using the specified
        /// context and culture information.
        /// </summary>
        /// <param name="context">
        /// An System.ComponentModel.ITypeDescriptorContext that provides a format
        /// context.
        /// </param>
        /// <param name="culture">
        /// A System.Globalization.CultureInfo. If null is passed, the current culture
        /// is assumed.
        /// </param>
        /// <param name="value">The System.Object to convert.</param>
        /// <param name="destinationType">The System.Type to convert the value to.</param>
        /// <returns>An System.Object that represents the converted value.</returns>
        /// <exception cref="System.NotSupportedException">
        /// The conversion cannot be performed.
        /// </exception>
        /// <remarks>
        /// Converts the given value object to the specified type, using the specified
        /// context and culture information.
        /// </remarks>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof (string))
            {
                float[] valueArray = (float[])value;
                string result = "";
                foreach (float v in valueArray)
                {
                    float v2 = (float)v;
                    result += v2.ToString(CultureInfo.InvariantCulture) + ",";
                }
                return result.TrimEnd(',');
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    #endregion // FloatArrayConverter
    #region ChartImageEditor

    /// <summary>
    /// Image URL editor.
    /// </summary>
    /// <remarks>
    /// Uses the chart's service provider as the editing context when it is available.
    /// </remarks>
    internal class ChartImageEditor : ImageUrlEditor
    {
        #region Methods

        /// <summary>
        /// Edits the specified value using the editor style indicated by the System.Drawing.Design.UITypeEditor.GetEditStyle() method.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An System.IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        /// <remarks>Edits the specified value using the editor style indicated by the System.Drawing.Design.UITypeEditor.GetEditStyle() method.</remarks>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (Chart.serviceProvider != null)
                return base.EditValue(context, Chart.serviceProvider, value);
            return base.EditValue(context, provider, value);
        }

        #endregion // Methods
    }
    #endregion // ChartImageEditor
}
