using System;
using Npgsql;
using NpgsqlTypes;

namespace DataAccessV2.AdaptersV2
{
    public partial class RptAdmin
    {
        /// <summary>
        /// Sets the service time (sophutthuchien) of the room whose maphong matches, in
        /// current.dmphong.
        /// </summary>
        public void UpdateThoiGianPhucVu(String maphong, decimal thoigian)
        {
            try
            {
                sql = "";
                sql += " UPDATE        current.dmphong ";
                sql += " SET           sophutthuchien = :thoigian ";
                sql += " WHERE         maphong = :maphong ";

                // Reuses the class-level sql, cmd and conn fields, so conn must already be open.
                cmd = new NpgsqlCommand(sql, conn);
                cmd.Parameters.Add("maphong", NpgsqlDbType.Varchar).Value = maphong;
                cmd.Parameters.Add("thoigian", NpgsqlDbType.Integer).Value = thoigian;
                // The result is discarded and affected rows are not checked, so an unmatched
                // maphong changes nothing without any error.
                cmd.ExecuteScalar();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
