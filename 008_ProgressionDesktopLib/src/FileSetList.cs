/*
 * Keeps an ordered list of FileSet entries and writes or reads them as XML. Serialize turns each
 * entry into an element under the given parent and nests its path dictionary in a Paths child.
 * Deserialize reverses this, reading FileSet children and giving each entry a fresh path
 * dictionary, filled from Paths when present. A typed enumerator lets foreach yield FileSet values
 * without casts.
 */
using System;
using System.Collections;
using Paths;
using Tortaza;
using System.Xml.Serialization;
using System.Xml;

namespace ProgressionDesktopLib
{
    [Serializable]
    public class FileSetList : CollectionBase
    {
        public FileSetList() { }

        /// <summary>
        /// Copies the list but not its items, so both lists hold the same FileSet objects.
        /// </summary>
        public FileSetList(FileSetList copyMe)
        {
            foreach (FileSet fileSet in copyMe.List)
                Add(fileSet);
        }

        public FileSet this[int index]
        {
            get
            {
                return (FileSet)List[index];
            }

            set
            {
                List[index] = value;
            }
        }

        public int Add(FileSet value)
        {
            return (List.Add(value));
        }

        public bool Contains(FileSet value)
        {
            return (List.Contains(value));
        }

        public int IndexOf(FileSet value)
        {
            return (List.IndexOf(value));
        }

        public void Remove(FileSet value)
        {
            List.Remove(value);
        }

        // Implementation for GetEnumerator.
        public FileSetListEnumerator GetEnumerator()
        {
            return new FileSetListEnumerator(this);
        }

        public void Insert(int index, FileSet value)
        {
            List.Insert(index, value);
        }

        public void Serialize(System.Xml.XmlElement parent, bool onlyMigrated, bool dropUnimportantItems)
        {
            foreach (FileSet fileSet in List)
            { // it's a collection of FileSet objects...
                // With onlyMigrated set, entries that are neither migrated nor excluded are
                // skipped. An entry with Migrate false and Exclude true is still written.
                if (onlyMigrated && !fileSet.Migrate && !fileSet.Exclude)
                    continue;
                XmlElement fileset = AutoXmlSerializer.Serialize(fileSet, parent, true);

                // Serialize the FileSet's PathDictionary separately under a Paths element.
                PathDictionary pathDictionary = fileSet.PathDictionary;
                // A null or empty dictionary writes no Paths element, which Deserialize reads back
                // as an empty dictionary.
                if (pathDictionary != null && pathDictionary.Count != 0)
                {
                    XmlElement pathElement = fileset.OwnerDocument.CreateElement("Paths");
                    fileset.AppendChild(pathElement);
                    // dropUnimportantItems is passed straight to the dictionary, which decides
                    // what to leave out.
                    pathDictionary.Serialize(pathElement, dropUnimportantItems);
                }
            }
        }

        public void Deserialize(System.Xml.XmlElement parent)
        {
            // Only direct children named FileSet are read; other elements under the parent are
            // skipped.
            System.Xml.XmlNodeList fileSetNodes = parent.SelectNodes("FileSet");
            foreach (XmlElement element in fileSetNodes)
            {
                FileSet fileSet
                        = (FileSet)AutoXmlSerializer.Deserialize(typeof(FileSet), element, false);
                // Each loaded entry gets its own new dictionary, so no dictionary is shared
                // between entries after loading.
                PathDictionary pathDictionary = new PathDictionary();
                XmlNode pathElement = element.SelectSingleNode("Paths");

                if (pathElement != null)
                    pathDictionary.Deserialize(pathElement);

                fileSet.PathDictionary = pathDictionary;
                Add(fileSet);
            }
        }

        public class FileSetListEnumerator : IEnumerator
        {
            int _index;
            FileSet _currentElement;
            FileSetList _collection;

            /// <summary>
            /// Starts before the first item; Current is invalid until MoveNext returns true.
            /// </summary>
            internal FileSetListEnumerator(FileSetList collection)
            {
                _index = -1;
                _collection = collection;
            }

            [XmlIgnore]
            public FileSet Current
            {
                get
                {
                    // Throws before the first MoveNext and after MoveNext has returned false.
                    if (_index == -1 || _index >= _collection.Count)
                        throw new IndexOutOfRangeException("Enumerator not started.");
                    return _currentElement;
                }
            }

            [XmlIgnore]
            object IEnumerator.Current
            {
                get
                {
                    if (_index == -1 || _index >= _collection.Count)
                        throw new IndexOutOfRangeException("Enumerator not started.");
                    return _currentElement;
                }
            }

            /// <summary>
            /// IEnumerator implementation
            /// </summary>
            public void Reset()
            {
                _index = -1;
                _currentElement = null;
            }

            /// <summary>
            /// IEnumerator implementation
            /// </summary>
            public bool MoveNext()
            {
                // Advances while items remain. At the end, the index is pinned to Count, so
                // Current keeps throwing and later MoveNext calls keep returning false. The item
                // is read when MoveNext runs, so a later change to that slot is not seen through
                // Current.
                if (_index < _collection.Count - 1)
                {
                    _index++;
                    _currentElement = _collection[_index];
                    return true;
                }

                _index = _collection.Count;
                return false;
            }
        }
    }
}
