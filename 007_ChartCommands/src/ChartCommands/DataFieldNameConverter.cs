using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using Dundas.Charting.WebControl.Design;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	#region DataFieldNameConverter
	/// <summary>
	/// Lists the data field names of the associated data bound component.
	/// </summary>
	internal class DataFieldNameConverter : System.Web.UI.Design.DataFieldConverter
	{
		#region Constructors
		/// <summary>
		/// class DataFieldNameConverter
		/// </summary>
		internal DataFieldNameConverter() 
		{
		}
		#endregion

		#region DataFieldNameConverter methods
		/// <summary>
		/// Returns the component associated with the given context.
		/// </summary>
		/// <returns>The associated component or null.</returns>
		/// <param name="context">The formatting context.</param>
		private IComponent GetAssociatedControlsSource(System.ComponentModel.ITypeDescriptorContext context )
		{
			return ResolveComponent(context);
		}

		/// <summary>
		/// Resolves the component from the instance of the given context.
		/// </summary>
		/// <returns>The resolved component or null.</returns>
		/// <param name="context">The formatting context.</param>
		internal static IComponent ResolveComponent(ITypeDescriptorContext context)
		{
			IComponent chartControl = null;

			IServiceContainer serviceContainer = null;
			if( context != null && context.Instance != null )
			{
				// Instance is a component itself
				if(context.Instance is IComponent)
				{
					return context.Instance as IComponent;
				}
                // Get component from designer action list
                else if (context.Instance is ChartActionList)
                {
                    return ((ChartActionList)context.Instance).Component;
                }

                // Check if instance is service container
                serviceContainer = context.Instance as IServiceContainer;

                if (serviceContainer == null)
				{
					// Get parent service container
					if( context.Instance is Series )
					{
						serviceContainer = ((Series)context.Instance).ServiceContainer;
					}
					else if( context.Instance is System.Array )
					{
						System.Array dataPoints = (System.Array)context.Instance;
						if( dataPoints.Length > 0 && dataPoints.GetValue(0) is Series )
						{
							serviceContainer = ((Series)dataPoints.GetValue(0)).ServiceContainer;
						}
					}
				}
				
				if( serviceContainer != null )
				{
					chartControl = serviceContainer.GetService( typeof(Chart) ) as IComponent;
				}
			}

			return chartControl;
		}


		/// <summary>
		/// Decides whether a field is shown in the drop-down list.
		/// IsApplicable method can be overriden in inheritors to filter some fields from the properties window drop-down lists.
		/// </summary>
		/// <returns>True if the field is listed.</returns>
		protected virtual bool IsApplicable(System.Web.UI.Design.IDataSourceFieldSchema shema)
		{
			return true;
		}

		/// <summary>
		/// Decides whether a field is shown in the drop-down list.
		/// IsApplicable method can be overriden in inheritors to filter some fields from the properties window drop-down lists.
		/// </summary>
		/// <returns>True if the field is listed.</returns>
		protected virtual bool IsApplicable(System.ComponentModel.PropertyDescriptor descriptor)
		{
			return true;
		}
		#endregion
		#region Standard Values

		/// <summary>
		/// Returns a <see cref="System.ComponentModel.TypeConverter.StandardValuesCollection"/> that contains the data field names of the component.
		/// </summary>
		/// <returns>The <see cref="System.ComponentModel.TypeConverter.StandardValuesCollection"/> that contains a standard set of valid values.</returns>
		/// <param name="c">The data bound component.</param>
		/// <param name="context">The formatting context.</param>
		private StandardValuesCollection GetStandardValues_core(System.ComponentModel.IComponent c, ITypeDescriptorContext context )
		{
			object[] standardValues = null;

			if(c != null)
			{
				ISite site = c.Site;

				if(site != null)
				{
					IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));

					if(host != null)
					{
						// Get fields from the designer data source view schema
						System.Web.UI.Design.WebControls.DataBoundControlDesigner designer = host.GetDesigner(c) as System.Web.UI.Design.WebControls.DataBoundControlDesigner;
						if( designer != null )
						{
							System.Web.UI.Design.DesignerDataSourceView designerview = designer.DesignerView;
							if(designerview != null)
							{
								System.Web.UI.Design.IDataSourceViewSchema viewschema = null;
								try
								{
									viewschema = designerview.Schema;
								}
								catch{}
								if (viewschema != null)
								{
									System.Web.UI.Design.IDataSourceFieldSchema[] shemas = viewschema.GetFields();
									if(shemas != null)
									{
										System.Collections.ArrayList values = new System.Collections.ArrayList();

										foreach (System.Web.UI.Design.IDataSourceFieldSchema shema in shemas)
										{
											if(IsApplicable(shema))
											{
												values.Add(shema.Name);
											}
										}
										standardValues = values.ToArray();
									}
								}
							}
						}

                        // Get fields from the resolved data source
                        if (standardValues == null && designer != null && designer != null)
                        {
                            System.Web.UI.Design.IDataSourceProvider dataSourceProvider = designer as System.Web.UI.Design.IDataSourceProvider;
                            System.Collections.IEnumerable datasource = null;
                            if (dataSourceProvider != null)
                            {
                                datasource = dataSourceProvider.GetResolvedSelectedDataSource();
                            }

                            if (datasource != null)
                            {
                                System.ComponentModel.PropertyDescriptorCollection properties = DesignTimeData.GetDataFields(datasource);
                                if (properties != null)
                                {
                                    ArrayList values = new ArrayList();
                                    foreach (System.ComponentModel.PropertyDescriptor descriptor in properties)
                                    {
                                        if (IsApplicable(descriptor))
                                        {
                                            values.Add(descriptor.Name);
                                        }
                                    }
                                    standardValues = values.ToArray();
                                }
                            }
                        }
					}
				}
			}

            return new StandardValuesCollection(standardValues);
		}

		/// <summary>
		/// Returns the data field names of the associated component.
		/// </summary>
		/// <returns><see cref="System.ComponentModel.TypeConverter.StandardValuesCollection"/> that contains a standard set of valid values, that are shown in drop-down list.</returns>
		public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
		{
			return GetStandardValues_core(GetAssociatedControlsSource(context), context );
		}

		/// <summary>
		/// Overload GetStandardValuesSupported method from the base class.
		/// </summary>
		/// <returns>True if a component is associated with the context.</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context )
		{
			if(GetAssociatedControlsSource(context) != null)
				return true;
			else
				return false;
		}
		#endregion
		
	}
	#endregion //DataFieldNameConverter
	#region NonStringFieldConverter

	/// <summary>
	/// Lists only the data fields that are not of string type.
	/// </summary>
	internal class NonStringFieldConverter : DataFieldNameConverter
	{
		#region Constructors

		/// <summary>
		/// class NonStringFieldConverter
		/// </summary>
		internal NonStringFieldConverter() 
		{
		}
		#endregion
		#region Check that properties are we need in drop-down list
		/// <summary>
		/// Checks that the property type is not string.
		/// </summary>
		/// <returns>True if the property type is not string.</returns>
		/// <param name="descriptor">the object is checked for property type.</param>
		protected override bool IsApplicable(System.ComponentModel.PropertyDescriptor descriptor)
		{
			return descriptor.PropertyType != typeof(string);
		}

		/// <summary>
		/// Checks that the field data type is not string.
		/// </summary>
		/// <returns>True if the field data type is not string.</returns>
		/// <param name="shema">data source field schema.</param>
		protected override bool IsApplicable(IDataSourceFieldSchema shema)
		{
			return shema.DataType != typeof(string);
		}

		#endregion
	}
	#endregion	

}
