using System;
using System.IO;
using BDConfigTepl;
using Npgsql;
using Xunit;

namespace BDConfigTepl.Tests
{
    /// <summary>
    /// A fresh database of the project's schema (db/schema.sql) on the local PostgreSQL, shared by
    /// the database tests.
    /// </summary>
    public sealed class DatabaseFixture
    {
        public const string Host = "127.0.0.1";
        public const int Port = 5432;
        /// <summary>
        /// The test database; BDCONFIG_TEST_DB names another one, so that test runs can go side by side.
        /// </summary>
        public static readonly string Name = Environment.GetEnvironmentVariable("BDCONFIG_TEST_DB") ?? "bdconfig_tests";

        public DatabaseFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "db", "schema.sql")))
                dir = Path.GetDirectoryName(dir);
            string schema = File.ReadAllText(Path.Combine(dir, "db", "schema.sql"));
            using (var admin = new NpgsqlConnection("Host=" + Host + ";Port=" + Port + ";Username=postgres;Password=postgres;Database=postgres;Pooling=false"))
            {
                admin.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS " + Name, admin).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE " + Name, admin).ExecuteNonQuery();
            }
            using (var conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                new NpgsqlCommand(schema, conn).ExecuteNonQuery();
            }
        }

        public string ConnectionString => "Host=" + Host + ";Port=" + Port + ";Username=postgres;Password=postgres;Database=" + Name + ";Pooling=false";

        /// <summary>
        /// A database node of a new project (or of the given one), connected and loaded as the program does it.
        /// </summary>
        public BDNode Connect(BDConfigator configurator = null)
        {
            // Only the two newest trees stay connected, so a test run holds few server sessions.
            if (connected.Count == 2)
                connected.Dequeue().bdconnect.Close();
            configurator = configurator ?? new BDConfigator();
            BDNode bd = configurator.RootNodes.AddBase(new BDInfo(Host, Port, Name, "postgres", "postgres", "test", ""));
            Assert.Equal(Storgs.StorageResponce.OK, bd.Connect());
            connected.Enqueue(bd);
            return bd;
        }

        private readonly System.Collections.Generic.Queue<BDNode> connected = new System.Collections.Generic.Queue<BDNode>();
    }

    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
