/*
 * Holds one DMPhongKham record and builds its change summary from the stored row in drChinh. Three
 * attributes exist twice: as a decimal (DichVu, CapCuu, ThanNhanTao) and as text (bDichVu,
 * bCapCuu, bThanNhanTao) that the caller fills separately. NoiDungChinh compares the text forms,
 * so the decimal forms are not reported. Numeric fields are compared through plain ToString,
 * without the "###,###" formatting.
 */
using Ctrl;
using System.Data;

namespace DataAccessV2
{
    public class DMPhongKham : IEntity
    {
        #region Khai báo 
        private string _MaPhong = "";
        private string _TenPhong = "";
        private string _MaDV = "";
        private string _TenDV = "";
        private decimal _SucChua = 0;
        private string _Loai = "";
        private decimal _NoiNgoai = 0;
        private string _TenNoiNgoai = "";
        private decimal _SucChuaNT = 0;
        private decimal _DichVu = 0;
        private decimal _ThanNhanTao = 0;
        private decimal _CapCuu = 0;
        private decimal _SoPhong = 0;
        private decimal _LoaPhat = 0;
        private decimal _Xoa = 0;
        private string _bDichVu = "";
        private string _bCapCuu = "";
        private string _bThanNhanTao = "";
        /// <summary>
        /// Stored row; when it is null, NoiDungChinh returns only the MaPhong header.
        /// </summary>
        private DataRow _drChinh; 
        #endregion

        #region Thuộc tính
        public string MaPhong { get => _MaPhong; set => _MaPhong = value; }
        public string TenPhong { get => _TenPhong; set => _TenPhong = value; }
        public string MaDV { get => _MaDV; set => _MaDV = value; }
        public string TenDV { get => _TenDV; set => _TenDV = value; }
        public decimal SucChua { get => _SucChua; set => _SucChua = value; }
        public string Loai { get => _Loai; set => _Loai = value; }
        public decimal NoiNgoai { get => _NoiNgoai; set => _NoiNgoai = value; }
        public string TenNoiNgoai { get => _TenNoiNgoai; set => _TenNoiNgoai = value; }
        public decimal SucChuaNT { get => _SucChuaNT; set => _SucChuaNT = value; }
        public decimal DichVu { get => _DichVu; set => _DichVu = value; }
        public decimal ThanNhanTao { get => _ThanNhanTao; set => _ThanNhanTao = value; }
        public decimal CapCuu { get => _CapCuu; set => _CapCuu = value; }
        public decimal SoPhong { get => _SoPhong; set => _SoPhong = value; }
        public decimal LoaPhat { get => _LoaPhat; set => _LoaPhat = value; }
        public decimal Xoa { get => _Xoa; set => _Xoa = value; }

        /// <summary>
        /// Nothing here derives these texts from DichVu, CapCuu or ThanNhanTao, and NoiDungChinh
        /// compares these, so the caller sets them.
        /// </summary>
        public string bDichVu { get => _bDichVu; set => _bDichVu = value; }
        public string bCapCuu { get => _bCapCuu; set => _bCapCuu = value; }
        public string bThanNhanTao { get => _bThanNhanTao; set => _bThanNhanTao = value; } 
        public DataRow drChinh { get => _drChinh; set => _drChinh = value; }
        #endregion

        #region Tham số 
        public string NoiDungChinh
        {
            get
            {
                string d = "Mã phòng: " + _MaPhong;
                if (_drChinh != null)
                {
                    d += Other.GetDiff(_drChinh["tenphong"]?.ToString() ?? "", _TenPhong , "Tên"); 
                    d += Other.GetDiff(_drChinh["madv"]?.ToString() ?? "", _MaDV, "Mã đơn vị");
                    d += Other.GetDiff(_drChinh["tendv"]?.ToString() ?? "", _TenDV, "Tên đơn vị"); 
                    d += Other.GetDiff(_drChinh["tennoingoai"]?.ToString() ?? "", _TenNoiNgoai, "Loại phòng"); 
                    // Decimals go through ToString, so scale matters: a stored "10" against a
                    // current 10.0m gives "10" and "10.0", which GetDiff receives as different
                    // strings. Only SucChuaNT is compared here, not SucChua.
                    d += Other.GetDiff(_drChinh["succhuant"]?.ToString() ?? "", _SucChuaNT.ToString(), "Sức chứa"); 
                    d += Other.GetDiff(_drChinh["sophong"]?.ToString() ?? "", _SoPhong.ToString(), "Số phòng"); 
                    // The ?? "" guards cover a caller having set these text properties to null.
                    d += Other.GetDiff(_drChinh["bdichvu"]?.ToString() ?? "", _bDichVu ?? "", "Dịch vụ"); 
                    d += Other.GetDiff(_drChinh["bcapcuu"]?.ToString() ?? "", _bCapCuu ?? "", "Cấp cứu"); 
                    d += Other.GetDiff(_drChinh["loaphat"]?.ToString() ?? "", _LoaPhat.ToString(), "Loa phát"); 
                    d += Other.GetDiff(_drChinh["bthannhantao"]?.ToString() ?? "", _bThanNhanTao ?? "", "Thận nhân tạo"); 
                }
                return d;
            }
        }
        #endregion
    }
}
