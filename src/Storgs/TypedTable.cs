using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

namespace Storgs
{
    /// <summary>
    /// Compact form of a designer typed table: the columns are given as "name:type" pairs and
    /// rows are created as <typeparamref name="TRow"/>, so Select and foreach give typed rows.
    /// It enumerates its rows as TypedTableBase does (that class lives in
    /// System.Data.DataSetExtensions, which the project does not reference).
    /// </summary>
    public abstract class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>
        {
            { "int", typeof(int) }, { "long", typeof(long) }, { "string", typeof(string) }, { "bool", typeof(bool) },
            { "float", typeof(float) }, { "double", typeof(double) }, { "DateTime", typeof(DateTime) },
        };
        private readonly Func<DataRowBuilder, TRow> newRow;

        protected TypedTable(string name, Func<DataRowBuilder, TRow> newRow, string columns)
        {
            TableName = name;
            this.newRow = newRow;
            foreach (string column in columns.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = column.Split(':');
                Columns.Add(pair[0], types[pair[1]]);
            }
        }

        public int Count => Rows.Count;

        public TRow this[int index] => (TRow)Rows[index];

        public IEnumerator<TRow> GetEnumerator()
        {
            foreach (DataRow row in Rows)
                yield return (TRow)row;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        protected override Type GetRowType() => typeof(TRow);

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => newRow == null ? base.NewRowFromBuilder(builder) : newRow(builder);
    }

    /// <summary>
    /// Base of the typed rows. Reading a DBNull column throws StrongTypingException, as the
    /// designer's getters do, so callers test IsXNull() first.
    /// </summary>
    public abstract class TypedRow : DataRow
    {
        protected TypedRow(DataRowBuilder builder) : base(builder) { }

        protected T Get<T>([CallerMemberName] string column = null)
        {
            object value = this[column];
            if (value is DBNull)
                throw new StrongTypingException("The value for column '" + column + "' in table '" + Table.TableName + "' is DBNull.", null);
            return (T)value;
        }

        protected void Set(object value, [CallerMemberName] string column = null) => this[column] = value;
    }
}
