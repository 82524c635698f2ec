/*
 * Exercises the catalogues for surgery jobs, lab stores and types, CK917 coding, disease classes,
 * lab sets and results through the report object from NewRpt. Most tests add a row with a Them
 * call, read it back from a GetDs query, then edit it through drChinh and a CapNhat call, and
 * finally delete it. After each step the test compares LastLog with the expected "action|details"
 * text. The lab store codes seeded once in the static constructor are shared by every test that
 * joins a store name.
 */
using System.Data;
using Xunit;

namespace Admin.Tests
{
    public class LabTests : DbTest
    {
        static LabTests()
        {
            // ON CONFLICT DO NOTHING keeps this seed from failing when rows with these store codes
            // already exist in the shared database.
            Exec("INSERT INTO current.dmkhocls VALUES ('XN', 'Xét nghiệm'), ('SA', 'Siêu âm'), ('HA', 'Hình ảnh') ON CONFLICT DO NOTHING");
        }

        [Fact]
        public void SurgeryJobs()
        {
            var rpt = NewRpt();
            // The insert log shows the code in brackets, followed by DienGiai rather than
            // TenCongViec.
            rpt.rpt.DMCongViecPTTT = new DataAccessV2.DMCongViecPTTT { MaCongViec = "PT1", DienGiai = "Phẫu thuật viên chính", TenCongViec = "Chính" };
            rpt.ThemDMCongViecPTTT();
            Assert.Equal("Thêm công việc|[PT1]Phẫu thuật viên chính", LastLog());
            DataRow row = rpt.GetDsCongViecPTTT().Select("macongviec = 'PT1'")[0];
            rpt.rpt.DMCongViecPTTT.drChinh = row;
            // Only TenCongViec changes, so the log holds a single diff entry whose old value comes
            // from drChinh.
            rpt.rpt.DMCongViecPTTT.TenCongViec = "Phụ";
            rpt.CapNhatDMCongViecPTTT();
            Assert.Equal("Phụ", rpt.GetDsCongViecPTTT().Select("macongviec = 'PT1'")[0]["tencongviec"]);
            Assert.Equal("Chỉnh công việc phẫu thuật|Mã công việc: PT1. Hình thức[Chính->Phụ]", LastLog());
            rpt.XoaDMCongViecPTTT();
            Assert.Empty(rpt.GetDsCongViecPTTT().Select("macongviec = 'PT1'"));
            Assert.Equal("Xóa công việc phẫu thuật|[PT1]Phẫu thuật viên chính", LastLog());
        }

        [Fact]
        public void LabTypesAndStores()
        {
            var rpt = NewRpt();
            // HA and XN are missing from GetDsKhoCLS while SA is present, whereas GetDsKhoCLSCK917
            // does include XN. Together these assertions pin both filters.
            Assert.Empty(rpt.GetDsKhoCLS().Select("kho IN ('HA', 'XN')"));
            Assert.Single(rpt.GetDsKhoCLS().Select("kho = 'SA'"));
            Assert.Single(rpt.GetDsKhoCLSCK917().Select("kho = 'XN'"));

            // The minutes value is read back as decimal 30 through the sophuttraketqua column.
            rpt.rpt.DMLoaiCLS = new DataAccessV2.DMLoaiCLS { MaLoai = "L01", TenLoai = "Sinh hóa", Kho = "XN", Sophuttraketqua = 30 };
            rpt.ThemDMLoaiCLS();
            Assert.Equal("Thêm loại cận lâm sàng|[L01]Sinh hóa", LastLog());
            DataRow row = rpt.GetDsLoaiCLS().Select("maloai = 'L01'")[0];
            Assert.Equal("Xét nghiệm", row["tenkho"]);
            Assert.Equal(30m, row["sophuttraketqua"]);

            var loai = rpt.rpt.DMLoaiCLS;
            loai.drChinh = row;
            // TenKho is set to its current value so that only the minutes change, 30->45, appears
            // in the log.
            loai.TenKho = "Xét nghiệm";
            loai.Sophuttraketqua = 45;
            rpt.CapNhatDMLoaiCLS();
            Assert.Equal(45m, rpt.GetDsLoaiCLS().Select("maloai = 'L01'")[0]["sophuttraketqua"]);
            Assert.Equal("Chỉnh loại CLS|Mã loại CLS: L01. Số phút trả kết quả[30->45]", LastLog());

            rpt.XoaDMLoaiCLS();
            Assert.Empty(rpt.GetDsLoaiCLS().Select("maloai = 'L01'"));
            Assert.Equal("Xóa loại cận lâm sàng|[L01]Sinh hóa", LastLog());
        }

