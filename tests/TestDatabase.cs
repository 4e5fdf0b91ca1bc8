using System;
using System.IO;
using FENLEVIA.BusinessObjects;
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
        static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MPData");
        static readonly string FileName = Path.Combine(Folder, "BinBot.mdb");

        public static void Create()
        {
            Directory.CreateDirectory(Folder);
            File.Delete(FileName);
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")));
        }

        public static void Execute(string sql)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + FileName))
            {
                connection.Open();
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        // Through the business object, as Configurer saves FileType.
        public static void AddPreference(string key, string value)
        {
            UserPreference up = new UserPreference();
            up.UserPreferenceKey = key;
            up.UserPreferenceValue = value;
            up.AddUserPreference();
        }
    }
}
