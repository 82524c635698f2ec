// Stand-in for the maker's OTH library, which is not to be had: only the members this project calls,
// written from their callers. CmdPgSQL runs on the shared connection LibraryApp.ClsConnection.conn.
using System;
using System.Linq.Expressions;
using Npgsql;

namespace OTH.ClsPostgres
{
    public static class CmdPgSQL
    {
        public static int ExecuteSQL(string sql, NpgsqlParameter[] parameters)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, LibraryApp.ClsConnection.conn);
            if (parameters != null)
                cmd.Parameters.AddRange(parameters);
            return cmd.ExecuteNonQuery();
        }
    }
}

namespace OTH.Common
{
    public static class ClsExtensionMethods
    {
        public static string toVFormat(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static string toPgVAR(this string value)
        {
            return "'" + LibraryApp.PostgreSQLConvert.toSQL(value) + "'::varchar";
        }
    }

    public static class O
    {
        public static string OfCol<T>(Expression<Func<T>> member)
        {
            return ((MemberExpression)member.Body).Member.Name;
        }
    }

    public static class O2
    {
        public static string OfName<T, TValue>(T obj, Expression<Func<T, TValue>> member)
        {
            return ((MemberExpression)member.Body).Member.Name;
        }
    }
}

namespace OTH.Entity
{
    public static class currentObj
    {
        public static current.dmchucai dmchucai = new current.dmchucai();
        public static current.dmdoituong dmdoituong = new current.dmdoituong();
    }
}

namespace OTH.Entity.current
{
    public class dmchucai
    {
        public decimal thatthuchenhlech { get; set; }
        public DateTime? ngaygiahan { get; set; }
    }

    public class dmdoituong
    {
        public decimal kttck { get; set; }
        public decimal ktdongchitra01 { get; set; }
    }
}
