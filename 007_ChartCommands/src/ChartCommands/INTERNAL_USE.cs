/*
 * Stores and returns chart image bytes either in one process-wide Hashtable or as files in a
 * configured directory, picked on each call by the storage type in the passed settings; any other
 * type throws NotSupportedException. The four handler methods share the static table and one
 * ReaderWriterLock, with writers exclusive and readers concurrent. HashResult gives out rotating
 * numbered keys from a linked list of slots and reuses a slot once it has gone unused longer than
 * the item lifetime. HashFactory keeps one generator per name, and StringDecoder turns the
 * literals used here into text at run time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Drawing;
using System.Drawing.Design;
using System.Web;
using System.Threading;
using System.IO;

/// 
/// 
/// NOT TO BE USED BY APPLICATIONS, INTERNAL USE ONLY
/// 
///

namespace ChartCommands
{
    internal class DefaultImageHandler : Dundas.Olap.WebUIControls.ChartHttpHandler.IImageHandler
    {
        /// <summary>
        /// One table shared by every handler instance and every request in the process, mapping
        /// caller-supplied keys to image bytes; only the Session storage type touches it.
        /// </summary>
        static private Hashtable items = new Hashtable();
        /// <summary>
        /// Store and Remove take the writer side and Retrieve and Exists the reader side, so
        /// lookups can run together but never overlap a change.
        /// </summary>
        static private ReaderWriterLock rwLock = new ReaderWriterLock();


        internal DefaultImageHandler()
        {
        }

        /// <summary>
        /// NotSupportedException
        /// </summary>
        private void ThrowException(Dundas.Olap.WebUIControls.ChartHttpHandler.StorageSettings settings)
        {
            // The message is two decoded fragments with the storage type name between them; the
            // method always throws.
            throw new NotSupportedException(StringDecoder.Decode("ᒽᓑᓎᒉᓒᓖᓊᓐᓎᒉᓜᓝᓘᓛᓊᓐᓎᒉᓝᓢᓙᓎᒉ") + settings.StorageType.ToString() + StringDecoder.Decode("ᒉᓒᓜᒉᓗᓘᓝᒉᓜᓞᓙᓙᓘᓛᓝᓎᓍᒗ"));
        }

        /// <summary>
        /// Store data.
        /// </summary>
        /// <param name="settings">Storage settings.</param>
        /// <param name="key">Unique key of data.</param>
        /// <param name="data">Image data.</param>
        void Dundas.Olap.WebUIControls.ChartHttpHandler.IImageHandler.Store(Dundas.Olap.WebUIControls.ChartHttpHandler.StorageSettings settings, string key, byte[] data)
        {
            if (settings.StorageType == Dundas.Olap.WebUIControls.ChartHttpHandler.StorageType.Memory)
            {
                // Waits at most 10000 ms and throws ApplicationException on timeout; the acquire
                // sits before try, so a failed wait never reaches the release in finally.
                rwLock.AcquireWriterLock(10000);
                try
                {
                    items[key] = data;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
            else if (settings.StorageType == Dundas.Olap.WebUIControls.ChartHttpHandler.StorageType.File)
            {
                // The path is plain concatenation, so Directory must end with a separator;
                // File.Create replaces an existing file of that name.
                using (FileStream file = File.Create(settings.Directory + key))
                {
                    file.Write(data, 0, data.Length);
                }
            }
            else
            {
                ThrowException(settings);
            }

        }

        /// <summary>
        /// Retrieves image data.
        /// </summary>
        /// <param name="settings">Storage setiings.</param>
        /// <param name="key">Unique key of data.</param>
        /// <param name="data">Image data.</param>
        void Dundas.Olap.WebUIControls.ChartHttpHandler.IImageHandler.Retrieve(Dundas.Olap.WebUIControls.ChartHttpHandler.StorageSettings settings, string key, out byte[] data)
        {
            // The compiler treats ThrowException as an ordinary call, so the out parameter needs a
            // value on that path as well.
            data = new byte[0];

            if (settings.StorageType == Dundas.Olap.WebUIControls.ChartHttpHandler.StorageType.Memory)
            {
                rwLock.AcquireReaderLock(10000);
                try
                {
                    // A key that was never stored makes the Hashtable return null, so data comes
                    // back null here rather than an empty array.
                    data = (byte[])items[key];
                    // Only keys ending with this decoded suffix set the response content type;
                    // HttpContext.Current must be available, so this has to run during a request.
                    if (key.EndsWith(StringDecoder.Decode("ᒗᓜᓟᓐ")))
                    {
                        HttpContext.Current.Response.ContentType = StringDecoder.Decode("ᓒᓖᓊᓐᓎᒘᓜᓟᓐᒔᓡᓖᓕ");
                    }
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            else if (settings.StorageType == Dundas.Olap.WebUIControls.ChartHttpHandler.StorageType.File)
            {
                // OpenRead throws FileNotFoundException when no file exists for the key, whereas
                // the table branch returns null.
                using (FileStream file = File.OpenRead(settings.Directory + key))
                {
                    data = new byte[file.Length];
                    file.Read(data, 0, data.Length);

                    if (key.EndsWith(StringDecoder.Decode("ᒗᓜᓟᓐ")))
                    {
                        HttpContext.Current.Response.ContentType = StringDecoder.Decode("ᓒᓖᓊᓐᓎᒘᓜᓟᓐᒔᓡᓖᓕ");
                    }
                }
            }
            else
            {
                ThrowException(settings);
            }
        }

        /// <summary>
        /// Removes image data.
        /// </summary>
        /// <param name="settings">Storage settings.</param>
        /// <param name="key">Unique key of data.</param>
        void Dundas.Olap.WebUIControls.ChartHttpHandler.IImageHandler.Remove(Dundas.Olap.WebUIControls.ChartHttpHandler.StorageSettings settings, string key)
        {
            if (settings.StorageType == Dundas.Olap.WebUIControls.ChartHttpHandler.StorageType.Memory)
            {
                rwLock.AcquireWriterLock(10000);
                try
                {
                    items.Remove(key);
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
            else if (settings.StorageType == Dundas.Olap.WebUIControls.ChartHttpHandler.StorageType.File)
            {
                // File.Delete does not throw when the file is already gone, so removing a key
                // twice raises no error.
                File.Delete(settings.Directory + key);
            }
            else
            {
                ThrowException(settings);
            }
        }


        /// <summary>
        /// If data exists.
        /// </summary>
        bool Dundas.Olap.WebUIControls.ChartHttpHandler.IImageHandler.Exists(Dundas.Olap.WebUIControls.ChartHttpHandler.StorageSettings settings, string key)
        {
            if (settings.StorageType == Dundas.Olap.WebUIControls.ChartHttpHandler.StorageType.Memory)
            {
                rwLock.AcquireReaderLock(10000);
                try
                {
                    return items.Contains(key);
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            else if (settings.StorageType == Dundas.Olap.WebUIControls.ChartHttpHandler.StorageType.File)
            {
                return File.Exists(settings.Directory + key);
            }
            else
            {
                ThrowException(settings);
            }
            // Reached only after ThrowException; the compiler cannot see that it never returns, so
            // a return value is still required.
            return false;
        }
    }


    /// <summary>
    /// 
    /// List item.
    /// 
    /// </summary>
    internal class CacheSlot
    {
        /// <summary>
        /// Number formatted into the key; it is fixed at creation, even when the slot is later
        /// inserted in the middle of the list.
        /// </summary>
        internal int Index;
        internal DateTime LastAccess = DateTime.Now;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="index">List item index.</param>
        internal CacheSlot(int index)
        {
            Index = index;
        }
    }

    /// <summary>
    /// 
    /// List of items.
    /// 
    /// </summary>
    internal class HashResult
    {
        /// <summary>
        /// Current list node.
        /// </summary>
        LinkedListNode<CacheSlot> _currentNode;
        
        /// <summary>
        /// Item life time.
        /// </summary>
        TimeSpan _itemLifeTime = TimeSpan.FromSeconds(360);

        /// <summary>
        /// Item key format.
        /// </summary>
        string _keyFormat = string.Empty ;

        /// <summary>
        /// List items.
        /// </summary>
        LinkedList<CacheSlot> _items = new LinkedList<CacheSlot>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="itemLifeTime">Item life time.</param>
        /// <param name="keyFormat">Item key format.</param>
        internal HashResult(TimeSpan itemLifeTime, string keyFormat)
        {
            _itemLifeTime = itemLifeTime;
            _keyFormat = keyFormat;

            // The list starts with one slot whose index is 0, because Count is read before the
            // add.
            _items.AddLast(new CacheSlot(_items.Count));

            _currentNode = _items.First;

            // Dating the slot at the earliest time makes it count as expired for any finite lifetime,
            // so the first NextKey reuses index 0 instead of appending a second slot; with no
            // timeout (-1, the largest lifetime) no slot ever expires.
            _currentNode.Value.LastAccess = DateTime.MinValue;
        }
        
        /// <summary>
        /// If node is expired on specified date.
        /// </summary>
        /// <param name="node">List node.</param>
        /// <param name="date">Date.</param>
        /// <returns>True if expired.</returns>
        private bool IsExpired(LinkedListNode<CacheSlot> node, DateTime date)
        {
            TimeSpan diff = date - node.Value.LastAccess;
            // The test is strict: a slot used exactly one lifetime ago is still live and is not
            // reused.
            return diff > _itemLifeTime;
        }




        /// <summary>
        /// Gets item key.
        /// </summary>
        /// <returns>Item key.</returns>
        internal string NextKey()
        {
            DateTime now = System.DateTime.Now;
            // Callers are serialized, so two requests cannot move the current node or add slots at
            // the same moment within this method.
            lock (this)
            {
                // An expired current slot is reused as it is. With a 360 s lifetime, calls at 0 s
                // and 10 s return indexes 0 and 1; a call at 400 s finds slot 1 last used 390 s
                // ago and returns index 1 again.
                if (!IsExpired(_currentNode, now))
                {
                    if (_currentNode.Next == null)
                    {
                        // At the end of the list, wrap to the first slot if it has expired,
                        // otherwise append a slot. With slots 0, 1 and 2 stamped at 0, 10 and 20
                        // s, a call at 370 s finds slot 2 still live and slot 0 expired, so it
                        // wraps and returns index 0.
                        if (!IsExpired(_items.First, now))
                        {
                            _items.AddLast(new CacheSlot(_items.Count));
                            _currentNode = _items.Last;
                        }
                        else
                        {
                            _currentNode = _items.First;
                        }
                    }
                    else
                    {
                        // A live next slot is not taken over; a fresh slot with index Count is
                        // inserted after the current one and becomes the next node.
                        if (!IsExpired(_currentNode.Next, now))
                        {
                            _items.AddAfter(_currentNode, new CacheSlot(_items.Count));
                        }
                        _currentNode = _currentNode.Next;
                    }
                }
                // Stamping the chosen slot keeps its key in use for another full lifetime.
                _currentNode.Value.LastAccess = now;

                return FormatKey();
            }
        
        }

        /// <summary>
        /// Gets item key as string.
        /// </summary>
        /// <returns>Item key.</returns>
        internal string FormatKey()
        {
            // Formats the current slot's index without advancing, so it repeats the key that
            // NextKey last produced.
            return string.Format(_keyFormat, _currentNode.Value.Index);
        }
    }

    internal static class HashFactory
    {
        /// <summary>
        /// Maps each generator name to its HashResult for the life of the process; this class only
        /// ever adds entries.
        /// </summary>
        static private System.Collections.Specialized.ListDictionary keys = new System.Collections.Specialized.ListDictionary();
        static private object keysLock = new object();

        /// <summary>
        /// Gets rotate key generator by its name.
        /// </summary>
        /// <param name="name">Name of rotate key generator.</param>
        /// <returns>Rotate key generator.</returns>
        internal static HashResult GetRotation(string name)
        {
            if (keys.Contains(name))
            {
                return (HashResult)keys[name];
            }
            lock (keysLock)
            {
                // Checked again under the lock so that two callers who both missed above do not
                // both create a generator for one name.
                if (keys.Contains(name))
                {
                    return (HashResult)keys[name];
                }
                // The name doubles as the key format, so it needs a {0} placeholder for the keys
                // to differ; the timeout is read from the current storage only when the generator
                // is first created.
                HashResult rkg = new HashResult(Dundas.Olap.WebUIControls.ChartHttpHandler.CurrentStorage().Timeout, name);
                keys.Add(name, rkg);
                return rkg;
            }
        }
    }

    internal static class StringDecoder
    {
        // Callers written against the short name use the same decoder.
        internal static string a(string encoded) { return Decode(encoded); }

        internal static string Decode(string encoded)
        {
            // Each char is lowered by 5225 in place, walking from the last index to the first;
            // source and current always refer to the same array.
            char[] chars = encoded.ToCharArray();
            char[] source = chars;
            int remaining = chars.Length;
            while (true)
            {
                if (remaining <= 0)
                {
                    // Interning makes repeated decodes of one literal share a single string
                    // instance.
                    return string.Intern(new string(chars));
                }
                char[] current = source;
                int index = (remaining -= 1);
                int position = index;
                chars[index] = (char) (current[position] - 5225);
                source = current;
                remaining = position;
            }
        }
    }
}
