// Replacement for Sterling: a database of tables, each a type with a key and named indexes. Objects are
// stored as JSON (System.Text.Json); one key gives the same object every time while the database is open.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Wintellect.Sterling.Indexes;

namespace Wintellect.Sterling.Database
{
    public interface ISterlingDatabaseInstance
    {
        string Name { get; }

        void RegisterTrigger<T, TKey>(BaseSterlingTrigger<T, TKey> trigger) where T : class, new();

        /// <summary>
        /// Every key of the table T, in key order, each with its object.
        /// </summary>
        List<TableKey<T, TKey>> Query<T, TKey>() where T : class, new();

        /// <summary>
        /// Every entry of the index named indexName of table T, with the index value as last saved.
        /// </summary>
        List<TableIndex<T, TIndex, TKey>> Query<T, TIndex, TKey>(string indexName) where T : class, new();

        /// <summary>
        /// Runs the table's BeforeSave triggers, stores the object under its key with its index values,
        /// then runs AfterSave.
        /// </summary>
        void Save<T>(T instance) where T : class, new();

        /// <summary>
        /// Removes the object's key once every BeforeDelete trigger agrees.
        /// </summary>
        void Delete<T>(T instance) where T : class, new();

        /// <summary>
        /// Writes every table through the driver.
        /// </summary>
        void Flush();

        /// <summary>
        /// Empties every table and its storage.
        /// </summary>
        void Purge();
    }

    public interface ITableDefinition
    {
        Type TableType { get; }

        ITableDefinition WithIndex<T, TIndex, TKey>(string name, Func<T, TIndex> indexer) where T : class, new();
    }

    /// <summary>
    /// A database names its tables in RegisterTables.
    /// </summary>
    public abstract class BaseDatabaseInstance : ISterlingDatabaseInstance
    {
        private readonly Dictionary<Type, ITable> tables = new Dictionary<Type, ITable>();
        private ISterlingDriver driver;

        public abstract string Name { get; }

        protected abstract List<ITableDefinition> RegisterTables();

        protected TableDefinition<T, TKey> CreateTableDefinition<T, TKey>(Func<T, TKey> key) where T : class, new()
        {
            return new TableDefinition<T, TKey>(key);
        }

        internal void Open(ISterlingDriver driver)
        {
            this.driver = driver;
            foreach (var definition in RegisterTables())
            {
                var table = (ITable)definition;
                table.Load(driver.Load(Name, definition.TableType.FullName));
                tables[definition.TableType] = table;
            }
        }

        private TableDefinition<T, TKey> Table<T, TKey>() where T : class, new()
        {
            return (TableDefinition<T, TKey>)tables[typeof(T)];
        }

        public void RegisterTrigger<T, TKey>(BaseSterlingTrigger<T, TKey> trigger) where T : class, new()
        {
            Table<T, TKey>().Triggers.Add(trigger);
        }

        public List<TableKey<T, TKey>> Query<T, TKey>() where T : class, new()
        {
            return Table<T, TKey>().Keys();
        }

        public List<TableIndex<T, TIndex, TKey>> Query<T, TIndex, TKey>(string indexName) where T : class, new()
        {
            return Table<T, TKey>().Index<TIndex>(indexName);
        }

        public void Save<T>(T instance) where T : class, new()
        {
            ((ITable<T>)tables[typeof(T)]).Save(instance);
        }

        public void Delete<T>(T instance) where T : class, new()
        {
            ((ITable<T>)tables[typeof(T)]).Delete(instance);
        }

        public void Flush()
        {
            foreach (var table in tables)
                driver.Save(Name, table.Key.FullName, table.Value.Rows());
        }

        public void Purge()
        {
            foreach (var table in tables.Values)
                table.Clear();
            driver.Purge(Name);
        }
    }

    internal interface ITable
    {
        void Load(IEnumerable<string> rows);

        IEnumerable<string> Rows();

        void Clear();
    }

    internal interface ITable<T>
    {
        void Save(T instance);

        void Delete(T instance);
    }

    public class TableDefinition<T, TKey> : ITableDefinition, ITable, ITable<T> where T : class, new()
    {
        private readonly Func<T, TKey> key;
        private readonly Dictionary<string, Func<T, object>> indexers = new Dictionary<string, Func<T, object>>();
        private readonly SortedDictionary<TKey, Row> rows = new SortedDictionary<TKey, Row>();

        internal readonly List<BaseSterlingTrigger<T, TKey>> Triggers = new List<BaseSterlingTrigger<T, TKey>>();

        public TableDefinition(Func<T, TKey> key)
        {
            this.key = key;
        }

        public Type TableType
        {
            get { return typeof(T); }
        }

        public ITableDefinition WithIndex<TTable, TIndex, TTableKey>(string name, Func<TTable, TIndex> indexer) where TTable : class, new()
        {
            indexers[name] = instance => indexer((TTable)(object)instance);
            return this;
        }

        internal List<TableKey<T, TKey>> Keys()
        {
            return rows.Select(r => new TableKey<T, TKey>(r.Key, r.Value.Lazy)).ToList();
        }

        internal List<TableIndex<T, TIndex, TKey>> Index<TIndex>(string name)
        {
            return rows.Select(r => new TableIndex<T, TIndex, TKey>((TIndex)r.Value.Indexes[name], r.Key, r.Value.Lazy)).ToList();
        }

        public void Save(T instance)
        {
            if (!Triggers.All(t => t.BeforeSave(instance)))
                return;
            Store(instance, JsonSerializer.Serialize(instance));
            foreach (var trigger in Triggers)
                trigger.AfterSave(instance);
        }

        public void Delete(T instance)
        {
            var k = key(instance);
            if (Triggers.All(t => t.BeforeDelete(k)))
                rows.Remove(k);
        }

        void ITable.Load(IEnumerable<string> stored)
        {
            foreach (var json in stored)
                Store(JsonSerializer.Deserialize<T>(json), json);
        }

        IEnumerable<string> ITable.Rows()
        {
            return rows.Values.Select(r => r.Json).ToList();
        }

        void ITable.Clear()
        {
            rows.Clear();
        }

        private void Store(T instance, string json)
        {
            rows[key(instance)] = new Row
            {
                Json = json,
                Lazy = new Lazy<T>(() => instance),
                Indexes = indexers.ToDictionary(i => i.Key, i => i.Value(instance))
            };
        }

        private class Row
        {
            public string Json;
            public Lazy<T> Lazy;
            public Dictionary<string, object> Indexes;
        }
    }
}
