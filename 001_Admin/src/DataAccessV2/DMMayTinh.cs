/*
 * Holds one DMMayTinh record and builds its change summary. NoiDungChinh begins with TenMay and,
 * when drChinh is set, appends Other.GetDiff results for DienGiai, MaDV and TenDV only, so TenMayW
 * and Module are never compared.
 */
using Ctrl;
using System.Data;

namespace DataAccessV2
{
    public class DMMayTinh : IEntity
    {
        #region Khai báo 
        private string _TenMay = "";
        private string _DienGiai = "";
        private string _MaDV = "";
        private string _TenDV = "";
        private string _TenMayW = "";
        private string _Module = "";
        private DataRow _drChinh;
        #endregion

        #region Thuộc tính
        public string TenMay { get => _TenMay; set => _TenMay = value; }
        public string DienGiai { get => _DienGiai; set => _DienGiai = value; }
        public string MaDV { get => _MaDV; set => _MaDV = value; }
        public string TenDV { get => _TenDV; set => _TenDV = value; }
        public string TenMayW { get => _TenMayW; set => _TenMayW = value; }
        public string Module { get => _Module; set => _Module = value; }
        public DataRow drChinh { get => _drChinh; set => _drChinh = value; }
        #endregion

        #region Tham số 
        public string NoiDungChinh
        {
            get
            {
                // TenMay is written as the header and is not compared with the row. When drChinh
                // is set, it must contain the diengiai, madv and tendv columns.
                string d = "Tên máy: " + _TenMay;
                if (_drChinh != null)
                {
                    d += Other.GetDiff(_drChinh["diengiai"]?.ToString() ?? "", _DienGiai, "Diễn giải"); 
                    d += Other.GetDiff(_drChinh["madv"]?.ToString() ?? "", _MaDV, "Mã đơn vị"); 
                    d += Other.GetDiff(_drChinh["tendv"]?.ToString() ?? "", _TenDV, "Tên đơn vị"); 
                }
                return d;
            }
        }
        #endregion
    }
}
