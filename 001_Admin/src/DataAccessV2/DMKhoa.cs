/*
 * Holds one unit record and builds a change text by comparing an optional DataRow snapshot with
 * the current fields. NoiDungChinh always starts with the code. Only when drChinh is set does it
 * append one GetDiff result per column, in a fixed order. Codes and flags are first turned into
 * labels on both sides through GetStrKhoaDuoc and GetStrDieuTri, so values that map to the same
 * label compare as the same text; the remaining columns are compared as raw text.
 */
using System;
using System.Data;
namespace DataAccessV2
{
    public class DMKhoa : IEntity
    {
        #region Properties.
        private string _MaDV = "";
        private string _TenDV = "";
        private string _DiaChi = "";
        private string _DienThoai = "";
        private string _VietNgan = "";
        private int _Stt_HRM = 0;
        private string _Ma_Medisoft = "";
        private string _MaDVCha = "";
        private int _KhoaDuoc = 0;
        private string _KhoCP = "";
        private string _DieuTri = "";
        private int _CC = 0;
        private int _KhuVucDacBiet = 0;
        private int _DichVu = 0;
        private int _DVYC = 0;
        private DataRow _drChinh = null;

        public string MaDV { get { return _MaDV; } set { _MaDV = value; } }
        public string TenDV { get { return _TenDV; } set { _TenDV = value; } }
        public string DiaChi { get { return _DiaChi; } set { _DiaChi = value; } }
        public string DienThoai { get { return _DienThoai; } set { _DienThoai = value; } }
        public string VietNgan { get { return _VietNgan; } set { _VietNgan = value; } }
        public int Stt_HRM { get { return _Stt_HRM; } set { _Stt_HRM = value; } }
        public string Ma_Medisoft { get { return _Ma_Medisoft; } set { _Ma_Medisoft = value; } }
        public string MaDVCha { get { return _MaDVCha; } set { _MaDVCha = value; } }
        /// <summary>
        /// Read-only and always 1 for this type.
        /// </summary>
        public int LoaiDV { get { return 1; } }
        public int KhoaDuoc { get { return _KhoaDuoc; } set { _KhoaDuoc = value; } }
        public string KhoCP { get { return _KhoCP; } set { _KhoCP = value; } }
        public string DieuTri { get { return _DieuTri; } set { _DieuTri = value; } }
        public int CC { get { return _CC; } set { _CC = value; } }
        public int KhuVucDacBiet { get { return _KhuVucDacBiet; } set { _KhuVucDacBiet = value; } }
        public int DichVu { get { return _DichVu; } set { _DichVu = value; } }
        public int DVYC { get { return _DVYC; } set { _DVYC = value; } }
        public DataRow drChinh { get { return _drChinh; } set { _drChinh = value; } }
        /// <summary>
        /// Accepts "0"/"1" and, ignoring case, "false"/"true", which covers a boolean cell whose
        /// text is "False" or "True". Any other text, such as "2", gives an empty string. A null
        /// argument throws at ToLower, which is why callers pass ?? "".
        /// </summary>
        public string GetStrDieuTri(string s)
        {
            string d = "";
            if (s == "0" || s.ToLower() == "false") d = "Không";
            else if (s == "1" || s.ToLower() == "true") d = "Có";
            return d;
        }
        /// <summary>
        /// Only the exact codes "0" to "8" get a specific label; anything else, including "" or
        /// "9", gives "Khác".
        /// </summary>
        public string GetStrKhoaDuoc(string s)
        {
            if (s == "0") return "Khoa";
            else if (s == "1") return "Khoa dược"; 
            else if (s == "2") return "Nhà thuốc"; 
            else if (s == "3") return "Khoa Ngoại trú"; 
            else if (s == "4") return "Khoa Nội trú"; 
            else if (s == "5") return "Khoa Cận Lâm Sàng"; 
            else if (s == "6") return "Tài Chánh"; 
            else if (s == "7") return "Ban Giám Đốc"; 
            else if (s == "8") return "Hành chánh"; 
            else return "Khác";
        }
        #endregion
        public DMKhoa() { }
        #region Methodes
        public string NoiDungChinh
        {
            get
            {
                string d = "Mã đơn vị: " + _MaDV;
                // Without a snapshot the result is just the code prefix.
                if (_drChinh != null)
                {
                    d += Ctrl.Other.GetDiff(_drChinh["tendv"]?.ToString() ?? "", _TenDV, "Tên");
                    d += Ctrl.Other.GetDiff(_drChinh["diachi"]?.ToString() ?? "", _DiaChi, "Địa chỉ");
                    d += Ctrl.Other.GetDiff(_drChinh["dienthoai"]?.ToString() ?? "", _DienThoai, "Điện thoại");
                    // Both sides become labels, so an empty cell and an unknown code both read
                    // "Khác" and compare as equal.
                    d += Ctrl.Other.GetDiff(GetStrKhoaDuoc(_drChinh["khoaduoc"]?.ToString() ?? ""), GetStrKhoaDuoc(_KhoaDuoc.ToString()), "Loại đơn vị");
                    // The field is a string here, hence the ?? "" guard before GetStrDieuTri.
                    d += Ctrl.Other.GetDiff(GetStrDieuTri(_drChinh["dieutri"]?.ToString() ?? ""), GetStrDieuTri(_DieuTri ?? ""), "Điều trị");
                    d += Ctrl.Other.GetDiff(_drChinh["vietngan"]?.ToString() ?? "", _VietNgan ?? "", "Viết ngắn");
                    // Integer flags are passed through ToString, so a _CC of 1 reads "Có" while 2
                    // reads as empty.
                    d += Ctrl.Other.GetDiff(GetStrDieuTri(_drChinh["capcuu"]?.ToString() ?? ""), GetStrDieuTri(_CC.ToString()), "Cấp cứu");
                    d += Ctrl.Other.GetDiff(_drChinh["khocp"]?.ToString() ?? "", _KhoCP ?? "", "Kho CP");
                    d += Ctrl.Other.GetDiff(GetStrDieuTri(_drChinh["khuvucdacbiet"]?.ToString() ?? ""), GetStrDieuTri(_KhuVucDacBiet.ToString()), "Đặc biệt");
                    d += Ctrl.Other.GetDiff(GetStrDieuTri(_drChinh["dichvu"]?.ToString() ?? ""), GetStrDieuTri(_DichVu.ToString()), "Dịch vụ");
                    // Compared as text, so a cell whose text is "5" matches a _Stt_HRM of 5.
                    d += Ctrl.Other.GetDiff(_drChinh["stt_hrm"]?.ToString() ?? "", _Stt_HRM.ToString(), "Số TT bảng lương");
                    d += Ctrl.Other.GetDiff(_drChinh["madvcha"]?.ToString() ?? "", _MaDVCha ?? "", "Mã đơn vị cha");
                    d += Ctrl.Other.GetDiff(_drChinh["ma_medisoft"]?.ToString() ?? "", _Ma_Medisoft ?? "", "Mã Medisoft");
                }
                return d;
            }
        }
        #endregion
    }
}
