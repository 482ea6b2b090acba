/*
 * Wraps an existing property descriptor so that a property grid shows it under a different label,
 * while every read, write, reset and type query passes through to the wrapped descriptor
 * unchanged.
 */
using System;
using System.ComponentModel;
namespace ChartCommands
{
    /// <summary>
    /// Changes the name of the custom properties
    /// </summary>
    internal class DisplayNamePropertyDescriptor : PropertyDescriptor
    {
        #region Fields

        /// <summary>
        /// The wrapped descriptor; every override except DisplayName forwards to it.
        /// </summary>
        PropertyDescriptor _basePropertyDescriptor;
        /// <summary>
        /// An empty string means the label is not overridden.
        /// </summary>
        String m_displayName = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="basePropertyDescriptor"></param>
        /// <param name="displayName"></param>
        public DisplayNamePropertyDescriptor(PropertyDescriptor basePropertyDescriptor, string displayName)
            : base(basePropertyDescriptor)
        {
            // The base constructor copies the wrapped descriptor's name and attributes, so the
            // property keeps its real name for lookups while only the shown label changes.
            m_displayName = displayName;
            _basePropertyDescriptor = basePropertyDescriptor;
        }
        #endregion

        #region PropertyDescriptor overridden methods
        #region PropertyDescriptor overridden properties

        public override Type ComponentType
        {
            get { return _basePropertyDescriptor.ComponentType; }
        }

        public override string DisplayName
        {
            get
            {
                // An empty replacement falls back to the wrapped descriptor's own label.
                if (m_displayName.Length > 0)
                    return m_displayName;

                return _basePropertyDescriptor.DisplayName;
            }

        }
        public override bool IsBrowsable
        {
            get
            {
                return _basePropertyDescriptor.IsBrowsable;
            }
        }

        public override bool IsReadOnly
        {
            get { return _basePropertyDescriptor.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _basePropertyDescriptor.PropertyType; }
        }
        #endregion
        #region PropertyDescriptor overridden methods
        public override bool CanResetValue(object component)
        {
            return (_basePropertyDescriptor.CanResetValue(component));
        }

        public override object GetValue(object component)
        {
            // Reads and writes go straight to the wrapped descriptor with the same component, so
            // any conversion or validation it does still applies.
            return (_basePropertyDescriptor.GetValue(component));
        }

        public override void ResetValue(object component)
        {
            _basePropertyDescriptor.ResetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return (_basePropertyDescriptor.ShouldSerializeValue(component));
        }

        public override void SetValue(object component, object value)
        {
            _basePropertyDescriptor.SetValue(component, value);
        }

        #endregion
        #endregion
    }
}