        [Fact]
        public void Ck917CodingAndPatientClasses()
        {
            var rpt = NewRpt();
            rpt.rpt.DMMaHoaCK917 = new DataAccessV2.DMMaHoaCK917 { MaCK = "C1", TenCK = "Nội khoa", Kho = "XN" };
            rpt.ThemDMMaHoaCK917();
            Assert.Equal("Thêm chuyên khoa mã hóa 917|[C1]Nội khoa", LastLog());
            DataRow ck = rpt.GetDsMaHoaCK917().Select("mack = 'C1'")[0];
            Assert.Equal("Xét nghiệm", ck["tenkho"]);
            // SA appears in GetDsKhoCLS917, so it is a valid store to move the coding row to.
            Assert.Single(rpt.GetDsKhoCLS917().Select("kho = 'SA'"));
            rpt.rpt.DMMaHoaCK917.drChinh = ck;
            // Both the code and the name are set, so the log shows the code change XN->SA and the
            // name change.
            rpt.rpt.DMMaHoaCK917.Kho = "SA";
            rpt.rpt.DMMaHoaCK917.TenKho = "Siêu âm";
            rpt.CapNhatDMMaHoaCK917();
            Assert.Equal("Siêu âm", rpt.GetDsMaHoaCK917().Select("mack = 'C1'")[0]["tenkho"]);
            Assert.Equal("Chỉnh mã hóa chuyên khoa 917|Mã chuyên khoa: C1. Mã kho CLS[XN->SA]. Tên kho CLS[Xét nghiệm->Siêu âm]", LastLog());

            rpt.rpt.DMPLBenh = new DataAccessV2.DMPLBenh { MaPL = "PL1", TenPL = "Không chuyên khoa" };
            rpt.ThemDMPLBenh();
            Assert.Equal("Thêm phân loại bệnh|[PL1]Không chuyên khoa", LastLog());
            DataRow pl = rpt.GetDsPLBenh().Select("mapl = 'PL1'")[0];
            // A class added without a MaCK stores NULL. That is why the update log shows an empty
            // old value, "[->C1]".
            Assert.Equal(System.DBNull.Value, pl["mack"]);
            rpt.rpt.DMPLBenh.drChinh = pl;
            rpt.rpt.DMPLBenh.MaCK = "C1";
            rpt.rpt.DMPLBenh.TenCK = "Nội khoa";
            rpt.CapNhatDMPLBenh();
            Assert.Equal("Nội khoa", rpt.GetDsPLBenh().Select("mapl = 'PL1'")[0]["tenck"]);
            Assert.Equal("Chỉnh danh mục phân loại bệnh|Mã phân loại bệnh: PL1. Mã chuyên khoa 917[->C1]. Tên chuyên khoa 917[->Nội khoa]", LastLog());
            // Setting MaCK to an empty string stores NULL again rather than an empty text.
            rpt.rpt.DMPLBenh.MaCK = "";
            rpt.CapNhatDMPLBenh();
            Assert.Equal(System.DBNull.Value, rpt.GetDsPLBenh().Select("mapl = 'PL1'")[0]["mack"]);

            // Each call flips sudung: it is 1 after the first call and 0 after the second. Both
            // calls log the same text.
            rpt.SuDungDMPLBenh();
            Assert.Equal(1m, rpt.GetDsPLBenh().Select("mapl = 'PL1'")[0]["sudung"]);
            rpt.SuDungDMPLBenh();
            Assert.Equal(0m, rpt.GetDsPLBenh().Select("mapl = 'PL1'")[0]["sudung"]);
            Assert.Equal("Thao tác [Sử dụng/Ngưng sử dụng] phân loại bệnh |[PL1]Không chuyên khoa", LastLog());

            // The class row is removed first, then the CK917 coding row it pointed to earlier.
            rpt.XoaDMPLBenh();
            Assert.Empty(rpt.GetDsPLBenh().Select("mapl = 'PL1'"));
            Assert.Equal("Xóa mã phân loại bệnh|[PL1]Không chuyên khoa", LastLog());
            rpt.XoaDMMaHoaCK917();
            Assert.Empty(rpt.GetDsMaHoaCK917().Select("mack = 'C1'"));
            Assert.Equal("Xóa mã chuyên khoa|[C1]Nội khoa", LastLog());
        }

