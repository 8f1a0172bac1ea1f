using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxLibCore;

namespace BxMobileLMSDataSets
{
    /// <summary>
    /// The plumbing shared by the typed tables of <see cref="BxMobileLMSDataSet"/>: the columns are
    /// declared in one spec string, "DbName:type" with type s (string, sN with a maximum length),
    /// i (int), d (decimal), f (double), t (DateTime) or b (bool, stored as Y/N); a trailing ! marks
    /// a primary key column and a trailing * a transient one that the database does not hold.
    /// </summary>
    public abstract class BxDataTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        public const string KeyProperty = "Key";
        public const string TransientProperty = "Transient";

        protected BxDataTable(string dbTableName, string columnSpec)
        {
            TableName = dbTableName;
            foreach (string spec in columnSpec.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = spec.TrimEnd('!', '*').Split(':');
                string type = parts[1];
                DataColumn column = Columns.Add(parts[0], ColumnType(type[0]));
                if (type[0] == 's' && type.Length > 1)
                    column.MaxLength = int.Parse(type.Substring(1));
                if (spec.Contains('!'))
                    column.ExtendedProperties[KeyProperty] = true;
                if (spec.Contains('*'))
                    column.ExtendedProperties[TransientProperty] = true;
            }
        }

        private static Type ColumnType(char code)
        {
            switch (code)
            {
                case 'i': return typeof(int);
                case 'd': return typeof(decimal);
                case 'f': return typeof(double);
                case 't': return typeof(DateTime);
                case 'b': return typeof(bool);
                default: return typeof(string);
            }
        }

        public int Count => Rows.Count;

        public TRow this[int index] => (TRow)Rows[index];

        public IEnumerator<TRow> GetEnumerator()
        {
            return Rows.Cast<TRow>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The first row whose column holds the value, or null.</summary>
        protected TRow FindBy(string columnName, object value)
        {
            return this.FirstOrDefault(r => Equals(r[columnName], value));
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (DataRow)Activator.CreateInstance(typeof(TRow), builder);
        }

        protected override DataTable CreateInstance()
        {
            return (DataTable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// The base of the typed rows: a DB NULL reads as null (string), NULL_Int (int), NULL_Date
    /// (DateTime), 0 (decimal, double) or false (bool); null, NULL_Int and NULL_Date write NULL.
    /// </summary>
    public abstract class BxDataRow : DataRow
    {
        protected BxDataRow(DataRowBuilder builder) : base(builder)
        {
        }

        protected string S(string column)
        {
            return this[column] is DBNull ? null : (string)this[column];
        }

        protected int I(string column)
        {
            return this[column] is DBNull ? BxCoreUtility.NULL_Int : (int)this[column];
        }

        protected decimal D(string column)
        {
            return this[column] is DBNull ? 0m : (decimal)this[column];
        }

        protected double F(string column)
        {
            return this[column] is DBNull ? 0d : (double)this[column];
        }

        protected DateTime T(string column)
        {
            return this[column] is DBNull ? BxCoreUtility.NULL_Date : (DateTime)this[column];
        }

        protected bool B(string column)
        {
            return this[column] is DBNull ? false : (bool)this[column];
        }

        protected BxTime Time(string column)
        {
            return this[column] is DBNull ? new BxTime() : BxTime.FromInt((int)this[column]);
        }

        protected void Set(string column, object value)
        {
            if (value is BxTime time)
                value = time.ToInt();
            bool isNull = value == null || (value is int i && i == BxCoreUtility.NULL_Int) || (value is DateTime d && d == BxCoreUtility.NULL_Date);
            this[column] = isNull ? DBNull.Value : value;
        }
    }
}
