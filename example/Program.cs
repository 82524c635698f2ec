/*
 * Puts an open connection from the ADMIN_DB variable into the static ClsConnection.conn before
 * creating RptAdmin. It then stores each code=name argument through DMDanToc and ThemDMDanToc, and
 * prints the rows GetDsDanToc returns.
 */
using System;
using System.Data;
using Npgsql;

// Opens ADMIN_DB, adds the ethnic groups named as code=name on the command line and lists them.
class Program
{
    static void Main(string[] args)
    {
        LibraryApp.ClsConnection.conn = new NpgsqlConnection(Environment.GetEnvironmentVariable("ADMIN_DB"));
        LibraryApp.ClsConnection.conn.Open();

        var rpt = new BusinessLogicV2.RptAdmin();
        Console.WriteLine("TenBV: " + rpt.TenBV);
        Console.WriteLine("DateSYS: " + rpt.DateSYS);

        foreach (string arg in args)
        {
            // The limit of 2 splits only at the first '=', so "01=A=B" gives code "01" and name
            // "A=B".
            string[] pair = arg.Split(new[] { '=' }, 2);
            rpt.rpt.DMDanToc.MaDanToc = pair[0];
            // An argument without '=' is added with an empty name.
            rpt.rpt.DMDanToc.TenDanToc = pair.Length > 1 ? pair[1] : "";
            rpt.ThemDMDanToc();
        }

        foreach (DataRow row in rpt.GetDsDanToc().Rows)
            Console.WriteLine(row["madantoc"] + "\t" + row["tendantoc"]);
    }
}
