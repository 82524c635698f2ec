/*
 * Tests the working-day and accounting-month operations of the report object against tables seeded
 * in current.thangkt (months) and current.ngaylv (days). It also tests the database-free period
 * helpers of RptCondition. The static constructor seeds a locked March 2026 and an open April 2026
 * that both facts of WorkingDayTests read. The month-lock fact adds its own November 2027 data,
 * then opens December 2027 and January 2028, so its steps depend on earlier writes. Changes are
 * checked both by querying the tables and by comparing LastLog with the expected log text.
 */
using System;
using System.Data;
using DataAccessV2;
using Xunit;

namespace Admin.Tests
{
    public class WorkingDayTests : DbTest
    {
        /// <summary>
        /// A static constructor runs once per test run, not once per fact, so both facts share
        /// these rows and must leave them as they found them.
        /// </summary>
        static WorkingDayTests()
        {
            // March has both bounds and dakhoa true. April has a NULL ngaykt and dakhoa false,
            // which the NULL and fallback cases below rely on.
            Exec("INSERT INTO current.thangkt (thangkt, namkt, thang, ngaybd, ngaykt, dakhoa) VALUES " +
                 "('03', '2026', '03/2026', '2026-03-01', '2026-03-31', true), ('04', '2026', '04/2026', '2026-04-01', NULL, false)");
            // The insert is positional: the values go in as ngay, dakhoa and thang, the column
            // order the later queries use. 10 April is locked and 11 April is open.
            Exec("INSERT INTO current.ngaylv VALUES ('2026-04-10', true, '04/2026'), ('2026-04-11', false, '04/2026')");
        }

        [Fact]
        public void LockedDayCheck()
        {
            var rpt = NewRpt();
            // 5 March has no ngaylv row, yet it counts as locked because its month is locked, and
            // the month message comes back.
            Assert.True(rpt.CheckKhoaNgayLV("2026", "03", new DateTime(2026, 3, 5)));
            Assert.Equal("Tháng làm việc đã bị khóa", rpt.CheckStrKhoaNgayLV("2026", "03", new DateTime(2026, 3, 5)));
            // April is open, so the stored flag of 10 April decides, and the day-level message is
            // returned instead.
            Assert.True(rpt.CheckKhoaNgayLV("2026", "04", new DateTime(2026, 4, 10)));
            Assert.Equal("Ngày làm việc đã bị khóa.", rpt.CheckStrKhoaNgayLV("2026", "04", new DateTime(2026, 4, 10)));
            // An open day in an open month gives false and an empty message.
            Assert.False(rpt.CheckKhoaNgayLV("2026", "04", new DateTime(2026, 4, 11)));
            Assert.Equal("", rpt.CheckStrKhoaNgayLV("2026", "04", new DateTime(2026, 4, 11)));
            // A month with no thangkt row counts as not locked rather than raising an error.
            Assert.False(rpt.CheckKhoaNgayLV("2030", "01", new DateTime(2030, 1, 1)));
        }

