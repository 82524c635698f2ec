/*
 * Reads and writes the current.dmdoituong table, its store links in current.dmdoituongkhocp and
 * the current.dmchucai table in PostgreSQL through Npgsql. Every method casts the incoming IEntity
 * to DataAccessV2.RptAdmin and reads its DMDoiTuong, DMChuCai and rptCondition members. The SQL is
 * built in the shared sql field and run through the shared cmd, conn, trans, dt and da fields, so
 * each call overwrites what the previous call left there. Write methods set rptCondition.TacVuNK
 * and NoiDungNK, then append rptCondition.GetSQLNhatKy, so the log statement is sent in the same
 * command as the change. Deleting a category first tries a hard delete and falls back to setting
 * xoa = 1 when a foreign key blocks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Npgsql;
using OTH.Common;
using OTH.Entity;

namespace DataAccessV2.AdaptersV2
{
    /// <summary>
    /// Class đối tượng danh mục admin
    /// </summary>
    public partial class RptAdmin
    {
        #region DM đối tượng
        /// <summary>
        /// Thêm danh mục đối tượng
        /// </summary>
        public void ThemDMDoiTuong(IEntity entity)
        {
            // Inserts one category row and its log entry as a single multi-statement command with
            // no transaction. The cast throws InvalidCastException if the entity is not a
            // DataAccessV2.RptAdmin.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmdoituong ";
            sql += "               (madt, tendt, tienck, tienckdv, tienskb, cothe, bhyt, ma_medisoft, macls,kttck,ktdongchitra01,sdnguonkhac) ";
            sql += " VALUES        (:madt, :tendt, :tienck, :tienckdv, :tienskb, :cothe, :bhyt, :ma_medisoft, :macls,:kttck,:ktdongchitra01,:sdnguonkhac) ";
            // The log task and content are assigned before GetSQLNhatKy is read two lines below,
            // so the appended log statement is built after both values are in place.
            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục đối tượng";
            rptAdmin.rptCondition.NoiDungNK = "Tên đối tượng [" + rptAdmin.DMDoiTuong.MaDT + "] " + rptAdmin.DMDoiTuong.TenDT;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            // Npgsql binds these by parameter name, so the order of the Add calls need not follow
            // the column order in the SQL. Each :name in the text has a matching Add in this
            // block.
            cmd.Parameters.Add("madt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaDT;
            cmd.Parameters.Add("tendt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.TenDT;
            cmd.Parameters.Add("tienck", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.TienCK;
            cmd.Parameters.Add("tienckdv", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.TienCKDV;
            cmd.Parameters.Add("tienskb", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.TienSKB;
            cmd.Parameters.Add("cothe", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.CoThe;
            cmd.Parameters.Add("kttck", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.KTTCK;
            cmd.Parameters.Add("ktdongchitra01", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.KTDongChiTra01;
            cmd.Parameters.Add("sdnguonkhac", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.Sdnguonkhac;

            cmd.Parameters.Add("bhyt", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.BHYT;
            cmd.Parameters.Add("ma_medisoft", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.Ma_Medisoft;
            cmd.Parameters.Add("macls", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaCLS;
            try
            {
                // The value returned by ExecuteScalar is ignored; the call only runs the
                // statements. Any database error reaches the caller through the rethrow.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cập nhật danh mục đối tượng
        /// </summary>
        public void CapNhatDMDoiTuong(IEntity entity)
        {
            // Updates every column except madt, which selects the row. If no row has this madt,
            // nothing changes, yet the appended log statement still runs.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE        current.dmdoituong SET ";
            sql += "               tendt = :tendt, ";
            sql += "               tienck = :tienck, ";
            sql += "               tienckdv = :tienckdv, ";
            sql += "               tienskb = :tienskb, ";
            sql += "               cothe = :cothe, ";
            sql += "               bhyt = :bhyt, ";
            sql += "               ma_medisoft = :ma_medisoft, ";
            sql += "               macls = :macls, ";
            sql += "               kttck = :kttck, ";
            sql += "               ktdongchitra01 = :ktdongchitra01, ";
            sql += "              sdnguonkhac = :sdnguonkhac ";
            sql += " WHERE         madt = :madt ";
            rptAdmin.rptCondition.TacVuNK = "Cập nhật danh mục đối tượng";
            // Unlike the insert, the log content is taken ready-made from DMDoiTuong.NoiDungChinh
            // rather than built here.
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMDoiTuong.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaDT;
            cmd.Parameters.Add("tendt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.TenDT;
            cmd.Parameters.Add("tienck", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.TienCK;
            cmd.Parameters.Add("tienckdv", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.TienCKDV;
            cmd.Parameters.Add("tienskb", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.TienSKB;
            cmd.Parameters.Add("cothe", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.CoThe;
            cmd.Parameters.Add("kttck", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.KTTCK;
            cmd.Parameters.Add("ktdongchitra01", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.KTDongChiTra01;
            cmd.Parameters.Add("sdnguonkhac", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.Sdnguonkhac;

            cmd.Parameters.Add("bhyt", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMDoiTuong.BHYT;
            cmd.Parameters.Add("ma_medisoft", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.Ma_Medisoft;
            cmd.Parameters.Add("macls", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaCLS;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Xóa DM đối tượng
        /// </summary>
        public void XoaDMDoiTuong(IEntity entity)
        {
            // Deletes the category row, its store links and writes the log in one transaction, so
            // either all of them take effect or none do.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            trans = conn.BeginTransaction();
            sql = " ";
            sql += " DELETE FROM   current.dmdoituong ";
            sql += " WHERE         madt = :madt; ";
            sql += " DELETE FROM   current.dmdoituongkhocp ";
            sql += " WHERE         madt = :madt; ";
            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục đối tượng";
            rptAdmin.rptCondition.NoiDungNK = "Tên đối tượng [" + rptAdmin.DMDoiTuong.MaDT + "] " + rptAdmin.DMDoiTuong.TenDT;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaDT;
            cmd.Transaction = trans;
            try
            {
                cmd.ExecuteScalar();
                // Commit is reached only if the whole multi-statement command ran without an
                // exception.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // The rollback comes before the fallback so the connection no longer holds an open
                // transaction when DanhDauXoaDMDoiTuong begins its own.
                trans.Rollback();
                // A foreign key violation is detected by searching the exception text for that
                // phrase. In that case the row is kept and flagged instead; any other error is
                // rethrown after the rollback.
                if (ex.ToString().Contains("violates foreign key constraint"))
                {
                    DanhDauXoaDMDoiTuong(rptAdmin);
                }
                else
                    throw ex;
            }
        }

        /// <summary>
        /// Đánh dấu xóa DM đối tượng
        /// </summary>
        private void DanhDauXoaDMDoiTuong(IEntity entity)
        {
            // Soft delete that sets xoa = 1 on the category and leaves its store links in place.
            // It is called only from XoaDMDoiTuong, after that method's rollback, with the same
            // object.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            trans = conn.BeginTransaction();
            sql = " ";
            sql += " UPDATE   current.dmdoituong SET xoa = 1 ";
            sql += " WHERE         madt = :madt; ";
            // Uses the same task text as the hard delete, so the log reads as a deletion whichever
            // path actually ran.
            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục đối tượng";
            rptAdmin.rptCondition.NoiDungNK = "Tên đối tượng [" + rptAdmin.DMDoiTuong.MaDT + "] " + rptAdmin.DMDoiTuong.TenDT;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaDT;
            cmd.Transaction = trans;
            try
            {
                cmd.ExecuteScalar();
                trans.Commit();
            }
            catch (Exception ex)
            {
                // On failure the xoa flag and the log row are both undone, and the error goes back
                // up through XoaDMDoiTuong to its caller.
                trans.Rollback();
                throw ex;
            }
        }

        /// <summary>
        /// Lấy danh sách kho cấp phát
        /// </summary>
        public DataTable GetDsDMKhoCP(IEntity entity)
        {
            // Returns every store ordered by khocp. The entity is cast, but none of its values
            // reach the query.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    khocp, diengiai, ";
            // These two CASEs split the stored noitru code into two flags: 0 gives ngoaitru true
            // and noitru false, 1 gives false and true, 2 gives both true. Any other value, NULL
            // included, gives false for both.
            sql += "           CASE WHEN noitru = 0 OR noitru = 2 THEN true ELSE false END AS ngoaitru, ";
            sql += "           CASE WHEN noitru = 1 OR noitru = 2 THEN true ELSE false END AS noitru, ";
            // Any dongy other than 1, NULL included, becomes false.
            sql += "           CASE WHEN dongy  = 1 THEN true ELSE false END AS dongy ";
            sql += " FROM      current.dmkhocp ";
            sql += " ORDER BY  khocp ";
            sql += " ";
            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Lấy danh sách đối tượng kho cấp phát
        /// </summary>
        public DataTable GetDsDoiTuongKhoCP(IEntity entity)
        {
            // Lists the code and name of every category in madt order. No filter on xoa is
            // applied, so rows flagged by DanhDauXoaDMDoiTuong are listed too.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    madt, tendt ";
            sql += " FROM      current.dmdoituong ";
            sql += " ORDER BY  madt ";
            sql += " ";
            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Lấy danh sách kho cấp phát theo đối tượng
        /// </summary>
        public DataTable GetDmKhoCPDoiTuong(IEntity entity)
        {
            // Returns the stores linked to DMDoiTuong.MaDT. The noitru code is split into the same
            // ngoaitru and noitru flags as in GetDsDMKhoCP.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    khocpdt.khocp, khocp.diengiai,  ";
            sql += "           CASE WHEN current.isnull(khocpdt.noitru,0) = 0 THEN true ";
            sql += "                WHEN current.isnull(khocpdt.noitru,0) = 2 THEN true ";
            sql += "                ELSE false ";
            sql += "           END as ngoaitru, ";
            sql += "           case when current.isnull(khocpdt.noitru,0) = 1 THEN true ";
            sql += "                when current.isnull(khocpdt.noitru,0) = 2 THEN true ";
            sql += "                ELSE false ";
            // Here dongy is the integer constant 0 for every row, not a boolean computed from the
            // table as in GetDsDMKhoCP.
            sql += "           END AS noitru, 0 as dongy ";

            sql += " FROM          current.dmdoituongkhocp khocpdt ";
            // The inner join drops any link whose khocp has no row in current.dmkhocp.
            sql += " INNER JOIN    current.dmkhocp AS khocp ON khocp.khocp = khocpdt.khocp ";
            sql += " WHERE         khocpdt.madt = :madt ";
            sql += " ORDER BY      khocpdt.khocp ";
            sql += " ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaDT;
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Cập nhật kho cấp phát theo đối tượng
        /// </summary>
        public void CapNhatDMDoiTuongKhoCP(IEntity entity)
        {
            // Replaces the category's store links wholesale. One command deletes every existing
            // link for madt, inserts one row per row of dtCapNhat, then writes the log, all inside
            // one transaction.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            trans = conn.BeginTransaction();
            sql = " ";
            sql += " DELETE FROM   current.dmdoituongkhocp ";
            sql += " WHERE         madt = :madt; ";
            List<string> dsKhoCP = new List<string>();
            // When dtCapNhat is null or has no rows, only the delete and the log run, so the
            // category is left with no store links.
            if (rptAdmin.DMDoiTuong.dtCapNhat != null && rptAdmin.DMDoiTuong.dtCapNhat.Rows.Count > 0)
            {
                foreach (DataRow dr in rptAdmin.DMDoiTuong.dtCapNhat.Rows)
                {
                    // Turns the two flags back into the stored code: ngoaitru only gives 0, noitru
                    // only gives 1, both give 2, and neither keeps the default 0. DBNull counts as
                    // false. Example with both true: the second check sets 1, then the third sets
                    // 2.
                    int noitru = 0;
                    if (Convert.ToBoolean(dr["ngoaitru"] == System.DBNull.Value ? false : dr["ngoaitru"])) noitru = 0;
                    if (Convert.ToBoolean(dr["noitru"] == System.DBNull.Value ? false : dr["noitru"])) noitru = 1;
                    if (Convert.ToBoolean(dr["noitru"] == System.DBNull.Value ? false : dr["noitru"]) && Convert.ToBoolean(dr["ngoaitru"] == System.DBNull.Value ? false : dr["ngoaitru"])) noitru = 2;
                    sql += " INSERT INTO   current.dmdoituongkhocp ";
                    sql += "               (khocp, madt, noitru) ";
                    // dsKhoCP.Count is read before the Add below, so the first row uses :khocp0,
                    // the second :khocp1, and so on. The noitru value is written into the text as
                    // a literal, since it can only be 0, 1 or 2.
                    sql += " VALUES        (:khocp" + dsKhoCP.Count + ", :madt, " + noitru + "); ";
                    dsKhoCP.Add(Convert.ToString(dr["khocp"]));
                }
                
            }
            rptAdmin.rptCondition.TacVuNK = "Cập nhật kho cấp phát đối tượng";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMDoiTuong.NoiDungChinhKhoCP;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaDT;
            // Adds one parameter per collected store, named by its list position, so the names
            // line up with the placeholders written in the loop.
            for (int i = 0; i < dsKhoCP.Count; i++)
                cmd.Parameters.Add("khocp" + i, NpgsqlTypes.NpgsqlDbType.Varchar).Value = dsKhoCP[i];
            cmd.Transaction = trans;
            try
            {
                cmd.ExecuteScalar();
                trans.Commit();
            }
            catch (Exception ex)
            {
                // Rolling back restores the links that existed before the delete, so a failed
                // insert never leaves the category half updated.
                trans.Rollback();
                throw ex;
            }
        }
        #endregion

        #region DM chữ cái
        /// <summary>
        /// Lấy danh sách chữ cái
        /// </summary>
        public DataTable GetDsChuCai(IEntity entity)
        {
            // Reads every dmchucai row joined to its category; the inner join leaves out rows
            // whose madt has no row in current.dmdoituong. Several columns are derived forms of
            // the same stored value.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select macc,maql,tencc,current.zero2null(ptthu) as ptthu,";
            sql += "        current.zero2null(tienthu) as tienthu,c.tendt,a.madt, ";
            // For moi 0 the row gets 'Thẻ cũ', thecu true and themoi false; for moi 1 it gets 'Thẻ
            // mới', false and true. These CASEs have no ELSE, so any other moi value, NULL
            // included, yields NULL in all three columns.
            sql += "        case when a.moi = 0 then 'Thẻ cũ' ";
            sql += "             when a.moi = 1 then 'Thẻ mới' ";
            sql += "        end as moi, ";
            sql += "        case when a.moi = 0 then true  ";
            sql += "             when a.moi = 1 then false ";
            sql += "        end as thecu, ";
            sql += "        case when a.moi = 0 then false ";
            sql += "             when a.moi = 1 then true  ";
            sql += "        end as themoi, current.isnull(a.moi,0) as moiss, ";
            sql += "        current.isnull(a.uutien,0) as uutien, ";
            // vanchuyen, uutien2 and macdinh likewise map 0 to false and 1 to true. Any other
            // result has no matching branch and no ELSE, so it comes back as NULL.
            sql += "        case when current.isnull(a.vanchuyen,0) = 0 then false ";
            sql += "             when current.isnull(a.vanchuyen,0) = 1 then true  ";
            sql += "        end as vanchuyen, ";
            sql += "        a.vanchuyen as vanchuyen2, ";
            sql += "        a.pthotro,  ";
            // focusrow joins macc, moi and maql; for example macc 'A', moi 1 and a NULL maql give
            // 'A1'. Because macc is not wrapped in coalesce, a NULL macc makes the whole value
            // NULL, unlike maccql below.
            sql += "        coalesce(a.sotltt_ktc,0) as sotltt_ktc, macc||coalesce(moi,0)||coalesce(maql,'') AS focusrow, ";
            sql += "        case when current.isnull(a.uutien,0) = 0 then false ";
            sql += "             when current.isnull(a.uutien,0) = 1 then true  ";
            sql += "        end as uutien2, ";
            sql += "        case when current.isnull(a.macdinh,0) = 0 then false ";
            sql += "             when current.isnull(a.macdinh,0) = 1 then true  ";
            sql += "        end as macdinh, ";
            sql += "        coalesce(a.macdinh,0) as macdinh2, coalesce(a.songay,0) as songay, ";
            // toVFormat fills both {0} slots with the same O2.OfName result, so the alias equals
            // the column being read. 0 or NULL becomes FALSE and any other number TRUE.
            sql += "        CASE WHEN COALESCE(a.{0},0) = 0 THEN FALSE ELSE TRUE END AS {0}, ".toVFormat(O2.OfName(currentObj.dmchucai, x => x.thatthuchenhlech));
            sql += "        a.ptngansach, a.ngaygiahan,COALESCE(a.macc,'')||COALESCE(a.maql,'') AS maccql,  ";
            sql += "        '' AS chuan_sql ";
            sql += " from current.dmchucai a ";
            sql += " inner join current.dmdoituong c on a.madt  = c.madt ";
            sql += " ";
            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Thêm danh mục chữ cái...
        /// </summary>
        public void ThemDMChuCai(IEntity entity)
        {
            // Inserts one dmchucai row and its log entry in a single command with no transaction.
            // Two column names come from O2.OfName, and the parameters added for them use the same
            // calls, so each :{0} and :{1} placeholder finds its parameter by name.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmchucai ";
            sql += "               (macc, tencc, madt, ptthu, tienthu, moi, maql, uutien, vanchuyen, pthotro, sotltt_ktc, macdinh, songay, ptngansach,{0},{1}) ".toVFormat(O2.OfName(currentObj.dmchucai, x => x.thatthuchenhlech), O2.OfName(currentObj.dmchucai, x => x.ngaygiahan));
            sql += " VALUES        (:macc, :tencc, :madt, :ptthu, :tienthu, :moi, :maql, :uutien, :vanchuyen, :pthotro, :sotltt_ktc, :macdinh, :songay, :ptngansach,:{0},:{1}) ".toVFormat(O2.OfName(currentObj.dmchucai, x => x.thatthuchenhlech), O2.OfName(currentObj.dmchucai, x => x.ngaygiahan));
            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục chữ cái";
            // The log content joins MaCC, TenCC, StrTheMoi and MaQL, separated by ". ".
            rptAdmin.rptCondition.NoiDungNK = "Tên chữ cái [" + rptAdmin.DMChuCai.MaCC + "] " + rptAdmin.DMChuCai.TenCC;
            rptAdmin.rptCondition.NoiDungNK += ". " + rptAdmin.DMChuCai.StrTheMoi;
            rptAdmin.rptCondition.NoiDungNK += ". Mã quyền lợi [" + rptAdmin.DMChuCai.MaQL + "]";
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("macc", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaCC;
            cmd.Parameters.Add("tencc", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.TenCC;
            cmd.Parameters.Add("madt", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaDT;
            cmd.Parameters.Add("ptthu", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Ptthu;
            cmd.Parameters.Add("tienthu", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.TienThu;
            cmd.Parameters.Add("moi", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Moi;
            cmd.Parameters.Add("maql", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaQL;
            cmd.Parameters.Add("uutien", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.UuTien;
            cmd.Parameters.Add("vanchuyen", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.VanChuyen;
            cmd.Parameters.Add("pthotro", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Pthotro;
            cmd.Parameters.Add("ptngansach", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Ptngansach;

            cmd.Parameters.Add("sotltt_ktc", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Sotltt_ktc;
            cmd.Parameters.Add("macdinh", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.MacDinh;
            cmd.Parameters.Add("songay", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.SoNgay;
            cmd.Parameters.Add(O2.OfName(currentObj.dmchucai, x => x.thatthuchenhlech), NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.ThatThuChenhLech;
            // A null NgayGiaHan is sent as DBNull.Value, so the date column is stored as NULL. The
            // cast to object lets ?? combine the date with DBNull.
            cmd.Parameters.Add(O2.OfName(currentObj.dmchucai, x => x.ngaygiahan), NpgsqlTypes.NpgsqlDbType.Date).Value = (object)rptAdmin.DMChuCai.NgayGiaHan ?? DBNull.Value;
            try
            {
                // Errors from the insert or the appended log statement reach the caller through
                // the rethrow below.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
