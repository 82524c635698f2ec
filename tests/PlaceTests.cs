/*
 * Exercises the province, district and commune catalogues, then hospitals and health departments,
 * through the report object from NewRpt. The place test keeps a single DMDiaPhuong model for all
 * three levels, so codes set for the province are still in place when the district and commune
 * calls run, and the deletes at the end go from commune up to province. Updates take old values
 * from the *Edit fields or from drChinh and write them into the "action|details" log line that
 * LastLog returns.
 */
using System.Data;
using Xunit;

namespace Admin.Tests
{
    public class PlaceTests : DbTest
    {
        [Fact]
        public void ProvincesDistrictsCommunes()
        {
            var rpt = NewRpt();
            // This one model is reused for every place call below; its fields keep the values set
            // earlier.
            var dp = rpt.rpt.DMDiaPhuong;
            dp.MaTinh = "79"; dp.TenTinh = "Hồ Chí Minh"; dp.Tinh_Ma_lienthong = "LT79";
            rpt.ThemDMTinh();
            Assert.Equal("Thêm danh mục tỉnh|Tên tỉnh [79] Hồ Chí Minh", LastLog());
            // Province updates take the old name from TenTinhEdit rather than from a drChinh row.
            dp.TenTinhEdit = "Hồ Chí Minh"; dp.TenTinh = "TP Hồ Chí Minh";
            rpt.CapNhatDMTinh();
            Assert.Equal("TP Hồ Chí Minh", rpt.GetTenTinh("79"));
            Assert.Equal("Chỉnh danh mục tỉnh|Mã tỉnh [79] . Tên tỉnh[Hồ Chí Minh->TP Hồ Chí Minh]", LastLog());

            dp.MaHuyen = "760"; dp.TenHuyen = "Quận 1"; dp.Huyen_Ma_lienthong = "LT760";
            rpt.ThemDMHuyen();
            Assert.Equal("Thêm danh mục huyện|Tên huyện [760] Quận 1", LastLog());
            // The district log diff uses TenHuyenEdit as the old name.
            dp.TenHuyenEdit = "Quận 1"; dp.TenHuyen = "Q1"; dp.TenTinhEdit = dp.TenTinh;
            rpt.CapNhatDMHuyen();
            Assert.Equal("Q1", rpt.GetTenHuyen("760", "79"));
            // The district lookup is scoped to a province. An unknown pair returns an empty
            // string, not null.
            Assert.Equal("", rpt.GetTenHuyen("760", "01"));
            Assert.Equal("Chỉnh danh mục huyện|Mã huyện [760] . Tên huyện[Quận 1->Q1]", LastLog());

            // The DataSet holds a tentinh table whose "ChiTiet" relation leads to the districts.
            // ma_lienthong_t carries the value given in Tinh_Ma_lienthong.
            DataSet ds = rpt.GetDsTenTinh();
            DataRow tinh = ds.Tables["tentinh"].Select("matinh = '79'")[0];
            Assert.Equal("LT79", tinh["ma_lienthong_t"]);
            Assert.Equal("Q1", tinh.GetChildRows("ChiTiet")[0]["tenhuyen"]);

            dp.MaXa = "26734"; dp.TenXa = "Bến Nghé"; dp.VietTat = "BN"; dp.Ma_Medisoft = "M1"; dp.Xa_Ma_lienthong = "LTX";
            rpt.ThemDMXa();
            Assert.Equal("Thêm danh mục xã|Tên xã [26734] Bến Nghé", LastLog());
            // GetExistXa returns a commune code found in the given district, or an empty string
            // when there is none.
            Assert.Equal("26734", rpt.GetExistXa("760"));
            Assert.Equal("", rpt.GetExistXa("999"));

            // The Load fields filter GetDsTenXa. Province 01 matches nothing, and empty values
            // turn the filters off.
            dp.MaTinhLoad = "79"; dp.MaHuyenLoad = "760";
            DataTable xa = rpt.GetDsTenXa();
            Assert.Equal("TP Hồ Chí Minh", xa.Rows[0]["tentinh"]);
            dp.MaTinhLoad = "01";
            Assert.Empty(rpt.GetDsTenXa().Rows);
            dp.MaTinhLoad = ""; dp.MaHuyenLoad = "";
            Assert.Single(rpt.GetDsTenXa().Select("maxa = '26734'"));

            // drChinh is the row from the filtered list, so the log diff compares the name and the
            // second code field against that row.
            dp.drChinh = xa.Rows[0];
            dp.TenXa = "Phường Bến Nghé"; dp.Ma_Medisoft = "M2";
            rpt.CapNhatDMXa();
            Assert.Equal("Phường Bến Nghé", rpt.GetTenXa("26734"));
            Assert.Equal("M2", Scalar("SELECT ma_medisoft FROM current.dmxa WHERE maxa = '26734'"));
            Assert.Equal("Chỉnh danh mục xã|Mã xã: 26734. Tên xã[Bến Nghé->Phường Bến Nghé]. Mã Quadero[M1->M2]", LastLog());

            // Each delete uses the codes still held by dp, in the order commune, district,
            // province.
            rpt.XoaDMXa();
            Assert.Equal("", rpt.GetTenXa("26734"));
            Assert.Equal("Xóa danh mục xã|Tên xã [26734] Phường Bến Nghé", LastLog());
            rpt.XoaDMHuyen();
            Assert.Equal("", rpt.GetTenHuyen("760", "79"));
            Assert.Equal("Xóa danh mục huyện|Tên huyện [760] Q1", LastLog());
            rpt.XoaDMTinh();
            Assert.Equal("", rpt.GetTenTinh("79"));
            Assert.Equal("Xóa danh mục tỉnh|Tên tỉnh [79] TP Hồ Chí Minh", LastLog());
        }

