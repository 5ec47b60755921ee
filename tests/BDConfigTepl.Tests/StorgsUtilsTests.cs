/*
 * Checks the Storgs.Utils array formatters against PostgreSQL itself. Each formatted string is
 * sent as text, cast to an array type on the server, and the returned array must equal the input.
 * The test opens its own connection instead of using the database fixture.
 */
using System;
using Npgsql;
using NpgsqlTypes;
using Xunit;

namespace BDConfigTepl.Tests
{
    public class StorgsUtilsTests
    {
        private static T ReadBack<T>(NpgsqlConnection connection, string sqlType, string text)
        {
            using (var command = new NpgsqlCommand("select @p::" + sqlType, connection))
            {
                // The literal is sent typed as text, so the server's own cast in the query does
                // the array parsing.
                command.Parameters.AddWithValue("p", NpgsqlDbType.Text, text);
                return (T)command.ExecuteScalar();
            }
        }

        [Fact]
        public void ArrayTextIsReadBackByPostgres()
        {
            // These cover commas, quotes, a backslash, braces, surrounding spaces, an empty
            // string, a null element and the word NULL, which must stay a string and not become
            // null.
            var texts = new[] { "a,b", "say \"hi\"", "back\\slash", "{x}", " two words ", "", null, "NULL" };
            // Milliseconds are included, so the date format must keep fractions of a second.
            var dates = new[] { new DateTime(2024, 1, 31, 13, 5, 7, 123), new DateTime(1999, 12, 31) };
            var ints = new[] { 1, -2, 300 };
            var doubles = new[] { 0.1, -2.5e300 };
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database=postgres"))
            {
                connection.Open();
                Assert.Equal(texts, ReadBack<string[]>(connection, "text[]", Storgs.Utils.ArrayToString(texts)));
                Assert.Equal(dates, ReadBack<DateTime[]>(connection, "timestamp[]", Storgs.Utils.ArrayToStringSQLDate(dates)));
                Assert.Equal(ints, ReadBack<int[]>(connection, "int[]", Storgs.Utils.ArrayToString(ints)));
                Assert.Equal(doubles, ReadBack<double[]>(connection, "float8[]", Storgs.Utils.ArrayToString(doubles)));
                // Passing int[]::text as the type makes the server print its own array text, which
                // StringToArray must parse back into the ints.
                Assert.Equal(ints, Storgs.Utils.StringToArray(ReadBack<string>(connection, "int[]::text", Storgs.Utils.ArrayToString(ints))));
            }
        }
    }
}
