/*
 * Design-time support for web controls that refer to another component by its site name. The two
 * StringConverters fill exclusive drop-down lists with the site names of matching components in
 * the designer's container, followed by one fixed extra entry. OlapManagerSiteDesigner listens to
 * IComponentChangeService, so removing, renaming or re-adding the named component clears, renames
 * or re-applies the stored name. On its first initialization for a web application it also
 * registers a chart HTTP handler and two app settings in the web configuration.
 * OlapChartSiteDesigner applies the same tracking to a second name property and refreshes its
 * design-time HTML when IToolbarClient components are added or report changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.Web.UI.Design;

using Dundas.Olap.Data;

namespace ChartCommands 
{
   /// <summary>
   /// Offers only the site names of container components whose type implements an interface with
   /// IDataProvider's short name, followed by one fixed entry.
   /// </summary>
   internal class DataProviderNameConverter : System.ComponentModel.StringConverter
   {
      /// <summary>
      /// Returning true limits the property grid to the listed values, so free text is not
      /// accepted.
      /// </summary>
      public override bool GetStandardValuesExclusive( System.ComponentModel.ITypeDescriptorContext context )
      {
         return true;
      }
      public override bool GetStandardValuesSupported( System.ComponentModel.ITypeDescriptorContext context )
      {
         return true;
      }
      public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
      {
         ArrayList valuesCollection = new ArrayList();
         
         // GetInterface gets only the short name, so the match is by name rather than by type
         // identity.
         String interfaceNameShort = typeof(Dundas.Olap.Data.IDataProvider).Name;

         if (context != null) 
         {
            System.ComponentModel.ComponentCollection allcomponents = context.Container.Components;

            foreach (System.ComponentModel.IComponent comp in allcomponents )
            {
               // Components without a Site have no name to offer and are skipped.
               if( comp.GetType().GetInterface(interfaceNameShort) != null && comp.Site != null)
               {
                  valuesCollection.Add( comp.Site.Name );
               }
            }
         }
         
         // The fixed entry is appended last, after any matching names, so the list is never empty,
         // even when context is null.
         valuesCollection.Add( StringDecoder.a("ᒷᓘᓝᒼᓎᓝ") );

         return new StandardValuesCollection( valuesCollection );
      }
   }

   /// <summary>
   /// Keeps the control's stored component name in step with the designer: removal clears it, a
   /// rename updates it, and re-adding the component toggles it. The two static fields are shared
   /// by all instances, so the web configuration is edited once per web application.
   /// </summary>
   internal class OlapManagerSiteDesigner : System.Web.UI.Design.ControlDesigner
   {
      /// <summary>
      /// Set only after a configuration object was opened; if no IWebApplication or configuration
      /// is available, the next designer tries again.
      /// </summary>
      private static bool s_IsDialogInitialized = false;
      /// <summary>
      /// The IWebApplication last configured; a different application in the same process passes
      /// the guard in ConfigureWebApplication and is configured again.
      /// </summary>
      private static object s_InitializedApplication = null;
      /// <summary>
      /// Held so that the same service instance can be unsubscribed in Initialize and Dispose.
      /// </summary>
      private System.ComponentModel.Design.IComponentChangeService m_changeService;

      /// <summary>
      /// Reads and writes a string property of the designed component, looked up by name through
      /// TypeDescriptor. Without that property the getter yields an empty string and the setter
      /// does nothing. Because it is private, the base-class handlers use this property even inside
      /// a derived designer.
      /// </summary>
      private string DatabindedProvider
      {
         get
         {
            PropertyDescriptor datasourceProperty = TypeDescriptor.GetProperties(this.Component).Find(StringDecoder.a("ᒸᓕᓊᓙᒶᓊᓗᓊᓐᓎᓛᒲᒭ"), true);
            if (datasourceProperty != null)
               return (string) datasourceProperty.GetValue(this.Component);

            return "";
         }   
         set
         {
            PropertyDescriptor datasourceProperty = TypeDescriptor.GetProperties(this.Component).Find(StringDecoder.a("ᒸᓕᓊᓙᒶᓊᓗᓊᓐᓎᓛᒲᒭ"), true);
            if (datasourceProperty != null)
               datasourceProperty.SetValue(this.Component, value);
         }
      }

      /// <summary>
      /// Configures the web application first, then replaces any earlier change-service
      /// subscriptions with ones on the new site's service, and queues a one-time idle handler.
      /// </summary>
      public override void Initialize(System.ComponentModel.IComponent component)
      {
         base.Initialize(component);
         // Configuration needs a site to act as the service provider, so an unsited component
         // skips it.
         if( component != null && component.Site != null )
            ConfigureWebApplication((System.IServiceProvider)component.Site);

         // reset old service provider
         if (m_changeService != null)
         {
            // Removing with freshly created delegates works because delegate equality compares
            // target and method. Without these lines a repeated Initialize would subscribe the
            // handlers twice.
            m_changeService.ComponentRemoved -= new ComponentEventHandler(this.OnComponentRemoved);
            m_changeService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRename);
            m_changeService.ComponentAdded -= new ComponentEventHandler(OnComponentAdded);

            m_changeService = null;
         }

         // get service provider
         if (component.Site != null)
         {
            m_changeService = (System.ComponentModel.Design.IComponentChangeService)component.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
         }

         // hook up remove event
         if (m_changeService != null)
         {
            // The handlers are virtual, so each delegate binds to the most derived override; in
            // OlapChartSiteDesigner its own remove and rename handlers run instead of these.
            m_changeService.ComponentRemoved += new System.ComponentModel.Design.ComponentEventHandler(this.OnComponentRemoved);
            m_changeService.ComponentRename += new System.ComponentModel.Design.ComponentRenameEventHandler(this.OnComponentRename);
            m_changeService.ComponentAdded += new System.ComponentModel.Design.ComponentEventHandler(this.OnComponentAdded);
         }


         //Register event handler to fix combo box
         System.Windows.Forms.Application.Idle += new System.EventHandler( this.OnIdleCombo );

      }

      /// <summary>
      /// Writes the stored name as empty and then back, so the component sees a change even though
      /// the final value equals the original. It then detaches itself, so it runs only on the first
      /// idle after Initialize.
      /// </summary>
      private void OnIdleCombo(object sender, System.EventArgs e)
      {
         string currentDBProviderID = this.DatabindedProvider;
         this.DatabindedProvider = string.Empty;
         this.DatabindedProvider = currentDBProviderID;
         System.Windows.Forms.Application.Idle -= new System.EventHandler( this.OnIdleCombo );
      }

      /// <summary>
      /// When an added component's type name equals OlapManager's and its site name is the stored
      /// name, the name is cleared and restored, the same toggle as OnIdleCombo. Matching is by
      /// short type name, so subclasses with other names are ignored.
      /// </summary>
      protected virtual void OnComponentAdded(object sender, System.ComponentModel.Design.ComponentEventArgs ce)
      {
         if (this.Component != null)
         {
            string nameOfInterest = typeof(Dundas.Olap.Manager.OlapManager).Name;
            if (ce.Component.GetType().Name.Equals(nameOfInterest))
            {
               if (ce.Component.Site.Name == this.DatabindedProvider)
               {
                  //deactivate the control
                  string oldDatabindedProvider = this.DatabindedProvider;  //deactivate
                  this.DatabindedProvider = "";
                  //Reactivate the control
                  this.DatabindedProvider = oldDatabindedProvider;
               }
            }
         }
      }
    
      /// <summary>
      /// Detaches the change-service handlers before base disposal, so the service stops calling
      /// into this designer.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (m_changeService != null)
         {
            m_changeService.ComponentRemoved -= new System.ComponentModel.Design.ComponentEventHandler(this.OnComponentRemoved);
            m_changeService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRename);
            m_changeService.ComponentAdded -= new ComponentEventHandler(OnComponentAdded);

            m_changeService = null;
         }

         base.Dispose (disposing);
      }
    
      /// <summary>
      /// Clears the stored name when the removed component has OlapManager's type name and carries
      /// that name. Raising changing and changed with null arguments reports the edit as a change
      /// of the whole component, because no member descriptor is given.
      /// </summary>
      protected virtual void OnComponentRemoved(object sender, System.ComponentModel.Design.ComponentEventArgs ce)
      {
         if (this.Component != null)
         {
            string nameOfInterest = typeof(Dundas.Olap.Manager.OlapManager).Name;
            if (ce.Component.GetType().Name.Equals(nameOfInterest) && ce.Component.Site.Name == this.DatabindedProvider)
            {
               this.DatabindedProvider = string.Empty;

               IsDirty = true;
               this.RaiseComponentChanging(null);
               this.RaiseComponentChanged(null, null, null);
            }
         }
      }

      /// <summary>
      /// Follows a rename of the component that carries the stored name; no type check is made.
      /// Example: stored "Manager1" and a component renamed from "Manager1" to "Mgr" leave the
      /// property as "Mgr".
      /// </summary>
      protected virtual void OnComponentRename(object sender, System.ComponentModel.Design.ComponentRenameEventArgs ce)
      {
         if (this.Component != null)
         {
            if(ce.OldName == this.DatabindedProvider)
            {
               this.DatabindedProvider = ce.NewName;

               IsDirty = true;
               this.RaiseComponentChanging(null);
               this.RaiseComponentChanged(null, null, null);
            }
         }
      }

      /// <summary>
      /// Opens the web configuration through IWebApplication and looks for a handler whose type
      /// string is ChartHttpHandler's full name. If the section exists and has no such handler, it
      /// adds one, adds either of two app settings whose key is absent, and saves.
      /// </summary>
      internal static void ConfigureWebApplication(System.IServiceProvider serviceProvider)
      {
         // Returns early only when this same application object, compared by reference, was
         // already handled.
         if( s_IsDialogInitialized && serviceProvider.GetService( typeof( IWebApplication ) ) == s_InitializedApplication )
            return;

         IWebApplication webApplication = serviceProvider.GetService( typeof( IWebApplication ) ) as IWebApplication;
         if( webApplication != null )
         {
            // The false argument opens the configuration writable rather than read-only.
            System.Configuration.Configuration config = webApplication.OpenWebConfiguration( false );

            if( config != null )
            {
               System.Web.Configuration.HttpHandlersSection section = null;
               
               // The as-cast yields null when the section is missing or of another type; then
               // nothing is added, but the application is still marked as configured.
               section = config.GetSection( StringDecoder.a("ᓜᓢᓜᓝᓎᓖᒗᓠᓎᓋᒘᓑᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛᓜ") ) as System.Web.Configuration.HttpHandlersSection;

               bool found = false;
               // check for registration of ChartHttpHandler
               if ( section != null )
               {
                  foreach( System.Web.Configuration.HttpHandlerAction action in section.Handlers )
                  {
                     // An exact string match against the type's full name without an assembly
                     // part.
                     if( action.Type == typeof( Dundas.Olap.WebUIControls.ChartHttpHandler ).FullName )
                     {
                        found = true;
                        break;
                     }
                  }            
               }

               // App settings are only added in the same pass that adds the handler, and only for
               // absent keys, so existing values are kept.
               if (section != null && found == false)
               {
                  // Add a ChartHttpHandler to the config
                  System.Web.Configuration.HttpHandlerAction newHandler = new System.Web.Configuration.HttpHandlerAction(StringDecoder.a("ᒸᓕᓊᓙᒬᓑᓊᓛᓝᒪᓡᓍᒗᓊᓡᓍ"), 
                     StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒗᒸᓕᓊᓙᒗᓀᓎᓋᒾᒲᒬᓘᓗᓝᓛᓘᓕᓜᒗᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ"), StringDecoder.a("ᒓ"), false);
                  section.Handlers.Add( newHandler );
                  if (config.AppSettings.Settings[StringDecoder.a("ᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ")] == null)
                  {
                     config.AppSettings.Settings.Add( StringDecoder.a("ᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ"), StringDecoder.a("ᒼᓝᓘᓛᓊᓐᓎᒦᓖᓎᓖᓘᓛᓢᒤᒽᓒᓖᓎᓘᓞᓝᒦᒚᒡᒙᒤᒾᓛᓕᒦᓧᒘᓝᓎᓖᓙᒘᒤ") );
                  }
                  if (config.AppSettings.Settings[StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒻᓎᓜᓘᓞᓛᓌᓎᒱᓊᓗᓍᓕᓎᓛ")] == null)
                  {
                     config.AppSettings.Settings.Add( StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒻᓎᓜᓘᓞᓛᓌᓎᒱᓊᓗᓍᓕᓎᓛ"), StringDecoder.a("ᓧᒘᓝᓎᓖᓙᒘᓛᒗᓊᓜᓙᓡ") );
                  }
                  // Modified mode writes only the changed settings back to the file.
                  config.Save( ConfigurationSaveMode.Modified );            
               }

               // Marked whenever a configuration was opened, whether or not anything changed.
               s_IsDialogInitialized = true;
               s_InitializedApplication = webApplication;
            }
         }
      }
   }

   /// <summary>
   /// Tracks a second string property of the component in the same way and re-renders the design
   /// view for IToolbarClient changes. Its change-service field and name property are private
   /// copies that shadow the base ones, so both classes subscribe separately to the same service.
   /// </summary>
   internal class OlapChartSiteDesigner : ChartCommands.OlapManagerSiteDesigner
   {
      /// <summary>
      /// Separate from the base field, which still holds the base subscriptions.
      /// </summary>
      private System.ComponentModel.Design.IComponentChangeService m_changeService;
      
      /// <summary>
      /// Looks up a different property name from the base one. The overrides below use this
      /// property, while the inherited add and idle handlers use the base one.
      /// </summary>
      private string DatabindedProvider
      {
         get
         {
            PropertyDescriptor datasourceProperty = TypeDescriptor.GetProperties(this.Component).Find(StringDecoder.a("ᒸᓕᓊᓙᒬᓑᓊᓛᓝᒲᒭ"), true);
            if (datasourceProperty != null)
               return (string) datasourceProperty.GetValue(this.Component);
            
            return "";
         }   
         set
         {
            PropertyDescriptor datasourceProperty = TypeDescriptor.GetProperties(this.Component).Find(StringDecoder.a("ᒸᓕᓊᓙᒬᓑᓊᓛᓝᒲᒭ"), true);
            if (datasourceProperty != null)
               datasourceProperty.SetValue(this.Component, value);
         }
      }

      public override void Initialize(System.ComponentModel.IComponent component)
      {
         // Base initialization runs first, so web configuration and the base subscriptions are in
         // place before these are added.
         base.Initialize(component);

         // Asks the host to wait for load completion before it requests design-time HTML.
         SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);

         // reset old service provider
         if (m_changeService != null)
         {
            m_changeService.ComponentAdded -= new ComponentEventHandler(OnComponentAdded);
            m_changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
            
            m_changeService = null;
         }

         // get service provider
         if (component.Site != null)
         {
            m_changeService = (System.ComponentModel.Design.IComponentChangeService)component.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
         }

         if (m_changeService != null)
         {
            // Update if a manager is added
            m_changeService.ComponentAdded += new ComponentEventHandler(OnComponentAdded);

            // Update when the Manager's IsChanged property is true
            m_changeService.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
         }
      }

      /// <summary>
      /// Re-renders the design view only for changes from an IToolbarClient whose IsChanged is
      /// true; all other changes are ignored.
      /// </summary>
      private void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
      {
         if(ce.Component is Dundas.Olap.Manager.IToolbarClient && ((Dundas.Olap.Manager.IToolbarClient)ce.Component).IsChanged)
         {
            this.UpdateDesignTimeHtml();
         }
      }

      /// <summary>
      /// Not an override: this private method sits beside the base virtual OnComponentAdded, and
      /// both are subscribed, so one add runs the base rebind check and this refresh.
      /// </summary>
      private void OnComponentAdded(object sender, ComponentEventArgs ce)
      {
         if( ce.Component is Dundas.Olap.Manager.IToolbarClient )
         {
            this.UpdateDesignTimeHtml();
         }
      }

      protected override void Dispose(bool disposing)
      {
         if (m_changeService != null)
         {
            m_changeService.ComponentAdded -= new ComponentEventHandler(OnComponentAdded);
            m_changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
            
            m_changeService = null;
         }

         base.Dispose (disposing);
      }



      /// <summary>
      /// Matches on OlapChart's type name instead of OlapManager's, against this class's name
      /// property.
      /// </summary>
      protected override void OnComponentRemoved(object sender, System.ComponentModel.Design.ComponentEventArgs ce)
      {
         if (this.Component != null)
         {
            string nameOfInterest = typeof(Dundas.Olap.WebUIControls.OlapChart).Name;
            if (ce.Component.GetType().Name.Equals(nameOfInterest) && ce.Component.Site.Name == this.DatabindedProvider)
            {
               this.DatabindedProvider = string.Empty;

               IsDirty = true;
               this.RaiseComponentChanging(null);
               this.RaiseComponentChanged(null, null, null);

            }
         }
      }

      /// <summary>
      /// Same rename tracking as the base, but applied to this class's name property.
      /// </summary>
      protected override void OnComponentRename(object sender, System.ComponentModel.Design.ComponentRenameEventArgs ce)
      {
         if (this.Component != null)
         {
            if(ce.OldName == this.DatabindedProvider)
            {
               this.DatabindedProvider = ce.NewName;

               IsDirty = true;
               this.RaiseComponentChanging(null);
               this.RaiseComponentChanged(null, null, null);
            }
         }
      }
   }

   /// <summary>
   /// Lists the site names of container components whose runtime type name equals OlapManager's,
   /// then the same fixed entry as DataProviderNameConverter; values are exclusive.
   /// </summary>
   internal class OlapManagerNameConverter : System.ComponentModel.StringConverter
   {
      public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
      {
         return true;        
      }
    
      public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
      {
         return true; 
      }
    
      public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
      {
         ArrayList valuesCollection = new ArrayList();
                      
         String classNameString = typeof(Dundas.Olap.Manager.OlapManager).Name;
      
         if (context != null)
         {
            foreach (System.ComponentModel.IComponent component in context.Container.Components)
            {
               // Comparing Name rather than the type means a derived class with another name is
               // not listed, while any class with the same name is.
               if (component.GetType().Name.Equals(classNameString) && component.Site != null)
               {
                  valuesCollection.Add( component.Site.Name );
               }
            }
         }

         valuesCollection.Add( StringDecoder.a("ᒷᓘᓝᒼᓎᓝ") );
         return new StandardValuesCollection(valuesCollection);
         
      }
   }
}
