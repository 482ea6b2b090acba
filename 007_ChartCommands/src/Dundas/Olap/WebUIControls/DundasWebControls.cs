/*
 * Stores images, each tied to a name, in an ordered list that belongs to a chart, and lets callers
 * reach them by position or by name. NamedImagesCollection wraps a private ArrayList and forwards
 * the plain IList members to it. On the way in it applies name rules: the indexer setter and
 * Add(object) refuse a name that another item already holds, and Add(object) and Insert give an
 * empty-named image an automatic name from _getNewName. NamedImage only holds a name and an image
 * and does no checks of its own, so a name changed after the image is stored is not checked again.
 */
namespace Dundas.Olap.WebUIControls
{
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;

    /// <summary>
    /// Collection of named images.
    /// </summary>
    public class NamedImagesCollection: IList
    {
        /// <summary>
        /// Chart this collection was made for; only the internal constructor sets it, and no member
        /// here reads it.
        /// </summary>
        internal Chart OwnerChart = null;

        /// <summary>
        /// Backing store for every item. All reads, writes and IList members go through it, so its
        /// order is the order of the collection.
        /// </summary>
        private ArrayList innerList = new ArrayList();
        #region Constructors
        internal NamedImagesCollection(Chart chart)
        {
            this.OwnerChart = chart;
        }
        /// <summary>
        /// Private so that code outside the class cannot create a collection without a chart; it
        /// leaves OwnerChart null.
        /// </summary>
        private NamedImagesCollection()
        {
        }
        #endregion

        /// <summary>
        /// Named Images collection indexer. Image name or index can be provided as a parameter.
        /// </summary>
        [
            Description("Named Images collection indexer. Image name or index can be provided as a parameter.")
        ]
        public NamedImage this[object parameter]
        {
            get
            {
                // Only a boxed int counts as a position, so other numeric types such as long fall
                // through to the final exception. An index outside 0..Count-1 makes ArrayList
                // throw ArgumentOutOfRangeException.
                if(parameter is int)
                {
                    return (NamedImage)this.innerList[(int)parameter];
                }
                if(parameter is string)
                {
                    // Name lookup here compares exactly, case included, and returns the first
                    // match in list order; when nothing matches it throws rather than returning
                    // null.
                    foreach(NamedImage image in this.innerList)
                    {
                        if(image.Name == (string)parameter)
                        {
                            return image;
                        }
                    }
                    throw(new ArgumentException("NamedImage with name: "+(string)parameter+" doesn't exist."));
                }
                throw(new ArgumentException("Only int or string parameters are supported."));
            }
            set
            {
                // validating name uniqueness
                int nameValidatingIndex = this.GetIndex( value.Name );

                // nameValidatingIndex is where the new image's name already sits (found ignoring
                // case), or -1. A write is allowed when that name is unused or is already at the
                // target slot, so an item can be replaced by one with the same name. Example with
                // A at 0 and B at 1: this[0] = image named B finds 1, not 0, and throws; this[1] =
                // image named b finds 1 and replaces B.
                if(parameter is int)
                {
                    if(nameValidatingIndex != -1 && nameValidatingIndex != (int)parameter)
                    {
                        throw(new ArgumentException("Image name must be unique. NamedImage with name "+value.Name+" already exists."));
                    }

                    this.innerList[(int)parameter] = value;
                }
                else if(parameter is string)
                {
                    // i counts positions alongside the foreach so that the slot matched by exact
                    // name can be overwritten through the list index, because the loop variable
                    // cannot be assigned.
                    int i = 0;
                    foreach(NamedImage image in this.innerList)
                    {
                        if(image.Name == (string)parameter)
                        {
                            if(nameValidatingIndex != -1 && nameValidatingIndex != i)
                            {
                                throw(new ArgumentException("Image name must be unique. NamedImage with name "+value.Name+" already exists."));
                            }

                            this.innerList[i] = value;
                            // Leaving the loop right after the write is needed because the
                            // ArrayList was just changed, and moving its enumerator on would throw
                            // InvalidOperationException.
                            break;
                        }
                        i++;
                    }
                }
                else
                {
                    throw(new ArgumentException("Only int or string parameters are supported."));
                }
            }
        }

