/*
 * Reads and maintains the ICD group and ICD catalog tables in the PostgreSQL "current" schema. It
 * also manages the per-department, per-room and per-doctor ICD selections, and answers lookups on
 * working days and month-closing records. Most methods cast the incoming entity into the shared
 * rptAdmin field, rebuild the class-level sql text, and replace the cmd, da and dt fields on every
 * call, so two calls on one instance must not overlap. Each write sets rptCondition.TacVuNK and
 * NoiDungNK, then appends the text of GetSQLNhatKy to the same batch, so the change and its log
 * row go to the server in one command. The two selection-saving methods wrap their
 * delete-then-insert batch in the shared trans field and commit or roll back as a unit.
 */
using System;
using System.Data;
using Npgsql;
using NpgsqlTypes;
using System.Windows.Forms;
using LibraryApp;
using DataAccessV2;
using Ctrl;

namespace DataAccessV2.AdaptersV2
{
    public partial class RptAdmin
    {
        #region Công tác quản lý

        #region DMNhomICD
        /// <summary>
        /// Lấy danh sách nhóm ICD
        /// </summary>
        /// <returns></returns>
        public DataTable GetDMNhomICD(IEntity entity)
        {
            // The entity must be a DataAccessV2.RptAdmin; any other type makes this cast throw
            // InvalidCastException. Later steps read from the stored rptAdmin field, not from the
            // parameter.
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            dt = new DataTable();
            sql = "";
            // The inner join drops any group whose maphan has no row in dmphanicd, so such groups
            // never appear in the list.
            sql += " SELECT        dm.manhom, dm.tennhom, dm.maphan, ph.tenphan ";
            sql += " FROM          current.dmnhomicd AS dm ";
            sql += " INNER JOIN    current.dmphanicd AS ph ON ph.maphan = dm.maphan ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                // Fill adds one row per joined group to a fresh DataTable; an empty catalog
                // returns a table with columns and no rows.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Thêm nhóm ICD
        /// </summary>
        /// <returns></returns>
        public void ThemDMNhomICD(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            // The statement is built as text with named placeholders, and the log SQL is added at
            // the end, so everything runs as one multi-statement command.
            sql = " ";
            sql += " INSERT INTO   current.dmnhomicd ";
            sql += "               (manhom, tennhom, maphan) ";
            sql += " VALUES        (:manhom, :tennhom, :maphan) ";

            //Chuỗi nhật ký
            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục nhóm ICD";
            // The log content has the form "Tên nhóm ICD [code] name", taken from the DMNhomICD
            // values being inserted.
            rptAdmin.rptCondition.NoiDungNK = "Tên nhóm ICD [" + rptAdmin.DMNhomICD.MaNhom + "] " + rptAdmin.DMNhomICD.TenNhom;
            // GetSQLNhatKy is read only after both log fields above are assigned, and its text
            // follows the INSERT in the same batch.
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhomICD.MaNhom;
            cmd.Parameters.Add("tennhom", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhomICD.TenNhom;
            cmd.Parameters.Add("maphan", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhomICD.MaPhan;
            try
            {
                // ExecuteScalar runs the whole batch and its return value is ignored; any server
                // error reaches the caller as an exception.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Cập nhật nhóm ICD
        /// </summary>
        /// <returns></returns>
        public void CapNhatDMNhomICD(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            sql = " ";
            sql += " UPDATE    current.dmnhomicd ";
            sql += " SET       tennhom = :tennhom, ";
            sql += "           maphan = :maphan ";
            // The group code itself is never changed; it only picks the row, compared
            // case-insensitively, so "n1" updates the row stored as "N1". No match updates nothing
            // and raises no error.
            sql += " WHERE     upper(manhom) = upper(:manhom) ";

            //Chuỗi nhật ký
            rptAdmin.rptCondition.TacVuNK = "Cập nhật nhóm ICD";
            // The log content comes from DMNhomICD.NoiDungChinh, not from the code and name used
            // by the insert and delete logs.
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMNhomICD.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhomICD.MaNhom;
            cmd.Parameters.Add("tennhom", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhomICD.TenNhom;
            cmd.Parameters.Add("maphan", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhomICD.MaPhan;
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
        /// Xóa nhóm ICD
        /// </summary>
        /// <returns></returns>
        public void XoaDMNhomICD(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            sql = " ";
            sql += " DELETE FROM    current.dmnhomicd ";
            // The row is chosen by a case-insensitive code match, and only the manhom parameter is
            // bound.
            sql += " WHERE     upper(manhom) = upper(:manhom) ";

            //Chuỗi nhật ký
            rptAdmin.rptCondition.TacVuNK = "Xóa nhóm ICD";
            rptAdmin.rptCondition.NoiDungNK = "Tên ICD [" + rptAdmin.DMNhomICD.MaNhom + "] " + rptAdmin.DMNhomICD.TenNhom;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhomICD.MaNhom;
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
        /// Kiểm tra mã nhóm ICD có tồn tại hay chưa?
        /// </summary>
        /// <param name="pMaNhomICD"></param>
        /// <returns>True: Đã tồn tại; False: Chưa tồn tại</returns>
        public bool ExistMaNhomICD(string pMaNhomICD)
        {
            sql = "";
            // LIMIT 1 returns at most one code, so the answer is a plain yes or no even when codes
            // differ only by case.
            sql += " select manhom from current.dmnhomicd where upper(manhom) = upper(:manhom) LIMIT 1 ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Varchar).Value = pMaNhomICD;

            // No row gives null, which becomes "" and returns false; a row with code "N1" gives
            // "N1" and returns true. A stored empty code would also read as false.
            if ((cmd.ExecuteScalar()?.ToString() ?? "") == "") return false;
            return true;
        }

        /// <summary>
        /// Kiểm tra phân mục ICD có tồn tại hay chưa?
        /// </summary>
        /// <param name="pPhanMucICD"></param>
        /// <returns>True: Đã tồn tại; False: Chưa tồn tại</returns>
        public bool ExistPhanMucICD(string pPhanMucICD)
        {
            sql = "";
            // This checks dmphanicd with the same case-insensitive, LIMIT 1 pattern, so a caller
            // can confirm that a maphan exists before saving a group that points to it.
            sql += " select maphan from current.dmphanicd where upper(maphan) = upper(:maphan) LIMIT 1 ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maphan", NpgsqlDbType.Varchar).Value = pPhanMucICD;

            if ((cmd.ExecuteScalar()?.ToString() ?? "") == "") return false;
            return true;
        }

        #endregion

        #region DMICD
        /// <summary>
        /// Lấy danh sách ICD
        /// </summary>
        /// <returns></returns>
        public DataTable GetDMICD(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            dt = new DataTable();
            sql = "";
            sql += " SELECT      maicd, tenviet, tenanh, tenrieng, tenanh, b.manhom, ";
            sql += "             b.tennhom, c.mapl, c.tenpl, a.ma15 as stt ";
            sql += " FROM        current.dmicd a ";
            // Both inner joins keep only ICD rows whose manhom and mapl each match a row in their
            // catalog; an ICD with an unmatched group or classification is left out. ma15 is
            // returned under the column name stt.
            sql += " INNER JOIN  current.dmnhomicd b on a.manhom = b.manhom ";
            sql += " INNER JOIN  current.dmplbenh c  on a.mapl  = c.mapl ";
            // Rows are sorted by ICD code, which is the order the caller receives.
            sql += " ORDER BY maicd";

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
        /// Thêm ICD
        /// </summary>
        /// <returns></returns>
        public void ThemDMICD(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            sql = " ";
            sql += " INSERT INTO   current.dmicd ";
            sql += "               (maicd, tenviet, tenanh, tenrieng, manhom, mapl, ma15) ";
            // Seven columns are inserted; the soft-delete column xoa is not set here.
            sql += " VALUES        (:maicd, :tenviet, :tenanh, :tenrieng, :manhom, :mapl, :ma15) ";

            //Chuỗi nhật ký
            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục ICD";
            rptAdmin.rptCondition.NoiDungNK = "Tên ICD [" + rptAdmin.DMICD.MaICD + "] " + rptAdmin.DMICD.TenViet;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maicd", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.MaICD;
            cmd.Parameters.Add("tenviet", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.TenViet;
            cmd.Parameters.Add("tenanh", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.TenAnh;
            cmd.Parameters.Add("tenrieng", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.TenRieng;
            cmd.Parameters.Add("manhom", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.MaNhom;
            cmd.Parameters.Add("mapl", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.MaPL;
            // Ma15 is bound as Numeric, unlike the other values, which are all Varchar.
            cmd.Parameters.Add("ma15", NpgsqlDbType.Numeric).Value = rptAdmin.DMICD.Ma15;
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
        /// Cập nhật ICD
        /// </summary>
        /// <returns></returns>
        public void CapNhatDMICD(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            sql = " ";
            sql += " UPDATE    current.dmicd ";
            sql += " SET       tenviet = :tenviet, ";
            sql += "           tenanh = :tenanh, ";
            sql += "           tenrieng = :tenrieng, ";
            sql += "           manhom = :manhom, ";
            sql += "           mapl = :mapl, ";
            sql += "           ma15 = :ma15 ";
            // Every column except maicd is overwritten, and the code only selects the row,
            // compared case-insensitively.
            sql += " WHERE     upper(maicd) = upper(:maicd) ";

            //Chuỗi nhật ký
            rptAdmin.rptCondition.TacVuNK = "Cập nhật danh mục ICD";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMICD.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maicd", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.MaICD;
            cmd.Parameters.Add("tenviet", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.TenViet;
            cmd.Parameters.Add("tenanh", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.TenAnh;
            cmd.Parameters.Add("tenrieng", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.TenRieng;
            cmd.Parameters.Add("manhom", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.MaNhom;
            cmd.Parameters.Add("mapl", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.MaPL;
            cmd.Parameters.Add("ma15", NpgsqlDbType.Numeric).Value = rptAdmin.DMICD.Ma15;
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
        /// Xóa ICD
        /// </summary>
        /// <returns></returns>
        public void XoaDMICD(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            sql = " ";
            sql += " DELETE FROM    current.dmicd ";
            sql += " WHERE     upper(maicd) = upper(:maicd) ";

            //Chuỗi nhật ký
            rptAdmin.rptCondition.TacVuNK = "Xóa Danh mục ICD";
            // The delete log has the form "Tên ICD [code] Vietnamese name", taken from DMICD.
            rptAdmin.rptCondition.NoiDungNK = "Tên ICD [" + rptAdmin.DMICD.MaICD + "] " + rptAdmin.DMICD.TenViet;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maicd", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.MaICD;
            try
            {
                // If the physical delete throws for any reason, the catch below marks the row
                // instead of removing it.
                cmd.ExecuteScalar();
            }
            catch
            {
                // The fallback UPDATE sets xoa = 1 for the same code, together with a fresh log
                // SQL. Only an error from this second attempt reaches the caller.
                try
                {
                    sql = " ";
                    // Rows marked this way stay in dmicd and still show in GetDMICD, but
                    // GetChonDMICD skips them.
                    sql += " UPDATE    current.dmicd  SET xoa = 1 ";
                    sql += " WHERE     upper(maicd) = upper(:maicd) ";

                    //Chuỗi nhật ký
                    rptAdmin.rptCondition.TacVuNK = "Xóa Danh mục ICD";
                    rptAdmin.rptCondition.NoiDungNK = "Tên ICD [" + rptAdmin.DMICD.MaICD + "] " + rptAdmin.DMICD.TenViet;
                    sql += rptAdmin.rptCondition.GetSQLNhatKy;

                    cmd = new NpgsqlCommand(sql, conn);
                    cmd.Parameters.Add("maicd", NpgsqlDbType.Varchar).Value = rptAdmin.DMICD.MaICD;
                    cmd.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Kiểm tra mã ICD có tồn tại hay chưa?
        /// </summary>
        /// <param name="pMaICD"></param>
        /// <returns>True: Đã tồn tại; False: Chưa tồn tại</returns>
        public bool ExistMaICD(string pMaICD)
        {
            sql = "";
            sql += " select maicd from current.dmicd where upper(maicd) = upper(:maicd) LIMIT 1 ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maicd", NpgsqlDbType.Varchar).Value = pMaICD;

            // This uses the same null-or-empty test as ExistMaNhomICD: no matching code returns
            // false.
            if ((cmd.ExecuteScalar()?.ToString() ?? "") == "") return false;
            return true;
        }
        #endregion

        #region Chọn ICD khoa
        /// <summary>
        /// Lấy danh sách các ICD để chọn khoa
        /// </summary>
        /// <returns></returns>
        public DataTable GetChonDMICD(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            dt = new DataTable();
            sql = "";
            sql += " SELECT        dm.maicd, dm.tenviet, dm.tenanh, dm.tenrieng, dm.manhom, ";
            sql += "               nhom.tennhom ";
            sql += " FROM          current.dmicd AS dm ";
            // The left join keeps ICDs that have no matching group; in that case tennhom comes
            // back as DBNull.
            sql += " LEFT JOIN    current.dmnhomicd AS nhom ON dm.manhom = nhom.manhom ";
            // COALESCE treats a null xoa as 0, so only rows explicitly marked by XoaDMICD's
            // fallback are hidden.
            sql += " WHERE         COALESCE(dm.xoa,0) = 0 ";
            sql += " ORDER BY      dm.maicd ";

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
        /// Lấy danh sách loại khoa
        /// </summary>
        /// <returns></returns>
        public DataTable GetICDChonKhoa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    madv, tendv ";
            sql += " FROM      current.dmdonvi ";
            // Only units with loaidv = 1 and dieutri = '1' are listed.
            sql += " WHERE     loaidv = 1 and dieutri = '1' ";
            sql += " ORDER BY  madv ";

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
        /// Lấy danh sách phòng
        /// </summary>
        /// <returns></returns>
        public DataTable GetICDChonPhong(IEntity entity, string pMaDV)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    maphong, tenphong ";
            sql += " FROM      current.dmphong ";
            // Rooms are filtered by unit code, compared case-insensitively; an unknown pMaDV
            // yields only the added row below.
            sql += " WHERE     upper(madv) = upper(:madv) ";
            sql += " ORDER BY  maphong ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madv", NpgsqlDbType.Varchar).Value = pMaDV;
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
                if (dt != null)
                {
                    // The new row takes the columns of the filled table, so this works even when
                    // the query returned no rooms.
                    DataRow dr = dt.NewRow();
                    dr["maphong"] = "";
                    dr["tenphong"] = "---Tất cả---";
                    // The "---Tất cả---" entry is placed at index 0 with maphong "", ahead of the
                    // rooms sorted by code.
                    dt.Rows.InsertAt(dr, 0);
                    // AcceptChanges marks the inserted row Unchanged, so the table reports no
                    // pending additions.
                    dt.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Lấy danh sách các ICD đã chọn khoa
        /// </summary>
        /// <returns></returns>
        public DataTable GetChonDMICDDaChon(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT        icdck.maicd, icdck.tenviet, icdck.tenanh, icdck.tenrieng, ";
            // Empty manhom and tennhom columns give this result the same column names as
            // GetChonDMICD.
            sql += "               '' AS manhom, '' AS tennhom ";
            sql += " FROM          current.icdchuyenkhoa AS icdck ";
            sql += " WHERE         1 = 1 ";
            // The saved selection is filtered on both unit and room with case-insensitive
            // equality, using the conditions stored on ChonICDKhoa.
            sql += "   AND     upper(icdck.madv) = upper(:madv) ";
            sql += "   AND     upper(icdck.maphong) = upper(:maphong) ";
            sql += " ORDER BY      icdck.maicd ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madv", NpgsqlDbType.Varchar).Value = rptAdmin.ChonICDKhoa.ConditionMaDV;
            cmd.Parameters.Add("maphong", NpgsqlDbType.Varchar).Value = rptAdmin.ChonICDKhoa.ConditionMaPhong;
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
        /// Cập nhật chọn icd khoa
        /// </summary>
        /// <returns></returns>
        public void CatNhatChonICDKhoa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            // The transaction is started on conn and kept in the shared trans field; it is
            // committed or rolled back at the end of this method.
            trans = conn.BeginTransaction();
            sql = "";
            sql += " DELETE FROM   current.icdchuyenkhoa ";
            sql += " WHERE upper(madv) = upper(:madv) ";
            // COALESCE turns a null maphong into "", so a room condition of "" also clears rows
            // saved with no room.
            sql += "   AND upper(COALESCE(maphong,'')) = upper(:maphong); ";
            sql += " ";
            int i = 0;
            // Each row of dtCapNhat adds one INSERT with numbered placeholders. Two rows produce
            // :maicd0…:tenrieng0 and :maicd1…:tenrieng1. An empty table leaves only the DELETE and
            // the log, which clears the selection.
            foreach (DataRow dr in rptAdmin.ChonICDKhoa.dtCapNhat.Rows)
            {
                sql += " INSERT INTO   current.icdchuyenkhoa ";
                sql += "       (maicd, tenviet, tenanh, tenrieng, madv, maphong, mapl) ";
                sql += " VALUES ";
                sql += "       (:maicd" + i + ", :tenviet" + i + ", :tenanh" + i + ",";
                // All inserted rows share the one :madv and :maphong parameter, and mapl is always
                // written as null.
                sql += "        :tenrieng" + i + ", :madv, :maphong, null); ";
                i++;
            }
            //Chuỗi nhật ký
            rptAdmin.rptCondition.TacVuNK = "Chọn ICD cho khoa";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.ChonICDKhoa.NoiDungChinhAddMAICD;
            // The log text is appended after the last INSERT, inside the same transaction.
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madv", NpgsqlDbType.Varchar).Value = rptAdmin.ChonICDKhoa.ConditionMaDV;
            cmd.Parameters.Add("maphong", NpgsqlDbType.Varchar).Value = rptAdmin.ChonICDKhoa.ConditionMaPhong;
            // The counter restarts at 0 so each parameter name matches the placeholder built for
            // the same row in the first loop. Both loops walk the same Rows collection in the same
            // order.
            i = 0;
            foreach (DataRow dr in rptAdmin.ChonICDKhoa.dtCapNhat.Rows)
            {
                // A DBNull cell turns into "" through ToString, and ?? "" covers a true null.
                // Missing values are therefore saved as empty text, not as NULL.
                cmd.Parameters.Add("maicd" + i, NpgsqlDbType.Varchar).Value = dr["maicd"]?.ToString() ?? "";
                cmd.Parameters.Add("tenviet" + i, NpgsqlDbType.Varchar).Value = dr["tenviet"]?.ToString() ?? "";
                cmd.Parameters.Add("tenanh" + i, NpgsqlDbType.Varchar).Value = dr["tenanh"]?.ToString() ?? "";
                cmd.Parameters.Add("tenrieng" + i, NpgsqlDbType.Varchar).Value = dr["tenrieng"]?.ToString() ?? "";
                i++;
            }
            // The command must be attached to trans before it runs, or Npgsql will not run it on
            // this connection while the transaction is open.
            cmd.Transaction = trans;
            try
            {
                cmd.ExecuteScalar();
                // The DELETE, every INSERT and the log row commit together. Any error rolls them
                // all back, so the previous selection stays intact.
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
        }
        #endregion

        #region Chọn ICD cho bác sĩ
        /// <summary>
        /// Lấy danh sách các ICD đã chọn bác sĩ
        /// </summary>
        /// <returns></returns>
        public DataTable GetChonDMICDBSDaChon(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT        icdbs.maicd, icdbs.tenviet, icdbs.tenanh, icdbs.tenrieng, ";
            sql += "               '' AS manhom, '' AS tennhom, icdbs.stt, icdbs.manv ";
            sql += " FROM          current.icdbacsi AS icdbs ";
            sql += " WHERE         1 = 1 ";
            sql += "   AND         upper(icdbs.manv) = upper(:manv) ";
            // The saved ICDs come back in stt order, which DaoSTTChonICDBacSi rearranges.
            sql += " ORDER BY      icdbs.stt ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = rptAdmin.ChonICDBacSi.ConditionMaNV;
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
        /// Lấy danh sách bác sĩ
        /// </summary>
        /// <returns></returns>
        public DataTable GetICDChonBacSi(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            // In PostgreSQL, a null holot or ten makes the whole concatenation null, so that
            // employee's tennv comes back as DBNull.
            sql += " SELECT    manv, holot || ' ' || ten AS tennv ";
            sql += " FROM      current.dmnhanvien ";
            sql += " WHERE     duockham = '1' ";
            sql += " ORDER BY  manv ";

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
        /// Cập nhật chọn icd bac si
        /// </summary>
        /// <returns></returns>
        public void CatNhatChonICDBacSi(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            // This follows the same delete-then-insert pattern as the department version, keyed
            // only on manv and wrapped in the shared trans field.
            trans = conn.BeginTransaction();
            sql = "";
            sql += " DELETE FROM   current.icdbacsi ";
            sql += " WHERE upper(manv) = upper(:manv); ";
            sql += " ";
            int i = 0;
            foreach (DataRow dr in rptAdmin.ChonICDBacSi.dtCapNhat.Rows)
            {
                sql += " INSERT INTO   current.icdbacsi ";
                sql += "       (maicd, tenviet, tenanh, tenrieng, manv, mapl, stt) ";
                sql += " VALUES ";
                sql += "       (:maicd" + i + ", :tenviet" + i + ", :tenanh" + i + ",";
                // Each row also gets its own numbered :stt placeholder, which stores the display
                // order; mapl is written as null.
                sql += "        :tenrieng" + i + ", :manv, null, :stt" + i + "); ";
                i++;
            }
            //Chuỗi nhật ký
            rptAdmin.rptCondition.TacVuNK = "Chọn ICD cho bác sĩ";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.ChonICDBacSi.NoiDungChinhAddMAICD;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = rptAdmin.ChonICDBacSi.ConditionMaNV;
            i = 0;
            foreach (DataRow dr in rptAdmin.ChonICDBacSi.dtCapNhat.Rows)
            {
                cmd.Parameters.Add("maicd" + i, NpgsqlDbType.Varchar).Value = dr["maicd"]?.ToString() ?? "";
                cmd.Parameters.Add("tenviet" + i, NpgsqlDbType.Varchar).Value = dr["tenviet"]?.ToString() ?? "";
                cmd.Parameters.Add("tenanh" + i, NpgsqlDbType.Varchar).Value = dr["tenanh"]?.ToString() ?? "";
                cmd.Parameters.Add("tenrieng" + i, NpgsqlDbType.Varchar).Value = dr["tenrieng"]?.ToString() ?? "";
                // The row's stt cell is converted through its text form by Number.ToDecimal and
                // bound as Numeric.
                cmd.Parameters.Add("stt" + i, NpgsqlDbType.Numeric).Value = Number.ToDecimal(dr["stt"]?.ToString() ?? "");
                i++;
            }
            cmd.Transaction = trans;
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
        /// <summary>
        /// đảo STT các ICD
        /// </summary>
        /// <returns></returns>
        public void DaoSTTChonICDBacSi(DataRow dr1, DataRow dr2)
        {
            // The two UPDATEs swap the order numbers of two ICDs for one doctor. If dr1 is ICD A
            // with stt 1 and dr2 is ICD B with stt 2, A ends with 2 and B with 1.
            sql = "";
            sql += " UPDATE    current.icdbacsi ";
            sql += " SET       stt = :stt1 ";
            sql += " WHERE upper(manv) = upper(:manv) ";
            sql += "   AND maicd = :maicd1; ";
            sql += " UPDATE    current.icdbacsi ";
            sql += " SET       stt = :stt2 ";
            sql += " WHERE upper(manv) = upper(:manv) ";
            sql += "   AND maicd = :maicd2; ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            // Both UPDATEs use dr2's manv, so the two rows are expected to belong to the same
            // doctor. maicd is matched exactly here, not case-insensitively.
            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = dr2["manv"]?.ToString() ?? "";
            cmd.Parameters.Add("stt1", NpgsqlDbType.Numeric).Value = Number.ToDecimal(dr2["stt"]?.ToString() ?? "");
            cmd.Parameters.Add("maicd1", NpgsqlDbType.Varchar).Value = dr1["maicd"]?.ToString() ?? "";
            cmd.Parameters.Add("stt2", NpgsqlDbType.Numeric).Value = Number.ToDecimal(dr1["stt"]?.ToString() ?? "");
            cmd.Parameters.Add("maicd2", NpgsqlDbType.Varchar).Value = dr2["maicd"]?.ToString() ?? "";
            // The command joins whatever transaction the shared trans field holds when this is
            // called; this method neither begins nor commits one.
            cmd.Transaction = trans;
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

        #region Tùy chọn chung
        /// <summary>
        /// Kiểm tra Pass
        /// </summary>
        /// <returns></returns>
        public bool CheckPassword(string pMaNV, string pPassWord)
        {
            // A local sql variable is used here, so the shared sql field is left untouched. The
            // password is hashed with md5 on the server and compared with the stored matkhau.
            string sql = " SELECT manv FROM current.dmnhanvien WHERE manv =:manv and matkhau =md5(:matkhau)";
            // This runs on ClsConnection.conn rather than the class's conn field.
            cmd = new NpgsqlCommand(sql, ClsConnection.conn);
            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = pMaNV;
            cmd.Parameters.Add("matkhau", NpgsqlDbType.Varchar).Value = pPassWord;
            // Any matching row returns true; no row makes ExecuteScalar return null, which returns
            // false.
            if (cmd.ExecuteScalar() != null) return true;
            return false;
        }
        #endregion

        #region Ngày làm việc
        public DataTable GetNgayLV(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            dt = new DataTable();
            sql = "";
            sql += " SELECT    ngay, current.isnull(dakhoa,false) as dakhoa ";
            sql += " FROM      current.ngaylv ";
            // The month is matched as text exactly as NgayLV.Thang supplies it, and days come back
            // sorted.
            sql += " WHERE     thang = :thang ";
            sql += " ORDER BY  ngay ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("thang", NpgsqlDbType.Varchar).Value = rptAdmin.NgayLV.Thang;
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
        #endregion

        #region Ngày tháng Khóa thang
        /// <summary>
        /// Ngay tháng bắt đầu của tháng đã khóa sổ
        /// </summary>
        /// <returns></returns>
        public DateTime? GetNgayBDOFThang(string pThangKT, string pNamKT)
        {
            dt = new DataTable();
            sql = "";
            sql += " SELECT    ngaybd::date ";
            sql += " FROM      current.thangkt ";
            sql += " WHERE     thang = :thang ";

            cmd = new NpgsqlCommand(sql, conn);
            // The key is the month text, a slash and the year text, so it must match the format
            // stored in thangkt.thang exactly.
            cmd.Parameters.Add("thang", NpgsqlDbType.Varchar).Value = pThangKT + "/" + pNamKT;
            // No row, or a null ngaybd, returns null without trying to parse a date.
            if ((cmd.ExecuteScalar()?.ToString() ?? "") == "") return null;
            // The query runs a second time, and its text result is parsed with Convert.ToDateTime
            // under the current culture's date format.
            return Convert.ToDateTime(cmd.ExecuteScalar()?.ToString() ?? "");
        }
        /// <summary>
        /// Ngay tháng kết thúc của tháng đã khóa sổ
        /// </summary>
        /// <returns></returns>
        public DateTime? GetNgayKTOFThang(string pThangKT, string pNamKT)
        {
            dt = new DataTable();
            sql = "";
            sql += " SELECT    ngaykt::date ";
            sql += " FROM      current.thangkt ";
            sql += " WHERE     thang = :thang ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("thang", NpgsqlDbType.Varchar).Value = pThangKT + "/" + pNamKT;
            if ((cmd.ExecuteScalar()?.ToString() ?? "") == "") return null;
            // This uses the same two-step pattern as the start-date lookup, but reads ngaykt.
            return Convert.ToDateTime(cmd.ExecuteScalar()?.ToString() ?? "");
        }
        /// <summary>
        /// Ngay tháng kết thúc của tháng đã khóa sổ
        /// </summary>
        /// <returns></returns>
        public DateTime? GetNgayKTOFThang(string pThangNam)
        {
            dt = new DataTable();
            sql = "";
            sql += " SELECT    ngaykt::date ";
            sql += " FROM      current.thangkt ";
            sql += " WHERE     thang = :thang ";

            cmd = new NpgsqlCommand(sql, conn);
            // This overload takes the month key already joined, so the caller must supply the
            // exact text stored in thang.
            cmd.Parameters.Add("thang", NpgsqlDbType.Varchar).Value = pThangNam;
            if ((cmd.ExecuteScalar()?.ToString() ?? "") == "") return null;
            return Convert.ToDateTime(cmd.ExecuteScalar()?.ToString() ?? "");
        }
        /// <summary>
        /// Tình trạng khóa tháng
        /// </summary>
        /// <returns></returns>
        public bool TTKhoaThang(string pThangNamKT)
        {
            dt = new DataTable();
            sql = "";
            sql += " SELECT    current.isnull(dakhoa,false) as dakhoa ";
            sql += " FROM      current.thangkt ";
            sql += " WHERE     thang = :thang ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("thang", NpgsqlDbType.Varchar).Value = pThangNamKT;
            // A missing month gives null, which becomes "false" and returns false. Otherwise the
            // result's text form must parse as a boolean, or Convert.ToBoolean throws
            // FormatException.
            return Convert.ToBoolean(cmd.ExecuteScalar()?.ToString() ?? "false");
        }
        #endregion

        #endregion
    }
}
