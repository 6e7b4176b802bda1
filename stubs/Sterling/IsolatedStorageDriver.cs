// Replacement for Sterling's isolated storage driver: keeps each table as a file of rows in the app's
// isolated storage (System.IO.IsolatedStorage, which .NET serves).
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;

namespace Wintellect.Sterling.IsolatedStorage
{
    public class IsolatedStorageDriver : ISterlingDriver
    {
        private static string Folder(string database)
        {
            return Path.Combine("Sterling", database);
        }

        public IEnumerable<string> Load(string database, string table)
        {
            var rows = new List<string>();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                var path = Path.Combine(Folder(database), table);
                if (!store.FileExists(path))
                    return rows;
                using (var reader = new StreamReader(new IsolatedStorageFileStream(path, FileMode.Open, store)))
                {
                    string row;
                    while ((row = reader.ReadLine()) != null)
                        rows.Add(row);
                }
            }
            return rows;
        }

        public void Save(string database, string table, IEnumerable<string> rows)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory(Folder(database));
                using (var writer = new StreamWriter(new IsolatedStorageFileStream(Path.Combine(Folder(database), table), FileMode.Create, store)))
                {
                    foreach (var row in rows)
                        writer.WriteLine(row);
                }
            }
        }

        public void Purge(string database)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.DirectoryExists(Folder(database)))
                    return;
                foreach (var file in store.GetFileNames(Path.Combine(Folder(database), "*")))
                    store.DeleteFile(Path.Combine(Folder(database), file));
            }
        }
    }
}