        [Fact]
        public void LabSets()
        {
            Exec("INSERT INTO current.dmloaicls (maloai, tenloai, kho) VALUES ('L02', 'Huyết học', 'XN')");
            // The four tests differ in the parent column (NULL, empty, or another code) and in the
            // last column (1 or 0). GetDMCLS returns exactly two of them, and CLS1 is one of the
            // two.
            Exec("INSERT INTO current.dmcls VALUES ('CLS1', 'Công thức máu', 1, 'L02', NULL, 1), ('CLS2', 'Đường huyết', 2, 'L02', '', 1), " +
                 "('CLS3', 'Con', 3, 'L02', 'CLS1', 1), ('CLS4', 'Ngưng', 4, 'L02', NULL, 0)");
            Exec("INSERT INTO current.dmbo VALUES ('B1', 'Bộ tổng quát')");
            var rpt = NewRpt();
            Assert.Equal("Bộ tổng quát", rpt.GetDMBoCLS().Select("mabo = 'B1'")[0]["tenbo"]);
            DataTable cls = rpt.GetDMCLS();
            Assert.Equal(2, cls.Select("macls IN ('CLS1', 'CLS2', 'CLS3', 'CLS4')").Length);
            Assert.Equal("Huyết học", cls.Select("macls = 'CLS1'")[0]["tenloai"]);

            var bo = rpt.rpt.CTBoCLS;
            bo.MaBo = "B1"; bo.TenBo = "Bộ tổng quát";
            bo.dtData = new DataTable();
            bo.dtData.Columns.Add("macls"); bo.dtData.Columns.Add("thutu"); bo.dtData.Columns.Add("soluong");
            // A null soluong makes ThemChiTietBoCLS throw. ThrowsAny accepts any exception type.
            bo.dtData.Rows.Add("CLS1", "1", null);
            Assert.ThrowsAny<System.Exception>(() => rpt.ThemChiTietBoCLS());
            bo.dtData.Rows[0]["soluong"] = "1";
            bo.dtData.Rows.Add("CLS2", "2", "3");
            // With every soluong filled in, both rows are saved. The text "3" is read back as
            // decimal 3.
            rpt.ThemChiTietBoCLS();
            DataTable ct = rpt.GetChiTietBoCLS();
            Assert.Equal(2, ct.Rows.Count);
            Assert.Equal(3m, ct.Select("macls = 'CLS2'")[0]["soluong"]);
            // The expected log text ends with a space.
            Assert.Equal("Chỉnh bộ CLS|Bộ CLS Bộ tổng quát [B1] ", LastLog());
            Assert.Equal("Bộ tổng quát", rpt.GetDMBoCLSDM().Select("macls = 'CLS1'")[0]["tenbo"]);

            // MaCLS picks the detail row to remove, leaving the CLS2 row. The nhatky table then
            // holds two entries under this set's action.
            bo.MaCLS = "CLS1";
            rpt.XoaChiTietBoCLS();
            Assert.Single(rpt.GetChiTietBoCLS().Rows);
            Assert.Equal(2L, Scalar("SELECT count(*) FROM current.nhatky WHERE tacvu = 'Chỉnh bộ CLS'"));
        }

        [Fact]
        public void Results()
        {
            var rpt = NewRpt();
            // TinhTrang 1 is shown through tentinhtrang as a status label, not as a number.
            rpt.rpt.DMKetQua = new DataAccessV2.DMKetQua { MaKQ = "K1", TenKQ = "Khỏi", TinhTrang = 1, Ma_Medisoft = "M1" };
            rpt.ThemDMKetQua();
            Assert.Equal("Thêm danh mục kết quả|[K1]Khỏi", LastLog());
            // The lower-case "k1" still finds K1, so the lookup ignores case.
            Assert.True(rpt.ExistsMaKQ("k1"));
            Assert.False(rpt.ExistsMaKQ("K9"));

            DataRow row = rpt.GetDsKetQua().Select("makq = 'K1'")[0];
            Assert.Equal("Bệnh thuyên giảm, tiến triển tốt, ra viện", row["tentinhtrang"]);
            rpt.rpt.DMKetQua.drChinh = row;
            // Changing TinhTrang to 3 changes the label. The log shows both labels rather than the
            // numbers.
            rpt.rpt.DMKetQua.TinhTrang = 3;
            rpt.rpt.DMKetQua.Ma_Medisoft = "M2";
            rpt.CapNhatDMKetQua();
            Assert.Equal("Tử vong", rpt.GetDsKetQua().Select("makq = 'K1'")[0]["tentinhtrang"]);
            Assert.Equal("Chỉnh danh mục kết quả|Mã kết quả: K1. Mã quadero[M1->M2]. Tình trạng[Bệnh thuyên giảm, tiến triển tốt, ra viện->Tử vong]", LastLog());

            rpt.XoaDMKetQua();
            Assert.False(rpt.ExistsMaKQ("K1"));
            Assert.Equal("Xóa danh mục kết quả|[K1]Khỏi", LastLog());
        }
    }
}
