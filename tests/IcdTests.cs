/*
 * Exercises the ICD catalogue operations of the report object from NewRpt against rows seeded once
 * for the class. Each test puts a model on rpt.rpt, calls an operation on rpt, then checks the
 * result in two ways: through the Get and Exist queries or direct SQL, and through LastLog, whose
 * text has the form "action|details". Update calls compare the model's values with the DataRow
 * held in drChinh, so each update test first fetches that row from a Get query. The pick-list
 * tests pass the new selection in dtCapNhat and the previous one as htChinh keys, and the log
 * lists the codes added and removed.
 */
using System.Collections;
using System.Data;
using Xunit;

namespace Admin.Tests
{
    public class IcdTests : DbTest
    {
        static IcdTests()
        {
            Exec("INSERT INTO current.dmphanicd VALUES ('I', 'Bệnh nhiễm trùng'), ('II', 'Bướu tân sinh')");
            Exec("INSERT INTO current.dmplbenh (mapl, tenpl) VALUES ('P1', 'Nội'), ('P2', 'Ngoại')");
            Exec("INSERT INTO current.dmnhomicd VALUES ('A00-A09', 'Nhiễm trùng đường ruột', 'I')");
            // The picked-list test later reads tenanh back for A01, so these English names are
            // part of what is asserted.
            Exec("INSERT INTO current.dmicd (maicd, tenviet, tenanh, tenrieng, manhom, mapl) VALUES " +
                 "('A00', 'Bệnh tả', 'Cholera', '', 'A00-A09', 'P1'), ('A01', 'Thương hàn', 'Typhoid', '', 'A00-A09', 'P1'), " +
                 "('A02', 'Nhiễm Salmonella', 'Salmonella', '', 'A00-A09', 'P1')");
        }

        [Fact]
        public void IcdGroups()
        {
            var rpt = NewRpt();
            // The new group sits under part I, so its joined part name can be checked after the
            // insert.
            rpt.rpt.DMNhomICD = new DataAccessV2.DMNhomICD { MaNhom = "C00-C14", TenNhom = "U môi", MaPhan = "I" };
            rpt.ThemDMNhomICD();
            Assert.Equal("Thêm danh mục nhóm ICD|Tên nhóm ICD [C00-C14] U môi", LastLog());
            // The lower-case code still matches the row stored as "C00-C14", so the lookup ignores
            // case.
            Assert.True(rpt.ExistMaNhomICD("c00-c14"));
            Assert.False(rpt.ExistMaNhomICD("Z00"));
            Assert.True(rpt.ExistPhanMucICD("ii"));
            Assert.False(rpt.ExistPhanMucICD("XX"));

            // The tenphan column is joined in from the group's part code rather than stored on the
            // group row.
            DataRow row = rpt.GetDMNhomICD().Select("manhom = 'C00-C14'")[0];
            Assert.Equal("Bệnh nhiễm trùng", row["tenphan"]);
            var nhom = rpt.rpt.DMNhomICD;
            nhom.drChinh = row;
            // Both the code and the name are set because the update log lists each change
            // separately, taking the old values from drChinh: I->II, then the old part name to the
            // new one.
            nhom.MaPhan = "II"; nhom.TenPhan = "Bướu tân sinh";
            rpt.CapNhatDMNhomICD();
            Assert.Equal("Bướu tân sinh", rpt.GetDMNhomICD().Select("manhom = 'C00-C14'")[0]["tenphan"]);
            Assert.Equal("Cập nhật nhóm ICD|Mã nhóm ICD: C00-C14. Mã phần[I->II]. Tên phần[Bệnh nhiễm trùng->Bướu tân sinh]", LastLog());

            // This delete reuses the model left from the update. Its log label reads "Tên ICD"
            // even though the row is a group.
            rpt.XoaDMNhomICD();
            Assert.False(rpt.ExistMaNhomICD("C00-C14"));
            Assert.Equal("Xóa nhóm ICD|Tên ICD [C00-C14] U môi", LastLog());
        }

