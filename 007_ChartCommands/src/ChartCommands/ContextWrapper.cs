using System;
using System.ComponentModel;
namespace ChartCommands
{
	/// <summary>
	/// Wraps a type descriptor context and replaces its instance with another object.
	/// </summary>
	internal class ContextWrapper: IServiceProvider, ITypeDescriptorContext
	{
		#region Fields

		/// <summary>Wrapped context.</summary>
		private ITypeDescriptorContext m_context;

		/// <summary>Instance returned by the wrapper.</summary>
		private object m_instance;

		#endregion

		#region Constructors

		/// <summary>Sends context instance in internal constructor.</summary>
		/// <param name="context">Type descriptor context to be used.</param>
		/// <param name="instance">Instance to send in constructor</param>
		internal ContextWrapper(ITypeDescriptorContext context, object instance)
		{
			this.m_context = context;
			this.m_instance = instance;
		}

		#endregion	// Constructors

		#region ITypeDescriptorContext Interface Implementation

		IContainer ITypeDescriptorContext.Container
		{
			get
			{
				return this.m_context.Container;
			}
		}

		object ITypeDescriptorContext.Instance
		{
			get 
			{
				return this.m_instance;
			}
		}

		void ITypeDescriptorContext.OnComponentChanged()
		{
			this.m_context.OnComponentChanged();
		}

		bool ITypeDescriptorContext.OnComponentChanging()
		{
			return this.m_context.OnComponentChanging();
		}

		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
		{
			get
			{
				return this.m_context.PropertyDescriptor;
			}
		}

		#endregion

		#region IServiceProvider Interface Implementation
		/// <summary>
		/// Returns the requested service from the wrapped context.
		/// </summary>
		/// <param name="serviceType">Service type.</param>
		/// <returns>Context service.</returns>
		object IServiceProvider.GetService(Type serviceType)
		{
			return this.m_context.GetService(serviceType);
		}
		#endregion
	}
}
