using System;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace PhotoDeduplicator.Tests
{
    [CollectionDefinition("Database", DisableParallelization = true)]
    public class DatabaseCollection { }

    // A fresh database where ConnectionStrings looks for it (~/MPData/BinBot.mdb; the README's test
    // command points HOME at a new temporary folder), made from the shipped schema script.
    static class TestDatabase
    {
        public static void Create()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MPData");
            string file = Path.Combine(folder, "BinBot.mdb");
            Directory.CreateDirectory(folder);
            File.Delete(file);
            Execute(file, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")));
        }

        public static void Execute(string sql)
        {
            Execute(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MPData", "BinBot.mdb"), sql);
        }

        static void Execute(string file, string sql)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }
    }
}