        [Fact]
        public void IcdCodesAddEditDeleteOrMarkDeleted()
        {
            var rpt = NewRpt();
            // Ma15 = 9 surfaces as the stt column, which is read back as decimal 9.
            rpt.rpt.DMICD = new DataAccessV2.DMICD { MaICD = "A09", TenViet = "Tiêu chảy", TenAnh = "Diarrhoea", MaNhom = "A00-A09", MaPL = "P1", Ma15 = 9 };
            rpt.ThemDMICD();
            Assert.Equal("Thêm danh mục ICD|Tên ICD [A09] Tiêu chảy", LastLog());
            Assert.True(rpt.ExistMaICD("a09"));
            Assert.False(rpt.ExistMaICD("B99"));

            DataRow row = rpt.GetDMICD().Select("maicd = 'A09'")[0];
            Assert.Equal("Nhiễm trùng đường ruột", row["tennhom"]);
            Assert.Equal(9m, row["stt"]);
            var icd = rpt.rpt.DMICD;
            icd.drChinh = row;
            // TenNhom is set to the value it already has, so only the class code and class name
            // show up in the update log.
            icd.TenNhom = "Nhiễm trùng đường ruột";
            icd.MaPL = "P2"; icd.TenPL = "Ngoại";
            rpt.CapNhatDMICD();
            Assert.Equal("Ngoại", rpt.GetDMICD().Select("maicd = 'A09'")[0]["tenpl"]);
            Assert.Equal("Cập nhật danh mục ICD|Mã ICD: A09. Mã phân loại[P1->P2]. Tên phân loại[Nội->Ngoại]", LastLog());

            // While a row in icdchuyenkhoa references A09, XoaDMICD only sets xoa = 1 on the code,
            // and GetChonDMICD no longer lists it.
            Exec("INSERT INTO current.icdchuyenkhoa (maicd, madv, maphong) VALUES ('A09', 'KX', '')");
            rpt.XoaDMICD();
            Assert.Equal(1m, Scalar("SELECT xoa FROM current.dmicd WHERE maicd = 'A09'"));
            Assert.Empty(rpt.GetChonDMICD().Select("maicd = 'A09'"));
            Assert.Equal("Xóa Danh mục ICD|Tên ICD [A09] Tiêu chảy", LastLog());

            // Once the reference is gone, the same call removes the row. Both calls log under one
            // action, so the count is 2.
            Exec("DELETE FROM current.icdchuyenkhoa WHERE madv = 'KX'");
            rpt.XoaDMICD();
            Assert.False(rpt.ExistMaICD("A09"));
            Assert.Equal(2L, Scalar("SELECT count(*) FROM current.nhatky WHERE tacvu = 'Xóa Danh mục ICD'"));
        }

        [Fact]
        public void IcdPickedForDepartmentsAndRooms()
        {
            // KT has dieutri '1' and KHC has '0'; only KT appears in GetICDChonKhoa.
            Exec("INSERT INTO current.dmdonvi (madv, tendv, loaidv, dieutri) VALUES ('KT', 'Khoa Truyền nhiễm', 1, '1'), ('KHC', 'Hành chánh', 1, '0')");
            Exec("INSERT INTO current.dmphong (maphong, tenphong, madv) VALUES ('PT1', 'Phòng TN 1', 'KT')");
            var rpt = NewRpt();
            Assert.Single(rpt.GetICDChonKhoa().Select("madv = 'KT'"));
            Assert.Empty(rpt.GetICDChonKhoa().Select("madv = 'KHC'"));
            // The lower-case "kt" still finds the rooms of KT. The first row is an all-rooms
            // entry, followed by room PT1.
            DataTable phong = rpt.GetICDChonPhong("kt");
            Assert.Equal("---Tất cả---", phong.Rows[0]["tenphong"]);
            Assert.Equal("PT1", phong.Rows[1]["maphong"]);

            var chon = rpt.rpt.ChonICDKhoa;
            // An empty room code makes the selection apply to the whole department.
            chon.ConditionMaDV = "KT"; chon.ConditionTenDV = "Khoa Truyền nhiễm"; chon.ConditionMaPhong = "";
            DataTable all = rpt.GetChonDMICD();
            // Cloning GetChonDMICD gives dtCapNhat the same columns, so ImportRow can copy whole
            // rows into it.
            chon.dtCapNhat = all.Clone();
            chon.dtCapNhat.ImportRow(all.Select("maicd = 'A00'")[0]);
            chon.dtCapNhat.ImportRow(all.Select("maicd = 'A01'")[0]);
            // An empty htChinh means nothing was picked before, so both codes are logged as added.
            chon.htChinh = new Hashtable();
            rpt.CatNhatChonICDKhoa();
            DataTable picked = rpt.GetChonDMICDDaChon();
            Assert.Equal(new object[] { "A00", "A01" }, new[] { picked.Rows[0]["maicd"], picked.Rows[1]["maicd"] });
            Assert.Equal("Typhoid", picked.Rows[1]["tenanh"]);
            Assert.Equal("Chọn ICD cho khoa|Đơn vị [Khoa Truyền nhiễm]: \n- Thêm ICD: A00,A01", LastLog());

            chon.dtCapNhat = all.Clone();
            chon.dtCapNhat.ImportRow(all.Select("maicd = 'A01'")[0]);
            chon.dtCapNhat.ImportRow(all.Select("maicd = 'A02'")[0]);
            // Old picks {A00, A01} against new {A01, A02}: A02 is added and A00 removed. A01 is
            // unchanged, so it does not appear in the log.
            chon.htChinh = new Hashtable { { "A00", "" }, { "A01", "" } };
            rpt.CatNhatChonICDKhoa();
            picked = rpt.GetChonDMICDDaChon();
            Assert.Equal(new object[] { "A01", "A02" }, new[] { picked.Rows[0]["maicd"], picked.Rows[1]["maicd"] });
            Assert.Equal("Chọn ICD cho khoa|Đơn vị [Khoa Truyền nhiễm]: \n- Thêm ICD: A02\n- Xóa ICD: A00", LastLog());
            // After the call, NoiDungChinhAddMAICD holds the same detail text that was logged.
            Assert.Equal(LastLog(), "Chọn ICD cho khoa|" + chon.NoiDungChinhAddMAICD);
            // The saved selection used an empty room code, so asking for room PT1 returns no rows.
            chon.ConditionMaPhong = "PT1";
            Assert.Empty(rpt.GetChonDMICDDaChon().Rows);
        }

