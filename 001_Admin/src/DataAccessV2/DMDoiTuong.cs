/*
 * Holds one DMDoiTuong record and produces two change summaries. NoiDungChinh compares scalar
 * fields against the stored row in drChinh, starting from the MaDT header. NoiDungChinhKhoCP
 * compares a list of khocp entries. In it, htChinh maps each stored khocp key to a "._."-joined
 * text of description, ngoaitru and noitru, while dtCapNhat holds the edited rows. The result
 * reports added, removed and changed entries, so htChinh and dtCapNhat must both be filled before
 * NoiDungChinhKhoCP is read.
 */
using System;
using System.Data;
using System.Collections;
using Ctrl;
using OTH.Entity;

namespace DataAccessV2
{
    public class DMDoiTuong : IEntity
    {

        #region Khai báo 
        private DataRow _drChinh;
        private DataTable _dtChinh;
        private DataTable _dtCapNhat;
        /// <summary>
        /// Stored khocp entries keyed by khocp code; after "._." becomes "/", each value splits
        /// into [0] description, [1] ngoaitru and [2] noitru.
        /// </summary>
        private Hashtable _htChinh;

        private string _MaDT = "";
        private string _TenDT = "";
        private decimal _TienCK = 0;
        private decimal _TienCKDV = 0;
        private decimal _TienSKB = 0;
        private decimal _CoThe = 0;
        private decimal _KTTCK = 0;
        private decimal fKTDongChiTra01 = 0;
        private decimal fSdnguonkhac = 0;

        private decimal _BHYT = 0;
        private string _TenBHYT = "";

        private string _Ma_Medisoft = "";
        private string _MaCLS = "";
        private string _TenCLS = "";
        #endregion

        #region Thuộc tính
        public string MaDT { get => _MaDT; set => _MaDT = value; }
        public string TenDT { get => _TenDT; set => _TenDT = value; }
        public decimal TienCK { get => _TienCK; set => _TienCK = value; }
        public decimal TienCKDV { get => _TienCKDV; set => _TienCKDV = value; }
        public decimal TienSKB { get => _TienSKB; set => _TienSKB = value; }
        public decimal CoThe { get => _CoThe; set => _CoThe = value; }
        public decimal KTTCK { get => _KTTCK; set => _KTTCK = value; }
        public decimal KTDongChiTra01 { get => fKTDongChiTra01; set => fKTDongChiTra01 = value; }
        public decimal Sdnguonkhac { get => fSdnguonkhac; set => fSdnguonkhac = value; }
        public decimal BHYT { get => _BHYT; set => _BHYT = value; }
        public string TenBHYT { get => _TenBHYT; set => _TenBHYT = value; }

        public string Ma_Medisoft { get => _Ma_Medisoft; set => _Ma_Medisoft = value; }
        public string MaCLS { get => _MaCLS; set => _MaCLS = value; }
        public string TenCLS { get => _TenCLS; set => _TenCLS = value; }

        public DataRow drChinh { get => _drChinh; set => _drChinh = value; }
        public DataTable dtChinh { get => _dtChinh; set => _dtChinh = value; }
        public DataTable dtCapNhat { get => _dtCapNhat; set => _dtCapNhat = value; }
        public Hashtable htChinh { get => _htChinh; set => _htChinh = value; }
        #endregion

        #region Enum 
        #endregion

        #region Tham số 
        /// <summary>
        /// string qui đổi từ decimal -> true/false
        /// </summary>
        public string StrCoThe { get { if (_CoThe == 0) return "false"; else return "true"; } }

        public string NoiDungChinh
        {
            get
            {
                string d = "Mã đối tượng: " + _MaDT;
                if (_drChinh != null)
                {
                    d += Other.GetDiff(_drChinh["tendt"]?.ToString() ?? "", _TenDT, "Tên đối tượng"); 
                    d += Other.GetDiff(_drChinh["tenbhyt"]?.ToString() ?? "", _TenBHYT, "Loại"); 
                    d += Other.GetDiff(_drChinh["ma_medisoft"]?.ToString() ?? "", _Ma_Medisoft, "Mã Quadero");
                    // StrCoThe gives "false" for a zero CoThe and "true" otherwise, so that text
                    // is what meets the row's cothe column.
                    d += Other.GetDiff(_drChinh["cothe"]?.ToString() ?? "", StrCoThe, "Có thẻ");
                    d += Other.GetDiff(_drChinh["macls"]?.ToString() ?? "", _MaCLS, "Mã CLS");
                    d += Other.GetDiff(_drChinh["tencls"]?.ToString() ?? "", _TenCLS, "Tên CLS");
                }
                return d;
            }
        }

