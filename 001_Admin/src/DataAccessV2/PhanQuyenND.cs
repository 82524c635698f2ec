/*
 * Holds a permission group together with two tables and a hash table used to describe what an edit
 * changed. NoiDungChinh compares dtChinh and dtCapNhat row by row over seven permission columns
 * and reports, per chucnang, the columns that differ. NoiDungChinhAddTK treats the htChinh keys as
 * the stored account list and dtCapNhat's taikhoan column as the edited list, then reports added
 * and removed accounts. Both properties read dtCapNhat with different columns, so it is loaded
 * with the table that matches the property being read.
 */
using System;
using System.Data;
using System.Collections;
using Ctrl;
using OTH.Entity;

namespace DataAccessV2
{
    public class PhanQuyenND : IEntity
    {

        #region Khai báo
        private Decimal _MaNhom = 0;
        private string _TenNhom = "";
        private string _StrMaNhom = "";
        private bool _Admin = false;
        private string _TaiKhoan = "";
        private string _DienGiai = "";
        private decimal _Hrm = 0;
        /// <summary>
        /// Edited rows: permission columns plus chucnang for NoiDungChinh, or a taikhoan column for
        /// NoiDungChinhAddTK.
        /// </summary>
        private DataTable _dtCapNhat;
        private DataTable _dtChinh;
        /// <summary>
        /// Stored account names as keys; only the keys are read.
        /// </summary>
        private Hashtable _htChinh;
        #endregion

        #region Thuộc tính
        /// <summary>
        /// Mã nhóm
        /// </summary>
        public decimal MaNhom { get => _MaNhom; set => _MaNhom = value; }
        /// <summary>
        /// Tên nhóm
        /// </summary>
        public string TenNhom { get => _TenNhom; set => _TenNhom = value; }
        /// <summary>
        /// Chuỗi mã nhóm
        /// </summary>
        public string StrMaNhom { get => _StrMaNhom; set => _StrMaNhom = value; }
        /// <summary>
        /// Admin
        /// </summary>
        public bool Admin { get => _Admin; set => _Admin = value; }
        /// <summary>
        /// Tài khoản
        /// </summary>
        public string TaiKhoan { get => _TaiKhoan; set => _TaiKhoan = value; }
        /// <summary>
        /// Diễn giải 
        /// </summary>
        public string DienGiai { get => _DienGiai; set => _DienGiai = value; }
        public decimal Hrm { get => _Hrm; set => _Hrm = value; }
        public DataTable dtCapNhat { get => _dtCapNhat; set => _dtCapNhat = value; }
        public DataTable dtChinh { get => _dtChinh; set => _dtChinh = value; }
        public Hashtable htChinh { get => _htChinh; set => _htChinh = value; }
        #endregion

        #region Tham số
        /// <summary>
        /// Nội dung chỉnh 
        /// </summary>
        public string NoiDungChinh
        {
            get
            {
                string d = "";
                string d1 = "";
                // Rows are matched by position, not by key: row i of dtCapNhat is compared with
                // row i of dtChinh. Both tables must therefore list the same modules in the same
                // order, and dtChinh needs at least as many rows.
                if (_dtCapNhat != null && _dtChinh != null)
                {
                    for (int i = 0; i < _dtCapNhat.Rows.Count; i++)
                    {
                        d1 = "";
                        d1 += Other.GetDiff(_dtChinh.Rows[i]["xem"]?.ToString() ?? "", _dtCapNhat.Rows[i]["xem"]?.ToString() ?? "", "Xem");
                        d1 += Other.GetDiff(_dtChinh.Rows[i]["nhap"]?.ToString() ?? "", _dtCapNhat.Rows[i]["nhap"]?.ToString() ?? "", "Nhập");
                        d1 += Other.GetDiff(_dtChinh.Rows[i]["xuat"]?.ToString() ?? "", _dtCapNhat.Rows[i]["xuat"]?.ToString() ?? "", "Xuất");
                        d1 += Other.GetDiff(_dtChinh.Rows[i]["xoa"]?.ToString() ?? "", _dtCapNhat.Rows[i]["xoa"]?.ToString() ?? "", "Xóa");
                        d1 += Other.GetDiff(_dtChinh.Rows[i]["chinh"]?.ToString() ?? "", _dtCapNhat.Rows[i]["chinh"]?.ToString() ?? "", "Chỉnh");
                        d1 += Other.GetDiff(_dtChinh.Rows[i]["admin"]?.ToString() ?? "", _dtCapNhat.Rows[i]["admin"]?.ToString() ?? "", "Admin");
                        d1 += Other.GetDiff(_dtChinh.Rows[i]["fullcontrol"]?.ToString() ?? "", _dtCapNhat.Rows[i]["fullcontrol"]?.ToString() ?? "", "Full");
                        // d1 stays empty only when every GetDiff call for the row returned an
                        // empty string, and such rows add nothing. The first reported module gets
                        // no leading newline and later ones do, giving "- Module A:<diffs>. \n-
                        // Module B:<diffs>. ".
                        if (d1 != "")
                        {
                            if (d == "") { d1 = "- Module " + _dtCapNhat.Rows[i]["chucnang"]?.ToString() + ":" + d1 + ". "; }
                            else { d1 = "\n- Module " + _dtCapNhat.Rows[i]["chucnang"]?.ToString() + ":" + d1 + ". "; }

                        }
                        d += d1;
                    }
                }
                return d;
            }
        }
        public string NoiDungChinhAddTK
        {
            get
            {
                string d = "";
                string them = "", xoa = "";
                // The copy is cloned so that removing matched accounts leaves htChinh intact;
                // htChinh must be set before this getter runs, since Clone is called on it
                // unconditionally.
                Hashtable htConLai = (Hashtable)_htChinh.Clone();
                if (_dtCapNhat != null && _dtCapNhat.Rows.Count > 0)
                {
                    string a = "";
                    for (int i = 0; i < _dtCapNhat.Rows.Count; i++)
                    {
                        a =  _dtCapNhat.Rows[i]["taikhoan"]?.ToString()  ?? "";
                        // Matching is exact and case-sensitive. Example: stored keys {u1, u2} with
                        // edited rows u1 and u3 strikes off u1, adds u3 and leaves u2, giving
                        // "Nhóm [X]: \n- Thêm tài khoản: u3\n- Xóa tài khoản: u2".
                        if (htConLai.Contains(a) )
                        { htConLai.Remove(a); }
                        else { them += a + ","; }
                    }
                }
                // Remaining keys had no edited row and are listed in hash table order; each gets a
                // trailing comma that Remove drops below.
                if (htConLai.Count > 0)
                {
                    foreach (DictionaryEntry item in htConLai)
                    {
                        xoa += item.Key?.ToString()   + ",";
                    }
                }
                if (them.Length > 0)
                {
                    d = "Nhóm [" + _TenNhom + "]: \n";
                    them = "- Thêm tài khoản: " + them.Remove(them.Length - 1, 1);
                    d += them;
                }
                if (xoa.Length>0)
                {
                    if (d == "") { d = "Nhóm [" + _TenNhom + "]:"; }
                    xoa = "\n- Xóa tài khoản: " + xoa.Remove(xoa.Length - 1, 1);
                    d += xoa;
                }
                return d;
            }
        }
        #endregion
    }
}
