/*
 * Holds one catalogue record and builds a change text by comparing an optional DataRow snapshot
 * with the current fields. NoiDungChinh starts with the code. Only when drChinh is set does it
 * append GetDiff results for the name, the Medisoft code and the two flags, with the flags
 * rendered as "Không"/"Có" first.
 */
using System.Data;
namespace DataAccessV2
{
    public class DMDanToc : IEntity
    {
        #region Properties.

        private string _MaDanToc = "";
        private string _TenDanToc = "";
        private string _Ma_Medisoft = "";
        private string _Ma_4750 = "";
        private int _ItNguoi = 0;
        private int _MacDinh = 0;
        private DataRow _drChinh = null;

        public string MaDanToc { get { return _MaDanToc; } set { _MaDanToc = value; } }
        public string TenDanToc { get { return _TenDanToc; } set { _TenDanToc = value; } }
        public string Ma_Medisoft { get { return _Ma_Medisoft; } set { _Ma_Medisoft = value; } }
        public string Ma_4750 { get { return _Ma_4750; } set { _Ma_4750 = value; } }
        public int ItNguoi { get { return _ItNguoi; } set { _ItNguoi = value; } }
        public int MacDinh { get { return _MacDinh; } set { _MacDinh = value; } }
        /// <summary>
        /// Zero maps to "Không" and any other value to "Có"; StrMacDinh follows the same rule.
        /// </summary>
        public string StrItNguoi {
            get
            {
                string d = "";
                if (_ItNguoi == 0) d = "Không";
                else d = "Có";
                return d;
            }
        }
        public string StrMacDinh
        {
            get
            {
                string d = "";
                if (_MacDinh == 0) d = "Không";
                else d = "Có";
                return d;
            }
        }
        public DataRow drChinh { get { return _drChinh; } set { _drChinh = value; } }
        #endregion
        #region Methodes
        public string NoiDungChinh
        {
            get
            {
                string d = "Mã dân tộc: " + _MaDanToc;
                // Without a snapshot the text is just the code prefix. With one, each named column
                // must exist in the row, or the indexer throws.
                if (_drChinh != null)
                {
                    d += Ctrl.Other.GetDiff(_drChinh["tendantoc"]?.ToString() ?? "", _TenDanToc, "Tên");
                    d += Ctrl.Other.GetDiff(_drChinh["ma_medisoft"]?.ToString() ?? "", _Ma_Medisoft, "Mã medisoft");
                    // The raw cell text is compared with the rendered label, not with the integer.
                    d += Ctrl.Other.GetDiff(_drChinh["coitnguoi"]?.ToString() ?? "", StrItNguoi, "Ít người");
                    d += Ctrl.Other.GetDiff(_drChinh["comacdinh"]?.ToString() ?? "", StrMacDinh, "Mặc định");
                }
                return d;
            }
        }
        #endregion
    }
}
