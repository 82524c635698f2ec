/*
 * Reads and writes the catalogue tables dmbenhvien, dmdantoc, dmcongviecphauthuat, dmloaicls,
 * mahoack917, dmplbenh and dmkhocls in the PostgreSQL schema current. Each public method first
 * casts its IEntity argument to DataAccessV2.RptAdmin. It keeps that object, the SQL text, the
 * command and, for reads, the adapter and DataTable in instance fields declared elsewhere in the
 * class, so every call overwrites what the previous call left there. Read methods fill and return
 * a new DataTable. Write methods send the data statement and an audit statement together in one
 * command. For hospitals that audit statement is an INSERT into current.nhatky written inline; for
 * the others it is the text of rptCondition.GetSQLNhatKy, read after TacVuNK and NoiDungNK are
 * set.
 */
using System;
using System.Data;
using OTH;
using OTH.Common;

using Npgsql;
using NpgsqlTypes;
using OTH.ClsPostgres;
using OTH.Entity;

namespace DataAccessV2.AdaptersV2
{
    public partial class RptAdmin
    {
        #region Xử lý giao tiếp với DB
        /// <summary>
        /// Updates one dmbenhvien row, matched by mabv, from rptAdmin.DMBenhVien and adds one
        /// current.nhatky row in the same command. Any database error goes back to the caller.
        /// </summary>
        public void CapNhatDMBenhVien(IEntity entity)
        {
            // The cast throws InvalidCastException when the IEntity is of another type. A null
            // entity passes the cast and fails later, when DMBenhVien is read.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" UPDATE    current.dmbenhvien  ";
            sql += @" SET       tenbv = :tenbv, ";
            sql += @"           diachi = :diachi, ";
            sql += @"           dienthoai = :dienthoai, ";
            sql += @"           email = :email,";
            sql += @"           website = :website,";
            sql += @"           masyt = :masyt,";
            sql += @"           maloai = :maloai, ";
            sql += @"           matinh = :matinh, ";
            sql += @"           hang = :hang, ";
            sql += @"           fax = :fax, ";
            sql += @"           bhyt = :bhyt, ";
            sql += @"           chuyenvien = :chuyenvien, ";
            sql += @"           tuyencmkt = :tuyencmkt, ";
            sql += @"           cskcb = :cskcb, ";
            sql += @"           cungtuyen = :cungtuyen, ";
            sql += @"           mahuyen = :mahuyen, ";
            // Resetting xoa to 0 clears the flag that the fallback in XoaDMBenhVien sets to 1, so
            // editing a row that was marked deleted makes it active again.
            sql += @"           xoa = 0 ";
            // If no row has this mabv, the UPDATE changes nothing and raises no error, but the
            // nhatky INSERT after it still runs.
            sql += @" WHERE     mabv = :mabv ";

            // The semicolon puts a second statement into the same command text, so the update and
            // its log row are sent by a single ExecuteScalar call.
            sql += @"; INSERT INTO current.nhatky ";
            sql += @"           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += @" VALUES    ";
            // The action text and the module value '1' are literals here, and the hoadon column
            // always gets an empty string.
            sql += @"           (:nk_taikhoan,current_timestamp,:nk_tenmay,'Chỉnh danh mục bệnh viện','1',";
            sql += @"            :nk_noidung, '') ";

            sql = sql ?? "";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mabv", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaBV;
            cmd.Parameters.Add("tenbv", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.TenBV;
            cmd.Parameters.Add("diachi", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.DiaChi;
            cmd.Parameters.Add("dienthoai", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.DienThoai;
            cmd.Parameters.Add("email", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.Email;
            cmd.Parameters.Add("website", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.Website;
            cmd.Parameters.Add("masyt", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaSYT;
            cmd.Parameters.Add("maloai", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaLoai;
            cmd.Parameters.Add("matinh", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaTinh;
            cmd.Parameters.Add("hang", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.Hang;
            cmd.Parameters.Add("fax", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.Fax;
            cmd.Parameters.Add("bhyt", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.BHYT;
            cmd.Parameters.Add("chuyenvien", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.ChuyenVien;
            cmd.Parameters.Add("tuyencmkt", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.TuyenCMKT;
            cmd.Parameters.Add("cskcb", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.CSKCB;
            cmd.Parameters.Add("cungtuyen", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.CungTuyen;
            cmd.Parameters.Add("mahuyen", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaHuyen;
            // Prefixing "" turns a null into an empty string, so the nk_ parameters always hold a
            // string; a null TaiKhoan is stored as "".
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = "" + rptAdmin.rptCondition.TaiKhoan;
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = "" + rptAdmin.rptCondition.TenMay;
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = "" + rptAdmin.DMBenhVien.NoiDungChinh;
            try
            {
                // ExecuteScalar only serves to run the batch; its return value is discarded.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Tries to hard-delete the dmbenhvien row with the given mabv and log it. If that command
        /// throws for any reason, it falls back to setting xoa = 1 on the row and writes the same
        /// log entry with a separate call.
        /// </summary>
        public void XoaDMBenhVien(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" DELETE FROM current.dmbenhvien  ";
            sql += @" WHERE     mabv = :mabv ";

            // Builds the log text from the key and name. For example, MaBV "B1" with TenBV "X"
            // gives "Mã BV: B1. Tên BV: X".
            string NoiDungNhatKy = "";
            NoiDungNhatKy += "Mã BV: " + rptAdmin.DMBenhVien.MaBV;
            NoiDungNhatKy += ". Tên BV: " + rptAdmin.DMBenhVien.TenBV;
            sql += @"; INSERT INTO current.nhatky ";
            sql += @"           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += @" VALUES    ";
            sql += @"           (:nk_taikhoan,current_timestamp,:nk_tenmay,'Xóa danh mục bệnh viện','1',";
            sql += @"            :nk_noidung, '') ";

            sql = sql ?? "";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mabv", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaBV;
            cmd.Parameters.Add("tenbv", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.TenBV;
            cmd.Parameters.Add("diachi", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.DiaChi;
            cmd.Parameters.Add("dienthoai", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.DienThoai;
            cmd.Parameters.Add("email", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.Email;
            cmd.Parameters.Add("website", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.Website;
            cmd.Parameters.Add("masyt", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaSYT;
            cmd.Parameters.Add("maloai", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaLoai;
            cmd.Parameters.Add("matinh", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaTinh;
            cmd.Parameters.Add("hang", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.Hang;
            cmd.Parameters.Add("fax", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.Fax;
            cmd.Parameters.Add("bhyt", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.BHYT;
            cmd.Parameters.Add("chuyenvien", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.ChuyenVien;
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = "" + rptAdmin.rptCondition.TaiKhoan;
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = "" + rptAdmin.rptCondition.TenMay;
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = NoiDungNhatKy;
            try
            {
                cmd.ExecuteScalar();
            }
            catch
            {
                // The fallback runs after any exception from the first command. The row is kept,
                // marked xoa = 1, and a log row with the same action text 'Xóa danh mục bệnh viện'
                // is written.
                try
                {
                    sql = @" ";
                    sql += @" UPDATE    current.dmbenhvien SET xoa = 1  ";
                    // The key is not bound as a parameter. It is written into the text by
                    // toVFormat, using the value returned by MaBV.toPgVAR().
                    sql += @" WHERE     mabv = {0} ".toVFormat(rptAdmin.DMBenhVien.MaBV.toPgVAR());
                    sql += @"; INSERT INTO current.nhatky ";
                    sql += @"           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
                    sql += @" VALUES    ";
                    // Account, machine name and log text are put straight into quoted literals.
                    // Their single quotes are doubled first, so a value such as O'Ha becomes
                    // 'O''Ha' and the literal ends where the code means it to.
                    sql += @"           ('" + ("" + rptAdmin.rptCondition.TaiKhoan).Replace("'", "''") + @"',current_timestamp,'" + ("" + rptAdmin.rptCondition.TenMay).Replace("'", "''") + @"','Xóa danh mục bệnh viện','1',";
                    sql += @"            '" + NoiDungNhatKy.Replace("'", "''") + @"', '') ";

                    sql = sql ?? "";
                    // This statement is sent through CmdPgSQL.ExecuteSQL, not through the cmd and
                    // conn fields used by the first attempt.
                    CmdPgSQL.ExecuteSQL(sql, null);
                }
                catch (Exception ex)
                {
                    // If the fallback also fails, its exception is the one rethrown, and the
                    // exception from the first attempt is dropped.
                    throw ex;
                }                
            }
        }
        /// <summary>
        /// Returns every dmdantoc row, unfiltered and unsorted, with the two numeric flags given as
        /// a raw number, a boolean and a display word.
        /// </summary>
        public DataTable GetDsDanToc(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            // Nulls count as 0. For example, macdinh 2 with itnguoi null gives somacdinh 2,
            // macdinh true and comacdinh 'Có', while itnguoi is false and coitnguoi is 'Không'.
            sql += " select    dtoc.madt as madantoc, dtoc.tendt as tendantoc, coalesce(dtoc.macdinh,0) AS somacdinh, ";
            sql += "           case when coalesce(dtoc.itnguoi,0) = 0 then false else true end as itnguoi, ";
            sql += "           case when coalesce(dtoc.macdinh,0) = 0 then false else true end as macdinh, ";
            // 'Có' and 'Không' are the Vietnamese words for yes and no. They are chosen the same
            // way as the boolean columns just above: 0 or null gives 'Không' and any other value
            // gives 'Có'.
            sql += "           case when coalesce(dtoc.itnguoi,0) = 0 then 'Không' else 'Có' end as coitnguoi, ";
            sql += "           case when coalesce(dtoc.macdinh,0) = 0 then 'Không' else 'Có' end as comacdinh, ";
            sql += "           ma_medisoft, ma4750 ";
            sql += " from      current.dmdantoc as dtoc ";
            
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
        /// Inserts one dmdantoc row and appends the log statement taken from rptCondition. If the
        /// insert fails, for example because the key already exists, the exception reaches the
        /// caller.
        /// </summary>
        public void ThemDMDanToc(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" INSERT INTO   current.dmdantoc ";
            sql += @"               (madt, tendt, itnguoi, ma_medisoft, ma4750, macdinh) ";
            sql += @" VALUES        (:madt, :tendt, :itnguoi, :ma_medisoft, :ma4750, :macdinh) ";

            // TacVuNK and NoiDungNK are assigned before GetSQLNhatKy is read, so the appended text
            // is taken after these values for this action are in place.
            rptAdmin.rptCondition.TacVuNK = "Thêm dân tộc";
            // The log content is the code in brackets followed by the name. For example, MaDanToc
            // "01" and TenDanToc "A" give "[01]A".
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMDanToc.MaDanToc + "]" + rptAdmin.DMDanToc.TenDanToc;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.MaDanToc;
            cmd.Parameters.Add("tendt", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.TenDanToc;
            cmd.Parameters.Add("ma_medisoft", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.Ma_Medisoft;
            cmd.Parameters.Add("ma4750", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.Ma_4750;
            // itnguoi and macdinh are stored as numbers; GetDsDanToc reads 0 or null as false and
            // any other value as true.
            cmd.Parameters.Add("itnguoi", NpgsqlDbType.Numeric).Value = rptAdmin.DMDanToc.ItNguoi;
            cmd.Parameters.Add("macdinh", NpgsqlDbType.Numeric).Value = rptAdmin.DMDanToc.MacDinh;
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
        /// Updates the dmdantoc row matched by madt. The key itself cannot change here, and the log
        /// content is taken from DMDanToc.NoiDungChinh, not built in this method.
        /// </summary>
        public void CapNhatDMDanToc(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" UPDATE        current.dmdantoc ";
            sql += @" SET           tendt = :tendt, ";
            sql += @"               itnguoi = :itnguoi, ";
            sql += @"               ma_medisoft = :ma_medisoft, ";
            sql += @"               ma4750 = :ma4750, ";
            sql += @"               macdinh = :macdinh ";
            sql += @" WHERE         madt = :madt ";

            rptAdmin.rptCondition.TacVuNK = "Chỉnh dân tộc";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMDanToc.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.MaDanToc;
            cmd.Parameters.Add("tendt", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.TenDanToc;
            cmd.Parameters.Add("ma_medisoft", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.Ma_Medisoft;
            cmd.Parameters.Add("ma4750", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.Ma_4750;
            cmd.Parameters.Add("itnguoi", NpgsqlDbType.Numeric).Value = rptAdmin.DMDanToc.ItNguoi;
            cmd.Parameters.Add("macdinh", NpgsqlDbType.Numeric).Value = rptAdmin.DMDanToc.MacDinh;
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
        /// Hard-deletes the dmdantoc row with the given madt. Unlike XoaDMBenhVien there is no
        /// fallback, so a failed delete goes back to the caller as an exception.
        /// </summary>
        public void XoaDMDanToc(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" DELETE FROM   current.dmdantoc ";
            sql += @" WHERE         madt = :madt ";

            rptAdmin.rptCondition.TacVuNK = "Xóa dân tộc";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMDanToc.MaDanToc + "]" + rptAdmin.DMDanToc.TenDanToc;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.MaDanToc;
            cmd.Parameters.Add("tendt", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.TenDanToc;
            cmd.Parameters.Add("ma_medisoft", NpgsqlDbType.Varchar).Value = rptAdmin.DMDanToc.Ma_Medisoft;
            cmd.Parameters.Add("itnguoi", NpgsqlDbType.Numeric).Value = rptAdmin.DMDanToc.ItNguoi;
            cmd.Parameters.Add("macdinh", NpgsqlDbType.Numeric).Value = rptAdmin.DMDanToc.MacDinh;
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
        /// Returns the code, description and name of every dmcongviecphauthuat row, unfiltered and
        /// unsorted.
        /// </summary>
        public DataTable GetDsCongViecPTTT(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    cv.macongviec, cv.diengiai, cv.tencongviec ";
            sql += " from      current.dmcongviecphauthuat as cv ";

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
        /// Inserts one dmcongviecphauthuat row and appends the rptCondition log statement. The log
        /// content puts MaCongViec in brackets before DienGiai, not before TenCongViec.
        /// </summary>
        public void ThemDMCongViecPTTT(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" INSERT INTO   current.dmcongviecphauthuat ";
            sql += @"               (macongviec, diengiai, tencongviec) ";
            sql += @" VALUES        (:macongviec, :diengiai, :tencongviec) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm công việc";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMCongViecPTTT.MaCongViec + "]" + rptAdmin.DMCongViecPTTT.DienGiai;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("macongviec", NpgsqlDbType.Varchar).Value = rptAdmin.DMCongViecPTTT.MaCongViec;
            cmd.Parameters.Add("diengiai", NpgsqlDbType.Varchar).Value = rptAdmin.DMCongViecPTTT.DienGiai;
            cmd.Parameters.Add("tencongviec", NpgsqlDbType.Varchar).Value = rptAdmin.DMCongViecPTTT.TenCongViec;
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
        /// Updates diengiai and tencongviec for the row matched by macongviec. The log content
        /// comes from DMCongViecPTTT.NoiDungChinh.
        /// </summary>
        public void CapNhatDMCongViecPTTT(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" UPDATE        current.dmcongviecphauthuat ";
            sql += @" SET           diengiai = :diengiai, ";
            sql += @"               tencongviec = :tencongviec ";
            sql += @" WHERE         macongviec = :macongviec ";

            rptAdmin.rptCondition.TacVuNK = "Chỉnh công việc phẫu thuật";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMCongViecPTTT.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("macongviec", NpgsqlDbType.Varchar).Value = rptAdmin.DMCongViecPTTT.MaCongViec;
            cmd.Parameters.Add("diengiai", NpgsqlDbType.Varchar).Value = rptAdmin.DMCongViecPTTT.DienGiai;
            cmd.Parameters.Add("tencongviec", NpgsqlDbType.Varchar).Value = rptAdmin.DMCongViecPTTT.TenCongViec;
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
        /// Hard-deletes the dmcongviecphauthuat row matched by macongviec, binding only that key,
        /// and logs "[code]description".
        /// </summary>
        public void XoaDMCongViecPTTT(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" DELETE FROM   current.dmcongviecphauthuat ";
            sql += @" WHERE         macongviec = :macongviec ";

            rptAdmin.rptCondition.TacVuNK = "Xóa công việc phẫu thuật";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMCongViecPTTT.MaCongViec + "]" + rptAdmin.DMCongViecPTTT.DienGiai;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("macongviec", NpgsqlDbType.Varchar).Value = rptAdmin.DMCongViecPTTT.MaCongViec;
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
        /// Lists test types together with the diengiai of their dmkhocls row as tenkho. The two
        /// minute counts are returned as 0 when they are null.
        /// </summary>
        public DataTable GetDsLoaiCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    loai.maloai, loai.tenloai, loai.kho, kho.diengiai as tenkho, loai.ma_nhom_cv2348, ";
            sql += "           COALESCE(sophutthuchienylenh,0) AS sophutthuchienylenh,  ";
            sql += "           COALESCE(sophuttraketqua,0) AS sophuttraketqua,  ";
            // chuan_sql is the constant empty string in every row, so the column exists in the
            // result but never carries data.
            sql += "           '' AS chuan_sql  ";
            sql += " from      current.dmloaicls as loai ";
            // Because this is an inner join, any dmloaicls row whose kho has no match in dmkhocls
            // is left out of the result.
            sql += " inner join current.dmkhocls as kho on kho.kho = loai.kho ";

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
        /// Lists specialty codes from mahoack917 with their store name. Through the inner join, a
        /// code whose kho is missing from dmkhocls does not appear.
        /// </summary>
        public DataTable GetDsMaHoaCK917(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    mahoa.mack, mahoa.tenck, mahoa.kho, kho.diengiai AS tenkho ";
            sql += " from      current.mahoack917 as mahoa ";
            sql += " inner join current.dmkhocls as kho on kho.kho = mahoa.kho ";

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
        /// Lists disease groups with the specialty name for their mack. The left join keeps groups
        /// with no matching code, and for those tenck is null.
        /// </summary>
        public DataTable GetDsPLBenh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            // A null sudung is returned as 0, so callers always see a number in that column.
            sql += " select    pl.mapl, pl.tenpl, pl.mack, mahoa.tenck, COALESCE(pl.sudung,0) AS sudung ";
            sql += " from      current.dmplbenh as pl ";
            sql += " left join current.mahoack917 as mahoa on mahoa.mack = pl.mack ";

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
        /// Lists dmkhocls stores, sorted by code and then name, but leaves out the two codes 'HA'
        /// and 'XN'. The two methods after this one return the same columns with no exclusion.
        /// </summary>
        public DataTable GetDsKhoCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    kho.kho, kho.diengiai as tenkho ";
            sql += " from      current.dmkhocls as kho  ";
            sql += " where     kho.kho not in ('HA', 'XN') ";
            sql += " order by  kho.kho, kho.diengiai ";
            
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
        /// Returns every dmkhocls row, sorted by kho and then diengiai. Its query text is the same
        /// as that of GetDsKhoCLS917.
        /// </summary>
        public DataTable GetDsKhoCLSCK917(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    kho.kho, kho.diengiai as tenkho ";
            sql += " from      current.dmkhocls as kho  ";
            sql += " order by  kho.kho, kho.diengiai ";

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
        /// Returns every dmkhocls row, sorted by kho and then diengiai. Its query text is the same
        /// as that of GetDsKhoCLSCK917.
        /// </summary>
        public DataTable GetDsKhoCLS917(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    kho.kho, kho.diengiai as tenkho ";
            sql += " from      current.dmkhocls as kho  ";
            sql += " order by  kho.kho, kho.diengiai ";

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
        /// Inserts one dmloaicls row and appends the rptCondition log statement with the content
        /// "[MaLoai]TenLoai". The row's kho must exist in dmkhocls for GetDsLoaiCLS's inner join to
        /// list the row.
        /// </summary>
        public void ThemDMLoaiCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" INSERT INTO   current.dmloaicls ";
            sql += @"               (maloai, tenloai, kho, ma_nhom_cv2348,sophutthuchienylenh,sophuttraketqua) ";
            sql += @" VALUES        (:maloai, :tenloai, :kho, :ma_nhom_cv2348,:sophutthuchienylenh,:sophuttraketqua) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm loại cận lâm sàng";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMLoaiCLS.MaLoai + "]" + rptAdmin.DMLoaiCLS.TenLoai;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maloai", NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.MaLoai;
            cmd.Parameters.Add("tenloai", NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.TenLoai;
            cmd.Parameters.Add("kho", NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.Kho;
            cmd.Parameters.Add("ma_nhom_cv2348", NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.MaNhomCV2348;
            // Both minute counts are bound as Numeric. A row stored with nulls here is read back
            // by GetDsLoaiCLS as 0.
            cmd.Parameters.Add("sophutthuchienylenh", NpgsqlDbType.Numeric).Value = rptAdmin.DMLoaiCLS.Sophutthuchienylenh;
            cmd.Parameters.Add("sophuttraketqua", NpgsqlDbType.Numeric).Value = rptAdmin.DMLoaiCLS.Sophuttraketqua;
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
        /// Inserts one mahoack917 row with its code, name and store, and appends the log statement
        /// with the content "[MaCK]TenCK". GetDsMaHoaCK917 only lists the row if its kho exists in
        /// dmkhocls.
        /// </summary>
        public void ThemDMMaHoaCK917(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = @" ";
            sql += @" INSERT INTO   current.mahoack917 ";
            sql += @"               (mack, tenck, kho) ";
            sql += @" VALUES        (:mack, :tenck, :kho) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm chuyên khoa mã hóa 917";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMMaHoaCK917.MaCK + "]" + rptAdmin.DMMaHoaCK917.TenCK;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mack", NpgsqlDbType.Varchar).Value = rptAdmin.DMMaHoaCK917.MaCK;
            cmd.Parameters.Add("tenck", NpgsqlDbType.Varchar).Value = rptAdmin.DMMaHoaCK917.TenCK;
            cmd.Parameters.Add("kho", NpgsqlDbType.Varchar).Value = rptAdmin.DMMaHoaCK917.Kho;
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
    }
}
