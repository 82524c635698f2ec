// Stand-in for the maker's LibraryApp library, which is not to be had: only the members this project calls,
// written from their callers. The caller opens the shared connection and sets ClsConnection.conn.
using System;
using System.Globalization;
using Npgsql;

namespace LibraryApp
{
    public static class ClsConnection
    {
        public static NpgsqlConnection conn;
    }

    public static class PostgreSQLConvert
    {
        public static string toSQL(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        public static string toCompareTimeStamp(DateTime value)
        {
            return "'" + value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'::timestamp";
        }
    }

    public static class Postgres
    {
        public static string GetString(string sql)
        {
            object value = new NpgsqlCommand(sql, ClsConnection.conn).ExecuteScalar();
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }
    }
}
