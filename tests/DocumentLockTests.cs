/*
 * Runs the screens that list documents for a period and lock or unlock them: the system log by
 * module, receipts (thuchi), medicine documents (chungtu) by kind and store, outpatient documents,
 * and Phiếu 01 for visits that have only a duty-cabinet prescription; system parameters and the
 * logo follow. Each test sets a period on rptCondition with DaySpan or MonthSpan, reads a list,
 * and passes one row to the matching Set method, which flips dain and writes a log line. The row
 * is read again before a second call so that it carries the new state.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using DataAccessV2;
using Xunit;

namespace Admin.Tests
{
    public class DocumentLockTests : DbTest
    {
        /// <summary>
        /// Runs once before this class's first test: patients BN9 and BN8, staff account duoc1 used
        /// on the documents, and the accounting months 04 and 05 of 2020.
        /// </summary>
        static DocumentLockTests()
        {
            Exec("INSERT INTO current.dmbenhnhan (mabn, holot, ten, diachi, ngaysinh) VALUES ('BN9', 'Đỗ', 'Minh', 'Huế', '1990-01-01'), ('BN8', 'Vũ', 'Hà', 'Vinh', '1985-02-02')");
            Exec("INSERT INTO current.dmnhanvien (manv, holot, ten, taikhoan) VALUES ('D01', 'Ngô', 'Dược', 'duoc1')");
            Exec("INSERT INTO current.thangkt (thangkt, namkt, thang, ngaygiobd, ngaygiokt) VALUES " +
                 "('04', '2020', '04/2020', '2020-04-01', '2020-05-01'), ('05', '2020', '05/2020', '2020-05-01', '2020-06-01')");
        }

        /// <summary>
        /// Sets a Thang report over the given days, taking the working month and year from the
        /// start date: 20/04/2020 gives "04" and "2020".
        /// </summary>
        static void DaySpan(BusinessLogicV2.RptAdmin rpt, DateTime from, DateTime to)
        {
            var c = rpt.rpt.rptCondition;
            c.LoaiBC = RptCondition.v_LoaiBC.Thang;
            c.NgayBD = from; c.NgayKT = to;
            c.ThangLV = from.ToString("MM"); c.NamLV = from.Year.ToString();
        }

        /// <summary>
        /// Sets a Qui2 report over the range, and calls loadhtThangKT after the dates are set.
        /// </summary>
        static void MonthSpan(BusinessLogicV2.RptAdmin rpt, DateTime from, DateTime to)
        {
            var c = rpt.rpt.rptCondition;
            c.LoaiBC = RptCondition.v_LoaiBC.Qui2;
            c.NgayBD = from; c.NgayKT = to;
            c.loadhtThangKT();
        }

        [Fact]
        public void SystemLogByModuleDaysAndMonths()
        {
            // Module is stored as a code ('1', '5', '6') on three rows and as a full name on the
            // June row; Diagnose is expected to match both '6' and that name.
            Exec("INSERT INTO current.nhatky (taikhoan, ngaygio, tacvu, module, noidung) VALUES " +
                 "('duoc1', '2020-04-28 08:00', 'A', '1', 'quản trị 28/4'), ('duoc1', '2020-05-02 08:00', 'D', '6', 'chẩn đoán 2/5'), " +
                 "('duoc1', '2020-05-03 08:00', 'L', '5', 'xét nghiệm 3/5'), ('duoc1', '2020-06-01 08:00', 'D', 'MIRORIA.Hospital Diagnose', 'chẩn đoán 1/6')");
            var rpt = NewRpt();
            rpt.rpt.NKHeThong.Module = NKHeThong.v_Module.Diagnose;
            DaySpan(rpt, new DateTime(2020, 4, 20), new DateTime(2020, 5, 31));
            DataTable dt = rpt.NhatKyChung();
            Assert.Single(dt.Rows);
            Assert.Equal("chẩn đoán 2/5", dt.Rows[0]["noidung"]);
            // Code '6' is shown as the full module name, the account as the staff name, and
            // ngaygio as dd/MM/yyyy HH:mm:ss text.
            Assert.Equal("MIRORIA.Hospital Diagnose", dt.Rows[0]["module"]);
            Assert.Equal("Ngô Dược", dt.Rows[0]["hoten"]);
            Assert.Equal("02/05/2020 08:00:00", dt.Rows[0]["ngaygio"]);

            MonthSpan(rpt, new DateTime(2020, 5, 1), new DateTime(2020, 6, 30));
            dt = rpt.NhatKyChung();
            // Newest first: 1/6 comes before 2/5.
            Assert.Equal(new object[] { "chẩn đoán 1/6", "chẩn đoán 2/5" }, new[] { dt.Rows[0]["noidung"], dt.Rows[1]["noidung"] });

            rpt.rpt.NKHeThong.Module = NKHeThong.v_Module.TatCa;
            DaySpan(rpt, new DateTime(2020, 4, 20), new DateTime(2020, 5, 31));
            dt = rpt.NhatKyChung();
            // TatCa drops the module filter, so all three entries in range come back, newest
            // first.
            Assert.Equal(new object[] { "xét nghiệm 3/5", "chẩn đoán 2/5", "quản trị 28/4" },
                         new[] { dt.Rows[0]["noidung"], dt.Rows[1]["noidung"], dt.Rows[2]["noidung"] });
            rpt.rpt.NKHeThong.Module = NKHeThong.v_Module.Laboratory;
            Assert.Equal("xét nghiệm 3/5", rpt.NhatKyChung().Rows[0]["noidung"]);
        }

        [Fact]
        public void ReceiptsLockUnlockAndMoveDate()
        {
            Exec("INSERT INTO current.thuchi (mabn, makb, soct, ngayct, thucthu, dain, sobl, quyen, khct, loai, thangkt, namkt, xoa) VALUES " +
                 "('BN9', 'KB9', 'CT1', '2020-04-30 10:00', 150000, 0, '12', 'Q1', 'AA', 'tu', '04', '2020', 0)");
            var rpt = NewRpt();
            DaySpan(rpt, new DateTime(2020, 4, 1), new DateTime(2020, 4, 30));
            DataRow row = rpt.MoKhoaCTThuChi().Select("soct = 'CT1'")[0];
            // Kind tu shows as Tạm ứng, dain 0 as false, and the date as dd/MM/yyyy HH:mm:ss text.
            Assert.Equal("Tạm ứng", row["loai"]);
            Assert.Equal(false, row["dain"]);
            Assert.Equal("30/04/2020 10:00:00", row["ngayct_string"]);
            MonthSpan(rpt, new DateTime(2020, 4, 1), new DateTime(2020, 6, 30));
            Assert.Single(rpt.MoKhoaCTThuChi().Select("soct = 'CT1'"));

            // Locks the receipt: dain becomes 1, and the log gives the amount with thousands
            // separators.
            rpt.SetMoKhoaCT(row);
            Assert.Equal(1m, Scalar("SELECT dain FROM current.thuchi WHERE soct = 'CT1'"));
            Assert.Equal("Khóa chứng từ|Bệnh nhân: Đỗ Minh (Năm sinh: 1990 . Mã BN: BN9. Số ID: KB9). Số CT: CT1. Tổng tiền: 150,000. Ký hiệu: AA. Quyển BL: Q1. Số BL: 12", LastLog());
            // Read again, the row shows as locked, so the same call unlocks.
            row = rpt.MoKhoaCTThuChi().Select("soct = 'CT1'")[0];
            rpt.SetMoKhoaCT(row);
            Assert.Equal(0m, Scalar("SELECT dain FROM current.thuchi WHERE soct = 'CT1'"));
            Assert.StartsWith("Mở khóa chứng từ|", LastLog());

            // SetNgayCT takes the new date from the edited ngayct_string and moves thangkt along
            // with it: going from 30/04 to 02/05 gives "05". The log keeps the old date.
            row["ngayct_string"] = "02/05/2020 09:30:00";
            rpt.SetNgayCT(row);
            DataTable dt = Rows("SELECT ngayct, thangkt FROM current.thuchi WHERE soct = 'CT1'");
            Assert.Equal(new DateTime(2020, 5, 2, 9, 30, 0), dt.Rows[0]["ngayct"]);
            Assert.Equal("05", dt.Rows[0]["thangkt"]);
            Assert.StartsWith("Chỉnh ngày chứng từ thu chi|Bệnh nhân: Đỗ Minh", LastLog());
            Assert.Contains(". Ngày CT: 30/04/2020", LastLog());

            DaySpan(rpt, new DateTime(2020, 5, 1), new DateTime(2020, 5, 31));
            row = rpt.MoKhoaCTThuChi().Select("soct = 'CT1'")[0];
            row["ngayct_string"] = "25/05/2020 08:00:00";
            rpt.SetNgayCT(row);
            Assert.Equal(new DateTime(2020, 5, 25, 8, 0, 0), Scalar("SELECT ngayct FROM current.thuchi WHERE soct = 'CT1'"));
        }

        [Fact]
        public void MedicineDocumentsByKindLockUnlock()
        {
            // Store KC has khocpc KCH and khoaduoc 1; HD1 is on KCH and the other documents are on
            // KLE.
            Exec("INSERT INTO current.dmdonvi (madv, tendv, diachi, loaidv) VALUES ('KD', 'Khoa Dược', 'Tầng 1', 1)");
            Exec("INSERT INTO current.dmloaixn VALUES ('ndt', 'Nhập hóa đơn'), ('xql', 'Xuất kho lẻ'), ('xtt', 'Xuất tủ trực'), ('ntt', 'Tủ trực điều về')");
            Exec("INSERT INTO current.dmkhocp (khocp, diengiai, khocpc, loai, khoaduoc) VALUES ('KC', 'Kho chẵn', 'KCH', 1, 1)");
            Exec("INSERT INTO current.chungtu (madv, makh, sohd, ngayhd, thanhtien, taikhoan, loaixn, khochan, thangkt, namkt, dain, xoa) VALUES " +
                 "('KD', 'KD', 'HD1', '2020-04-15', 1000000, 'duoc1', 'ndt', 'KCH', '04', '2020', 0, 0), " +
                 "('KD', 'KD', 'HD2', '2020-04-16', 20000, 'duoc1', 'xql', 'KLE', '04', '2020', 0, 0), " +
                 "('KD', 'KD', 'TT1', '2020-04-17', 5000, 'duoc1', 'xtt', 'KLE', '04', '2020', 0, 0), " +
                 "('KD', 'KD', 'TT2', '2020-04-18', 3000, 'duoc1', 'ntt', 'KLE', '04', '2020', 0, 0)");
            var rpt = NewRpt();
            var mk = rpt.rpt.MoKhoaCT;
            DaySpan(rpt, new DateTime(2020, 4, 1), new DateTime(2020, 4, 30));
            // NhapHoaDon keeps only kind ndt, so HD1 alone comes back with the kind and staff
            // names joined in.
            mk.LoaiXN = MoKhoaCT.v_LoaiXN.NhapHoaDon;
            DataTable dt = rpt.MoKhoaCTMed();
            Assert.Single(dt.Rows);
            Assert.Equal("Nhập hóa đơn", dt.Rows[0]["tenloaixn"]);
            Assert.Equal("Ngô Dược", dt.Rows[0]["tentaikhoan"]);
            // KhoaDuoc keeps HD1, whose store KCH is marked khoaduoc 1; NhaThuoc keeps nothing.
            mk.KhoaDuoc = MoKhoaCT.v_KhoaDuoc.KhoaDuoc;
            Assert.Single(rpt.MoKhoaCTMed().Rows);
            mk.KhoaDuoc = MoKhoaCT.v_KhoaDuoc.NhaThuoc;
            Assert.Empty(rpt.MoKhoaCTMed().Rows);
            mk.KhoaDuoc = MoKhoaCT.v_KhoaDuoc.TatCa;
            mk.LoaiXN = MoKhoaCT.v_LoaiXN.XuatKhoLe;
            MonthSpan(rpt, new DateTime(2020, 3, 1), new DateTime(2020, 4, 30));
            Assert.Equal("HD2", rpt.MoKhoaCTMed().Rows[0]["sohd"]);
            mk.LoaiXN = MoKhoaCT.v_LoaiXN.TuTrucDieuVe;
            // TuTrucDieuVe matches only kind ntt: TT2, not the xtt document TT1.
            Assert.Equal("TT2", ((DataRow)Assert.Single(rpt.MoKhoaCTMed().Rows))["sohd"]);

            // The kind is set back before locking, and the log title names it.
            mk.LoaiXN = MoKhoaCT.v_LoaiXN.NhapHoaDon;
            // dt.Rows[0] is HD1 from the first query, still unlocked, so this call locks it and
            // stores HD1 as the log line's hoadon.
            rpt.SetMoKhoaCTMed(dt.Rows[0]);
            Assert.Equal(1m, Scalar("SELECT dain FROM current.chungtu WHERE sohd = 'HD1'"));
            Assert.Equal("Khóa chứng từ Nhập hóa đơn|  Mã KH: KD. Số CT: HD1. Tổng tiền: 1,000,000. Ngày HĐ 15/04/2020", LastLog());
            Assert.Equal("HD1", Scalar("SELECT hoadon FROM current.nhatky ORDER BY ngaygio DESC LIMIT 1"));
            rpt.SetMoKhoaCTMed(rpt.MoKhoaCTMed().Rows[0]);
            Assert.Equal(0m, Scalar("SELECT dain FROM current.chungtu WHERE sohd = 'HD1'"));
            Assert.StartsWith("Mở khóa chứng từ Nhập hóa đơn|", LastLog());
        }

        [Fact]
        public void OutpatientEmergencyDocumentsAndPhieu01()
        {
            // Two outpatient duty-cabinet documents (noitru 0, toatutruc 1). BN8's visit KB8 also
            // gets khambenh, psdangky and an unlocked chidinhcls row for the Phiếu 01 part.
            Exec("INSERT INTO current.chungtu (madv, makh, sohd, ngayhd, thanhtien, taikhoan, loaixn, mabn, thangkt, namkt, noitru, toatutruc, dain, xoa) VALUES " +
                 "('KKB', 'KB9', 'TT1', '2020-04-20', 50000, 'duoc1', 'xbb', 'BN9', '04', '2020', 0, 1, 0, 0), " +
                 "('KKB', 'KB8', 'TT2', '2020-04-21', 70000, 'duoc1', 'xbb', 'BN8', '04', '2020', 0, 1, 0, 0)");
            Exec("INSERT INTO current.khambenh VALUES ('BN8', 'KB8', 0, 0)");
            Exec("INSERT INTO current.psdangky VALUES ('BN8', 'KB8', 35, 1, 0)");
            Exec("INSERT INTO current.chidinhcls VALUES ('BN8', 'KB8', 0, 0, 0)");
            var rpt = NewRpt();
            DaySpan(rpt, new DateTime(2020, 4, 1), new DateTime(2020, 4, 30));
            DataRow row = rpt.MoKhoaCTNTCC().Select("sohd = 'TT1'")[0];
            Assert.Equal("Đỗ Minh", row["hoten"]);
            Assert.Equal("Ngô Dược", row["nguoilap"]);
            Assert.Equal("X", row["tt"]);
            rpt.SetMoKhoaCTNTCC(row);
            Assert.Equal(1m, Scalar("SELECT dain FROM current.chungtu WHERE sohd = 'TT1'"));
            Assert.Equal("Khóa chứng từ ngoại trú| Bệnh nhân Đỗ Minh(MaKB: KB9. MaBN: BN9). Số CT: TT1. Tổng tiền: 50,000", LastLog());
            MonthSpan(rpt, new DateTime(2020, 4, 1), new DateTime(2020, 5, 31));
            row = rpt.MoKhoaCTNTCC().Select("sohd = 'TT1'")[0];
            // Under a month span the row is still listed and shows as locked, so the next call
            // unlocks it.
            Assert.Equal(true, row["dain"]);
            rpt.SetMoKhoaCTNTCC(row);
            Assert.Equal(0m, Scalar("SELECT dain FROM current.chungtu WHERE sohd = 'TT1'"));

            // False both for a visit whose chidinhcls row is unlocked and for a visit that has no
            // rows.
            Assert.False(rpt.CheckInPhieu01("BN8", "KB8"));
            Assert.False(rpt.CheckInPhieu01("BN0", "KB0"));
            row = rpt.MoKhoaPhieu01ONLYTuTruc().Select("mabn = 'BN8'")[0];
            Assert.Equal("35 ", row["tuoi"]);
            Assert.Equal(false, row["dain"]);
            // Locking sets chidinhcls.dain to 1, after which CheckInPhieu01 is true.
            rpt.SetMoKhoaPhieu01ONLYTuTruc(row);
            Assert.True(rpt.CheckInPhieu01("BN8", "KB8"));
            Assert.Equal(1m, Scalar("SELECT dain FROM current.chidinhcls WHERE mabn = 'BN8'"));
            Assert.Equal("Khóa Phiếu 01 - Chỉ có toa tủ trực| Bệnh nhân Vũ Hà (MaKB: KB8. MaBN: BN8)", LastLog());
            DaySpan(rpt, new DateTime(2020, 4, 1), new DateTime(2020, 4, 30));
            // Read again under a day span, the call unlocks it and the check goes back to false.
            row = rpt.MoKhoaPhieu01ONLYTuTruc().Select("mabn = 'BN8'")[0];
            rpt.SetMoKhoaPhieu01ONLYTuTruc(row);
            Assert.False(rpt.CheckInPhieu01("BN8", "KB8"));
            Assert.Equal(0m, Scalar("SELECT dain FROM current.chidinhcls WHERE mabn = 'BN8'"));
        }

        [Fact]
        public void SystemParameters()
        {
            // Clears the names this test adds, so that ids 101 to 103 are free.
            Exec("DELETE FROM current.system WHERE tents IN ('tenbv', 'toathuocA5', 'logo', 'moi')");
            Exec("INSERT INTO current.system (id, tents, diengiai, giatri, loai, module) VALUES " +
                 "(101, 'tenbv', 'Tên bệnh viện', 'BV A', '0', '0'), (102, 'toathuocA5', 'Toa A5', '1', '1', '0'), (103, 'logo', 'Logo', '', '0', '0')");
            var rpt = NewRpt();
            DataTable ts = rpt.GetThamSo();
            // loai '0' shows as Chuỗi and module '0' as Tham số chung; logo does not appear in the
            // list.
            Assert.Equal("Chuỗi", ts.Select("tents = 'tenbv'")[0]["ten"]);
            Assert.Equal("Tham số chung", ts.Select("tents = 'tenbv'")[0]["module"]);
            Assert.Empty(ts.Select("tents = 'logo'"));

            // The name is given in upper case, with GiaTriChinh as the old value for the log; the
            // later LoadThamSoHT reading BV B shows that the lower-case row was updated.
            rpt.rpt.ThamSo = new ThamSo { TenTS = "TENBV", GiaTri = "BV B", GiaTriChinh = "BV A" };
            rpt.CapNhatThamSo();
            Assert.Equal("Chỉnh tham số|Tham số: TENBV[BV A->BV B]", LastLog());
            rpt.CapNhatTSPrinter();
            Assert.Equal("MIRORIA.Hospital Printer", rpt.GetThamSo().Select("tents = 'toathuocA5'")[0]["module"]);

            rpt.rpt.SystemHT = new SystemHT { TenTS = "moi", DienGiai = "Mới", GiaTri = "x", Loai = "1" };
            rpt.AddThamSoHT();
            // Gets id 104, one above the highest id inserted above (103).
            Assert.Equal(104, Scalar("SELECT id FROM current.system WHERE tents = 'moi'"));
            rpt.rpt.SystemHT = new SystemHT { TenTS = "tenbv", GiaTri = "khác" };
            // Adding a name that exists leaves its value as it was. TenBV is read when RptAdmin is
            // built and only changes when LoadThamSoHT reloads it.
            rpt.AddThamSoHT();
            Assert.Equal("BV A", rpt.TenBV);
            rpt.LoadThamSoHT();
            Assert.Equal("BV B", rpt.TenBV);
            Exec("DELETE FROM current.system WHERE tents IN ('tenbv', 'moi')");
        }

        [Fact]
        public void Logo()
        {
            Exec("DELETE FROM current.system WHERE tents = 'logo'; INSERT INTO current.system (id, tents, giatri) VALUES (201, 'logo', '')");
            var rpt = NewRpt();
            // The string overload stores decoded bytes, which the assertion gives as 1, 2, 3.
            rpt.UpdateLogo("AQID");
            Assert.Equal(new byte[] { 1, 2, 3 }, rpt.GetLogo().Rows[0]["anh"]);

            byte[] png;
            // A 2×2 PNG with one red pixel, kept as bytes to compare with what is stored.
            using (var bmp = new Bitmap(2, 2))
            using (var ms = new MemoryStream())
            {
                bmp.SetPixel(0, 0, Color.Red);
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                png = ms.ToArray();
            }
            using (var image = Image.FromStream(new MemoryStream(png)))
                rpt.UpdateLogo(image);
            // The stored bytes are expected to equal the PNG exactly.
            Assert.Equal(png, rpt.GetLogo().Rows[0]["anh"]);
        }
    }
}