        [Fact]
        public void WorkingDays()
        {
            var rpt = NewRpt();
            var cond = rpt.rpt.rptCondition;
            // NgayLV is the fallback end date, and it is both bounds when the month is unknown.
            cond.NgayLV = new DateTime(2026, 4, 20);
            cond.ThangKT = "03"; cond.NamKT = "2026";
            Assert.Equal(new[] { new DateTime(2026, 3, 1), new DateTime(2026, 3, 31) }, rpt.GetSandEofMonth());
            cond.ThangKT = "04";
            // April's ngaykt is NULL, so the end falls back to NgayLV: 1 April to 20 April.
            Assert.Equal(new[] { new DateTime(2026, 4, 1), new DateTime(2026, 4, 20) }, rpt.GetSandEofMonth());
            cond.ThangKT = "09";
            // September 2026 has no row, so both bounds become NgayLV, 20 April.
            Assert.Equal(new[] { cond.NgayLV, cond.NgayLV }, rpt.GetSandEofMonth());

            // TaoNgayLV adds a day dated NgayTaoTruoc to ThangLV.Thang, and the log shows it as
            // dd/MM/yyyy.
            rpt.rpt.ThangLV.NgayTaoTruoc = new DateTime(2026, 4, 12);
            rpt.rpt.ThangLV.Thang = "04/2026";
            rpt.TaoNgayLV();
            Assert.Equal("Tạo ngày trước|Ngày [12/04/2026]", LastLog());
            rpt.rpt.NgayLV.Thang = "04/2026";
            DataTable ngay = rpt.GetNgayLV();
            // April now holds the two seeded days plus 12 April, and the new day is expected at
            // index 2, unlocked.
            Assert.Equal(3, ngay.Rows.Count);
            Assert.Equal(new DateTime(2026, 4, 12), ngay.Rows[2]["ngay"]);
            Assert.Equal(false, ngay.Rows[2]["dakhoa"]);

            // CatNhatKhoaNgayLV writes NgayLV.DaKhoa to the row for NgayLV.Ngay. The log text
            // depends on the direction: KHÓA when locking, MỞ KHÓA when unlocking.
            rpt.rpt.NgayLV.Ngay = new DateTime(2026, 4, 12);
            rpt.rpt.NgayLV.DaKhoa = true;
            rpt.CatNhatKhoaNgayLV();
            Assert.Equal(true, rpt.GetNgayLV().Rows[2]["dakhoa"]);
            Assert.Equal("KHÓA ngày làm việc|Ngày [12/04/2026]", LastLog());
            rpt.rpt.NgayLV.DaKhoa = false;
            rpt.CatNhatKhoaNgayLV();
            Assert.Equal(false, rpt.GetNgayLV().Rows[2]["dakhoa"]);
            Assert.Equal("MỞ KHÓA ngày làm việc|Ngày [12/04/2026]", LastLog());
            // Deleting the added day restores the shared seed, which still holds two April days.
            Exec("DELETE FROM current.ngaylv WHERE ngay = '2026-04-12'");

            // There are two lookup forms, a month and year pair or the combined MM/yyyy text.
            Assert.Equal(new DateTime(2026, 3, 1), rpt.GetNgayBDOFThang("03", "2026"));
            Assert.Equal(new DateTime(2026, 3, 31), rpt.GetNgayKTOFThang("03", "2026"));
            Assert.Equal(new DateTime(2026, 3, 31), rpt.GetNgayKTOFThang("03/2026"));
            // A NULL end date and a missing month both come back as null, not as a default date.
            Assert.Null(rpt.GetNgayKTOFThang("04/2026"));
            Assert.Null(rpt.GetNgayBDOFThang("09", "2026"));
            // TTKhoaThang reads the month's dakhoa, and a month without a row gives false.
            Assert.True(rpt.TTKhoaThang("03/2026"));
            Assert.False(rpt.TTKhoaThang("04/2026"));
            Assert.False(rpt.TTKhoaThang("05/2026"));
        }

