/*
 * Exercises the staff, computer, user-group and group-rights catalogues through the report object
 * from NewRpt. A static constructor seeds the lookup codes that NewStaff always uses, so that
 * insert logs and list queries can show joined names. Tests that leave rows other tests could see
 * (accounts, computers, group members) delete them at the end with direct SQL. The rights test
 * first saves per-module flags, then group membership, then reads both back through lists and a
 * master-detail DataSet.
 */
using System;
using System.Collections;
using System.Data;
using Xunit;

namespace Admin.Tests
{
    public class StaffTests : DbTest
    {
        /// <summary>
        /// ON CONFLICT DO NOTHING lets the seed run even when these lookup rows already exist in
        /// the shared database.
        /// </summary>
        static StaffTests()
        {
            Exec("INSERT INTO current.dmloainv VALUES ('01', 'Bác sĩ') ON CONFLICT DO NOTHING");
            Exec("INSERT INTO current.dmchucvu VALUES ('GD', 'Giám đốc') ON CONFLICT DO NOTHING");
            Exec("INSERT INTO current.dmtrinhdo VALUES ('TS', 'Tiến sĩ') ON CONFLICT DO NOTHING");
            Exec("INSERT INTO current.dmchuyenkhoa VALUES ('NOI', 'Nội') ON CONFLICT DO NOTHING");
            Exec("INSERT INTO current.dmtrangthai VALUES ('1', 'Đang làm việc') ON CONFLICT DO NOTHING");
            Exec("INSERT INTO current.dmdonvi (madv, tendv, loaidv) VALUES ('K01', 'Khoa Nội', 1) ON CONFLICT DO NOTHING");
        }

        /// <summary>
        /// Every model built here uses the seeded lookup codes; only the staff code and account
        /// vary. The fixed name parts give the full name checked in later logs and lists.
        /// </summary>
        static DataAccessV2.DMNhanVien NewStaff(string manv, string taikhoan)
        {
            return new DataAccessV2.DMNhanVien
            {
                MaNV = manv, HoLot = "Nguyễn Văn", Ten = "An", TaiKhoan = taikhoan, MatKhau = "secret",
                Loai = "01", MaCV = "GD", MaTD = "TS", MaCK = "NOI", MaDV = "K01", TrangThai = "1", DuocKham = "1", GioiTinh = 1
            };
        }

