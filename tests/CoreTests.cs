/*
 * Checks that RptAdmin loads system parameters when it is built, runs the ethnic-group add, list,
 * edit and delete cycle, and checks the log statement that rptCondition builds. Results are read
 * back through RptAdmin, raw queries and LastLog.
 */
using System;
using System.Data;
using Xunit;

namespace Admin.Tests
{
    public class CoreTests : DbTest
    {
        [Fact]
        public void ConstructorLoadsSystemParameters()
        {
            // Leaves two of the three name parameters present and removes diachi.
            Exec("DELETE FROM current.system WHERE tents IN ('tensyt','tenbv','diachi')");
            Exec("INSERT INTO current.system (id, tents, giatri) VALUES (1, 'tensyt', 'Sở Y tế A'), (2, 'tenbv', 'Bệnh viện B')");
            var rpt = NewRpt();
            Assert.Equal("Sở Y tế A", rpt.TenSYT);
            Assert.Equal("Bệnh viện B", rpt.TenBV);
            // A missing parameter gives an empty string.
            Assert.Equal("", rpt.DiaChiBV);
            Assert.Equal("Bệnh viện B", rpt.rpt.htThamSo["tenbv"]);
            var now = (DateTime)Scalar("SELECT LOCALTIMESTAMP");
            // DateSYS is expected to fall within a minute of the database's LOCALTIMESTAMP.
            Assert.True(Math.Abs((rpt.DateSYS - now).TotalSeconds) < 60);
            // Removed again so that later tests start without these rows.
            Exec("DELETE FROM current.system WHERE tents IN ('tensyt','tenbv')");
        }

        [Fact]
        public void EthnicGroupsAddListEditDelete()
        {
            var rpt = NewRpt();
            // DMDanToc is used without being created here, so the constructor already supplies
            // one.
            rpt.rpt.DMDanToc.MaDanToc = "T1";
            rpt.rpt.DMDanToc.TenDanToc = "Kinh";
            rpt.rpt.DMDanToc.MacDinh = 1;
            rpt.ThemDMDanToc();
            Assert.Equal("Thêm dân tộc|[T1]Kinh", LastLog());
            rpt.rpt.DMDanToc = new DataAccessV2.DMDanToc { MaDanToc = "T2", TenDanToc = "Tày", ItNguoi = 1 };
            rpt.ThemDMDanToc();
            Assert.Equal("Thêm dân tộc|[T2]Tày", LastLog());

            DataTable dt = rpt.GetDsDanToc();
            DataRow t2 = dt.Select("madantoc = 'T2'")[0];
            Assert.Equal("Tày", t2["tendantoc"]);
            // ItNguoi and MacDinh are shown as Có or Không.
            Assert.Equal("Có", t2["coitnguoi"]);
            Assert.Equal("Không", t2["comacdinh"]);
            Assert.Equal("Kinh", dt.Select("madantoc = 'T1'")[0]["tendantoc"]);

            rpt.rpt.DMDanToc.drChinh = t2;
            rpt.rpt.DMDanToc.TenDanToc = "Tày Mới";
            rpt.rpt.DMDanToc.ItNguoi = 0;
            rpt.CapNhatDMDanToc();
            Assert.Equal("Tày Mới", Scalar("SELECT tendt FROM current.dmdantoc WHERE madt = 'T2'"));
            Assert.Equal(0m, Scalar("SELECT itnguoi FROM current.dmdantoc WHERE madt = 'T2'"));
            Assert.Equal("Chỉnh dân tộc|Mã dân tộc: T2. Tên[Tày->Tày Mới]. Ít người[Có->Không]", LastLog());

            rpt.XoaDMDanToc();
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.dmdantoc WHERE madt = 'T2'"));
            Assert.Equal("Xóa dân tộc|[T2]Tày Mới", LastLog());
        }

        [Fact]
        public void LogLineKeepsQuotesAndNeedsATask()
        {
            var rpt = NewRpt();
            var condition = rpt.rpt.rptCondition;
            condition.TacVuNK = "";
            // With no task, no statement is built.
            Assert.Equal("", condition.GetSQLNhatKy);
            condition.TacVuNK = "Thử";
            condition.NoiDungNK = "Nguyễn Văn O'Brien";
            condition.HoaDonNK = "HD9";
            // The statement starts with ';', which is stripped so it can run alone; the apostrophe
            // in the text reaches the table unchanged.
            Exec(condition.GetSQLNhatKy.TrimStart(';'));
            Assert.Equal("Thử|Nguyễn Văn O'Brien", LastLog());
            Assert.Equal("HD9", Scalar("SELECT hoadon FROM current.nhatky ORDER BY ngaygio DESC LIMIT 1"));
        }
    }
}
