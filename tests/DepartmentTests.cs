/*
 * Runs RptAdmin on departments (dmdonvi), clinic rooms, areas and room service time. The
 * department and room tests each go through add, list, edit, stop use and delete, checking stored
 * columns, shown labels and log wording. The area test links rooms to an area, deletes the area,
 * and then averages service minutes from current.psphanluong.
 */
using System;
using System.Data;
using Xunit;

namespace Admin.Tests
{
    public class DepartmentTests : DbTest
    {
        [Fact]
        public void DepartmentsAddEditStopDelete()
        {
            // Store KC1 and parent unit CHA exist so that the joined names of the new department
            // can be checked.
            Exec("INSERT INTO current.dmkhocp (khocp, diengiai) VALUES ('KC1', 'Kho chẵn 1')");
            Exec("INSERT INTO current.dmdonvicha (madvcha, tendvcha, stt_hrm) VALUES ('CHA', 'Khối lâm sàng', 4)");
            var rpt = NewRpt();
            rpt.rpt.DMKhoa = new DataAccessV2.DMKhoa
            {
                MaDV = "KN", TenDV = "Khoa Ngoại", KhoaDuoc = 3, DieuTri = "1", CC = 1, KhoCP = "KC1", MaDVCha = "CHA", Stt_HRM = 4
            };
            rpt.ThemDMKhoa();
            Assert.Equal("Thêm đơn vị|Đơn vị [KN] Khoa Ngoại", LastLog());

            DataRow row = rpt.GetDsKhoa().Select("madv = 'KN'")[0];
            // KhoaDuoc 3 shows as Khoa Ngoại trú; DieuTri "1" and CC 1 read as true; the service
            // flag was never set and reads as false.
            Assert.Equal("Khoa Ngoại trú", row["tenkhoaduoc"]);
            Assert.Equal("Kho chẵn 1", row["diengiai"]);
            Assert.Equal("Khối lâm sàng", row["tendvcha"]);
            Assert.Equal(true, row["dieutri"]);
            Assert.Equal(true, row["capcuu"]);
            Assert.Equal(false, row["dichvu"]);

            var khoa = rpt.rpt.DMKhoa;
            // drChinh holds the stored values that the edit compares with.
            khoa.drChinh = row;
            khoa.TenDV = "Khoa Ngoại tổng hợp";
            khoa.KhoaDuoc = 4;
            khoa.CC = 0;
            rpt.CapNhatDMKhoa();
            Assert.Equal("Khoa Ngoại tổng hợp", rpt.TenDonVi("KN"));
            // KhoaDuoc 4 shows as Khoa Nội trú, and each changed field is logged as old->new.
            Assert.Equal("Chỉnh đơn vị|Mã đơn vị: KN. Tên[Khoa Ngoại->Khoa Ngoại tổng hợp]. Loại đơn vị[Khoa Ngoại trú->Khoa Nội trú]. Cấp cứu[Có->Không]", LastLog());

            // SuDungDMKhoa(1) stops use by setting xoa to 1 and SuDungDMKhoa(0) resumes it; each
            // logs its own wording and the row stays.
            rpt.SuDungDMKhoa(1);
            Assert.Equal(1m, Scalar("SELECT xoa FROM current.dmdonvi WHERE madv = 'KN'"));
            Assert.Equal("Ngưng sử dụng đơn vị|[KN]Khoa Ngoại tổng hợp", LastLog());
            rpt.SuDungDMKhoa(0);
            Assert.Equal(0m, Scalar("SELECT xoa FROM current.dmdonvi WHERE madv = 'KN'"));
            Assert.Equal("Sử dụng lại đơn vị|[KN]Khoa Ngoại tổng hợp", LastLog());

            rpt.XoaDMKhoa();
            // After the real delete, the name lookup returns an empty string.
            Assert.Equal("", rpt.TenDonVi("KN"));
            Assert.Equal("Xóa đơn vị|[KN]Khoa Ngoại tổng hợp", LastLog());
        }