        [Fact]
        public void MonthLockAndOpeningTheNextMonth()
        {
            // No ngaykt is given, so the month's end stays NULL until CapNhatNgayCuoiThang fills
            // it.
            Exec("INSERT INTO current.thangkt (thangkt, namkt, thang, ngaybd, dakhoa) VALUES ('11', '2027', '11/2027', '2027-11-01', false)");
            Exec("INSERT INTO current.ngaylv VALUES ('2027-11-02', false, '11/2027'), ('2027-11-03', false, '11/2027')");
            // The thanglv setting holds the current month text, which MoThangMoi is expected to
            // advance.
            Exec("INSERT INTO current.system (id, tents, giatri) VALUES (9, 'thanglv', '11/2027')");
            // The two rows differ in time and in the last column. MaxDatePSHDXN later returns the
            // earlier 5 November time, so the 20 November row is not counted.
            Exec("INSERT INTO current.pshdxn VALUES ('2027-11-05 10:00', '11', '2027', 0), ('2027-11-20 09:00', '11', '2027', 1)");
            // Each numbering table gets one row, so the counts after each month opening show which
            // tables were emptied.
            foreach (string so in new[] { "sokb", "sobn", "soba", "sobangoai", "soluutru", "soluutrungoai", "socv", "socs" })
                Exec("INSERT INTO current." + so + " DEFAULT VALUES");
            var rpt = NewRpt();
            rpt.rpt.ThangLV.ConditionNamKT = "2027";
            // Months of ConditionNamKT come back in table thanglv, with their days as child rows
            // through the ChiTiet relation.
            DataSet ds = rpt.GetThangNgayLV();
            DataRow thang = ds.Tables["thanglv"].Rows[0];
            Assert.Equal(2, thang.GetChildRows("ChiTiet").Length);

            // Locking one day logs the action and records the account admin in nhatky.
            rpt.KhoaNgay(thang.GetChildRows("ChiTiet")[0]);
            Assert.Equal(true, Scalar("SELECT dakhoa FROM current.ngaylv WHERE ngay = '2027-11-02'"));
            Assert.Equal("KHÓA ngày làm việc|Ngày [02/11/2027]", LastLog());
            Assert.Equal("admin", Scalar("SELECT taikhoan FROM current.nhatky ORDER BY ngaygio DESC LIMIT 1"));

            // KhoaThang toggles from the row's state. On the open month it locks the month and
            // both of its days.
            rpt.KhoaThang(thang);
            Assert.True(rpt.TTKhoaThang("11/2027"));
            Assert.Equal(2L, Scalar("SELECT count(*) FROM current.ngaylv WHERE thang = '11/2027' AND dakhoa"));
            Assert.Equal("KHÓA tháng làm việc|Tháng [11/2027]", LastLog());
            // The row is reread so that the second call sees the locked state. Unlocking leaves
            // both days locked: the count stays 2.
            thang = rpt.GetThangNgayLV().Tables["thanglv"].Rows[0];
            rpt.KhoaThang(thang);
            Assert.False(rpt.TTKhoaThang("11/2027"));
            Assert.Equal(2L, Scalar("SELECT count(*) FROM current.ngaylv WHERE thang = '11/2027' AND dakhoa"));
            Assert.Equal("MỞ KHÓA tháng làm việc|Tháng [11/2027]", LastLog());

            var tlv = rpt.rpt.ThangLV;
            tlv.Thang = "11/2027"; tlv.NgayKT = new DateTime(2027, 11, 30); tlv.GhiChu = "Chốt";
            // The log pairs old and new values. The NULL end shows as 01/01/0001 and the empty
            // note shows as nothing before the arrow.
            rpt.CapNhatNgayCuoiThang();
            Assert.Equal(new DateTime(2027, 11, 30), rpt.GetNgayKTOFThang("11/2027"));
            Assert.Equal("Cập nhật tháng kế toán|Tháng: 11/2027. Ngày kết thúc[01/01/0001->30/11/2027]. Ghi chú[->Chốt]", LastLog());

            Assert.Equal("11/2027", rpt.GetThangNamMax());
            Assert.Equal(new DateTime(2027, 11, 5, 10, 0, 0), rpt.MaxDatePSHDXN("2027", "11"));
            // No pshdxn rows for December gives null.
            Assert.Null(rpt.MaxDatePSHDXN("2027", "12"));

            tlv.ThangKT = "12"; tlv.NamKT = "2027"; tlv.Thang = "12/2027";
            tlv.NgayBD = new DateTime(2027, 12, 1); tlv.NgayKT = new DateTime(2027, 12, 31); tlv.GhiChu = "";
            // The old-year mode with no reset opens December, adds an open 1 December day and
            // updates thanglv. It empties sokb while sobn and soba keep their rows.
            tlv.PPMoThang = ThangLV.v_MoThang.MoThangOLDYear; tlv.ResetSoBA = ThangLV.v_ResetSoBA.Khong;
            rpt.MoThangMoi();
            Assert.Equal("12/2027", rpt.GetThangNamMax());
            Assert.Equal(new DateTime(2027, 12, 1), rpt.GetNgayBDOFThang("12", "2027"));
            Assert.Equal(false, Scalar("SELECT dakhoa FROM current.ngaylv WHERE thang = '12/2027' AND ngay = '2027-12-01'"));
            Assert.Equal("12/2027", Scalar("SELECT giatri FROM current.system WHERE tents = 'thanglv'"));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.sokb"));
            Assert.Equal(1L, Scalar("SELECT count(*) FROM current.sobn"));
            Assert.Equal(1L, Scalar("SELECT count(*) FROM current.soba"));
            Assert.Equal("Mở tháng kế toán|Tháng: 12/2027.Ngày BD [01/12/2027].Ngày KT [31/12/2027].Ghi chú [].Reset các số BA, CV, CS, LT [KHÔNG]", LastLog());

            tlv.ThangKT = "01"; tlv.NamKT = "2028"; tlv.Thang = "01/2028";
            tlv.NgayBD = new DateTime(2028, 1, 1); tlv.NgayKT = new DateTime(2028, 1, 31);
            // The new-year mode with reset Co empties all seven tables summed below, while sokb is
            // already empty.
            tlv.PPMoThang = ThangLV.v_MoThang.MoThangNEWYear; tlv.ResetSoBA = ThangLV.v_ResetSoBA.Co;
            rpt.MoThangMoi();
            Assert.Equal("01/2028", rpt.GetThangNamMax());
            Assert.Equal(0L, Scalar("SELECT (SELECT count(*) FROM current.sobn) + (SELECT count(*) FROM current.soba) + (SELECT count(*) FROM current.sobangoai)" +
                                    " + (SELECT count(*) FROM current.soluutru) + (SELECT count(*) FROM current.soluutrungoai) + (SELECT count(*) FROM current.socv) + (SELECT count(*) FROM current.socs)"));

            // The adapter is called directly, with the same entity; GetThangKT lists the year's
            // months in order under thangnam.
            var adapter = new DataAccessV2.AdaptersV2.RptAdmin();
            DataAccessV2.RptAdmin entity = rpt.rpt;
            entity.ThangLV.ConditionNamKT = "2027";
            DataTable months = adapter.GetThangKT(entity);
            Assert.Equal(new object[] { "11/2027", "12/2027" }, new[] { months.Rows[0]["thangnam"], months.Rows[1]["thangnam"] });
            // CatNhatKhoaThangLV toggles the month from the given row and also locks its days. The
            // unlock call passes a freshly read row.
            adapter.CatNhatKhoaThangLV(months.Rows[1]);
            Assert.True(rpt.TTKhoaThang("12/2027"));
            Assert.Equal("KHÓA tháng làm việc|Tháng [12/2027]", LastLog());
            Assert.Equal(true, Scalar("SELECT dakhoa FROM current.ngaylv WHERE thang = '12/2027'"));
            adapter.CatNhatKhoaThangLV(adapter.GetThangKT(entity).Rows[1]);
            Assert.False(rpt.TTKhoaThang("12/2027"));
            Assert.Equal("MỞ KHÓA tháng làm việc|Tháng [12/2027]", LastLog());
        }
    }

