/*
 * Runs RptAdmin's category screens against the test database: patient types (dmdoituong), their
 * cost stores (dmdoituongkhocp), letter codes (dmchucai) and insurance cards (dmthebhyt). Each
 * test fills the data object under rpt.rpt, calls the matching add, update or delete method, then
 * reads the result back through RptAdmin's own lists or a raw query, and checks the log wording
 * through LastLog. Updates compare against the old values in drChinh, so a row is fetched and
 * assigned before editing.
 */
using System;
using System.Collections;
using System.Data;
using Xunit;

namespace Admin.Tests
{
    public class CategoryTests : DbTest
    {
        /// <summary>
        /// Runs once, before this class's first test, so price row KB and stores K1, K2 and K3 are
        /// shared by all tests here; their noitru values 0, 2 and 1 are the three store kinds read
        /// back below.
        /// </summary>
        static CategoryTests()
        {
            Exec("INSERT INTO current.dmcls (macls, tencls, giabh, giadan, giabh07, giadan07) VALUES ('KB', 'Khám bệnh', 30000, 50000, 34500, 60000)");
            Exec("INSERT INTO current.dmkhocp (khocp, diengiai, noitru, dongy) VALUES ('K1', 'Kho lẻ 1', 0, 0), ('K2', 'Kho lẻ 2', 2, 1), ('K3', 'Kho lẻ 3', 1, 0)");
        }

        [Fact]
        public void PatientCategoriesAddEditDeleteOrMarkDeleted()
        {
            var rpt = NewRpt();
            rpt.rpt.DMDoiTuong = new DataAccessV2.DMDoiTuong { MaDT = "BH", TenDT = "Bảo hiểm", BHYT = 1, CoThe = 1, MaCLS = "KB", KTTCK = 1 };
            rpt.ThemDMDoiTuong();
            Assert.Equal("Thêm danh mục đối tượng|Tên đối tượng [BH] Bảo hiểm", LastLog());
            // The code is given in lower case here, so the name lookup is expected to ignore case.
            Assert.Equal("Bảo hiểm", rpt.GetTenDoiTuong("bh"));
            Assert.Equal(6, rpt.GetLoaiBHYT().Rows.Count);

            DataRow row = rpt.GetDsDMDoiTuong().Select("madt = 'BH'")[0];
            Assert.Equal("BHYT", row["tenbhyt"]);
            Assert.Equal("Khám bệnh", row["tencls"]);
            // 34500 is giabh07 of price row KB, the value expected while thongtu37 is not "0".
            Assert.Equal(34500m, row["tienck"]);
            // KTTCK 1 reads back as true; KtDongChiTra01 was never set and reads back as false.
            Assert.Equal(true, row["kttck"]);
            Assert.Equal(false, row["ktdongchitra01"]);
            // Changing only the in-memory parameter switches the next query to giabh (30000), so
            // the list reads htThamSo on each call.
            rpt.rpt.htThamSo["thongtu37"] = "0";
            Assert.Equal(30000m, rpt.GetDsDMDoiTuong().Select("madt = 'BH'")[0]["tienck"]);

            var dt = rpt.rpt.DMDoiTuong;
            // drChinh holds the stored values that CapNhatDMDoiTuong compares with to build its
            // change list.
            dt.drChinh = row;
            // TenBHYT and TenCLS match the row, so the only change logged is the name.
            dt.TenDT = "BHYT thường"; dt.TenBHYT = "BHYT"; dt.TenCLS = "Khám bệnh";
            rpt.CapNhatDMDoiTuong();
            Assert.Equal("BHYT thường", rpt.GetTenDoiTuong("BH"));
            // Each changed field is logged as Title[old->new] after the code.
            Assert.Equal("Cập nhật danh mục đối tượng|Mã đối tượng: BH. Tên đối tượng[Bảo hiểm->BHYT thường]", LastLog());

            // While a letter code still refers to BH, the delete only marks it: xoa becomes 1 and
            // the list hides it.
            Exec("INSERT INTO current.dmchucai (macc, moi, maql, madt) VALUES ('XX', 1, '9', 'BH')");
            rpt.XoaDMDMDoiTuong();
            Assert.Equal(1m, Scalar("SELECT xoa FROM current.dmdoituong WHERE madt = 'BH'"));
            Assert.Empty(rpt.GetDsDMDoiTuong().Select("madt = 'BH'"));
            Assert.Equal("Xóa danh mục đối tượng|Tên đối tượng [BH] BHYT thường", LastLog());

            // With the letter code gone and only a store link left, the second delete removes the
            // row and its dmdoituongkhocp links.
            Exec("DELETE FROM current.dmchucai WHERE macc = 'XX'");
            Exec("INSERT INTO current.dmdoituongkhocp VALUES ('K1', 'BH', 0)");
            rpt.XoaDMDMDoiTuong();
            Assert.Equal("", rpt.GetTenDoiTuong("BH"));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.dmdoituongkhocp WHERE madt = 'BH'"));
            // The marking and the real delete each write a log line with this task.
            Assert.Equal(2L, Scalar("SELECT count(*) FROM current.nhatky WHERE tacvu = 'Xóa danh mục đối tượng'"));
        }