        [Fact]
        public void ClinicRoomsAddEditStopDelete()
        {
            Exec("INSERT INTO current.dmdonvi (madv, tendv, loaidv) VALUES ('KKB', 'Khoa Khám bệnh', 1)");
            var rpt = NewRpt();
            rpt.rpt.DMPhongKham = new DataAccessV2.DMPhongKham { MaPhong = "P01", TenPhong = "Phòng khám 1", MaDV = "KKB", NoiNgoai = 0, SoPhong = 101 };
            rpt.ThemDMPhongKham();
            Assert.Equal("Thêm phòng khám|Phòng khám [P01] Phòng khám 1", LastLog());

            DataRow row = rpt.GetDsPhongKham().Select("maphong = 'P01'")[0];
            Assert.Equal("Khoa Khám bệnh", row["tendv"]);
            // NoiNgoai 0 shows as Phòng khám bệnh ngoại trú.
            Assert.Equal("Phòng khám bệnh ngoại trú", row["tennoingoai"]);
            Assert.Equal(false, row["bdichvu"]);

            var pk = rpt.rpt.DMPhongKham;
            pk.drChinh = row;
            pk.TenPhong = "Phòng khám Nội";
            // Fields that do not change are set to the row's values, SoPhong included, so that
            // only the name and the room type are logged.
            pk.TenDV = "Khoa Khám bệnh";
            pk.TenNoiNgoai = "Phòng thuộc loại thu phí";
            pk.NoiNgoai = 3;
            pk.SoPhong = 101;
            pk.bDichVu = "False"; pk.bCapCuu = "False"; pk.bThanNhanTao = "False";
            rpt.CapNhatDMPhongKham();
            row = rpt.GetDsPhongKham().Select("maphong = 'P01'")[0];
            Assert.Equal("Phòng thuộc loại thu phí", row["tennoingoai"]);
            Assert.Equal("Chỉnh phòng khám|Mã phòng: P01. Tên[Phòng khám 1->Phòng khám Nội]. Loại phòng[Phòng khám bệnh ngoại trú->Phòng thuộc loại thu phí]", LastLog());

            rpt.SuDungDMPhongKham(1);
            // A stopped room stays in the list with xoa 1; only XoaDMPhongKham removes it.
            Assert.Equal(1m, rpt.GetDsPhongKham().Select("maphong = 'P01'")[0]["xoa"]);
            Assert.Equal("Ngưng sử dụng phòng khám|[P01]Phòng khám Nội", LastLog());

            rpt.XoaDMPhongKham();
            Assert.Empty(rpt.GetDsPhongKham().Select("maphong = 'P01'"));
            Assert.Equal("Xóa phòng khám|Phòng khám [P01] Phòng khám Nội", LastLog());
        }

        [Fact]
        public void AreasRoomsAndServiceTime()
        {
            Exec("INSERT INTO current.dmphong (maphong, tenphong, madv) VALUES ('P10', 'Phòng 10', 'KKB'), ('P11', 'Phòng 11', 'KKB')");
            var rpt = NewRpt();
            rpt.ThemDMKhuVuc("KV1", "Khu A", 1);
            rpt.CapNhatDMKhuVuc("KV1", "Khu A mới", 2);
            DataRow kv = rpt.GetDMKhuVuc().Select("makv = 'KV1'")[0];
            Assert.Equal("Khu A mới", kv["tenkv"]);
            // The update changed the name and the type; loai reads back as the int 2.
            Assert.Equal(2, kv["loai"]);

            rpt.UpdatePhong("P10", "KV1");
            rpt.UpdatePhong("P11", "KV1");
            Assert.Equal("KV1", rpt.GetDMPhong().Select("maphong = 'P10'")[0]["makv"]);

            // Deleting the area clears makv on its rooms, and P11 then reads back an empty string.
            rpt.XoaDMKhuVuc("KV1");
            Assert.Empty(rpt.GetDMKhuVuc().Select("makv = 'KV1'"));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM current.dmphong WHERE makv = 'KV1'"));
            Assert.Equal("", rpt.GetDMPhong().Select("maphong = 'P11'")[0]["makv"]);

            // Columns are room, day, start, end and a flag. For March, only the first two rows
            // count (10 and 20 minutes, flag 1): the third has flag 0 and the fourth is in April.
            // Their average, (10 + 20) / 2 = 15, is the result expected; counting the third row
            // would give 30.
            Exec("INSERT INTO current.psphanluong VALUES " +
                 "('P10', '2026-03-02', '2026-03-02 08:00', '2026-03-02 08:10', 1), " +
                 "('P10', '2026-03-03', '2026-03-03 09:00', '2026-03-03 09:20', 1), " +
                 "('P10', '2026-03-03', '2026-03-03 10:00', '2026-03-03 11:00', 0), " +
                 "('P10', '2026-04-01', '2026-04-01 10:00', '2026-04-01 11:00', 1)");
            Assert.Equal(15m, rpt.getThoiGianPhucVu("P10", new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            // A room with no rows gives 0.
            Assert.Equal(0m, rpt.getThoiGianPhucVu("P11", new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));

            // The minutes are stored on the room as sophutthuchien.
            rpt.UpdateThoiGianPhucVu("P10", 15);
            Assert.Equal(15, rpt.GetDMPhong().Select("maphong = 'P10'")[0]["sophutthuchien"]);
        }
    }
}