    /// <summary>
    /// These tests need no database and do not derive from DbTest.
    /// </summary>
    public class ReportConditionTests
    {
        [Fact]
        public void MonthsOfTheSpan()
        {
            var c = new RptCondition { NgayBD = new DateTime(2026, 4, 3), NgayKT = new DateTime(2026, 4, 28) };
            // A span inside one month gives a bare month key. A wider span gives MM_yyyy keys for
            // every touched month, partial ones included: 20 Nov 2025 to 3 Feb 2026 gives four.
            c.loadhtThangKT();
            Assert.Single(c.htThangKT);
            Assert.Equal("2026", c.htThangKT["04"]);

            c.NgayBD = new DateTime(2025, 11, 20); c.NgayKT = new DateTime(2026, 2, 3);
            c.loadhtThangKT();
            // A count of four shows the earlier bare 04 entry is gone, so each load replaces the
            // contents.
            Assert.Equal(4, c.htThangKT.Count);
            Assert.Equal("2025", c.htThangKT["12_2025"]);
            Assert.Equal("2026", c.htThangKT["01_2026"]);
            Assert.True(c.htThangKT.ContainsKey("11_2025") && c.htThangKT.ContainsKey("02_2026"));
        }

        [Fact]
        public void TitleOfTheReportPeriod()
        {
            var c = new RptCondition { NgayBD = new DateTime(2026, 4, 10), NgayKT = new DateTime(2026, 4, 10) };
            // The text is rebuilt from the current fields on each read: equal bounds give a single
            // date and unequal ones give a range.
            Assert.Equal("NGÀY 10/04/2026", c.strThoiGianBC);
            c.NgayKT = new DateTime(2026, 4, 15);
            Assert.Equal("TỪ NGÀY 10/04/2026 ĐẾN NGÀY 15/04/2026", c.strThoiGianBC);
            c.LoaiBC = RptCondition.v_LoaiBC.Qui2;
            c.NgayBD = new DateTime(2026, 4, 1); c.NgayKT = new DateTime(2026, 6, 30);
            // For a quarter type the text names the quarter and the months as MM/yyyy, with a
            // leading space.
            Assert.Equal(" QUÍ 2, TỪ THÁNG 04/2026 ĐẾN THÁNG 06/2026", c.strThoiGianBC);
        }

        [Fact]
        public void ReportKinds()
        {
            var c = new RptCondition();
            Assert.Equal(RptCondition.v_LoaiBC.Qui3, c.ToLoaiBC("Qui3"));
            // Text that matches no member falls back to Thang.
            Assert.Equal(RptCondition.v_LoaiBC.Thang, c.ToLoaiBC("khác"));
            c.SetLoaiBC("SauThangCuoi");
            Assert.Equal(RptCondition.v_LoaiBC.SauThangCuoi, c.LoaiBC);
            DataTable dt = c.dtLoaiBC;
            // dtLoaiBC lists nine report types, each with its loaibc name and diengiai label.
            Assert.Equal(9, dt.Rows.Count);
            Assert.Equal("Quí 1", dt.Select("loaibc = 'Qui1'")[0]["diengiai"]);
            Assert.Equal("6 tháng cuối năm", dt.Select("loaibc = 'SauThangCuoi'")[0]["diengiai"]);
        }
    }
}