        /// <summary>
        /// Retrieves index number of the item that has the specified name
        /// </summary>
        /// <param name="name">Name to get index for.</param>
        /// <returns>'-1' if not found, otherwise index value.</returns>
        public int GetIndex( string name )
        {
            // Walks from the start and stops at the first name that matches ignoring case under
            // the current culture, so "Logo" and "logo" give the same index. The other name checks
            // in this class compare exactly.
            int retVal = -1;
            for(int i=0; i<this.innerList.Count; i++)
            {
                if( string.Compare(this[i].Name, name, true) == 0 )
                {
                    retVal = i;
                    break;
                }
            }
            return retVal;

        }


        
        /// <summary>
        /// Explicit IList indexer for code that sees the collection as IList; it reads and writes
        /// the ArrayList slot directly, without the name checks of the typed indexer.
        /// </summary>
        object System.Collections.IList.this[int index]
        {
            get
            {
                return this.innerList[index];
            }
            set
            {
                this.innerList[index] = value;
            }
        }
        /// <summary>
        /// Adds image to the Named Images collection.
        /// </summary>
        /// <param name="name">Image name. Name must be unique.</param>
        /// <param name="image">Image object to store.</param>
        public NamedImage Add(string name, System.Drawing.Image image)
        {
            NamedImage img = new NamedImage(name, image);
            // The name is checked with _nameIsValid, which compares exactly, before anything is
            // stored, so the list is unchanged when the exception is thrown.
            if(this._nameIsValid(name))
            {
                img.Name = name;
            }
            else
            {
                throw(new ArgumentException("Name must be unique (NamedImage with "+name+" already exists)."));
            }
            this.innerList.Add(img);
            return img;
        }
        /// <summary>
        /// Adds an image to the Named Images collection.
        /// </summary>
        /// <param name="img">NamedImage object.</param>
        /// <returns>index of the new collection item.</returns>
        public int Add(NamedImage img)
        {
            // Applies the same name rules as Add(object) and returns the new position.
            return this.Add((object)img);
        }
        public int Add(object value)
        {
            if(!(value is NamedImage))
            {
                throw (new ArgumentException("Collection contains NamedImage objects only."));
            }

            // An image whose name is the empty string gets a generated name before the uniqueness
            // check. A null name is not treated as empty and goes straight to that check.
            if(((NamedImage)value).Name == "")
            {
                string newName = this._getNewName(null);
                if(newName == null)
                {
                    throw(new ArgumentException("Name must be unique (NamedImage with "+newName+" already exists)."));
                }
                else
                {
                    ((NamedImage)value).Name = newName;
                }
            }

            // Check Name uniqueness
            if ( this.GetIndex(((NamedImage)value).Name) != -1 )
            {
                throw(new ArgumentException("Name must be unique (NamedImage with "+((NamedImage)value).Name+" already exists)."));
            }

            // The item is appended only after both steps pass, and the returned position equals
            // the old Count.
            return this.innerList.Add(value);
        }
        public void Insert(int index, object value)
        {

            if(!(value is NamedImage))
            {
                throw (new ArgumentException("Collection contains NamedImage objects only."));
            }

            // As in Add(object), an empty name is replaced with a generated one. The item then
            // goes in at index and later items shift up by one; index may be anything from 0 to
            // Count.
            if(((NamedImage)value).Name == "")
            {
                string newName = this._getNewName(null);
                if(newName == null)
                {
                    throw(new ArgumentException("Name must be unique (NamedImage with "+newName+" already exists)."));
                }
                else
                {
                    ((NamedImage)value).Name = newName;
                }
            }
            if ( this.GetIndex(((NamedImage)value).Name) != -1 )
            {
                throw(new ArgumentException("Name must be unique (NamedImage with "+((NamedImage)value).Name+" already exists)."));
            }
            this.innerList.Insert(index, value);
        }
        /// <summary>
        /// Method for finding automatic name
        /// </summary>
        /// <param name="attemptName">Name to attempt. (if 'null' then 'new' suggested)</param>
        /// <returns>Name, 'null' if no good name found.</returns>
        private string _getNewName( string attemptName )
        {
            // A supplied name is returned when no item holds it exactly. Otherwise, or when null
            // is passed, New1, New2 and so on are tried in order. Example: with New1 and New2 in
            // the list, both fail and New3 is returned.
            if(attemptName != null && this._nameIsValid(attemptName))
            {
                return attemptName;
            }
            else
            {
                string newName = String.Empty;
                int     nCount = 1;
                // nCount is raised before the check, so the loop ends once nCount reaches
                // Int32.MaxValue, and the method then returns null.
                while(nCount < Int32.MaxValue)
                {
                    newName = "New"+nCount.ToString();
                    nCount++;

                    if(this._nameIsValid(newName))
                    {
                        return newName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when no stored item has exactly this name, case included; an empty list accepts any
        /// name.
        /// </summary>
        private bool _nameIsValid( string name )
        {
            foreach(NamedImage img in this.innerList)
            {
                if(img.Name == name)
                {
                    return false;
                }
            }
            return true;
        }
        public void RemoveAt(int index)
        {
            // Items after index move down by one; an index outside 0..Count-1 makes ArrayList
            // throw.
            this.innerList.RemoveAt(index);
        }
        public void Remove(object value)
        {
            // Removes the first item equal to value. NamedImage does not override Equals, so this
            // means the same object, not the same name. A value that is not in the list is
            // ignored.
            this.innerList.Remove(value);
        }
        public bool IsReadOnly
        {
            get
            {
                return this.innerList.IsReadOnly;
            }
        }
        public bool IsFixedSize
        {
            get
            {
                return this.innerList.IsFixedSize;
            }
        }
        public int IndexOf(object value)
        {
            // Finds an item by object, not by name; GetIndex looks up a name.
            return this.innerList.IndexOf(value);
        }
        public bool Contains(object value)
        {
            return this.innerList.Contains(value);
        }
        public void Clear()
        {
            this.innerList.Clear();
        }
        /// <summary>
        /// Enumerates the live ArrayList, so changing the collection during enumeration makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }
        public bool IsSynchronized
        {
            get
            {
                return this.innerList.IsSynchronized;
            }
        }
        public void CopyTo(Array array, int index)
        {
            this.innerList.CopyTo(array, index);
        }
        public int Count
        {
            get
            {
                return this.innerList.Count;
            }
        }
        /// <summary>
        /// The ArrayList's own lock object, for callers that lock around access; the collection
        /// does no locking itself.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return this.innerList.SyncRoot;
            }
        }
    }
    /// <summary>
    /// Image with unique name.
    /// </summary>
    [
        Description("Image with unique name."),
        DefaultProperty("Name")
    ]
    public class NamedImage
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used and Image is never set.
        /// </summary>
        private Image _image = null;
        /// <summary>
        /// Starts as the empty string, which Add(object) and Insert take as a request for a
        /// generated name.
        /// </summary>
        private string _name = String.Empty;
        /// <summary>
        /// Named image constructor.
        /// </summary>
        public NamedImage()
        {
        }
        /// <summary>
        /// Named image constructor.
        /// </summary>
        /// <param name="name">Image name.</param>
        /// <param name="image">Image object.</param>
        public NamedImage(string name, Image image)
        {
            this._name = name;
            this._image = image;
        }
        /// <summary>
        /// Image name.
        /// </summary>
        [
            Bindable(false),
            Description("Image name.")
        ]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // No uniqueness check happens here, since the image has no link to the collection
                // holding it.
                this._name = value;
            }
        }
        /// <summary>
        /// Image object.
        /// </summary>
        [
            Description("Image object."),
            Bindable(false)
        ]
        public Image Image
        {
            get
            {
                return this._image;
            }
            set
            {
                this._image = value;
            }
        }
    }
}
