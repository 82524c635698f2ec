/*
 * Reads and writes several admin catalogue tables in the PostgreSQL schema current: dmchucai, the
 * system parameter table, the lab-set tables dmbo/bocls/dmcls, insurance cards in dmthebhyt, and
 * dmsoyt. Each method casts its IEntity argument to DataAccessV2.RptAdmin, keeps it in the shared
 * rptAdmin field, builds text in the shared sql field and runs it through cmd on the open conn, so
 * every call overwrites what the previous call left there. Most write methods first set
 * rptCondition.TacVuNK and NoiDungNK and then append rptCondition.GetSQLNhatKy to their statement,
 * so that extra SQL runs in the same command. Read methods fill a new DataTable through da. Only
 * the two lab-set edits open an explicit transaction.
 */
using System;
using System.Data;
using Npgsql;
using NpgsqlTypes;
using OTH;
using OTH.Common;
using OTH.Entity;
using OTH.Entity.current;

namespace DataAccessV2.AdaptersV2
{
    public partial class RptAdmin
    {
        #region Danh mục chữ cái viết tắt

        /// <summary>
        /// Updates one dmchucai row in place with a single command that also carries the appended
        /// GetSQLNhatKy text; macc itself is never rewritten.
        /// </summary>
        public void CapNhatDMChuCai(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE        current.dmchucai SET ";
            sql += "               tencc = :tencc, ";
            sql += "               madt = :madt, ";
            sql += "               ptthu = :ptthu, ";
            sql += "               tienthu = :tienthu, ";
            sql += "               moi = :moi, ";
            sql += "               maql = :maql, ";
            sql += "               uutien = :uutien, ";
            sql += "               vanchuyen = :vanchuyen, ";
            // The same expression supplies both the column and the placeholder here and the
            // parameter name added further down, so the SET clause and the bound parameter stay
            // matched.
            sql += "               {0} = :{0}, ".toVFormat(O2.OfName(currentObj.dmchucai, x => x.thatthuchenhlech));
            sql += "               {0} = :{0}, ".toVFormat(O2.OfName(currentObj.dmchucai, x => x.ngaygiahan));
            sql += "               pthotro = :pthotro, ";
            sql += "               sotltt_ktc = :sotltt_ktc, ";
            sql += "               macdinh = :macdinh, ";
            sql += "               songay = :songay, ";
            sql += "               ptngansach = :ptngansach ";
            // The row is located by MaCCThaoTac, MoiThaoTac and MaQLThaoTac while moi and maql are
            // written from Moi and MaQL, so those two key columns can take new values in the same
            // statement that finds the row by the values passed as the ...ThaoTac fields.
            sql += " WHERE         macc = :maccthaotac ";
            sql += "       AND     moi = :moithaotac ";
            sql += "       AND     maql = :maqlthaotac ";
            // TacVuNK and NoiDungNK are assigned before GetSQLNhatKy is read and appended, so the
            // appended text is produced after both are set.
            rptAdmin.rptCondition.TacVuNK = "Cập nhật danh mục chữ cái";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMChuCai.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);           
            // Parameters are bound by name, so the order of these Add calls does not have to
            // follow the order of placeholders in the SQL.
            cmd.Parameters.Add("tencc", NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.TenCC;            
            cmd.Parameters.Add("madt", NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaDT;            
            cmd.Parameters.Add("ptthu", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Ptthu;            
            cmd.Parameters.Add("tienthu", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.TienThu;            
            cmd.Parameters.Add("moi", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Moi;            
            cmd.Parameters.Add("maql", NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaQL;            
            cmd.Parameters.Add("uutien", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.UuTien;            
            cmd.Parameters.Add("vanchuyen", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.VanChuyen;            
            cmd.Parameters.Add("pthotro", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Pthotro;            
            cmd.Parameters.Add("ptngansach", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Ptngansach;            
            cmd.Parameters.Add("sotltt_ktc", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Sotltt_ktc;
            cmd.Parameters.Add("macdinh", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.MacDinh;            
            cmd.Parameters.Add("moithaotac", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.MoiThaoTac;            
            cmd.Parameters.Add("maccthaotac", NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaCCThaoTac;            
            cmd.Parameters.Add("maqlthaotac", NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaQLThaoTac;            
            cmd.Parameters.Add("songay", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.SoNgay;
            cmd.Parameters.Add(O2.OfName(currentObj.dmchucai, x => x.thatthuchenhlech), NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.ThatThuChenhLech;
            // A null NgayGiaHan is sent as DBNull.Value, which stores SQL NULL in the date column
            // instead of failing on a null parameter value.
            cmd.Parameters.Add(O2.OfName(currentObj.dmchucai, x => x.ngaygiahan), NpgsqlDbType.Date).Value = (object)rptAdmin.DMChuCai.NgayGiaHan ?? DBNull.Value;
            try
            {
                // The scalar result is discarded; the call is only used to run the update plus
                // whatever statements GetSQLNhatKy appended.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes dmchucai rows matching macc, moi and maql together, so a code that also exists
        /// under another moi or maql value is left untouched.
        /// </summary>
        public void XoaDMChuCai(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.dmchucai ";
            sql += " WHERE         macc = :macc ";
            sql += "       AND     moi = :moi ";
            sql += "       AND     maql = :maql ";
            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục chữ cái";
            // The log text joins MaCC, TenCC, StrTheMoi and MaQL, e.g. MaCC "A", TenCC "X", MaQL
            // "1" gives "Tên chữ cái [A] X. <StrTheMoi>. Mã quyền lợi [1]".
            rptAdmin.rptCondition.NoiDungNK = "Tên chữ cái [" + rptAdmin.DMChuCai.MaCC + "] " + rptAdmin.DMChuCai.TenCC;
            rptAdmin.rptCondition.NoiDungNK += ". " + rptAdmin.DMChuCai.StrTheMoi;
            rptAdmin.rptCondition.NoiDungNK += ". Mã quyền lợi [" + rptAdmin.DMChuCai.MaQL + "]";
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("macc", NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaCC;
            cmd.Parameters.Add("moi", NpgsqlDbType.Numeric).Value = rptAdmin.DMChuCai.Moi;
            cmd.Parameters.Add("maql", NpgsqlDbType.Varchar).Value = rptAdmin.DMChuCai.MaQL;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Tham số hệ thống

        /// <summary>
        /// Returns every parameter row except the names in the exclusion list, ordered by id, with
        /// two display columns: ten from loai and module replaced by a label.
        /// </summary>
        public DataTable GetThamSo(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select id,tents,diengiai,giatri,loai,";
            // Only loai '0', '1' and '3' get a label; any other value, such as '2' or NULL, leaves
            // ten NULL because the CASE has no ELSE.
            sql += "        case when loai = '0' then 'Chuỗi' ";
            sql += "             when loai = '1' then 'Số' ";
            sql += "             when loai = '3' then 'Ngày' ";
            sql += "        end as ten, ";
            // module is replaced by its label for codes '0' through '14'; any other code yields
            // NULL in the returned module column, so the raw code is not returned.
            sql += "   case when module = '0' then 'Tham số chung' ";
            sql += "        when module = '1' then 'MIRORIA.Hospital Admin' ";
            sql += "        when module = '2' then 'MIRORIA.Hospital Medicine' ";
            sql += "        when module = '3' then 'MIRORIA.Hospital Register' ";
            sql += "        when module = '4' then 'MIRORIA.Hospital Prescription' ";
            sql += "        when module = '5' then 'MIRORIA.Hospital Fees' ";
            sql += "        when module = '6' then 'MIRORIA.Hospital Laboratory' ";
            sql += "        when module = '7' then 'MIRORIA.Hospital Diagnose' ";
            sql += "        when module = '8' then 'MIRORIA.Hospital Reports' ";
            sql += "        when module = '9' then 'MIRORIA.Hospital Treatment' ";
            sql += "        when module = '10' then 'MIRORIA.Hospital Printer' ";
            sql += "        when module = '11' then 'MIRORIA.Hospital HRM' ";
            sql += "        when module = '12' then 'MIRORIA.Hospital Equiment' ";
            sql += "        when module = '13' then 'MIRORIA.Hospital Surgery' ";
            sql += "        when module = '14' then 'MIRORIA.Hospital Nutrition' ";
            sql += "  end as module";
            sql += " from current.system ";
            // These parameter names are filtered out of the list; the match is exact and
            // case-sensitive, unlike the lower() comparisons used by the update methods below.
            sql += " where tents not in ('logo','qlkho','nt.hienthibc','bangoaitruhangngay','cphivanchuyentt','maubhyt.yta', ";
            sql += "                     'maubhyt.giamdoc','maubhyt.duyetbhyt','maubhyt.ketoanvp','maubhyt.nguoiphat','version','macls_byt_dangthuchien') ";
            sql += " order by id ";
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
        /// Moves a fixed set of parameter names to module '10', the code that GetThamSo labels as
        /// the printer group. No parameters or log text are used, and running it again changes
        /// nothing further.
        /// </summary>
        public void CapNhatTSPrinter(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = "";
            sql += " update current.system set ";
            sql += "   module = '10'  ";
            // tents is lowered before comparing, and every name in the list is lowercase, so
            // stored names match regardless of their case.
            sql += " where lower(tents) in ('khobhytbanle','khongintoattnt','toathuochc',";
            sql += "       'maubhyt.nguoiphat','maubhyt.ketoanvp','maubhyt.duyetbhyt','maubhyt.giamdoc',";
            sql += "       'maubhyt.yta','khongintructieppt','khongintructiep38bv','khongcotenbs38bv',";
            sql += "       'toathuoca5','khongintructiep','kd.maubhyt','kd.toathuoc','nt.toathuoc','nt.phieuthu',";
            sql += "       'ng.tenktvpbh','ng.tenktvpte','chukydt') ";
            cmd = new NpgsqlCommand(sql, conn);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes a new value for a parameter by name and appends the log statement in the same
        /// command.
        /// </summary>
        public void CapNhatThamSo(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = "";
            sql += " UPDATE    current.system SET ";
            sql += "           giatri = :giatri ";
            // Both sides are lowered, so every row whose name differs only in case from TenTS is
            // updated.
            sql += " WHERE     lower(tents) = lower(:tents) ";
            rptAdmin.rptCondition.TacVuNK = "Chỉnh tham số";
            // Log text records the old and new values, e.g. TenTS "songay", GiaTriChinh "5",
            // GiaTri "7" gives "Tham số: songay[5->7]".
            rptAdmin.rptCondition.NoiDungNK = "Tham số: " + rptAdmin.ThamSo.TenTS + "[" + rptAdmin.ThamSo.GiaTriChinh + "->" + rptAdmin.ThamSo.GiaTri + "]";
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("giatri", NpgsqlDbType.Varchar).Value = rptAdmin.ThamSo.GiaTri;
            cmd.Parameters.Add("tents", NpgsqlDbType.Varchar).Value = rptAdmin.ThamSo.TenTS;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inserts a parameter row only when htThamSo has no key equal to TenTS; when the key is
        /// present nothing is executed. No log statement is appended here.
        /// </summary>
        public void AddThamSoHT(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            // The check is against the in-memory htThamSo, not the table, so a row present in
            // current.system but missing from htThamSo still reaches the INSERT.
            if (!rptAdmin.htThamSo.ContainsKey(rptAdmin.SystemHT.TenTS))
            {
                sql = " ";
                sql += " INSERT INTO   current.system ";
                sql += "               (id, tents, diengiai, giatri, loai, module) ";
                // The id is computed inside the statement as one more than the current maximum,
                // e.g. max 41 gives 42; on an empty table max(id) is NULL and so is the new id.
                sql += " VALUES        ((select max(id) + 1 from current.system), :tents, :diengiai, :giatri, :loai, :module) ";
                cmd = new NpgsqlCommand(sql, conn);
                cmd.Parameters.Add("tents", NpgsqlDbType.Varchar).Value = rptAdmin.SystemHT.TenTS;
                cmd.Parameters.Add("diengiai", NpgsqlDbType.Varchar).Value = rptAdmin.SystemHT.DienGiai;
                cmd.Parameters.Add("giatri", NpgsqlDbType.Varchar).Value = rptAdmin.SystemHT.GiaTri;
                cmd.Parameters.Add("loai", NpgsqlDbType.Varchar).Value = rptAdmin.SystemHT.Loai;
                cmd.Parameters.Add("module", NpgsqlDbType.Varchar).Value = rptAdmin.SystemHT.Module;
                try
                {
                    cmd.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        #endregion

        #region Bộ cận lâm sàng

        /// <summary>
        /// Returns mabo and tenbo for all rows of current.dmbo in no guaranteed order.
        /// </summary>
        public DataTable GetDMBoCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    mabo, tenbo ";
            sql += " FROM      current.dmbo ";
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
        /// Lists active (sudung = 1) dmcls items whose macha is NULL or empty, i.e. items without a
        /// parent, with their type name, ordered by type name.
        /// </summary>
        public DataTable GetDMCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    dm.macls, dm.tencls, dm.stt, loai.tenloai ";
            sql += " FROM      current.dmcls as dm, ";
            sql += "           current.dmloaicls as loai ";
            // The implicit join with dmloaicls also drops any item whose maloai has no matching
            // type row.
            sql += " WHERE     current.isnull(dm.macha,'') = '' ";
            sql += "   AND     dm.maloai = loai.maloai ";
            sql += "   AND     dm.sudung = 1 ";
            sql += " ORDER BY  loai.tenloai ";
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
        /// Lists each set with its member items, ordered by set name.
        /// </summary>
        public DataTable GetDMBoCLSDM(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT        dm.macls, dm.tencls, dm.stt, bo.mabo, dmbo.tenbo ";
            sql += " FROM          current.bocls AS bo";
            // Inner joins drop set members that are inactive, have a non-empty macha, or belong to
            // a mabo missing from dmbo.
            sql += " INNER JOIN    current.dmcls AS dm ON dm.macls = bo.macls AND dm.sudung = 1 AND COALESCE(dm.macha,'') = '' ";
            sql += " INNER JOIN    current.dmbo AS dmbo ON bo.mabo = dmbo.mabo ";
            sql += " ORDER BY      dmbo.tenbo";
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
        /// Returns the members of the set whose code is CTBoCLS.MaBo, with item names from dmcls.
        /// </summary>
        public DataTable GetChiTietBoCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            // A NULL soluong is returned as 0, and unlike the list queries above, inactive or
            // child items are not filtered out.
            sql += " SELECT        a.mabo, a.macls, a.thutu, b.tencls, COALESCE(a.soluong,0) AS soluong ";
            sql += " FROM          current.bocls a ";
            sql += " INNER JOIN    current.dmcls b ON a.macls = b.macls ";
            sql += " WHERE         a.mabo = :mabo";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mabo", NpgsqlDbType.Varchar).Value = rptAdmin.CTBoCLS.MaBo;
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
        /// Replaces all members of set CTBoCLS.MaBo with the rows of CTBoCLS.dtData: one batched
        /// command deletes the existing rows, inserts one row per DataRow, then runs the log SQL,
        /// all in a transaction.
        /// </summary>
        public void ThemChiTietBoCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            // With dtData null or empty nothing runs, so this method cannot empty a set; existing
            // members stay as they were.
            if (rptAdmin.CTBoCLS.dtData != null && rptAdmin.CTBoCLS.dtData.Rows.Count > 0)
            {
                sql = " ";
                sql += " DELETE FROM   current.bocls ";
                sql += " WHERE         mabo = :mabo; ";
                // Each row gets its own numbered placeholders, e.g. two rows produce macls0,
                // thutu0, soluong0 and macls1, thutu1, soluong1, all sharing the single :mabo.
                int index = 0;
                foreach (DataRow dr in rptAdmin.CTBoCLS.dtData.Rows)
                {
                    sql += " INSERT INTO current.bocls(mabo, macls, thutu,soluong) ";
                    // thutu is bound as text and converted to numeric by the CAST in the SQL.
                    sql += " VALUES (:mabo, :macls" + index + ", CAST(:thutu" + index + " AS numeric), :soluong" + index + ");";
                    index++;
                }
                rptAdmin.rptCondition.TacVuNK = "Chỉnh bộ CLS";
                rptAdmin.rptCondition.NoiDungNK = "Bộ CLS " + rptAdmin.CTBoCLS.TenBo + " [" + rptAdmin.CTBoCLS.MaBo + "] ";
                sql += rptAdmin.rptCondition.GetSQLNhatKy;
                cmd = new NpgsqlCommand(sql, conn);
                cmd.Parameters.Add("mabo", NpgsqlDbType.Varchar).Value = rptAdmin.CTBoCLS.MaBo;
                // The counter is reset so the second pass over the same Rows collection binds
                // values to the placeholder numbers built in the first pass.
                index = 0;
                foreach (DataRow dr in rptAdmin.CTBoCLS.dtData.Rows)
                {
                    cmd.Parameters.Add("macls" + index, NpgsqlDbType.Varchar).Value = dr["macls"]?.ToString();
                    // A DBNull cell turns into an empty string through ToString, so missing macls
                    // or thutu values are sent as empty text.
                    cmd.Parameters.Add("thutu" + index, NpgsqlDbType.Varchar).Value = dr["thutu"]?.ToString();
                    // Convert.ToDecimal throws on a DBNull or non-numeric soluong; that happens
                    // before the transaction starts, so nothing is written.
                    cmd.Parameters.Add("soluong" + index, NpgsqlDbType.Numeric).Value = Convert.ToDecimal(dr["soluong"]);
                    index++;
                }
                // The transaction starts only after the command is fully built, and the delete,
                // inserts and log SQL commit or roll back together.
                trans = conn.BeginTransaction();
                cmd.Transaction = trans;
                try
                {
                    cmd.ExecuteScalar();
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // On any failure the delete is undone with the rest, so the set keeps its
                    // previous members before the exception is rethrown.
                    trans.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Removes one item (CTBoCLS.MaCLS) from set CTBoCLS.MaBo and runs the log SQL in the same
        /// transaction.
        /// </summary>
        public void XoaChiTietBoCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            // The transaction is opened before the SQL is built; commit or rollback happens only
            // inside the try block below.
            trans = conn.BeginTransaction();
            sql = " ";
            sql += " DELETE FROM   current.bocls ";
            sql += " WHERE         mabo = :mabo ";
            sql += "       AND     macls = :macls; ";
            rptAdmin.rptCondition.TacVuNK = "Chỉnh bộ CLS";
            rptAdmin.rptCondition.NoiDungNK = "Bộ CLS " + rptAdmin.CTBoCLS.TenBo + " [" + rptAdmin.CTBoCLS.MaBo + "] ";
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Transaction = trans;
            cmd.Parameters.Add("mabo", NpgsqlDbType.Varchar).Value = rptAdmin.CTBoCLS.MaBo;
            cmd.Parameters.Add("macls", NpgsqlDbType.Varchar).Value = rptAdmin.CTBoCLS.MaCLS;
            try
            {
                cmd.ExecuteScalar();
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
        }

        #endregion

        #region Danh mục thẻ bảo hiểm y tế bệnh nhân

        /// <summary>
        /// Lists insurance cards with themoi = 1 whose end date is today or later according to
        /// DateSYS(), joined to patient and registered-hospital rows.
        /// </summary>
        public DataTable GetDMTheBHYT(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    the.mabn, the.mathe, the.ngaybd, the.ngaykt, the.mabvdk, ";
            // gioitinh 1 maps to 'Nữ' and every other value, including NULL, to 'Nam'; macc NULL
            // becomes '' and dakhoa is true only when khoa is 1.
            sql += "           bn.holot, bn.ten, CASE WHEN bn.gioitinh = 1 THEN 'Nữ' ELSE 'Nam' END AS gioitinh, ";
            sql += "           bn.diachi, bn.ngaysinh, COALESCE(the.macc,'') AS macc, the.khoa, ";
            sql += "           bv.tenbv AS tenbvdangky, case when the.khoa = 1 then true else false end as dakhoa ";
            sql += " FROM      current.dmbenhnhan AS bn, ";
            sql += "           current.dmthebhyt AS the, ";
            sql += "           current.dmbenhvien AS bv ";
            sql += " WHERE     the.mabvdk = bv.mabv ";
            sql += "   AND     bn.mabn = the.mabn ";
            sql += "   AND     the.themoi = 1";
            // The implicit joins drop cards whose patient or registered hospital has no matching
            // row.
            sql += "   AND     the.ngaykt::date >= :ngaykt";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("ngaykt", NpgsqlDbType.Date).Value = DateSYS();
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
        /// Toggles the lock flag of every dmthebhyt row matching the mabn and mathe taken from the
        /// DMTheBHYT.drThe row.
        /// </summary>
        public void KhoaTheBHYT(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = "";
            // Only a khoa value whose text is exactly "0" locks the card; "1", DBNull (text "") or
            // any other text unlocks it by setting 0.
            if ((rptAdmin.DMTheBHYT.drThe["khoa"]?.ToString() ?? "") == "0")
            {
                sql += " UPDATE    current.dmthebhyt SET khoa = 1 ";
                rptAdmin.rptCondition.TacVuNK = "Khóa thẻ BHYT";
            }
            else
            {
                sql += " UPDATE    current.dmthebhyt SET khoa = 0 ";
                rptAdmin.rptCondition.TacVuNK = "Mở khóa thẻ BHYT";
            }
            sql += " WHERE     mabn = :mabn ";
            sql += "       AND mathe = :mathe ";
            rptAdmin.rptCondition.NoiDungNK = "Mã bệnh nhân[ " + rptAdmin.DMTheBHYT.drThe["mabn"]?.ToString() + "]. Mã thẻ[" + rptAdmin.DMTheBHYT.drThe["mathe"]?.ToString() + "].";
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            // Null or DBNull keys become empty strings, which match only rows whose mabn or mathe
            // is actually empty.
            cmd.Parameters.Add("mabn", NpgsqlDbType.Varchar).Value = rptAdmin.DMTheBHYT.drThe["mabn"]?.ToString() ?? "";
            cmd.Parameters.Add("mathe", NpgsqlDbType.Varchar).Value = rptAdmin.DMTheBHYT.drThe["mathe"]?.ToString() ?? "";
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Danh mục Sở y tế

        /// <summary>
        /// Returns every dmsoyt row with its contact columns, ordered by tensyt.
        /// </summary>
        public DataTable GetDMSoYTe(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    syt.masyt, syt.tensyt, syt.diachi, syt.dienthoai, ";
            sql += "           syt.fax, syt.email, syt.website";
            sql += " FROM      current.dmsoyt AS syt ";
            sql += " ORDER BY  syt.tensyt ";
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
        /// Inserts one dmsoyt row from DMSoYTe plus the log SQL; the code makes no duplicate check
        /// here, while ExistMaSYT below tests a code case-insensitively.
        /// </summary>
        public void ThemDMSoYTe(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmsoyt ";
            sql += "               (masyt, tensyt, diachi, dienthoai, fax, email, website) ";
            sql += " VALUES        (:masyt, :tensyt, :diachi, :dienthoai, :fax, :email, :website) ";
            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục sở y tế";
            rptAdmin.rptCondition.NoiDungNK = "Tên SYT [" + rptAdmin.DMSoYTe.MaSYT + "] " + rptAdmin.DMSoYTe.TenSYT;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);                        
            cmd.Parameters.Add("masyt", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.MaSYT;
            cmd.Parameters.Add("tensyt", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.TenSYT;
            cmd.Parameters.Add("diachi", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.DiaChi;
            cmd.Parameters.Add("dienthoai", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.DienThoai;
            cmd.Parameters.Add("fax", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.Fax;
            cmd.Parameters.Add("email", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.Email;
            cmd.Parameters.Add("website", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.Website;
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
        /// Updates the contact columns of dmsoyt and appends the log SQL built from
        /// DMSoYTe.NoiDungChinh; masyt itself is only used to find rows.
        /// </summary>
        public void CapNhatDMSoYTe(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE    current.dmsoyt ";
            sql += " SET       tensyt = :tensyt, ";
            sql += "           diachi = :diachi, ";
            sql += "           dienthoai = :dienthoai,";
            sql += "           fax = :fax, ";
            sql += "           email = :email, ";
            sql += "           website = :website ";
            // upper() on both sides makes the match case-insensitive, so every code differing only
            // in case, e.g. "abc" and "ABC", is updated.
            sql += " WHERE     upper(masyt) = upper(:masyt) ";
            rptAdmin.rptCondition.TacVuNK = "Cập nhật sở y tế";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMSoYTe.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("masyt", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.MaSYT;
            cmd.Parameters.Add("tensyt", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.TenSYT;
            cmd.Parameters.Add("diachi", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.DiaChi;
            cmd.Parameters.Add("dienthoai", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.DienThoai;
            cmd.Parameters.Add("fax", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.Fax;
            cmd.Parameters.Add("email", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.Email;
            cmd.Parameters.Add("website", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.Website;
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
        /// Deletes dmsoyt rows by code with the same case-insensitive match, logging MaSYT and
        /// TenSYT.
        /// </summary>
        public void XoaDMSoYTe(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM    current.dmsoyt ";
            sql += " WHERE     upper(masyt) = upper(:masyt) ";
            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục sở y tế";
            rptAdmin.rptCondition.NoiDungNK = "Tên SYT [" + rptAdmin.DMSoYTe.MaSYT + "] " + rptAdmin.DMSoYTe.TenSYT;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("masyt", NpgsqlDbType.Varchar).Value = rptAdmin.DMSoYTe.MaSYT;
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
        /// Reports whether any dmsoyt code equals pMaSYT ignoring case, e.g. stored "ABC" and
        /// argument "abc" return true; it does not touch rptAdmin or the log text.
        /// </summary>
        public bool ExistMaSYT(string pMaSYT)
        {
            sql = "";
            sql += " select masyt from current.dmsoyt where upper(masyt) = upper(:masyt) LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("masyt", NpgsqlDbType.Varchar).Value = pMaSYT;
            // A missing row gives null and is reported as false, as is a matching row whose masyt
            // value has empty text.
            if ((cmd.ExecuteScalar()?.ToString() ?? "") == "") return false;
            else return true;
        }

        #endregion
    }
}
