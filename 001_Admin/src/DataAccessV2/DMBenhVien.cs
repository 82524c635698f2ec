/*
 * Holds one catalogue record as plain settable fields plus an optional DataRow snapshot, and
 * builds a change text from the two. NoiDungChinh always starts with the code. Only when drChinh
 * is set does it append the result of Ctrl.Other.GetDiff for each column against the matching
 * field, in a fixed order. Yes/no flags are turned into "Không"/"Có" by the Str properties before
 * comparison, and the tier value goes through StrTuyenCMKT on both sides. Callers should therefore
 * set drChinh to the stored row before reading NoiDungChinh.
 */
using System.Data;
namespace DataAccessV2
{
    public class DMBenhVien : IEntity
    {
        #region Properties.
        private string _MaBV = "";
        private string _TenBV = "";
        private string _DiaChi = "";
        private string _DienThoai = "";
        private string _Email = "";
        private string _Website = "";
        private string _MaSYT = "";
        private string _MaLoai = "";
        private string _MaTinh = "";
        private string _Hang = "";
        private string _MaHuyen = "";
        private string _Fax = "";
        private int _BHYT = 0;
        private int _ChuyenVien = 0;
        private decimal _TuyenCMKT = 0;
        /// <summary>
        /// Unlike the other flags this one starts at 1, so a fresh instance reports "Có" from
        /// StrCSKCB.
        /// </summary>
        private decimal _CSKCB = 1;
        private decimal _CungTuyen = 0;
        /// <summary>
        /// Snapshot row to compare against; while it is null, NoiDungChinh gives only the code
        /// prefix.
        /// </summary>
        private DataRow _drChinh = null;

