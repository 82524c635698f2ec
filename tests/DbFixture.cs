/*
 * Builds the database that all test classes share and keeps a single open connection to it in
 * LibraryApp.ClsConnection.conn, which the code under test and the DbTest helpers all use. Because
 * that connection is static and shared, parallel test runs are turned off for the assembly.
 */
using System;
using System.Data;
using System.IO;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Admin.Tests
{
    // Makes a fresh database from schema.sql on the server that ADMIN_DB names and opens it into ClsConnection.conn.
    public class DbFixture : IDisposable
    {
        public DbFixture()
        {
            // ADMIN_DB holds an Npgsql connection string, and its database name plus _test names
            // the database that is dropped and created again.
            var builder = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("ADMIN_DB"));
            string name = builder.Database + "_test";
            // Drop and create run from the postgres database, because a database cannot be dropped
            // while connected to it; FORCE ends other sessions on it first.
            builder.Database = "postgres";
            using (var server = new NpgsqlConnection(builder.ConnectionString))
            {
                server.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE)", server).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE \"" + name + "\"", server).ExecuteNonQuery();
            }
            builder.Database = name;
            var conn = new NpgsqlConnection(builder.ConnectionString);
            conn.Open();
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
            // The whole schema file is sent as one command of many statements.
            new NpgsqlCommand(schema, conn).ExecuteNonQuery();
            LibraryApp.ClsConnection.conn = conn;
        }

        public void Dispose()
        {
            // Only the connection is closed; the database stays until the next run drops it.
            LibraryApp.ClsConnection.conn.Close();
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DbFixture> { }

    /// <summary>
    /// The shared collection makes every subclass use one DbFixture, which is created before any of
    /// their tests.
    /// </summary>
    [Collection("db")]
    public abstract class DbTest
    {
        /// <summary>
        /// Each call gives a new RptAdmin with a fixed account and machine name on its condition.
        /// </summary>
        protected BusinessLogicV2.RptAdmin NewRpt()
        {
            var rpt = new BusinessLogicV2.RptAdmin();
            rpt.rpt.rptCondition.TaiKhoan = "admin";
            rpt.rpt.rptCondition.TenMay = "may01";
            return rpt;
        }

        protected static void Exec(string sql)
        {
            new NpgsqlCommand(sql, LibraryApp.ClsConnection.conn).ExecuteNonQuery();
        }

        protected static object Scalar(string sql)
        {
            return new NpgsqlCommand(sql, LibraryApp.ClsConnection.conn).ExecuteScalar();
        }

        protected static DataTable Rows(string sql)
        {
            var dt = new DataTable();
            new NpgsqlDataAdapter(sql, LibraryApp.ClsConnection.conn).Fill(dt);
            return dt;
        }

        // The newest line of current.nhatky: "tacvu|noidung".
        protected static string LastLog()
        {
            return (string)Scalar("SELECT tacvu || '|' || noidung FROM current.nhatky ORDER BY ngaygio DESC LIMIT 1");
        }
    }
}