        [Fact]
        public void CategoryCostStores()
        {
            // TP is linked to K1 with noitru 0 and to K2 with noitru 2.
            Exec("INSERT INTO current.dmdoituong (madt, tendt) VALUES ('TP', 'Thu phí')");
            Exec("INSERT INTO current.dmdoituongkhocp VALUES ('K1', 'TP', 0), ('K2', 'TP', 2)");
            var rpt = NewRpt();
            DataTable kho = rpt.GetDsDMKhoCP();
            DataRow k2 = kho.Select("khocp = 'K2'")[0];
            // K2 was seeded with noitru 2 and dongy 1, and noitru 2 is expected to read as both
            // outpatient and inpatient.
            Assert.Equal(true, k2["ngoaitru"]);
            Assert.Equal(true, k2["noitru"]);
            Assert.Equal(true, k2["dongy"]);
            // One row for TP, although it has two links.
            Assert.Single(rpt.GetDsDoiTuongKhoCP().Select("madt = 'TP'"));

            var dt = rpt.rpt.DMDoiTuong;
            dt.MaDT = "TP"; dt.TenDT = "Thu phí";
            // With MaDT set, the list holds TP's two links rather than all three stores.
            Assert.Equal(2, rpt.GetDsDMDoiTuongKhoCP().Rows.Count);
            DataTable cu = rpt.GetDmKhoCPDoiTuong();
            Assert.Equal(false, cu.Select("khocp = 'K1'")[0]["noitru"]);

            // htChinh is the state before the edit, keyed by store code, with name, outpatient and
            // inpatient joined by "._."; dtCapNhat is the wanted state. Compared key by key, K3
            // appears only in the new state (added), K1 only in the old (removed) and K2 in both
            // (changed).
            dt.htChinh = new Hashtable { { "K1", "Kho lẻ 1._.True._.False" }, { "K2", "Kho lẻ 2._.True._.True" } };
            DataTable moi = cu.Clone();
            // Values follow the cloned columns: store code, name, outpatient, inpatient, then 0.
            moi.Rows.Add("K2", "Kho lẻ 2", false, true, 0);
            moi.Rows.Add("K3", "Kho lẻ 3", true, false, 0);
            dt.dtCapNhat = moi;
            rpt.CapNhatDMDoiTuongKhoCP();
            DataTable sau = rpt.GetDmKhoCPDoiTuong();
            Assert.Equal(2, sau.Rows.Count);
            // K2, inpatient only, is stored as 1 and K3, outpatient only, as 0, matching the seed
            // coding (0 outpatient, 1 inpatient, 2 both).
            Assert.Equal(1m, Scalar("SELECT noitru FROM current.dmdoituongkhocp WHERE madt = 'TP' AND khocp = 'K2'"));
            Assert.Equal(0m, Scalar("SELECT noitru FROM current.dmdoituongkhocp WHERE madt = 'TP' AND khocp = 'K3'"));
            // Sections come in the order added, removed, changed, and the removed entry ends with
            // a space before its newline.
            Assert.Equal("Cập nhật kho cấp phát đối tượng|Đối tượng [Thu phí]: \n- Thêm: [K3]Kho lẻ 3(Ngoại trú: True. Nội trú: False)" +
                         "\n- Xóa: [K1]Kho lẻ 1(Ngoại trú: True. Nội trú: False) " +
                         "\n- Chỉnh: [K2]Kho lẻ 2(Ngoại trú: True->False. Nội trú: True->True)", LastLog());
            // The same text is left on NoiDungChinhKhoCP after the call.
            Assert.Equal(LastLog(), "Cập nhật kho cấp phát đối tượng|" + dt.NoiDungChinhKhoCP);
        }