        public string MaBV { get { return _MaBV; } set { _MaBV = value; } }
        public string TenBV { get { return _TenBV; } set { _TenBV = value; } }
        public string DiaChi { get { return _DiaChi; } set { _DiaChi = value; } }
        public string DienThoai { get { return _DienThoai; } set { _DienThoai = value; } }
        public string Email { get { return _Email; } set { _Email = value; } }
        public string Website { get { return _Website; } set { _Website = value; } }
        public string MaSYT { get { return _MaSYT; } set { _MaSYT = value; } }
        public string MaLoai { get { return _MaLoai; } set { _MaLoai = value; } }
        public string MaTinh { get { return _MaTinh; } set { _MaTinh = value; } }
        public string Hang { get { return _Hang; } set { _Hang = value; } }
        public string MaHuyen { get { return _MaHuyen; } set { _MaHuyen = value; } }
        public string Fax { get { return _Fax; } set { _Fax = value; } }
        public int BHYT { get { return _BHYT; } set { _BHYT = value; } }
        public int ChuyenVien { get { return _ChuyenVien; } set { _ChuyenVien = value; } }
        public decimal TuyenCMKT { get { return _TuyenCMKT; } set { _TuyenCMKT = value; } }
        public decimal CSKCB { get { return _CSKCB; } set { _CSKCB = value; } }
        public decimal CungTuyen { get { return _CungTuyen; } set { _CungTuyen = value; } }
        /// <summary>
        /// Zero gives "Không" and any other value, including negatives, gives "Có"; StrChuyenVien,
        /// StrCSKCB and StrCungTuyen use the same rule.
        /// </summary>
        public string StrBHYT
        {
            get
            {
                string d = "";
                if (_BHYT == 0) d = "Không";
                else d = "Có";
                return d;
            }
        }
        public string StrChuyenVien
        {
            get
            {
                string d = "";
                if (_ChuyenVien == 0) d = "Không";
                else d = "Có";
                return d;
            }
        }
        /// <summary>
        /// This is a decimal test, so a fraction such as 0.5 counts as non-zero and yields "Có".
        /// </summary>
        public string StrCSKCB
        {
            get
            {
                string d = "";
                if (_CSKCB == 0) d = "Không";
                else d = "Có";
                return d;
            }
        }
        public string StrCungTuyen
        {
            get
            {
                string d = "";
                if (_CungTuyen == 0) d = "Không";
                else d = "Có";
                return d;
            }
        }
        public DataRow drChinh { get { return _drChinh; } set { _drChinh = value; } }
        #endregion
        #region Methodes
        /// <summary>
        /// Only the exact values 1 to 4 get a label; 0, 5 or 1.5 all give an empty string.
        /// </summary>
        private string StrTuyenCMKT(decimal dTuyenCMKT)
        {
            string d = "";
            if (dTuyenCMKT == 1) d= "Tuyến 1";
            else if (dTuyenCMKT == 2) d = "Tuyến 2";
            else if (dTuyenCMKT == 3) d = "Tuyến 3";
            else if (dTuyenCMKT == 4) d = "Tuyến 4";
            return d;
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Row cells are passed as GetDiff's first argument, the fields as its second, and the
        /// display label third.
        /// </summary>
        public string NoiDungChinh
        {
            get
            {
                string d = "Mã BV: " + _MaBV;
                if (_drChinh != null)
                {
                    // Each column name must exist in the row's table, since DataRow's string
                    // indexer throws ArgumentException for an unknown column; the ?. and ?? turn a
                    // null cell object into an empty string.
                    d += Ctrl.Other.GetDiff(_drChinh["tenbv"]?.ToString() ?? "", _TenBV, "Tên");
                    d += Ctrl.Other.GetDiff(_drChinh["diachi"]?.ToString() ?? "", _DiaChi, "Địa chỉ");
                    d += Ctrl.Other.GetDiff(_drChinh["dienthoai"]?.ToString() ?? "", _DienThoai, "Điện thoại");
                    d += Ctrl.Other.GetDiff(_drChinh["email"]?.ToString() ?? "", _Email, "Email");
                    d += Ctrl.Other.GetDiff(_drChinh["website"]?.ToString() ?? "", _Website, "Website");
                    d += Ctrl.Other.GetDiff(_drChinh["masyt"]?.ToString() ?? "", _MaSYT, "Mã SYT");
                    d += Ctrl.Other.GetDiff(_drChinh["maloai"]?.ToString() ?? "", _MaLoai, "Loại");
                    d += Ctrl.Other.GetDiff(_drChinh["matinh"]?.ToString() ?? "", _MaTinh, "Mã tỉnh");
                    d += Ctrl.Other.GetDiff(_drChinh["hang"]?.ToString() ?? "", _Hang, "Hạng BV");
                    d += Ctrl.Other.GetDiff(_drChinh["fax"]?.ToString() ?? "", _Fax, "Fax");
                    // From here on the row side is the raw cell text, while the field side is the
                    // rendered "Không"/"Có" label.
                    d += Ctrl.Other.GetDiff(_drChinh["cobhyt"]?.ToString() ?? "", StrBHYT, "BHYT");
                    d += Ctrl.Other.GetDiff(_drChinh["cochuyenvien"]?.ToString() ?? "", StrChuyenVien, "Chuyển viện");
                    // Both sides pass through StrTuyenCMKT, so a stored 2 and a current 2.0 both
                    // give "Tuyến 2", and a stored 5 against a current 0 both give an empty label.
                    d += Ctrl.Other.GetDiff(StrTuyenCMKT(Ctrl.Number.ToDecimal(_drChinh["tuyencmkt"])), StrTuyenCMKT(_TuyenCMKT), "Tuyến CMKT");
                    d += Ctrl.Other.GetDiff(_drChinh["cocskcb"]?.ToString() ?? "", StrCSKCB, "Cơ sở KCB");
                    d += Ctrl.Other.GetDiff(_drChinh["cocungtuyen"]?.ToString() ?? "", StrCungTuyen, "Cùng tuyến");
                }
                return d;
            }
        }
        #endregion

    }
}
