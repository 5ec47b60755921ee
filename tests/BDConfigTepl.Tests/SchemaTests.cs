/*
 * Matches every stored-procedure NpgsqlCommand held in fields of ConnectBDConfig and
 * BDConnectPostGre1 against pg_proc, by name, argument count and argument names in order. Commands
 * are collected by reflection from one BDConnectPostGre1 instance, and mismatches go into one list
 * so a failure reports all of them at once.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Npgsql;
using Xunit;

namespace BDConfigTepl.Tests
{
    [Collection("database")]
    public class SchemaTests
    {
        private readonly DatabaseFixture db;

        public SchemaTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void EveryCommandOfInitCommandFindsItsFunctionWithItsArguments()
        {
            var connect = new BDConnectPostGre1();
            const BindingFlags fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            // Distinct drops commands seen twice, because inherited public and protected fields
            // come back from both GetFields calls.
            var commands = typeof(ConnectBDConfig).GetFields(fields).Concat(typeof(BDConnectPostGre1).GetFields(fields))
                .Select(f => f.GetValue(connect)).OfType<NpgsqlCommand>()
                .Where(c => c.CommandType == CommandType.StoredProcedure).Distinct().ToList();
            // The count is pinned, so adding or removing a command means updating this number.
            Assert.Equal(174, commands.Count);
            var missing = new List<string>();
            using (var conn = new NpgsqlConnection(db.ConnectionString))
            {
                conn.Open();
                foreach (NpgsqlCommand command in commands)
                {
                    // The slice keeps the first pronargs names. coalesce turns a function with no
                    // named arguments into an empty array, which matches a command with no
                    // parameters.
                    var query = new NpgsqlCommand("select coalesce(proargnames[1:pronargs], '{}') from pg_proc where proname = @name and pronargs = @count", conn);
                    query.Parameters.AddWithValue("name", command.CommandText);
                    // pronargs is a smallint column, so the count is passed as short.
                    query.Parameters.AddWithValue("count", (short)command.Parameters.Count);
                    var names = (string[])query.ExecuteScalar();
                    string[] expected = command.Parameters.Cast<NpgsqlParameter>().Select(p => p.ParameterName).ToArray();
                    // ExecuteScalar gives null when no function has that name and argument count.
                    if (names == null || !names.SequenceEqual(expected))
                        missing.Add(command.CommandText + "(" + string.Join(",", expected) + ")");
                }
            }
            Assert.Empty(missing);
        }
    }
}