        [Fact]
        public void LetterCodes()
        {
            Exec("INSERT INTO current.dmdoituong (madt, tendt) VALUES ('BHX', 'BHYT xã')");
            var rpt = NewRpt();
            rpt.rpt.DMChuCai = new DataAccessV2.DMChuCai
            {
                MaCC = "DN", TenCC = "Doanh nghiệp", MaDT = "BHX", Moi = 1, MaQL = "4", Ptthu = 80, ThatThuChenhLech = 1, StrTheMoi = "Thẻ mới"
            };
            rpt.ThemDMChuCai();
            Assert.Equal("Thêm danh mục chữ cái|Tên chữ cái [DN] Doanh nghiệp. Thẻ mới. Mã quyền lợi [4]", LastLog());
            // A letter code is found by code, moi and maql together: moi 0 finds nothing, and
            // lower-case "dn" still matches.
            Assert.Equal("Doanh nghiệp", rpt.GetTenChuCai("dn", 1, "4"));
            Assert.Equal("", rpt.GetTenChuCai("DN", 0, "4"));

            DataRow row = rpt.GetDsChuCai().Select("macc = 'DN'")[0];
            Assert.Equal("BHYT xã", row["tendt"]);
            Assert.Equal(true, row["thatthuchenhlech"]);
            // NgayGiaHan was never set, so the column reads DBNull.
            Assert.Equal(DBNull.Value, row["ngaygiahan"]);

            var cc = rpt.rpt.DMChuCai;
            cc.drChinh = row;
            // The ThaoTac fields select the stored row to change by code, moi and maql.
            cc.MaCCThaoTac = "DN"; cc.MoiThaoTac = 1; cc.MaQLThaoTac = "4";
            cc.TenDT = "BHYT xã";
            cc.Ptthu = 100;
            cc.ThatThuChenhLech = 0;
            cc.NgayGiaHan = new DateTime(2027, 1, 31);
            rpt.CapNhatDMChuCai();
            row = rpt.GetDsChuCai().Select("macc = 'DN'")[0];
            Assert.Equal(false, row["thatthuchenhlech"]);
            Assert.Equal(new DateTime(2027, 1, 31), row["ngaygiahan"]);
            Assert.Equal(100m, row["ptthu"]);
            Assert.StartsWith("Cập nhật danh mục chữ cái|Mã chữ cái: DN. Loại: Thẻ mới. Mã QL: 4", LastLog());
            // Only the start and the end of the message are checked, and the percent change
            // 80->100 is expected last.
            Assert.EndsWith(". Phần trăm thu[80->100]", LastLog());

            // A null NgayGiaHan is written back as SQL NULL.
            cc.NgayGiaHan = null;
            rpt.CapNhatDMChuCai();
            Assert.Equal(DBNull.Value, rpt.GetDsChuCai().Select("macc = 'DN'")[0]["ngaygiahan"]);

            rpt.XoaDMChuCai();
            Assert.Equal("", rpt.GetTenChuCai("DN", 1, "4"));
            Assert.Equal("Xóa danh mục chữ cái|Tên chữ cái [DN] Doanh nghiệp. Thẻ mới. Mã quyền lợi [4]", LastLog());
        }

        [Fact]
        public void InsuranceCardsLockAndUnlock()
        {
            Exec("INSERT INTO current.dmbenhvien (mabv, tenbv) VALUES ('79001', 'BV Chợ Rẫy')");
            Exec("INSERT INTO current.dmbenhnhan (mabn, holot, ten, gioitinh) VALUES ('BN1', 'Phạm', 'Hoa', 1)");
            // Dates are built from current_date so the data holds on any run day: HS4790001 covers
            // today and HS4790000 ended ten days ago.
            Exec("INSERT INTO current.dmthebhyt (mabn, mathe, ngaybd, ngaykt, mabvdk, khoa, themoi) VALUES " +
                 "('BN1', 'HS4790001', current_date - 30, current_date + 30, '79001', 0, 1), " +
                 "('BN1', 'HS4790000', current_date - 400, current_date - 10, '79001', 0, 1)");
            var rpt = NewRpt();
            DataTable the = rpt.GetDMTheBHYT();
            // Only one row per patient is expected: the card that is still in date.
            Assert.Single(the.Select("mabn = 'BN1'"));
            DataRow row = the.Select("mabn = 'BN1'")[0];
            Assert.Equal("HS4790001", row["mathe"]);
            // gioitinh 1 is expected to show as Nữ.
            Assert.Equal("Nữ", row["gioitinh"]);
            Assert.Equal("BV Chợ Rẫy", row["tenbvdangky"]);
            Assert.Equal(false, row["dakhoa"]);

            rpt.rpt.DMTheBHYT.drThe = row;
            // On an unlocked card the call sets khoa to 1 and logs a lock.
            rpt.KhoaTheBHYT();
            Assert.Equal(1m, Scalar("SELECT khoa FROM current.dmthebhyt WHERE mathe = 'HS4790001'"));
            Assert.Equal("Khóa thẻ BHYT|Mã bệnh nhân[ BN1]. Mã thẻ[HS4790001].", LastLog());

            // The row is read again, so drThe carries the locked state, and the same call then
            // unlocks.
            rpt.rpt.DMTheBHYT.drThe = rpt.GetDMTheBHYT().Select("mabn = 'BN1'")[0];
            rpt.KhoaTheBHYT();
            Assert.Equal(0m, Scalar("SELECT khoa FROM current.dmthebhyt WHERE mathe = 'HS4790001'"));
            Assert.Equal("Mở khóa thẻ BHYT|Mã bệnh nhân[ BN1]. Mã thẻ[HS4790001].", LastLog());
        }
    }
}
