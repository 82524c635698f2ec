/*
 * Carries one DMDiaPhuong record and builds a change summary for it. The record has a code, a name
 * and a ma_lienthong value for each of the Tinh, Huyen and Xa levels. NoiDungChinh starts from
 * MaXa and, when drChinh holds the stored row, appends Other.GetDiff results for the three names,
 * VietTat, one other code field and the Xa-level ma_lienthong. The Load and Edit properties are
 * only stored; nothing in this class reads them.
 */
using System.Data;
using Ctrl;

namespace DataAccessV2
{
    public class DMDiaPhuong : IEntity
    {
        private string _MaTinh = "";
        private string _TenTinh = "";
        private string _Tinh_Ma_lienthong = "";

        private string _MaHuyen = "";
        private string _TenHuyen = "";
        private string _Huyen_Ma_lienthong = "";

        private string _MaXa = "";
        private string _TenXa = "";
        private string _Xa_Ma_lienthong = "";

        private string _VietTat = "";
        private string _Ma_Medisoft = "";

        private string _MaHuyenLoad = "";
        private string _MaTinhLoad = "";
        private string _TenTinhEdit = "";
        private string _TenHuyenEdit = "";

        /// <summary>
        /// Stored row to compare against; set it before reading NoiDungChinh, otherwise only the
        /// MaXa header is returned.
        /// </summary>
        private DataRow _drChinh;
        public string MaTinh { get => _MaTinh; set => _MaTinh = value; }
        public string TenTinh { get => _TenTinh; set => _TenTinh = value; }
        public string Tinh_Ma_lienthong { get => _Tinh_Ma_lienthong; set => _Tinh_Ma_lienthong = value; }
        public string MaHuyen { get => _MaHuyen; set => _MaHuyen = value; }
        public string TenHuyen { get => _TenHuyen; set => _TenHuyen = value; }
        public string Huyen_Ma_lienthong { get => _Huyen_Ma_lienthong; set => _Huyen_Ma_lienthong = value; }
        public string MaXa { get => _MaXa; set => _MaXa = value; }
        public string TenXa { get => _TenXa; set => _TenXa = value; }
        public string Xa_Ma_lienthong { get => _Xa_Ma_lienthong; set => _Xa_Ma_lienthong = value; }

        public string VietTat { get => _VietTat; set => _VietTat = value; }

        public string Ma_Medisoft { get => _Ma_Medisoft; set => _Ma_Medisoft = value; }

        public string MaHuyenLoad { get => _MaHuyenLoad; set => _MaHuyenLoad = value; }
        public string MaTinhLoad { get => _MaTinhLoad; set => _MaTinhLoad = value; }
        public string TenTinhEdit { get => _TenTinhEdit; set => _TenTinhEdit = value; }
        public string TenHuyenEdit { get => _TenHuyenEdit; set => _TenHuyenEdit = value; }

        public DataRow drChinh { get => _drChinh; set => _drChinh = value; }

        #region Tham số 
        #endregion
        public string NoiDungChinh
        {
            get
            {
                string d = "Mã xã: " + _MaXa;
                if (_drChinh != null)
                {
                    // The row must have every column named in these calls, since DataRow throws
                    // for an unknown name; DBNull cells give empty text through ToString.
                    d += Other.GetDiff(_drChinh["tenxa"]?.ToString() ?? "", _TenXa, "Tên xã");
                    d += Other.GetDiff(_drChinh["tentinh"]?.ToString() ?? "", _TenTinh, "Tên tỉnh");
                    d += Other.GetDiff(_drChinh["tenhuyen"]?.ToString() ?? "", _TenHuyen, "Tên huyện"); 
                    d += Other.GetDiff(_drChinh["viettat"]?.ToString() ?? "", _VietTat, "Viết tắt");
                    d += Other.GetDiff(_drChinh["ma_medisoft"]?.ToString() ?? "", _Ma_Medisoft, "Mã Quadero");
                    // Only Xa_Ma_lienthong is compared, against the row's single ma_lienthong
                    // column; the Tinh and Huyen ma_lienthong values are not part of this summary.
                    d += Other.GetDiff(_drChinh["ma_lienthong"]?.ToString() ?? "", _Xa_Ma_lienthong, "Mã liên thông"); 
                }
                return d;
            }
        }
    }

}