        [Fact]
        public void IcdPickedForDoctorsAndTheirOrder()
        {
            // Only the staff row with duockham '1' should be listed. tennv joins holot and ten
            // with a space.
            Exec("INSERT INTO current.dmnhanvien (manv, holot, ten, duockham) VALUES ('BS1', 'Lê', 'Lan', '1'), ('NV1', 'Trần', 'Tú', '0')");
            var rpt = NewRpt();
            DataTable bs = rpt.GetICDChonBacSi();
            Assert.Equal("Lê Lan", bs.Select("manv = 'BS1'")[0]["tennv"]);
            Assert.Empty(bs.Select("manv = 'NV1'"));

            var chon = rpt.rpt.ChonICDBacSi;
            chon.ConditionMaNV = "BS1"; chon.ConditionTenNV = "Lê Lan";
            // The table is built by hand with text columns. The stt values "1" and "2" set the
            // order in which the picks are stored.
            chon.dtCapNhat = new DataTable();
            foreach (string c in new[] { "maicd", "tenviet", "tenanh", "tenrieng", "stt" }) chon.dtCapNhat.Columns.Add(c);
            chon.dtCapNhat.Rows.Add("A00", "Bệnh tả", "Cholera", "", "1");
            chon.dtCapNhat.Rows.Add("A01", "Thương hàn", "Typhoid", "", "2");
            // Old picks {A02, A00} against new {A00, A01}: A01 is added and A02 removed.
            chon.htChinh = new Hashtable { { "A02", "" }, { "A00", "" } };
            rpt.CatNhatChonICDBacSi();
            Assert.Equal("Chọn ICD cho bác sĩ|Bác sĩ [Lê Lan]: \n- Thêm ICD: A01\n- Xóa ICD: A02", LastLog());
            Assert.Equal(LastLog(), "Chọn ICD cho bác sĩ|" + chon.NoiDungChinhAddMAICD);

            DataTable picked = rpt.GetChonDMICDBSDaChon();
            Assert.Equal("A00", picked.Rows[0]["maicd"]);
            // DaoSTTChonICDBacSi swaps the stt of the two rows. A00 had 1 and A01 had 2, so
            // afterwards A01 sorts first with stt 1.
            rpt.DaoSTTChonICDBacSi(picked.Rows[0], picked.Rows[1]);
            picked = rpt.GetChonDMICDBSDaChon();
            Assert.Equal("A01", picked.Rows[0]["maicd"]);
            Assert.Equal(1m, picked.Rows[0]["stt"]);
            Assert.Equal(2m, picked.Rows[1]["stt"]);
        }
    }
}
