/*
 * Plain data class for a template: ID, owner, sharing values, name and a TemplateType. Both
 * constructors set the same starting values, -1 for ID and 0 for owner and readWrite, and differ
 * only in the name.
 */
using System;

namespace IXLAREN.Domain
{
    public class Template
    {
        #region Data Members
        private int id;
        private int ownerID;
        private bool shareAll;
        private int readWrite;
        private string name;
        #endregion

        #region Properties
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        public bool ShareAll
        {
            get { return shareAll; }
            set { shareAll = value; }
        }

        public int ReadWrite
        {
            get { return readWrite; }
            set { readWrite = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public TemplateType Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// Declared after its property but initialized before either constructor body runs, so
        /// every new template is Migration until changed.
        /// </summary>
        private TemplateType type = TemplateType.Migration;

        #endregion

        public Template()
        {
            id = -1;
            ownerID = 0;
            shareAll = false;
            readWrite = 0;
            // Set through the property, which just stores the field.
            Name = null;
        }
        public Template(string name)
        {
            id = -1;
            ownerID = 0;
            shareAll = false;
            readWrite = 0;
            Name = name;
        }
    }
}
