namespace Dundas.Olap.Data {
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    /// Holds collection of <see cref="Property"/> dynamic objects.
    /// </summary>
    [Serializable]
    public class PropertyCollection : CollectionBase, ISerializable {

        /// <summary>
        /// Initializes new instance of PropertyCollection class.
        /// </summary>
        public PropertyCollection() {
        }

        /// <summary>
        /// Initializes a new instance of a PropertyCollection object that 
        /// is serialized with given data and context.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data.</param>
        /// <param name="context">The StreamingContext that contains the source and destination of the serialized stream.</param>
        protected PropertyCollection(SerializationInfo info, StreamingContext context) {
            List<Property> serializedList = (List<Property>)info.GetValue(TextResolver.Resolve("ᒹᓛᓘᓙᓎᓛᓝᓒᓎᓜ"), typeof(List<Property>));
            InnerList.AddRange(serializedList);
        }

        /// <summary>
        /// Accesses elements by index.
        /// </summary>
        [Description("Gets a property object by index.")]
        public Property this[int index] {
            get {
                return (Property)List[index];
            }
            set {
                List[index] = value;
            }
        }

        /// <summary>
        /// Remove specified <see cref="Property" /> object from collection.
        /// </summary>
        /// <param name="property">Property object to remove.</param>
        public void Remove(Property property) {
            List.Remove(property);
        }

        /// <summary>
        /// Add a specified <see cref="Property" /> object to the collection.
        /// </summary>
        /// <param name="property">Property object to add.</param>
        /// <returns>Index of newly added <see cref="Property" />.</returns>
        public int Add(Property property) {
            return List.Add(property);
        }

        /// <summary>
        /// Adds a new <see cref="Property" /> to the collection using specified name and value.
        /// </summary>
        /// <param name="name">Property Name.</param>
        /// <param name="value">Property Value.</param>
        /// <returns>Index of newly added <see cref="Property" />.</returns>
        public int Add(string name, object value) {
            return List.Add(new Property(name, value));
        }

        /// <summary>
        /// Insert specified <see cref="Property" /> object into the collection.
        /// </summary>
        /// <param name="index">Index as integer.</param>
        /// <param name="property">Property object to insert.</param>
        public void Insert(int index, Property property) {
            List.Insert(index, property);
        }

        /// <summary>
        /// Find <see cref="Property" /> in the collection by its name.
        /// </summary>
        /// <returns>Property object or null if not found.</returns>
        public Property FindByName(string name) {
            foreach (Property p in List) {
                if (p.Name == name) {
                    return p;
                }
            }
            return null;
        }

        #region ISerializable Members

        /// <summary>
        /// Serializes members of the <see cref="PropertyCollection"/>.
        /// </summary>
        /// <param name="info">The SerializationInfo object that represents the data that is to be serialized.</param>
        /// <param name="context">The streaming context into which the data is about to be serialized.</param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            //create a temporary list to contain the serialized properties
            List<Property> serializedList = new List<Property>(this.Count);
            foreach (Property p in this) {
                // check that the property is serializable
                if (p.Value == null || p.Value.GetType().IsSerializable) {
                    //save the property to the serialized list so that it can be serialized
                    serializedList.Add(p);
                }
            }
            //add the list of props under a given tag so it can subsequently be obtained during the deserialization process
            info.AddValue(TextResolver.Resolve("ᒹᓛᓘᓙᓎᓛᓝᓒᓎᓜ"), serializedList);
        }
        #endregion

    }
}
