/*
 * Holds one staff record twice: the current values, and in the fields ending in Chinh, the earlier
 * values they replaced. Each XxxChanged property compares one such pair. It returns a ". Label:
 * old->new" fragment when the two differ and an empty string otherwise. NoiDungChinh joins those
 * fragments in a fixed order into one change text, with the account fragment appearing even when
 * unchanged. No DataRow is involved, so the caller must fill the Chinh fields before reading these
 * properties. ImageToBase64String stands apart and turns an image into Base64 text.
 */
using System;

namespace DataAccessV2
{
    public class DMNhanVien : IEntity
    {
        #region Properties.
        private string _MaNV = "";
        private string _HoLot = "";
        private string _Ten = "";
        private string _TaiKhoan = "";

        private string _MatKhau = "";
        private string _DiaChi = "";
        private string _DienThoaiNB = "";
        private string _Mobile = "";
        private string _DienThoaiR = "";

        private string _Email = "";
        private string _ChuKy = "";
        private string _Loai = "";
        private string _MaCV = "";
        private string _MaTD = "";

        private string _MaCK = "";
        private string _MaDV = "";
        private string _TrangThai = "";
        private string _DuocKham = "";
        private string _MaNVNB = "";

        private int _GioiTinh = 0;
        private string _Ma_Medisoft = "";

        /// <summary>
        /// Earlier values used for comparison. They default to "", so if the caller fills only the
        /// current fields, every non-empty one reads as changed, e.g. ". Tên: -&gt;B".
        /// </summary>
        private string _TaiKhoanChinh = "";
        private string _MaNVNBChinh = "";
        private string _HoLotChinh = "";
        private string _TenChinh = "";

        private string _LoaiChinh = "";
        private string _MaDVChinh = "";
        private string _TrangThaiChinh = "";
        private string _DuocKhamChinh = "";
        private string _Ma_MedisoftChinh = "";

        public string MaNV { get { return _MaNV; } set { _MaNV = value; } }
        public string HoLot { get { return _HoLot; } set { _HoLot = value; } }
        public string Ten { get { return _Ten; } set { _Ten = value; } }
        public string TaiKhoan { get { return _TaiKhoan; } set { _TaiKhoan = value; } }
        public string MatKhau { get { return _MatKhau; } set { _MatKhau = value; } }
        public string DiaChi { get { return _DiaChi; } set { _DiaChi = value; } }
        public string DienThoaiNB { get { return _DienThoaiNB; } set { _DienThoaiNB = value; } }
        public string Mobile { get { return _Mobile; } set { _Mobile = value; } }
        public string DienThoaiR { get { return _DienThoaiR; } set { _DienThoaiR = value; } }
        public string Email { get { return _Email; } set { _Email = value; } }
        public string ChuKy { get { return _ChuKy; } set { _ChuKy = value; } }
        public string Loai { get { return _Loai; } set { _Loai = value; } }
        public string MaCV { get { return _MaCV; } set { _MaCV = value; } }
        public string MaTD { get { return _MaTD; } set { _MaTD = value; } }
        public string MaCK { get { return _MaCK; } set { _MaCK = value; } }
        public string MaDV { get { return _MaDV; } set { _MaDV = value; } }
        public string TrangThai { get { return _TrangThai; } set { _TrangThai = value; } }
        public string DuocKham { get { return _DuocKham; } set { _DuocKham = value; } }
        public string MaNVNB { get { return _MaNVNB; } set { _MaNVNB = value; } }
        public int GioiTinh { get { return _GioiTinh; } set { _GioiTinh = value; } }
        public string Ma_Medisoft { get { return _Ma_Medisoft; } set { _Ma_Medisoft = value; } }
        public string TaiKhoanChinh { get { return _TaiKhoanChinh; } set { _TaiKhoanChinh = value; } }
        public string MaNVNBChinh { get { return _MaNVNBChinh; } set { _MaNVNBChinh = value; } }
        public string HoLotChinh { get { return _HoLotChinh; } set { _HoLotChinh = value; } }
        public string TenChinh { get { return _TenChinh; } set { _TenChinh = value; } }
        public string LoaiChinh { get { return _LoaiChinh; } set { _LoaiChinh = value; } }
        public string MaDVChinh { get { return _MaDVChinh; } set { _MaDVChinh = value; } }
        public string TrangThaiChinh { get { return _TrangThaiChinh; } set { _TrangThaiChinh = value; } }
        public string DuocKhamChinh { get { return _DuocKhamChinh; } set { _DuocKhamChinh = value; } }
        public string Ma_MedisoftChinh { get { return _Ma_MedisoftChinh; } set { _Ma_MedisoftChinh = value; } }
        /// <summary>
        /// Maps the codes "0" to "3" to a status label; any other text, including "", gives an
        /// empty string.
        /// </summary>
        public string StrTrangThai {
            get
            {
                string d = "";
                switch (_TrangThai)
                {
                    case "0": d = "Nghỉ việc"; break;
                    case "1": d = "Đang làm việc"; break;
                    case "2": d = "Nghỉ hộ sản"; break;
                    case "3": d = "Đi học"; break;
                    default: d = ""; break;
                }
                return d;
            }
        }
        /// <summary>
        /// Only "0" and "1" are mapped; other values leave the empty default.
        /// </summary>
        public string StrDuocKham {
            get { 
                string d = "";
                switch(_DuocKham){
                    case "0": d = "Không"; break;
                    case "1": d = "Có"; break;
                }
                return d;
            }
        }
        #endregion