        [Fact]
        public void StaffAddListEditRenameResetDelete()
        {
            var rpt = NewRpt();
            rpt.rpt.DMNhanVien = NewStaff("901", "an");
            // The insert writes a dmnhanvien row and an mknhanvien row. The password is stored as
            // its md5, as the query below checks.
            rpt.ThemDMNhanVien();
            Assert.Equal("Thêm nhân viên|Mã NV: 901. Họ tên: Nguyễn Văn An. Tài khoản: an. Được khám: Có. Trạng thái: Đang làm việc", LastLog());
            Assert.Equal(1L, Scalar("SELECT count(*) FROM current.mknhanvien WHERE manv = '901' AND matkhau = md5('secret')"));
            // MaxMNV reads "902" right after code 901 was added, one above it.
            Assert.Equal("902", rpt.MaxMNV);

            DataRow row = rpt.GetDsNhanVien().Select("manv = '901'")[0];
            Assert.Equal("Bác sĩ", row["tenloainv"]);
            Assert.Equal("Khoa Nội", row["tendv"]);
            Assert.Equal("Đang làm việc", row["tentt"]);
            // The flag stored as '1' reads back as true, and gioitinh comes back as a decimal.
            Assert.Equal(true, row["duockham"]);
            Assert.Equal(1m, row["gioitinh"]);

            // The account is enrolled in group 7 so the rename below can be seen to follow into
            // psndnhom.
            Exec("INSERT INTO current.psndnhom VALUES ('an', 7)");
            var nv = NewStaff("901", "an.nv");
            // The *Chinh fields carry the values before the edit. The account rename and the log
            // diff An->Bình and an->an.nv are built from them.
            nv.TaiKhoanChinh = "an";
            nv.TenChinh = "An";
            nv.HoLotChinh = "Nguyễn Văn";
            nv.Ten = "Bình";
            nv.GioiTinh = 0;
            rpt.rpt.DMNhanVien = nv;
            rpt.CapNhatDMNhanVien();
            DataTable dt = Rows("SELECT ten, taikhoan, gioitinh FROM current.dmnhanvien WHERE manv = '901'");
            Assert.Equal("Bình", dt.Rows[0]["ten"]);
            Assert.Equal("an.nv", dt.Rows[0]["taikhoan"]);
            Assert.Equal(0m, dt.Rows[0]["gioitinh"]);
            Assert.Equal("an.nv", Scalar("SELECT taikhoan FROM current.psndnhom WHERE manhom = 7"));
            Assert.StartsWith("Chỉnh danh mục nhân viên|Mã NV: 901. Tên: An->Bình. Tài khoản: an->an.nv", LastLog());

            Assert.True(rpt.CheckPassword("901", "secret"));
            // nv is still the model on rpt.rpt, so ResetPassword takes the new MatKhau from it.
            nv.MatKhau = "moi";
            rpt.ResetPassword();
            Assert.False(rpt.CheckPassword("901", "secret"));
            Assert.True(rpt.CheckPassword("901", "moi"));
            Assert.Equal(1L, Scalar("SELECT count(*) FROM current.mknhanvien WHERE manv = '901' AND matkhau = md5('moi')"));
            Assert.StartsWith("Đặt lại mật khẩu|Mã NV: 901", LastLog());

            // The delete removes both the staff row and its password row. The log shows the name
            // and account as they stand after the edit.
            rpt.XoaNhanVien();
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.dmnhanvien WHERE manv = '901'"));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.mknhanvien WHERE manv = '901'"));
            Assert.Equal("Xóa nhân viên|Mã NV: 901. Họ tên: Nguyễn Văn Bình. Tài khoản: an.nv", LastLog());
            // Clears the group membership added above so that it does not leak into other tests.
            Exec("DELETE FROM current.psndnhom");
        }

        [Fact]
        public void StaffLookups()
        {
            var rpt = NewRpt();
            rpt.rpt.DMNhanVien = NewStaff("201", "tra");
            rpt.ThemDMNhanVien();
            Exec("INSERT INTO current.dmmaytinh (tenmay, diengiai) VALUES ('PC-LOOKUP', 'Máy tra cứu')");

            // Each Check call is true only when the code exists.
            Assert.True(rpt.CheckLoaiNV("01"));
            Assert.False(rpt.CheckLoaiNV("99"));
            Assert.True(rpt.CheckChucVu("GD") && rpt.CheckTrinhDo("TS") && rpt.CheckChuyenKhoa("NOI"));
            Assert.True(rpt.CheckDonVi("K01") && rpt.CheckTrangThai("1"));
            Assert.False(rpt.CheckDonVi("K99"));
            Assert.True(rpt.CheckMaNV("201"));
            Assert.False(rpt.CheckMaNV("999"));
            Assert.True(rpt.CheckTaiKhoan("tra"));
            Assert.False(rpt.CheckTaiKhoan("khong"));
            Assert.Equal("Bác sĩ", rpt.TenLoaiNV("01"));
            Assert.Equal("Giám đốc", rpt.TenChucVu("GD"));
            Assert.Equal("Tiến sĩ", rpt.TenTrinhDo("TS"));
            Assert.Equal("Nội", rpt.TenChuyenKhoa("NOI"));
            Assert.Equal("Khoa Nội", rpt.TenDonVi("K01"));
            Assert.Equal("Đang làm việc", rpt.TenTrangThai("1"));
            // Ten lookups return an empty string for an unknown code.
            Assert.Equal("", rpt.TenChucVu("XX"));
            // The lower-case name finds the computer, and the result is returned in its stored
            // spelling.
            Assert.Equal("PC-LOOKUP", rpt.GetMayTinh("pc-lookup"));
            Assert.Equal("", rpt.GetMayTinh("khong"));

            // Each lookup list is a table in the DataSet, keyed by name.
            DataSet ds = rpt.GetDmNhanVienMau();
            Assert.Equal("Bác sĩ", ds.Tables["loainv"].Select("loai = '01'")[0]["diengiai"]);
            Assert.Equal("Khoa Nội", ds.Tables["madv"].Select("madv = 'K01'")[0]["tendv"]);
            Assert.Single(ds.Tables["mack"].Select("mack = 'NOI'"));

            Exec("DELETE FROM current.dmnhanvien WHERE manv = '201'; DELETE FROM current.dmmaytinh WHERE tenmay = 'PC-LOOKUP'");
        }

        [Fact]
        public void ComputersAddEditReferencesDelete()
        {
            var rpt = NewRpt();
            rpt.rpt.DMMayTinh = new DataAccessV2.DMMayTinh { TenMay = "PC01", DienGiai = "Quầy 1", MaDV = "K01" };
            rpt.ThemDMMayTinh();
            Assert.Equal("Thêm máy tính|Máy tính [PC01] Quầy 1", LastLog());
            // Two config rows under one Windows name, for two modules. trangthai is set to 1
            // directly so the reset below has something to change.
            Exec("INSERT INTO current.cauhinhmay VALUES ('PC01', 'WIN01', 'Fees', '1.0'), ('PC01', 'WIN01', 'Admin', '1.1')");
            Exec("UPDATE current.dmmaytinh SET trangthai = 1 WHERE tenmay = 'PC01'");

            DataRow row = rpt.GetDsMayTinh().Select("tenmay = 'PC01'")[0];
            Assert.Equal("Khoa Nội", row["tendv"]);
            Assert.Equal(true, row["trangthai"]);

            rpt.rpt.DMMayTinh.drChinh = row;
            // Only DienGiai is changed, but TenDV on the model is empty, so the log also lists the
            // unit name going from its drChinh value to empty.
            rpt.rpt.DMMayTinh.DienGiai = "Quầy 2";
            rpt.CapNhatDMMayTinh();
            Assert.Equal("Quầy 2", Scalar("SELECT diengiai FROM current.dmmaytinh WHERE tenmay = 'PC01'"));
            Assert.Equal("Chỉnh danh mục máy tính|Tên máy: PC01. Diễn giải[Quầy 1->Quầy 2]. Tên đơn vị[Khoa Nội->]", LastLog());

            // TenMayW selects the config rows by Windows name. The Admin module comes first in the
            // result.
            rpt.rpt.DMMayTinh.TenMayW = "WIN01";
            DataTable w = rpt.GetDsMayTinhW();
            Assert.Equal(2, w.Rows.Count);
            Assert.Equal("Admin", w.Rows[0]["module"]);

            rpt.rpt.DMMayTinh.Module = "Admin";
            // With false, only the Admin config row is removed and trangthai stays 1. With true,
            // the Fees row goes, trangthai returns to 0 and the log gets an extra suffix.
            rpt.XoaTCDMMayTinh(false);
            Assert.Equal(1L, Scalar("SELECT count(*) FROM current.cauhinhmay WHERE tenmay = 'PC01'"));
            Assert.Equal(1m, Scalar("SELECT trangthai FROM current.dmmaytinh WHERE tenmay = 'PC01'"));
            Assert.StartsWith("Xóa tham chiếu máy tính|", LastLog());
            rpt.rpt.DMMayTinh.Module = "Fees";
            rpt.XoaTCDMMayTinh(true);
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.cauhinhmay WHERE tenmay = 'PC01'"));
            Assert.Equal(0m, Scalar("SELECT trangthai FROM current.dmmaytinh WHERE tenmay = 'PC01'"));
            Assert.EndsWith(".Có trả lại trạng thái chưa cấp", LastLog());

            rpt.XoaDMMayTinh();
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.dmmaytinh WHERE tenmay = 'PC01'"));
            Assert.Equal("Xóa danh mục máy tính|Máy tính [PC01] Quầy 2", LastLog());
        }

        [Fact]
        public void UserGroupsAddEditDelete()
        {
            var rpt = NewRpt();
            // Hrm 1 reads back as true, and admin, which was not set, reads back as false.
            rpt.rpt.PhanQuyenND = new DataAccessV2.PhanQuyenND { MaNhom = 3, TenNhom = "Thu ngân", DienGiai = "Quầy thu", Hrm = 1 };
            rpt.ThemDMNhomND();
            Assert.Equal("Thêm nhóm người dùng|Tên nhóm [3] Thu ngân", LastLog());
            DataRow row = rpt.GetDsDMNhomND().Select("manhom = 3")[0];
            Assert.Equal("Quầy thu", row["diengiai"]);
            Assert.Equal(true, row["hrm"]);
            Assert.Equal(false, row["admin"]);

            // The group update is keyed by MaNhom and needs no drChinh row.
            rpt.rpt.PhanQuyenND.TenNhom = "Thu phí";
            rpt.rpt.PhanQuyenND.Hrm = 0;
            rpt.CapNhatDMNhomND();
            Assert.Equal("Thu phí", rpt.GetTenNhomND(3));
            Assert.Equal(false, rpt.GetDsDMNhomND().Select("manhom = 3")[0]["hrm"]);
            Assert.Equal("Cập nhật nhóm người dùng|Tên nhóm [3] Thu phí", LastLog());

            // A member and a right are added so the delete can be shown to remove rows from
            // psndnhom and psquyennhom as well.
            Exec("INSERT INTO current.psndnhom VALUES ('x', 3)");
            Exec("INSERT INTO current.psquyennhom (manhom, chucnang, xem) VALUES (3, 'VP', true)");
            rpt.XoaDMNhomND();
            Assert.Equal("", rpt.GetTenNhomND(3));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.psndnhom WHERE manhom = 3"));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.psquyennhom WHERE manhom = 3"));
            Assert.Equal("Xóa nhóm người dùng|Tên nhóm [3] Thu phí", LastLog());
        }

        [Fact]
        public void GroupRightsAndAccounts()
        {
            var rpt = NewRpt();
            Exec("INSERT INTO current.chucnang VALUES ('VP', 'Viện phí'), ('DK', 'Đăng ký')");
            Exec("INSERT INTO current.dmnhomnd (manhom, tennhom) VALUES (5, 'Kế toán')");
            rpt.rpt.DMNhanVien = NewStaff("301", "kt1");
            rpt.ThemDMNhanVien();
            rpt.rpt.DMNhanVien = NewStaff("302", "kt2");
            rpt.ThemDMNhanVien();

            var pq = rpt.rpt.PhanQuyenND;
            pq.MaNhom = 5;
            pq.TenNhom = "Kế toán";
            // A group with no saved rights still gets one row per function, two here, with xem
            // false.
            DataTable quyen = rpt.GetDsQuyenNhom();
            Assert.Equal(2, quyen.Rows.Count);
            Assert.Equal(false, quyen.Rows[0]["xem"]);
            // dtChinh keeps the state before the edit and dtCapNhat the edited one. The log lists
            // each changed flag of VP as old->new.
            pq.dtChinh = quyen.Copy();
            foreach (DataRow r in quyen.Rows)
                if ((string)r["chucnang"] == "VP") { r["xem"] = true; r["nhap"] = true; }
            pq.dtCapNhat = quyen;
            rpt.CatNhatPhanQuyenND();
            // Rows for both modules are saved, including DK, whose flags were not touched.
            Assert.Equal(2L, Scalar("SELECT count(*) FROM current.psquyennhom WHERE manhom = 5"));
            Assert.Equal(true, Scalar("SELECT xem AND nhap AND NOT xoa FROM current.psquyennhom WHERE manhom = 5 AND chucnang = 'VP'"));
            Assert.Equal("Cập nhật quyền nhóm|- Module VP:. Xem[False->True]. Nhập[False->True]. ", LastLog());

            var tk = new DataTable();
            tk.Columns.Add("taikhoan");
            tk.Rows.Add("kt1");
            tk.Rows.Add("kt2");
            pq.dtCapNhat = tk;
            // Old accounts {cu, kt1} against new {kt1, kt2}: kt2 is added and cu removed.
            pq.htChinh = new Hashtable { { "cu", "" }, { "kt1", "" } };
            rpt.CatNhatPhanQuyenNDAddTK();
            Assert.Equal("Đăng ký người dùng vào nhóm|Nhóm [Kế toán]: \n- Thêm tài khoản: kt2\n- Xóa tài khoản: cu", LastLog());
            Assert.Equal(LastLog(), "Đăng ký người dùng vào nhóm|" + pq.NoiDungChinhAddTK);
            DataTable tkNhom = rpt.GetDsTaiKhoanNhom();
            Assert.Equal(new[] { "kt1", "kt2" }, new[] { tkNhom.Rows[0]["taikhoan"], tkNhom.Rows[1]["taikhoan"] });
            Assert.Equal("Khoa Nội", tkNhom.Rows[0]["tendv"]);
            Assert.Equal("Bác sĩ", tkNhom.Rows[0]["tenloainv"]);
            Assert.Equal("Kế toán", rpt.GetDsTenNhomND().Select("manhom = 5")[0]["tennhom"]);
            Assert.Single(rpt.GetDsTaiKhoan().Select("taikhoan = 'kt2'"));

            // Each group row reaches its accounts through the ChiTiet relation. hoten joins holot
            // and ten.
            DataSet ds = rpt.GetDsNhomND();
            DataRow nhom = ds.Tables["nhom"].Select("manhom = 5")[0];
            Assert.Equal(2, nhom.GetChildRows("ChiTiet").Length);
            Assert.Equal("Nguyễn Văn An", nhom.GetChildRows("ChiTiet")[0]["hoten"]);

            // For kt1, GetDsQuyenND returns a single row, VP, the only module saved with flags set
            // for its group.
            pq.TaiKhoan = "kt1";
            DataTable nd = rpt.GetDsQuyenND();
            Assert.Single(nd.Rows);
            Assert.Equal("VP", nd.Rows[0]["chucnang"]);
            Assert.Equal(true, nd.Rows[0]["nhap"]);
        }
    }
}
