/*
 * Bundles one report-condition object, an optional parameter hashtable and a fixed set of entity
 * objects into a single IEntity, so they can be passed around together through plain get/set
 * properties. Every entity field is created by its initializer when RptAdmin is constructed, so
 * reading a property returns a usable instance. The hashtable starts null until a caller assigns
 * one. GetDiff is the only logic here: it turns a before/after pair into a text fragment for
 * change descriptions.
 */
using System;
using System.Collections;
using System.Windows.Forms;
namespace DataAccessV2
{
    public class RptAdmin : IEntity
    {
        /// <summary>
        /// Has no initializer, so htThamSo returns null until a caller sets it; code reading it
        /// must assign it first or check for null.
        /// </summary>
        private Hashtable _htThamSo;
        /// <summary>
        /// Created eagerly, like every field below, so each property returns a live object from the
        /// start. The setters replace the reference with no null check, so assigning null makes
        /// later reads return null.
        /// </summary>
        private RptCondition _rptCondition = new RptCondition();
        private NKHeThong _NKHeThong = new NKHeThong();
        private MoKhoaCT _MoKhoaCT = new MoKhoaCT();
        private DMNhanVien _DMNhanVien = new DMNhanVien();
        private DMBenhVien _DMBenhVien = new DMBenhVien();
        private DMDanToc _DMDanToc = new DMDanToc();
        private DMCongViecPTTT _DMCongViecPTTT = new DMCongViecPTTT();
        private DMLoaiCLS _DMLoaiCLS = new DMLoaiCLS();
        private DMMaHoaCK917 _DMMaHoaCK917 = new DMMaHoaCK917();
        private DMPLBenh _DMPLBenh = new DMPLBenh();
        private DMKhoa _DMKhoa = new DMKhoa();
        private DMPhongKham _DMPhongKham = new DMPhongKham();
        private DMMayTinh _DMMayTinh = new DMMayTinh();
        private DMDiaPhuong _DMDiaPhuong = new DMDiaPhuong();
        private PhanQuyenND _PhanQuyenND = new PhanQuyenND();
        private DMDoiTuong _DMDoiTuong = new DMDoiTuong();
        private DMChuCai _DMChuCai = new DMChuCai();
        private ThamSo _ThamSo = new ThamSo();
        private SystemHT _SystemHT = new SystemHT();
        private CTBoCLS _CTBoCLS = new CTBoCLS();
        private DMTheBHYT _DMTheBHYT = new DMTheBHYT();
        private DMSoYTe _DMSoYTe = new DMSoYTe();
        private DMNhomICD _DMNhomICD = new DMNhomICD();
        private DMICD _DMICD = new DMICD();
        private ChonICDKhoa _ChonICDKhoa = new ChonICDKhoa();
        private ChonICDBacSi _ChonICDBacSi = new ChonICDBacSi();
        private NgayLV _NgayLV = new NgayLV();
        private ThangLV _ThangLV = new ThangLV();
        private DMKetQua _DMKetQua = new DMKetQua();
        /// <summary>
        /// Left empty because all setup happens in the field initializers above.
        /// </summary>
        public RptAdmin() { }
        public RptCondition rptCondition { get { return _rptCondition; } set { _rptCondition = value; } }
        public System.Collections.Hashtable htThamSo { get { return _htThamSo; } set { _htThamSo = value; } }
        public NKHeThong NKHeThong { get { return _NKHeThong; } set { _NKHeThong = value; } }
        public MoKhoaCT MoKhoaCT { get { return _MoKhoaCT; } set { _MoKhoaCT = value; } }
        public DMNhanVien DMNhanVien { get { return _DMNhanVien; } set { _DMNhanVien = value; } }
        public DMBenhVien DMBenhVien { get { return _DMBenhVien; } set { _DMBenhVien = value; } }
        public DMDanToc DMDanToc { get { return _DMDanToc; } set { _DMDanToc = value; } }
        public DMCongViecPTTT DMCongViecPTTT { get { return _DMCongViecPTTT; } set { _DMCongViecPTTT = value; } }
        public DMLoaiCLS DMLoaiCLS { get { return _DMLoaiCLS; } set { _DMLoaiCLS = value; } }
        public DMMaHoaCK917 DMMaHoaCK917 { get { return _DMMaHoaCK917; } set { _DMMaHoaCK917 = value; } }
        public DMPLBenh DMPLBenh { get { return _DMPLBenh; } set { _DMPLBenh = value; } }
        public DMKhoa DMKhoa { get { return _DMKhoa; } set { _DMKhoa = value; } }
        public DMPhongKham DMPhongKham { get { return _DMPhongKham; } set { _DMPhongKham = value; } }
        public DMMayTinh DMMayTinh { get { return _DMMayTinh; } set { _DMMayTinh = value; } }
        public DMDiaPhuong DMDiaPhuong { get { return _DMDiaPhuong; } set { _DMDiaPhuong = value; } }
        public PhanQuyenND PhanQuyenND { get { return _PhanQuyenND; } set { _PhanQuyenND = value; } }
        public DMDoiTuong DMDoiTuong { get { return _DMDoiTuong; } set { _DMDoiTuong = value; } }
        public DMChuCai DMChuCai { get { return _DMChuCai; } set { _DMChuCai = value; } }
        public ThamSo ThamSo { get { return _ThamSo; } set { _ThamSo = value; } }
        public SystemHT SystemHT { get { return _SystemHT; } set { _SystemHT = value; } }
        public CTBoCLS CTBoCLS { get { return _CTBoCLS; } set { _CTBoCLS = value; } }
        public DMTheBHYT DMTheBHYT { get { return _DMTheBHYT; } set { _DMTheBHYT = value; } }
        public DMSoYTe DMSoYTe { get { return _DMSoYTe; } set { _DMSoYTe = value; } }
        public DMNhomICD DMNhomICD     { get { return _DMNhomICD; }     set { _DMNhomICD = value; } }
        public DMICD DMICD       { get { return _DMICD; }       set { _DMICD = value; } }
        public ChonICDKhoa ChonICDKhoa { get { return _ChonICDKhoa; } set { _ChonICDKhoa = value; } }
        public ChonICDBacSi ChonICDBacSi { get { return _ChonICDBacSi; } set { _ChonICDBacSi = value; } }
        public NgayLV NgayLV { get { return _NgayLV; } set { _NgayLV = value; } }
        public ThangLV ThangLV { get { return _ThangLV; } set { _ThangLV = value; } }
        public DMKetQua DMKetQua { get { return _DMKetQua; } set { _DMKetQua = value; } }
        /// <summary>
        /// Compares the two values ignoring surrounding whitespace and letter case. On a difference
        /// it returns ". title[before-&gt;after]", built from the untouched inputs; otherwise it
        /// returns the empty string. Example: pTruoc "A", pSau "B" and pTieuDe "X" give ".
        /// X[A-&gt;B]", while " abc" against "ABC" gives "". The leading ". " lets several results
        /// be appended one after another into one sentence. A null argument makes Trim throw.
        /// </summary>
        public string GetDiff(string pSau, string pTruoc, string pTieuDe)
        {
            if(pSau.Trim().ToUpper() != pTruoc.Trim().ToUpper())
                return ". " + pTieuDe + "[" + pTruoc + "->" + pSau + "]";
            else
                return "";
        }
    }
    
}
