// Replacement for Sterling: the engine, the database registry it holds, triggers and the storage driver
// contract. Written from the app's calls; a small working object database, not Sterling itself.
using System;
using System.Collections.Generic;
using Wintellect.Sterling.Database;

namespace Wintellect.Sterling
{
    /// <summary>
    /// Holds the databases for the app's life; Activate must run before a database is registered.
    /// </summary>
    public class SterlingEngine : IDisposable
    {
        public ISterlingDatabase SterlingDatabase { get; private set; }

        public void Activate()
        {
            SterlingDatabase = new DatabaseRegistry();
        }

        public void Dispose()
        {
            SterlingDatabase = null;
        }

        private class DatabaseRegistry : ISterlingDatabase
        {
            public ISterlingDatabaseInstance RegisterDatabase<T>(ISterlingDriver driver) where T : BaseDatabaseInstance, new()
            {
                var database = new T();
                database.Open(driver);
                return database;
            }
        }
    }

    public interface ISterlingDatabase
    {
        /// <summary>
        /// Opens the database T on the driver's storage, reading back what was flushed there before.
        /// </summary>
        ISterlingDatabaseInstance RegisterDatabase<T>(ISterlingDriver driver) where T : BaseDatabaseInstance, new();
    }

    /// <summary>
    /// Runs around the saves and deletes of one table. A false from BeforeSave or BeforeDelete stops
    /// that save or delete.
    /// </summary>
    public abstract class BaseSterlingTrigger<T, TKey> where T : class, new()
    {
        public abstract bool BeforeSave(T instance);

        public abstract void AfterSave(T instance);

        public abstract bool BeforeDelete(TKey key);
    }

    /// <summary>
    /// Where a database keeps its tables: each table is a list of rows, one serialized object a row.
    /// </summary>
    public interface ISterlingDriver
    {
        IEnumerable<string> Load(string database, string table);

        void Save(string database, string table, IEnumerable<string> rows);

        void Purge(string database);
    }
}
