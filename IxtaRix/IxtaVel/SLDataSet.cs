/*
 * Defines a serializable, dictionary-based table model. A named set holds tables keyed by string,
 * each table holds column descriptions and rows keyed by string, and each row maps strings to
 * values of any type. Properties marked DataMember are what the data contract serializer writes,
 * each under its property name, so renaming one changes the serialized shape.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxtaVel
{
    [DataContract]
    public class SLDataSet
    {
        private String sName;
        /// <summary>
        /// Callers choose the keys; nothing here ties a key to the Name of the table stored under
        /// it.
        /// </summary>
        private Dictionary<String, SLDataTable> sdicTables;

        [DataMember]
        public String Name
        {
            set { sName = value; }
            get { return sName; }
        }
                
        [DataMember]
        public Dictionary<String, SLDataTable> Tables
        {
            set { sdicTables = value; }
            get { return sdicTables;}
        }

        public SLDataSet(String name)
        {
            this.Name = name;
            this.Tables = new Dictionary<string,SLDataTable>();            
        }
        /// <summary>
        /// Without a name the set is called "DS"; both constructors start with an empty, non-null
        /// table dictionary, so tables can be added straight away.
        /// </summary>
        public SLDataSet()
        {
            this.Name = "DS";
            this.Tables = new Dictionary<string, SLDataTable>();
        }
    }

    [DataContract]
    public class SLDataTable
    {
        private String sName;
        private Dictionary<String, SLDataColumn> sdicColumns;
        /// <summary>
        /// Row keys are separate from any column value, so the caller decides how rows are
        /// identified.
        /// </summary>
        private Dictionary<String, SLDataRow> sdicRows;

        [DataMember]
        public String Name
        {
            set { sName = value; }
            get { return sName; }
        }
                
        [DataMember]
        public Dictionary<String, SLDataColumn> Columns
        {
            set { sdicColumns= value; }
            get { return sdicColumns; }
        }

        [DataMember]
        public Dictionary<String, SLDataRow> Rows
        {
            set { sdicRows = value; }
            get { return sdicRows; }
        }
                public SLDataTable(String name)
        {
            this.Name = name;
            this.Columns = new Dictionary<string,SLDataColumn>();
            this.Rows = new Dictionary<string, SLDataRow>();
        }
        /// <summary>
        /// Unlike the named constructor, this one leaves Name, Columns and Rows null, so code that
        /// uses it must assign both dictionaries before adding to them.
        /// </summary>
        public SLDataTable()
        {
            
        }

    }
    /// <summary>
    /// A row is a plain string-to-object map, so cell values may be of any type, and this type does
    /// not check keys or values against the table's columns or their FullTypeName.
    /// </summary>
    public class SLDataRow : Dictionary<String, Object>
    {
        
        public SLDataRow() : base()
        {
        }
    }

    [DataContract]
    public class SLDataColumn
    {
        private String sColumnName;
        private String sCaption;
        private Boolean bAllowResize;
        private Boolean bAllowSort;
        private Boolean bAllowReorder;
        private Boolean bReadOnly;
        private String sTypeName;

        [DataMember]
        public String ColumnName
        {
            set { sColumnName = value; }
            get { return sColumnName; }
        }

        [DataMember]
        public String Caption
        {
            set { sCaption = value; }
            get { return sCaption; }
        }

        [DataMember]
        public Boolean AllowResize
        {
            set { bAllowResize = value; }
            get { return bAllowResize; }
        }

        [DataMember]
        public Boolean AllowSort
        {
            set { bAllowSort = value; }
            get { return bAllowSort; }
        }

        [DataMember]
        public Boolean AllowReorder
        {
            set { bAllowReorder = value; }
            get { return bAllowReorder; }
        }

        [DataMember]
        public Boolean ReadOnly
        {
            set { bReadOnly = value; }
            get { return bReadOnly; }
        }
        
        [DataMember]
        public String FullTypeName
        {
            set { sTypeName = value; }
            get { return sTypeName; }
        }

        /// <summary>
        /// Defaults: ColumnName and Caption both start as "columnName", resizing, sorting and
        /// reordering are allowed and the column is editable, while FullTypeName stays null until
        /// set.
        /// </summary>
        public SLDataColumn()
        {
            ColumnName = "columnName";
            Caption = "columnName";
            AllowResize = true;
            AllowSort = true;
            AllowReorder = true;
            ReadOnly = false;
        }
    }
}
