// Stand-in for ADODB's Recordset (with its _Recordset interface), Fields and Field, as the configuration
// stand-in hands them out: a recordset is a fixed list of named fields, Fields is a snapshot taken when it
// was made, and a field with no value holds DBNull.Value, never null.
namespace ADODB
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public interface _Recordset
    {
        Fields Fields { get; }
    }

    public class Recordset : _Recordset
    {
        public Recordset(Fields fields)
        {
            Fields = fields;
        }

        public Fields Fields { get; private set; }
    }

    public class Fields : IEnumerable
    {
        private readonly List<Field> fields;

        public Fields(IEnumerable<Field> fields)
        {
            this.fields = new List<Field>(fields);
        }

        public Field this[object name]
        {
            get
            {
                Field field = fields.Find(f => f.Name == Convert.ToString(name));
                if (field == null)
                {
                    throw new ArgumentException(string.Format("The field '{0}' is not in this recordset.", name));
                }
                return field;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return fields.GetEnumerator();
        }
    }

    public class Field
    {
        public Field(string name, object value)
        {
            Name = name;
            Value = value ?? DBNull.Value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
