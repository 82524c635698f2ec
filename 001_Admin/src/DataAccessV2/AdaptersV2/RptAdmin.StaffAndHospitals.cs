/*
 * Writes and reads administration catalog data in PostgreSQL through Npgsql: staff records, staff
 * passwords and hospitals, plus many single-value name lookups by code. Every method assigns the
 * class's shared sql and cmd fields afresh, and the table readers also assign dt and da, so those
 * fields hold only the latest call's objects. The write methods cast their IEntity argument to
 * DataAccessV2.RptAdmin and store it in the rptAdmin field. They then read the record, and the
 * acting account and machine name, from it. Each write sends its data change and an audit row for
 * current.nhatky together as one multi-statement command on conn.
 */
using Npgsql;
using System;
using System.Data;
using NpgsqlTypes;
using System.Linq;
namespace DataAccessV2.AdaptersV2
{
    public partial class RptAdmin
    {
        /// <summary>
        /// Adds a staff member with one command run by ExecuteScalar, whose return value is
        /// ignored. The command inserts the record into current.dmnhanvien, a first password row
        /// into current.mknhanvien and an audit row. DMNhanVien supplies the record and
        /// rptCondition supplies who made the change and from which machine.
        /// </summary>
        public void ThemDMNhanVien(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            // The signature arrives as base64 text, and decode(...,'base64') turns it into bytes
            // inside the database. When ChuKy is exactly the empty string, the column gets a
            // literal null instead, and the chuky parameter bound below is then never referenced
            // by the SQL.
            String chuky = " decode(:chuky,'base64'), ";
            if (rptAdmin.DMNhanVien.ChuKy == string.Empty)
                chuky = " null, ";

            sql = " ";
            sql += " INSERT INTO   current.dmnhanvien ";
            sql += "               (manv, holot, ten, taikhoan, matkhau, diachi, dienthoainb, ";
            sql += "               mobile, dienthoair, email, chuky, loai, ";
            sql += "               macv, matd, mack, madv, icd, trangthai, duockham, manvnb, gioitinh, ma_medisoft) ";
            // The plain password travels as a parameter and only its MD5 digest is stored; the icd
            // column is always written as null by this insert.
            sql += " VALUES        (:manv, :holot, :ten, :taikhoan, MD5(:matkhau), :diachi, :dienthoainb, ";
            sql += "               :mobile, :dienthoair, :email, " + chuky + " :loai, ";
            sql += "               :macv, :matd, :mack, :madv, null, :trangthai, :duockham, :manvnb, :gioitinh, :ma_medisoft); ";
            // The same MD5 digest goes into current.mknhanvien stamped with the server's current
            // time, so both tables start with the same hash for this manv.
            sql += " INSERT INTO   current.mknhanvien ";
            sql += "               (manv, ngaychange, matkhau) ";
            sql += " VALUES        (:manv, current_timestamp, MD5(:matkhau)); ";
            // chitiet is the readable summary stored as the audit row's content, e.g. MaNV "042",
            // HoLot "X", Ten "Y" gives "Mã NV: 042. Họ tên: X Y. Tài khoản: ..." followed by the
            // exam and status display strings.
            String chitiet = "";
            chitiet += "Mã NV: " + rptAdmin.DMNhanVien.MaNV;
            chitiet += ". Họ tên: " + rptAdmin.DMNhanVien.HoLot + " " + rptAdmin.DMNhanVien.Ten;
            chitiet += ". Tài khoản: " + rptAdmin.DMNhanVien.TaiKhoan;
            chitiet += ". Được khám: " + rptAdmin.DMNhanVien.StrDuocKham;
            chitiet += ". Trạng thái: " + rptAdmin.DMNhanVien.StrTrangThai;
            
            // The audit insert always writes module '1' and an empty hoadon, and its leading
            // semicolon separates it from the inserts before it.
            sql += "; INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += " VALUES    ";
            sql += "           (:nk_taikhoan,current_timestamp,:nk_tenmay,'Thêm nhân viên','1',";
            sql += "            :nk_noidung, '') ";
            sql += "";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("holot", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.HoLot;
            cmd.Parameters.Add("ten", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Ten;
            cmd.Parameters.Add("taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.TaiKhoan;
            cmd.Parameters.Add("matkhau", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MatKhau;
            cmd.Parameters.Add("diachi", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.DiaChi;
            cmd.Parameters.Add("dienthoainb", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.DienThoaiNB;
            cmd.Parameters.Add("mobile", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Mobile;
            cmd.Parameters.Add("dienthoair", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.DienThoaiR;
            cmd.Parameters.Add("email", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Email;
            cmd.Parameters.Add("loai", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Loai;
            cmd.Parameters.Add("macv", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaCV;
            cmd.Parameters.Add("matd", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaTD;
            cmd.Parameters.Add("mack", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaCK;
            cmd.Parameters.Add("madv", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaDV;
            cmd.Parameters.Add("trangthai", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.TrangThai;
            // AddWithValue leaves Npgsql to infer the type from ChuKy, unlike the explicitly typed
            // parameters around it.
            cmd.Parameters.AddWithValue("chuky", rptAdmin.DMNhanVien.ChuKy);
            cmd.Parameters.Add("duockham", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.DuocKham;
            // gioitinh is the only numeric parameter in this insert; every other value is bound as
            // varchar.
            cmd.Parameters.Add("gioitinh", NpgsqlDbType.Numeric).Value = rptAdmin.DMNhanVien.GioiTinh;
            cmd.Parameters.Add("manvnb", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaNVNB;
            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaNV;
            cmd.Parameters.Add("ma_medisoft", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Ma_Medisoft;
            // A null account or machine name in rptCondition is logged as an empty string rather
            // than a database null.
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = chitiet;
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
        /// Removes a staff member from both current.dmnhanvien and current.mknhanvien and writes an
        /// audit row, which is inserted even when no staff row matched the code.
        /// </summary>
        public void XoaNhanVien(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = "";
            sql += " delete from current.dmnhanvien ";
            // Both deletes upper-case each side, so passing "ab1" removes a row stored as "AB1".
            sql += " where     upper(manv) = upper(:manv); ";
            sql += " delete from current.mknhanvien ";
            sql += " where     upper(manv) = upper(:manv);";
            String chitiet = "";
            chitiet += "Mã NV: " + rptAdmin.DMNhanVien.MaNV;
            chitiet += ". Họ tên: " + rptAdmin.DMNhanVien.HoLot + " " + rptAdmin.DMNhanVien.Ten;
            chitiet += ". Tài khoản: " + rptAdmin.DMNhanVien.TaiKhoan;

            sql += "; INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += " VALUES    ";
            sql += "           (:nk_taikhoan,current_timestamp,:nk_tenmay,'Xóa nhân viên','1',";
            sql += "            :nk_noidung, '') ";
            sql += "";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaNV;
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = chitiet;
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
        /// Stores a new password hash for one staff member in both password tables and records the
        /// action in the audit log.
        /// </summary>
        public void ResetPassword(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = "";
            sql += " UPDATE current.dmnhanvien ";
            sql += " SET       matkhau = md5(:matkhau) ";
            // Unlike the delete, this match on manv is exact and case-sensitive, so a code that
            // differs only in letter case updates no rows while the audit row is still written.
            sql += " WHERE     manv = :manv; ";
            sql += " UPDATE current.mknhanvien ";
            // ngaychange moves to the server's current time together with the new hash.
            sql += " SET       ngaychange = current_timestamp, matkhau = md5(:matkhau)  ";
            sql += " WHERE     manv = :manv;";
            String chitiet = "";
            chitiet += "Mã NV: " + rptAdmin.DMNhanVien.MaNV;
            chitiet += ". Họ tên: " + rptAdmin.DMNhanVien.HoLot + " " + rptAdmin.DMNhanVien.Ten;
            chitiet += ". Tài khoản: " + rptAdmin.DMNhanVien.TaiKhoan;
            
            sql += "; INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += " VALUES    ";
            sql += "           (:nk_taikhoan,current_timestamp,:nk_tenmay,'Đặt lại mật khẩu','1',";
            sql += "            :nk_noidung, '') ";
            sql += "";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaNV;
            cmd.Parameters.Add("matkhau", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MatKhau;
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = chitiet;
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
        /// Proposes the next staff code as one more than the largest numeric code, padded to at
        /// least three digits.
        /// </summary>
        public string GetMaxMaNV()
        {
            sql = "";
            // The cast runs on each row the WHERE keeps, so a non-numeric manv other than TD makes
            // the query fail, and that exception comes from ExecuteScalar outside the try.
            sql += " select max(cast(manv as numeric)) as manv ";
            sql += " from current.dmnhanvien ";
            // Rows whose code is TD in any letter case are left out of the maximum.
            sql += " where upper(manv) not in ('TD') ";
            sql += " ";
            cmd = new NpgsqlCommand(sql, conn);
            // With no qualifying rows, max yields SQL NULL, which arrives as DBNull.Value; its
            // ToString() is empty, so Result is "" in that case as well.
            var r = cmd.ExecuteScalar();
            String Result = r == null ? "" : r.ToString();
            try
            {
                // Example: a largest code of 41 gives "41", then 42 and "42", which PadLeft below
                // turns into "042".
                Result = (Convert.ToInt32(Result) + 1).ToString();
            }
            catch
            {
                // Reached when Result is empty or does not parse as an Int32, for example a value
                // beyond its range, so an empty table yields "001".
                Result = "001";
            }
            // PadLeft only adds zeros up to three characters; longer results such as "1000" are
            // returned unchanged.
            return Result.PadLeft(3, '0');
        }
        /// <summary>
        /// Returns the description for an employee type code, or "" when no row matches or the
        /// column holds null (DBNull prints as ""). The lookups below use the same
        /// ExecuteScalar-plus-null-check pattern.
        /// </summary>
        public string GetTenLoaiNV(String pLoai)
        {
            sql = "";
            // Only the column is upper-cased, so a match needs pLoai already in upper case: "BS"
            // finds a stored "bs", but passing "bs" finds nothing.
            sql += " select diengiai from current.dmloainv where upper(loai) = :loai LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("loai", NpgsqlDbType.Varchar).Value = pLoai;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// The same upper-case rule applies to pChucVu, and GetTenChuyenKhoa and GetTenDonVi below
        /// compare the same way.
        /// </summary>
        public string GetTenChucVu(String pChucVu)
        {
            sql = "";
            sql += " select tencv from current.dmchucvu where upper(macv) = :macv LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("macv", NpgsqlDbType.Varchar).Value = pChucVu;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        public string GetTenTrinhDo(String pTrinhDo)
        {
            sql = "";
            // This comparison is exact on both sides, as is the one in GetTenTrangThai.
            sql += " select tentd from current.dmtrinhdo where matd = :matd LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("matd", NpgsqlDbType.Varchar).Value = pTrinhDo;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        public string GetTenChuyenKhoa(String pChuyenKhoa)
        {
            sql = "";
            sql += " select tenck from current.dmchuyenkhoa where upper(mack) = :mack LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mack", NpgsqlDbType.Varchar).Value = pChuyenKhoa;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        public string GetTenDonVi(String pDonVi)
        {
            sql = "";
            sql += " select tendv from current.dmdonvi where upper(madv) = :madv  LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madv", NpgsqlDbType.Varchar).Value = pDonVi;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        public string GetTenTrangThai(String pTrangThai)
        {
            sql = "";
            sql += " select diengiai from current.dmtrangthai where trangthai = :trangthai LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("trangthai", NpgsqlDbType.Varchar).Value = pTrangThai;
            var r=  cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// Returns pMaNV itself when that exact code already exists in current.dmnhanvien and ""
        /// otherwise, so the result works as an existence check before an insert.
        /// </summary>
        public string GetMaNV(String pMaNV)
        {
            sql = "";
            sql += " select manv from current.dmnhanvien where manv = :manv LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = pMaNV;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// The same existence check for an account name, matched exactly with letter case counting.
        /// </summary>
        public string GetTaiKhoan(String pTaiKhoan)
        {
            sql = "";
            sql += " select taikhoan from current.dmnhanvien where taikhoan = :taikhoan LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("taikhoan", NpgsqlDbType.Varchar).Value = pTaiKhoan;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// Both sides are upper-cased, so the result is the machine name as stored, whatever case
        /// was passed in.
        /// </summary>
        public string GetMayTinh(String pTenMayTinh)
        {
            sql = "";
            sql += " select tenmay from current.dmmaytinh where upper(tenmay) = upper(:tenmay) LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("tenmay", NpgsqlDbType.Varchar).Value = pTenMayTinh;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// A district name is found only by the pair of district and province codes, both compared
        /// without regard to case.
        /// </summary>
        public string GetTenHuyen(String pMaHuyen, String pMaTinh)
        {
            sql = "";
            sql += " select tenhuyen from current.dmhuyen where upper(mahuyen) = upper(:mahuyen) and upper(matinh) = upper(:matinh) LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mahuyen", NpgsqlDbType.Varchar).Value = pMaHuyen;
            cmd.Parameters.Add("matinh", NpgsqlDbType.Varchar).Value = pMaTinh;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// Province and commune names below are likewise matched case-insensitively on both sides.
        /// </summary>
        public string GetTenTinh(String pMaTinh)
        {
            sql = "";
            sql += " select tentinh from current.dmtinh where upper(matinh) = upper(:matinh) LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("matinh", NpgsqlDbType.Varchar).Value = pMaTinh;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        public string GetTenXa(String pMaXa)
        {
            sql = "";
            sql += " select tenxa from current.dmxa where upper(maxa) = upper(:maxa) LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maxa", NpgsqlDbType.Varchar).Value = pMaXa;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// Returns some commune code that belongs to the district, or "" when the district has
        /// none. LIMIT 1 without ORDER BY leaves the choice of row to the database.
        /// </summary>
        public string GetExistXa(String pMaHuyen)
        {
            sql = "";
            sql += " select maxa from current.dmxa where upper(mahuyen) = upper(:mahuyen) LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mahuyen", NpgsqlDbType.Varchar).Value = pMaHuyen;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// The group code is bound as numeric, so it is compared as a number rather than as text.
        /// </summary>
        public string GetTenNhomND(decimal pMaNhom)
        {
            sql = "";
            sql += " select tennhom from current.dmnhomnd where manhom = :manhom LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Numeric).Value = pMaNhom;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// Runs the caller's query text exactly as given, with no parameters, and returns every
        /// result row in a new DataTable that also replaces the shared dt field.
        /// </summary>
        public DataTable GetTable(string pSelectString)
        {
            dt = new DataTable();
            // NpgsqlDataAdapter.Fill opens conn for the fill and closes it again if it was closed,
            // and leaves an already open connection open.
            cmd = new NpgsqlCommand(pSelectString, conn);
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
        public string GetTenDoiTuong(String pMaDT)
        {
            sql = "";
            sql += " select tendt from current.dmdoituong where upper(madt) = upper(:madt) LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlDbType.Varchar).Value = pMaDT;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// A name is returned only when the code, the management code and the numeric moi all
        /// match; the two codes are compared case-insensitively.
        /// </summary>
        public string GetTenChuCai(String pMaCC, decimal pTheMoi, String pMaQL)
        {
            sql = "";
            sql += " select tencc from current.dmchucai where upper(macc) = upper(:macc) AND upper(maql) = upper(:maql) AND moi = :moi LIMIT 1 ";
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("macc", NpgsqlDbType.Varchar).Value = pMaCC;
            cmd.Parameters.Add("maql", NpgsqlDbType.Varchar).Value = pMaQL;
            cmd.Parameters.Add("moi", NpgsqlDbType.Numeric).Value = pTheMoi;
            var r = cmd.ExecuteScalar();
            return r == null ? "" : r.ToString();
        }
        /// <summary>
        /// Lists hospitals not marked deleted, with their health department, type and province
        /// names and a yes/no form of each flag column.
        /// </summary>
        public DataTable GetDsBenhVien(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    bv.mabv, bv.tenbv, bv.diachi, bv.dienthoai, bv.email, ";
            sql += "           bv.website, bv.masyt, bv.maloai, bv.matinh, bv.hang, bv.fax, ";
            // Each flag becomes a boolean and a matching text column: 1 gives true and 'Có', while
            // 0, NULL or any other number such as 2 gives false and 'Không'.
            sql += "           CASE WHEN COALESCE(bv.bhyt,0) = 1 THEN true ELSE false END AS bhyt, ";
            sql += "           CASE WHEN COALESCE(bv.chuyenvien,0) = 1 THEN true ELSE false END AS chuyenvien, ";
            sql += "           CASE WHEN COALESCE(bv.bhyt,0) = 1 THEN 'Có' ELSE 'Không' END AS cobhyt, ";
            sql += "           CASE WHEN COALESCE(bv.chuyenvien,0) = 1 THEN 'Có' ELSE 'Không' END AS cochuyenvien, ";
            sql += "           soyt.tensyt, loaibv.tenloai, tinh.tentinh, bv.tuyencmkt, ";
            sql += "           CASE WHEN COALESCE(bv.cskcb,0) = 1 THEN true ELSE false END AS cskcb, ";
            sql += "           CASE WHEN COALESCE(bv.cskcb,0) = 1 THEN 'Có' ELSE 'Không' END AS cocskcb, ";
            sql += "           CASE WHEN COALESCE(bv.cungtuyen,0) = 1 THEN true ELSE false END AS cungtuyen, ";
            sql += "           CASE WHEN COALESCE(bv.cungtuyen,0) = 1 THEN 'Có' ELSE 'Không' END AS cocungtuyen, ";
            // A missing district code comes back as an empty string, not DBNull.
            sql += "           COALESCE(bv.mahuyen,'') AS mahuyen ";
            sql += " FROM      current.dmbenhvien AS bv ";
            // Left joins keep a hospital whose department, type or province code has no catalog
            // row; the joined name columns are then null.
            sql += " LEFT JOIN current.dmsoyt AS soyt ON soyt.masyt = bv.masyt ";
            sql += " LEFT JOIN current.dmloaibv AS loaibv ON loaibv.maloai = bv.maloai ";
            sql += " LEFT JOIN current.dmtinh AS tinh ON tinh.matinh = bv.matinh ";
            // A null xoa counts as 0, so only rows with a nonzero xoa are left out.
            sql += " WHERE     COALESCE(bv.xoa,0) = 0 ";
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
        /// Adds a hospital and an audit row. If the command hits a unique-key violation, the same
        /// entity goes to CapNhatDMBenhVien instead of the error being raised.
        /// </summary>
        public void ThemDMBenhVien(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmbenhvien ";
            sql += "               (mabv, tenbv, diachi, dienthoai, email, website,";
            sql += "                masyt, maloai, matinh, hang, fax, bhyt, chuyenvien, tuyencmkt, cskcb, cungtuyen, mahuyen) ";
            sql += " VALUES        (:mabv, :tenbv, :diachi, :dienthoai, :email, :website,";
            sql += "                :masyt, :maloai, :matinh, :hang, :fax, :bhyt, :chuyenvien, :tuyencmkt, :cskcb, :cungtuyen, :mahuyen); ";
            String chitiet = "";
            chitiet += "Mã BV: " + rptAdmin.DMBenhVien.MaBV;
            chitiet += ". Tên BV: " + rptAdmin.DMBenhVien.TenBV;
            
            sql += "; INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += " VALUES    ";
            sql += "           (:nk_taikhoan,current_timestamp,:nk_tenmay,'Thêm bệnh viện','1',";
            sql += "            :nk_noidung, '') ";
            sql += "";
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
            // The four flags that GetDsBenhVien reads back as 0 or 1, and tuyencmkt, are bound as
            // numeric.
            cmd.Parameters.Add("bhyt", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.BHYT;
            cmd.Parameters.Add("chuyenvien", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.ChuyenVien;
            cmd.Parameters.Add("tuyencmkt", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.TuyenCMKT;
            cmd.Parameters.Add("cskcb", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.CSKCB;
            cmd.Parameters.Add("cungtuyen", NpgsqlDbType.Numeric).Value = rptAdmin.DMBenhVien.CungTuyen;
            cmd.Parameters.Add("mahuyen", NpgsqlDbType.Varchar).Value = rptAdmin.DMBenhVien.MaHuyen;
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = chitiet;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                // The duplicate case is recognized only by this English text inside the
                // exception's string form, and any other failure is rethrown.
                if (ex.ToString().Contains("duplicate key value violates unique constraint "))
                {
                    // Receives the rptAdmin object that was just cast from the entity, so it sees
                    // the same DMBenhVien and rptCondition values.
                    CapNhatDMBenhVien(rptAdmin);
                }
                else
                {
                    throw ex;
                }
            }
        }
    }
}