        public string NoiDungChinhKhoCP
        {
            get
            {
                string d = "";
                string them = "", xoa = "", chinh = "";
                // Works on a shallow copy, so striking off matched keys leaves htChinh unchanged;
                // whatever keys remain after the loop are the removed entries.
                Hashtable htConLai = (Hashtable)_htChinh.Clone();
                if (_dtCapNhat != null && _dtCapNhat.Rows.Count > 0)
                {
                    string a = "";
                    for (int i = 0; i < _dtCapNhat.Rows.Count; i++)
                    {
                        // Text kept in case this row turns out to be new, in the form
                        // "[khocp]diengiai(Ngoại trú: x. Nội trú: y)".
                        a = "[" + _dtCapNhat.Rows[i]["khocp"]?.ToString()  + "]" + _dtCapNhat.Rows[i]["diengiai"]?.ToString()  +
                            "(Ngoại trú: " + _dtCapNhat.Rows[i]["ngoaitru"]?.ToString()  + ". Nội trú: " + _dtCapNhat.Rows[i]["noitru"]?.ToString()  + ")";
                        // A khocp found in both is checked for changed values and then struck off
                        // the copy; one found only in dtCapNhat goes to the added list.
                        if (htConLai.Contains(_dtCapNhat.Rows[i]["khocp"]?.ToString()  ?? ""))
                        {
                            string aa = (htConLai[_dtCapNhat.Rows[i]["khocp"]?.ToString()  ?? ""]?.ToString()  ?? "").Replace("._.", "/");
                            // Example: stored "Kho A._.1._.0" becomes "Kho A/1/0"; with row
                            // ngoaitru 1 and noitru 1 the noitru part differs, so the entry is
                            // listed with "Ngoại trú: 1->1. Nội trú: 0->1". Both parts are
                            // lowercased first, so "True" against "true" is not a change.
                            if ((aa.Split('/')[1] ?? "").ToLower() != (_dtCapNhat.Rows[i]["ngoaitru"]?.ToString()  ?? "").ToLower() || (aa.Split('/')[2] ?? "").ToLower() != (_dtCapNhat.Rows[i]["noitru"]?.ToString()  ?? "").ToLower())
                            {
                                chinh += "[" + _dtCapNhat.Rows[i]["khocp"]?.ToString()  + "]" + _dtCapNhat.Rows[i]["diengiai"]?.ToString()  +
                                   "(Ngoại trú: " + aa.Split('/')[1] + "->" + _dtCapNhat.Rows[i]["ngoaitru"]?.ToString()  + ". Nội trú: " + aa.Split('/')[2] + "->" + _dtCapNhat.Rows[i]["noitru"]?.ToString()  + "),";
                            }
                            htConLai.Remove(_dtCapNhat.Rows[i]["khocp"]?.ToString()  ?? "");
                        }
                        else { them += a + ","; }
                    }
                }
                // Keys left in the copy had no row in dtCapNhat, so they are reported as removed,
                // in hash table order rather than row order.
                if (htConLai.Count > 0)
                {
                    foreach (DictionaryEntry item in htConLai)
                    {
                        string a = item.Value.ToString().Replace("._.", "/");
                        xoa += "[" + item.Key?.ToString()  + "]" + a.Split('/')[0] + "(Ngoại trú: " + a.Split('/')[1] + ". Nội trú: " + a.Split('/')[2] + ") ,";
                    }
                }
                // Each list ends with a trailing comma that Remove strips. Whichever list is
                // non-empty first writes the "Đối tượng [TenDT]:" header, and only the added list
                // puts a newline in the header; the other two lists start their own line with
                // "\n". With no differences at all, the result is an empty string.
                if (them.Length > 0)
                {
                    d = "Đối tượng [" + _TenDT + "]: \n";
                    them = "- Thêm: " + them.Remove(them.Length - 1, 1);
                    d += them;
                }
                if (xoa.Length > 0)
                {
                    if (d == "") { d = "Đối tượng [" + _TenDT + "]:"; }
                    xoa = "\n- Xóa: " + xoa.Remove(xoa.Length - 1, 1);
                    d += xoa;
                }
                if (chinh.Length > 0)
                {
                    if (d == "") { d = "Đối tượng [" + _TenDT + "]:"; }
                    chinh = "\n- Chỉnh: " + chinh.Remove(chinh.Length - 1, 1);
                    d += chinh;
                }
                return d;
            }
        }
        #endregion
    }
}
