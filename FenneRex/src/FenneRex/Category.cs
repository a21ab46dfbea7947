/*
 * Models a catalog tree in which each Category holds its own accessories and child categories.
 * Both collections are created on first access, so the properties never return null. FromFile
 * rebuilds a whole tree from a GZIP-compressed binary-serialized file and can report read progress
 * to an optional handler. FindByLibId and FindByName walk the tree depth-first. A nested
 * collection editor lets the property grid create plain Accessory or Valve items inside a
 * category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;

namespace FenneRex
{
    /// <summary>
    /// A catalog Category, holds Accessories or sub Category so you can display them in a tree-network.
    /// </summary>
    [Serializable]
    public class Category
    {
        string name;
        ObservableCollection<Category> categories;
        CategoryStatus status;
        ObservableCollection<Accessory> accessories;

        /// <summary>
        /// Load a serialized Category in GZIP compressed format into Category req.
        /// </summary>
        /// <param name="path"></param>
        public static Category FromFile(string path, ProgressChangedEventHandler progressHandler)
        {
            // Any failure while opening, decompressing, reading or deserializing is caught below
            // and becomes a null result, so callers must check for null rather than catch
            // exceptions.
            try
            {
            	using Stream fileStream = File.OpenRead(path);
				using GZipStream decompressionStream = new GZipStream(fileStream, CompressionMode.Decompress);

                // the gzip stream cannot seek, so we copy it into memory first.
                int byteCounter = 0;
                byte[] buffer = new byte[1024*4]; //4kb
                MemoryStream readyForRead = new MemoryStream();
                // Read returns 0 only at the end of the stream, so this loop copies the whole
                // decompressed content in chunks of at most 4 KB. A short final read writes only
                // byteCounter bytes, never the stale tail of the buffer.
                while ((byteCounter = decompressionStream.Read(buffer, 0, buffer.Length)) > 0)
                {
					readyForRead.Write(buffer, 0, byteCounter);
                }
                decompressionStream.Close();
                // Rewinds the copy. Without this the deserializer would start at the end of the
                // stream and find nothing to read.
                readyForRead.Position = 0;

                // Wrapping the in-memory copy lets progress be raised as the formatter reads
                // through it.
                var decompressedStream = new SerializerProgress.ReadProgressStream(readyForRead);

                // With no handler the wrapping stream is still used, only with no listener and no
                // user state.
                if (progressHandler != null)
                {
                    decompressedStream.ProgressChanged += progressHandler;
                    decompressedStream.UserState = "Loading catalog file...";
                }

                BinaryFormatter formatter = new BinaryFormatter();
                // Deserialization resolves stored type names through the custom binder instead of
                // the default lookup.
                formatter.Binder = new CustomBinder();

				// The root object in the file must be a Category. Any other type fails the cast
				// and ends in the catch, which returns null.
				return (Category)formatter.Deserialize(decompressedStream);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Overridden by the xml file
        /// </summary>
        public CategoryStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Property-grid editor for a category's Accessories: list entries are labelled with each
        /// item's DisplayText, and the Add button can create either an Accessory or a Valve.
        /// </summary>
        public class AccessoryCollectionEditor : CollectionEditor
        {
            public AccessoryCollectionEditor(Type type)
                : base(type)
            { }

            protected override string GetDisplayText(object value)
            {
                Accessory a = (Accessory)value;
                return a.DisplayText;
            }

            protected override Type[] CreateNewItemTypes()
            {
                return new Type[] {
                    typeof(Accessory),
                    typeof(Valve),
                };
            }
        }

        [Editor(typeof(AccessoryCollectionEditor), typeof(UITypeEditor))]
        public ObservableCollection<Accessory> Accessories
        {
            // Created on first read, so the property never returns null, even for a category
            // loaded from a file whose field was stored as null.
            get
            {
                if (accessories == null)
					accessories = new ObservableCollection<Accessory>();
                return accessories;
            }
        }

        public ObservableCollection<Category> Categories
        {
            get
            {
                // Same lazy creation as Accessories, so the recursive searches can always iterate
                // the children.
                if (categories == null)
                    categories = new ObservableCollection<Category>();
                return categories;
            }
        }

        /// <summary>
        /// Helper function to find an Accessory base on an LIBID.  Nested searching.
        /// </summary>
        /// <param name="libid"></param>
        /// <returns></returns>
        public Accessory FindByLibId(string libid)
        {
            // Search order is depth-first. The first match among this category's own accessories
            // wins; only after that are the child categories searched, each fully before the next.
            // LIBID is compared by exact, case-sensitive string equality.
            var children = Accessories.Where(accessory => accessory.LIBID == libid);

            if (children.Count() > 0)
                return children.First();

            foreach (Category child in Categories)
            {
                var result = child.FindByLibId(libid);
                if (result != null)
                {
                    return result;
                }
            }

            // Null means that neither this category nor any of its descendants holds an accessory
            // with that LIBID.
            return null;
        }

        /// <summary>
        /// Helper function to find an Accessory base on a Name. Nested searching.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Accessory FindByName(string name)
        {
            // Follows the same depth-first order as FindByLibId but matches Name exactly. When
            // names are duplicated, the first accessory reached is returned.
            var children = Accessories.Where(accessory => accessory.Name == name);

            if (children.Count() > 0)
                return children.First();

            foreach (Category child in Categories)
            {
                var result = child.FindByName(name);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