        [Fact]
        public void HospitalsAddEditDeleteOrMarkDeleted()
        {
            Exec("INSERT INTO current.dmsoyt (masyt, tensyt) VALUES ('S79', 'SYT HCM')");
            Exec("INSERT INTO current.dmloaibv VALUES ('L1', 'Đa khoa')");
            Exec("INSERT INTO current.dmtinh (matinh, tentinh) VALUES ('48', 'Đà Nẵng')");
            var rpt = NewRpt();
            // BHYT 1 is shown as "Có" and TuyenCMKT 2 as "Tuyến 2" in both the list and the log.
            rpt.rpt.DMBenhVien = new DataAccessV2.DMBenhVien
            {
                MaBV = "48001", TenBV = "BV Đà Nẵng", MaSYT = "S79", MaLoai = "L1", MaTinh = "48", BHYT = 1, TuyenCMKT = 2
            };
            rpt.ThemDMBenhVien();
            Assert.Equal("Thêm bệnh viện|Mã BV: 48001. Tên BV: BV Đà Nẵng", LastLog());

            DataRow row = rpt.GetDsBenhVien().Select("mabv = '48001'")[0];
            Assert.Equal("SYT HCM", row["tensyt"]);
            Assert.Equal("Đa khoa", row["tenloai"]);
            Assert.Equal("Đà Nẵng", row["tentinh"]);
            Assert.Equal("Có", row["cobhyt"]);
            // cskcb is read back as a bool.
            Assert.Equal(true, row["cskcb"]);

            var bv = rpt.rpt.DMBenhVien;
            bv.drChinh = row;
            bv.TenBV = "BV C Đà Nẵng"; bv.BHYT = 0; bv.TuyenCMKT = 1;
            rpt.CapNhatDMBenhVien();
            Assert.Equal("BV C Đà Nẵng", Scalar("SELECT tenbv FROM current.dmbenhvien WHERE mabv = '48001'"));
            Assert.Equal("Chỉnh danh mục bệnh viện|Mã BV: 48001. Tên[BV Đà Nẵng->BV C Đà Nẵng]. BHYT[Có->Không]. Tuyến CMKT[Tuyến 2->Tuyến 1]", LastLog());

            // With drChinh cleared, adding the same MaBV again leaves a single row that carries
            // the new name.
            bv.drChinh = null;
            bv.TenBV = "BV Đà Nẵng 2";
            rpt.ThemDMBenhVien();
            Assert.Equal("BV Đà Nẵng 2", Scalar("SELECT tenbv FROM current.dmbenhvien WHERE mabv = '48001'"));

            // A health card naming 48001 as its registration hospital makes the delete only set
            // xoa = 1, and GetDsBenhVien then hides the row.
            Exec("INSERT INTO current.dmbenhnhan (mabn) VALUES ('BN48')");
            Exec("INSERT INTO current.dmthebhyt (mabn, mathe, mabvdk) VALUES ('BN48', 'THE48', '48001')");
            rpt.XoaDMBenhVien();
            Assert.Equal(1m, Scalar("SELECT xoa FROM current.dmbenhvien WHERE mabv = '48001'"));
            Assert.Empty(rpt.GetDsBenhVien().Select("mabv = '48001'"));
            Assert.Equal("Xóa danh mục bệnh viện|Mã BV: 48001. Tên BV: BV Đà Nẵng 2", LastLog());

            // Without the card the row is removed. Both deletes log under the same action, so the
            // count is 2.
            Exec("DELETE FROM current.dmthebhyt WHERE mabn = 'BN48'");
            rpt.XoaDMBenhVien();
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.dmbenhvien WHERE mabv = '48001'"));
            Assert.Equal(2L, Scalar("SELECT count(*) FROM current.nhatky WHERE tacvu = 'Xóa danh mục bệnh viện'"));
        }

        [Fact]
        public void HealthDepartments()
        {
            var rpt = NewRpt();
            rpt.rpt.DMSoYTe = new DataAccessV2.DMSoYTe { MaSYT = "S01", TenSYT = "SYT Hà Nội", DiaChi = "Hà Nội" };
            rpt.ThemDMSoYTe();
            Assert.Equal("Thêm danh mục sở y tế|Tên SYT [S01] SYT Hà Nội", LastLog());
            Assert.True(rpt.ExistMaSYT("s01"));
            Assert.False(rpt.ExistMaSYT("S02"));

            DataRow row = rpt.GetDMSoYTe().Select("masyt = 'S01'")[0];
            Assert.Equal("Hà Nội", row["diachi"]);
            rpt.rpt.DMSoYTe.drChinh = row;
            // Only Email changes. The old value is empty, so the log shows "[->" followed by the
            // new value.
            rpt.rpt.DMSoYTe.Email = "syt@hanoi.vn";
            rpt.CapNhatDMSoYTe();
            Assert.Equal("syt@hanoi.vn", Scalar("SELECT email FROM current.dmsoyt WHERE masyt = 'S01'"));
            Assert.Equal("Cập nhật sở y tế|Mã sở y tế: S01. Email[->syt@hanoi.vn]", LastLog());

            rpt.XoaDMSoYTe();
            Assert.False(rpt.ExistMaSYT("S01"));
            Assert.Equal("Xóa danh mục sở y tế|Tên SYT [S01] SYT Hà Nội", LastLog());
        }
    }
}
