/*
 * Holds the editable values of one DMChuCai record as plain properties and builds a readable
 * change summary from them. A caller fills the properties with the new values and sets drChinh to
 * the row holding the stored values before reading NoiDungChinh. NoiDungChinh starts with the
 * current MaCC, StrTheMoi and MaQL. It then appends one Other.GetDiff result per compared field,
 * passing the stored text, the current text and a Vietnamese label. The flag fields are decimals,
 * which the Str properties turn into the text "false" or "true" so they can be compared with the
 * row's text.
 */
using System;
using System.Data;
using System.Collections;
using Ctrl;
using OTH.Entity;

namespace DataAccessV2
{
    public class DMChuCai : IEntity
    {

        #region Khai báo 
        private string _MaCC = "";
        private string _TenCC = "";
        private string _MaQL = "";
        private decimal _Ptthu = 0;
        private decimal _TienThu = 0;
        private string _MaDT = "";
        private string _TenDT = "";
        private string _StrTheMoi = "";
        private decimal _Moi = 0;
        private decimal _UuTien = 0;
        private decimal _VanChuyen = 0;
        private decimal fThatThuChenhLech = 0;
        private decimal _Pthotro = 0;
        public decimal _Ptngansach = 0;
        private decimal _Sotltt_ktc = 0;
        private decimal _MacDinh = 0;
        private decimal _SoNgay = 0;
        private DateTime? fNgayGiaHan;
        private string _MaCCThaoTac = "";
        private decimal _MoiThaoTac = 0;
        private string _MaQLThaoTac = "";

        private DataTable _dtCapNhat;
        private DataTable _dtChinh;
        private Hashtable _htChinh;
        /// <summary>
        /// Row holding the stored values; when it is null, NoiDungChinh returns only the fixed
        /// header with no field comparisons.
        /// </summary>
        private DataRow _drChinh;
        #endregion

        #region Thuộc tính
        public string MaCC { get => _MaCC; set => _MaCC = value; }
        public string TenCC { get => _TenCC; set => _TenCC = value; }
        public string MaQL { get => _MaQL; set => _MaQL = value; }
        public decimal Ptthu { get => _Ptthu; set => _Ptthu = value; }
        public decimal TienThu { get => _TienThu; set => _TienThu = value; }
        public string MaDT { get => _MaDT; set => _MaDT = value; }
        public string TenDT { get => _TenDT; set => _TenDT = value; }
        public string StrTheMoi { get => _StrTheMoi; set => _StrTheMoi = value; }
        public decimal Moi { get => _Moi; set => _Moi = value; }
        public decimal UuTien { get => _UuTien; set => _UuTien = value; }
        public decimal VanChuyen { get => _VanChuyen; set => _VanChuyen = value; }
        public decimal ThatThuChenhLech { get => fThatThuChenhLech; set => fThatThuChenhLech = value; }
        public decimal Pthotro { get => _Pthotro; set => _Pthotro = value; }
        public decimal Ptngansach { get => _Ptngansach; set => _Ptngansach = value; }
        public decimal Sotltt_ktc { get => _Sotltt_ktc; set => _Sotltt_ktc = value; }
        public decimal MacDinh { get => _MacDinh; set => _MacDinh = value; }
        public decimal SoNgay { get => _SoNgay; set => _SoNgay = value; }
        public DateTime? NgayGiaHan { get => fNgayGiaHan; set => fNgayGiaHan = value; }
        public DataTable dtCapNhat { get => _dtCapNhat; set => _dtCapNhat = value; }
        public DataTable dtChinh { get => _dtChinh; set => _dtChinh = value; }
        public Hashtable htChinh { get => _htChinh; set => _htChinh = value; }
        public DataRow drChinh { get => _drChinh; set => _drChinh = value; }

        public string MaCCThaoTac { get => _MaCCThaoTac; set => _MaCCThaoTac = value; }
        public decimal MoiThaoTac { get => _MoiThaoTac; set => _MoiThaoTac = value; }
        public string MaQLThaoTac { get => _MaQLThaoTac; set => _MaQLThaoTac = value; }
        #endregion

        #region Tham số
        /// <summary>
        /// string qui đổi từ decimal -> true/false
        /// </summary>
        public string StrVanChuyen { get { if (_VanChuyen == 0) return "false"; else return "true"; } }
        /// <summary>
        /// Zero gives "false" and every other value, negatives such as -1 included, gives "true".
        /// </summary>
        public string StrUuTien { get { if (_UuTien == 0) return "false"; else return "true"; } }
        public string StrMacDinh { get { if (_MacDinh == 0) return "false"; else return "true"; } }
        public string NoiDungChinh
        {
            get
            {
                // The header is built from current values only, so MaQL shows here and is also
                // passed to the MaQL diff below.
                string d = "Mã chữ cái: " + _MaCC + ". Loại: " + _StrTheMoi + ". Mã QL: " + _MaQL;
                if (_drChinh != null)
                {
                    // The row must contain every column named in these calls, since DataRow throws
                    // for an unknown column name; a database null comes back as DBNull.Value,
                    // whose ToString is empty, so such cells compare as empty text.
                    d += Other.GetDiff(_drChinh["tencc"]?.ToString() ?? "", _TenCC, "Diễn giải");
                    d += Other.GetDiff(_drChinh["tendt"]?.ToString() ?? "", _TenDT, "Tên đối tượng");
                    d += Other.GetDiff(_drChinh["maql"]?.ToString() ?? "", _MaQL, "Mã quyền lợi");
                    // The stored moi text is compared with StrTheMoi, not with the decimal Moi.
                    d += Other.GetDiff(_drChinh["moi"]?.ToString() ?? "", StrTheMoi, "Loại thẻ");
                    d += Other.GetDiff(_drChinh["vanchuyen"]?.ToString() ?? "", StrVanChuyen, "Vận chuyển");
                    d += Other.GetDiff(_drChinh["uutien2"]?.ToString() ?? "", StrUuTien, "Ưu tiên");
                    d += Other.GetDiff(_drChinh["macdinh"]?.ToString() ?? "", StrMacDinh, "Mặc định");
                    // Both sides are formatted with "###,###" before comparing, which rounds to a
                    // whole number and writes zero as an empty string: 12.4 and 12 both give "12",
                    // so a change between them reaches GetDiff as equal text, and 1234 gives
                    // "1,234" under a culture that groups with commas.
                    d += Other.GetDiff(Number.ToDecimal(_drChinh["ptthu"]).ToString("###,###"), _Ptthu.ToString("###,###"), "Phần trăm thu");
                    d += Other.GetDiff(Number.ToDecimal(_drChinh["pthotro"]).ToString("###,###"), _Pthotro.ToString("###,###"), "Phần hỗ trợ");
                    d += Other.GetDiff(Number.ToDecimal(_drChinh["sotltt_ktc"]).ToString("###,###"), _Sotltt_ktc.ToString("###,###"), "Số TL tối thiểu KTC");
                    d += Other.GetDiff(Number.ToDecimal(_drChinh["songay"]).ToString("###,###"), _SoNgay.ToString("###,###"), "Số ngày cho phép vượt hạn dùng BHYT");
                }
                return d;
            }
        }
        #endregion
    }
}