        #region Methodes.
        /// <summary>
        /// A plain ordinal, case-sensitive comparison, so "abc" against "ABC" counts as changed.
        /// </summary>
        public bool bTaiKhoanChanged
        {
            get
            {
                if (_TaiKhoan != _TaiKhoanChinh)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Compares with !=, so null and "" count as different. Concatenating a null prints
        /// nothing, so null changed to "A" gives ". Mã nội bộ: -&gt;A".
        /// </summary>
        public string MaNVNBChanged
        {
            get
            {
                if (_MaNVNB != _MaNVNBChinh)
                    return ". Mã nội bộ: " + _MaNVNBChinh + "->" + _MaNVNB;
                else
                    return "";
            }
        }
        public string HoLotChanged
        {
            get
            {
                if (_HoLot != _HoLotChinh)
                {
                    return ". Họ lót: " + _HoLotChinh + "->" + _HoLot;
                }
                else
                {
                    return "";
                }
            }
        }
        public string TenChanged
        {
            get
            {
                if (_Ten != _TenChinh)
                {
                    return ". Tên: " + _TenChinh + "->" + _Ten;
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Unlike the other Changed properties, the unchanged case still returns the current
        /// account, so NoiDungChinh always includes it.
        /// </summary>
        public string TaiKhoanChanged
        {
            get
            {
                if (_TaiKhoan != _TaiKhoanChinh)
                {
                    return ". Tài khoản: " + _TaiKhoanChinh + "->" + _TaiKhoan;
                }
                else
                {
                    return ". Tài khoản: " + _TaiKhoan;
                }
            }
        }
        public string LoaiChanged
        {
            get
            {
                if (_Loai != _LoaiChinh)
                {
                    return ". Loại NV: " + _LoaiChinh + "->" + _Loai;
                }
                else
                {
                    return "";
                }
            }
        }
        public string MaDVChanged
        {
            get
            {
                if (_MaDV != _MaDVChinh)
                {
                    return ". Mã đơn vị: " + _MaDVChinh + "->" + _MaDV;
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Prints the raw codes, not StrTrangThai's labels, e.g. ". Trạng thái: 1-&gt;0".
        /// </summary>
        public string TrangThaiChanged
        {
            get
            {
                if (_TrangThai != _TrangThaiChinh)
                {
                    return ". Trạng thái: " + _TrangThaiChinh + "->" + _TrangThai;
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// DuocKham codes are printed raw as well, e.g. ". Được khám: 0-&gt;1".
        /// </summary>
        public string DuocKhamChanged
        {
            get
            {
                if (_DuocKham != _DuocKhamChinh)
                {
                    return ". Được khám: " + _DuocKhamChinh + "->" + _DuocKham;
                }
                else
                {
                    return "";
                }
            }
        }
        public string Ma_MedisoftChanged
        {
            get
            {
                if (_Ma_Medisoft != _Ma_MedisoftChinh)
                {
                    return ". Mã Medisoft: " + _Ma_MedisoftChinh + "->" + _Ma_Medisoft;
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Each property is read twice, once for the test and once to append; this does no harm
        /// because the properties only compare fields. Suppose HoLot changes from "A" to "B" and
        /// nothing else changes, with an unchanged account "x". The result is then ". Họ lót:
        /// A-&gt;B. Tài khoản: x", which begins with ". " because every fragment does.
        /// </summary>
        public string NoiDungChinh
        {
            get
            {
                string d = "";
                if (MaNVNBChanged != "") d += MaNVNBChanged;
                if (HoLotChanged != "") d += HoLotChanged;
                if (TenChanged != "") d += TenChanged;
                if (TaiKhoanChanged != "") d += TaiKhoanChanged;
                if (LoaiChanged != "") d += LoaiChanged;
                if (MaDVChanged != "") d += MaDVChanged;
                if (TrangThaiChanged != "") d += TrangThaiChanged;
                if (DuocKhamChanged != "") d += DuocKhamChanged;
                if (Ma_MedisoftChanged != "") d += Ma_MedisoftChanged;
                return d;
            }
        }


        /// <summary>
        /// Returns string.Empty for null. Otherwise it saves the image in its own RawFormat into a
        /// memory stream and Base64-encodes the bytes. The image itself is not disposed, so the
        /// caller keeps ownership of it.
        /// </summary>
        public string ImageToBase64String(System.Drawing.Image image)
        {
            if (image == null)
            {
                return string.Empty;
            }
            else
            {
                using (var ms = new System.IO.MemoryStream())
                {
                    // If Save throws, the exception propagates to the caller, and the using block
                    // still disposes the stream.
                    image.Save(ms, image.RawFormat);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
        #endregion
    }
}
