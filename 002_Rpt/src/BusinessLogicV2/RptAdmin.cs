/*
 * Acts as a facade in which each member calls the one adapter in objRptAdminAd, and most calls
 * hand over objRptAdmin as their only input. A caller therefore sets values on rpt first and then
 * invokes a parameterless Get, Them, CapNhat or Xoa method, which sees whatever rpt holds at that
 * moment. The constructor fills rpt.htThamSo once. TenSYT, TenBV and DiaChiBV read that cached
 * table until LoadThamSoHT refills it. Some members skip rpt and take explicit arguments or
 * DataRows instead. The Check helpers turn adapter string lookups into booleans.
 */
using System;
using DataAccessV2;
using System.Data;

namespace BusinessLogicV2
{
    /// <summary>
    /// One instance owns one parameter object, so any two callers sharing an instance also share
    /// every value either of them sets on rpt.
    /// </summary>
    public class RptAdmin
    {
        /// <summary>
        /// Performs every query and update made by this class; this class never reassigns it.
        /// </summary>
        protected DataAccessV2.AdaptersV2.RptAdmin objRptAdminAd = new DataAccessV2.AdaptersV2.RptAdmin();
        /// <summary>
        /// Holds the state that most adapter calls receive. Field initializers run before the
        /// constructor body, so this object already exists when the constructor fills its htThamSo.
        /// </summary>
        protected DataAccessV2.RptAdmin objRptAdmin = new DataAccessV2.RptAdmin();

        public RptAdmin()
        {
            // The table is loaded here and in LoadThamSoHT and nowhere else in this class. The
            // three name properties read whatever this load produced.
            objRptAdmin.htThamSo = objRptAdminAd.GetHtThamSo();
        }

        public DateTime DateSYS
        {
            // Calls the adapter on every read and keeps nothing, so two reads in a row can return
            // different values.
            get { return objRptAdminAd.DateSYS(); }
        }

        /// <summary>
        /// Returns the shared object itself, and values set through it are what the parameterless
        /// calls hand to the adapter. Assigning a new object swaps the state for all later calls.
        /// The name properties then read the new object's htThamSo, not the table the constructor
        /// loaded.
        /// </summary>
        public DataAccessV2.RptAdmin rpt
        {
            get { return objRptAdmin; }
            set { objRptAdmin = value; }
        }

        public string TenSYT
        {
            // A null value for the key gives an empty string instead of calling ToString on null.
            // The key is looked up twice per read.
            get { return this.rpt.htThamSo["tensyt"] != null ? this.rpt.htThamSo["tensyt"].ToString() : ""; }
        }

        public string TenBV
        {
            get { return this.rpt.htThamSo["tenbv"] != null ? this.rpt.htThamSo["tenbv"].ToString() : ""; }
        }

        public string DiaChiBV
        {
            get { return this.rpt.htThamSo["diachi"] != null ? this.rpt.htThamSo["diachi"].ToString() : ""; }
        }

        /// <summary>
        /// Hands back the adapter's array unchanged; this layer checks neither its length nor its
        /// order.
        /// </summary>
        public DateTime[] GetSandEofMonth()
        {
            return objRptAdminAd.GetSandEofMonth(objRptAdmin);
        }

        /// <summary>
        /// The rows returned depend on values already set on rpt, because rpt is the only input
        /// passed. This holds for every parameterless Get method below.
        /// </summary>
        public DataTable NhatKyChung()
        {
            return objRptAdminAd.NhatKyChung(objRptAdmin);
        }

        public DataTable MoKhoaCTThuChi()
        {
            return objRptAdminAd.MoKhoaCTThuChi(objRptAdmin);
        }

        /// <summary>
        /// Passes the caller's row next to rpt. DataRow is a reference type, so any change the
        /// adapter makes to the row is visible to the caller afterward.
        /// </summary>
        public void SetMoKhoaCT(DataRow dr)
        {
            objRptAdminAd.SetMoKhoaCT(objRptAdmin,dr);
        }

        public void SetNgayCT(DataRow dr)
        {
            objRptAdminAd.SetNgayCT(objRptAdmin,dr);
        }

        public DataTable MoKhoaCTMed()
        {
            return objRptAdminAd.MoKhoaCTMed(objRptAdmin);
        }

        public void SetMoKhoaCTMed(DataRow dr)
        {
            objRptAdminAd.SetMoKhoaCTMed(objRptAdmin, dr);
        }

        public DataTable MoKhoaCTNTCC()
        {
            return objRptAdminAd.MoKhoaCTNTCC(objRptAdmin);
        }

        public DataTable MoKhoaPhieu01ONLYTuTruc()
        {
            return objRptAdminAd.MoKhoaPhieu01ONLYTuTruc(objRptAdmin);
        }

        /// <summary>
        /// Takes both keys as arguments and ignores rpt, so it needs no setup on the shared object.
        /// </summary>
        public bool CheckInPhieu01(string pMaBN, string pMaKB)
        {
            return objRptAdminAd.CheckInPhieu01(pMaBN, pMaKB);
        }

        /// <summary>
        /// Year and month arrive as strings and pass through unchanged; no parsing or range check
        /// happens here.
        /// </summary>
        public bool CheckKhoaNgayLV(string pNamKT, string pThangKT,DateTime pNgayLV)
        {
            return objRptAdminAd.CheckKhoaNgayLV(pNamKT, pThangKT, pNgayLV);
        }

        /// <summary>
        /// Takes the same three arguments as CheckKhoaNgayLV, but it is a separate adapter call.
        /// Using both means two calls.
        /// </summary>
        public string CheckStrKhoaNgayLV(string pNamKT, string pThangKT, DateTime pNgayLV)
        {
            return objRptAdminAd.CheckStrKhoaNgayLV(pNamKT, pThangKT, pNgayLV);
        }

        public void SetMoKhoaCTNTCC(DataRow dr)
        {
            objRptAdminAd.SetMoKhoaCTNTCC(objRptAdmin, dr);
        }

        public void SetMoKhoaPhieu01ONLYTuTruc(DataRow dr)
        {
            objRptAdminAd.SetMoKhoaPhieu01ONLYTuTruc(objRptAdmin, dr);
        }

        ///   PHẦN ADMIN   ///

        //Danh mục nhân viên
        public DataTable GetDsNhanVien()
        {
            return objRptAdminAd.GetDsNhanVien(objRptAdmin);
        }

        /// <summary>
        /// Update, insert, delete and ResetPassword all read their target only from rpt. Values
        /// left there from an earlier call are reused unless the caller overwrites them first.
        /// </summary>
        public void CapNhatDMNhanVien()
        {
            objRptAdminAd.CapNhatDMNhanVien(objRptAdmin);
        }

        public void ThemDMNhanVien()
        {
            objRptAdminAd.ThemDMNhanVien(objRptAdmin);
        }

        public void XoaNhanVien()
        {
            objRptAdminAd.XoaNhanVien(objRptAdmin);
        }

        public void ResetPassword()
        {
            objRptAdminAd.ResetPassword(objRptAdmin);
        }

        /// <summary>
        /// Each read calls the adapter and nothing is held. Copy it to a local if the value must
        /// stay fixed across several steps.
        /// </summary>
        public string MaxMNV
        {
            get { return objRptAdminAd.GetMaxMaNV(); }
        }

        /// <summary>
        /// Turns the name lookup into a flag that is false only when the adapter returns exactly
        /// the empty string. For example, a lookup giving "" yields false, and a lookup giving any
        /// name yields true. The seven Check methods below use the same exact comparison.
        /// </summary>
        public bool CheckLoaiNV(string pLoai)
        {
            if (objRptAdminAd.GetTenLoaiNV(pLoai) == "")
                return false;
            else
                return true;
        }

        public bool CheckChucVu(string pChucVu)
        {
            if (objRptAdminAd.GetTenChucVu(pChucVu) == "")
                return false;
            else
                return true;
        }

        public bool CheckTrinhDo(string pTrinhDo)
        {
            if (objRptAdminAd.GetTenTrinhDo(pTrinhDo) == "")
                return false;
            else
                return true;
        }

        public bool CheckChuyenKhoa(string pChuyenKhoa)
        {
            if (objRptAdminAd.GetTenChuyenKhoa(pChuyenKhoa) == "")
                return false;
            else
                return true;
        }

        public bool CheckDonVi(string pDonVi)
        {
            if (objRptAdminAd.GetTenDonVi(pDonVi) == "")
                return false;
            else
                return true;
        }

        public bool CheckTrangThai(string pTrangThai)
        {
            if (objRptAdminAd.GetTenTrangThai(pTrangThai) == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Uses GetMaNV instead of a name lookup, but the same empty-string test decides the
        /// result.
        /// </summary>
        public bool CheckMaNV(string pMaNV)
        {
            if (objRptAdminAd.GetMaNV(pMaNV) == "")
                return false;
            else
                return true;
        }

        public bool CheckTaiKhoan(string pTaiKhoan)
        {
            if (objRptAdminAd.GetTaiKhoan(pTaiKhoan) == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the same lookup that CheckLoaiNV tests. A caller needing both the flag and the
        /// name can call this once and compare with "" itself, which saves a second adapter call.
        /// </summary>
        public string TenLoaiNV(string pLoai)
        {
            return objRptAdminAd.GetTenLoaiNV(pLoai);
        }

        public string TenChucVu(string pChucVu)
        {
            return objRptAdminAd.GetTenChucVu(pChucVu);
        }

        public string TenTrinhDo(string pTrinhDo)
        {
            return objRptAdminAd.GetTenTrinhDo(pTrinhDo);
        }

        public string TenChuyenKhoa(string pChuyenKhoa)
        {
            return objRptAdminAd.GetTenChuyenKhoa(pChuyenKhoa);
        }

        public string TenDonVi(string pDonVi)
        {
            return objRptAdminAd.GetTenDonVi(pDonVi);
        }

        public string TenTrangThai(string pTrangThai)
        {
            return objRptAdminAd.GetTenTrangThai(pTrangThai);
        }

        public string GetMayTinh(string pTenMayTinh)
        {
            return objRptAdminAd.GetMayTinh(pTenMayTinh);
        }

        //Danh mục Tỉnh - Huyện - Xã
        public string GetTenHuyen(string pMaHuyen, string pMaTinh)
        {
            // pMaHuyen comes before pMaTinh. Both are strings, so swapping them still compiles.
            return objRptAdminAd.GetTenHuyen(pMaHuyen, pMaTinh);
        }

        public string GetTenTinh(string pMaTinh)
        {
            return objRptAdminAd.GetTenTinh(pMaTinh);
        }

        public string GetTenXa(string pMaXa)
        {
            return objRptAdminAd.GetTenXa(pMaXa);
        }

        /// <summary>
        /// Returns a string rather than a bool, so the caller decides which result means the code
        /// exists.
        /// </summary>
        public string GetExistXa(string pMaHuyen)
        {
            return objRptAdminAd.GetExistXa(pMaHuyen);
        }

        /// <summary>
        /// Builds one DataSet from five queries, in the order loainv, macv, matd, mack, madv.
        /// Callers can reach each table by that name or by position 0 to 4.
        /// </summary>
        public DataSet GetDmNhanVienMau()
        {
            DataSet ds = new DataSet();
            // Reassigning dt later leaves this table in the set, because Tables.Add keeps its own
            // reference.
            DataTable dt = objRptAdminAd.GetTable("select * from current.dmloainv");
            // Naming each table before it is added keeps the names distinct, because the DataSet's
            // table collection throws DuplicateNameException on a repeated name. If GetTable
            // returned null, this assignment would throw NullReferenceException.
            dt.TableName = "loainv";
            ds.Tables.Add(dt);

            dt = objRptAdminAd.GetTable("select * from current.dmchucvu");
            dt.TableName = "macv";
            ds.Tables.Add(dt);

            dt = objRptAdminAd.GetTable("select * from current.dmtrinhdo");
            dt.TableName = "matd";
            ds.Tables.Add(dt);

            dt = objRptAdminAd.GetTable("select * from current.dmchuyenkhoa");
            dt.TableName = "mack";
            ds.Tables.Add(dt);

            // This is the only query of the five with a filter, so madv holds just the rows where
            // loaidv = 1.
            dt = objRptAdminAd.GetTable("select * from current.dmdonvi where loaidv = 1");
            dt.TableName = "madv";
            ds.Tables.Add(dt);
            return ds;
        }

        //Danh mục bệnh viện
        public DataTable GetDsBenhVien()
        {
            // The Get, Them, CapNhat and Xoa groups from here on pass only rpt, so each one
            // expects the record values to be set on it beforehand.
            return objRptAdminAd.GetDsBenhVien(objRptAdmin);
        }

        public void ThemDMBenhVien()
        {
            objRptAdminAd.ThemDMBenhVien(objRptAdmin);
        }

        public void CapNhatDMBenhVien()
        {
            objRptAdminAd.CapNhatDMBenhVien(objRptAdmin);
        }

        public void XoaDMBenhVien()
        {
            objRptAdminAd.XoaDMBenhVien(objRptAdmin);
        }

        //Danh mục Dân tộc
        public DataTable GetDsDanToc()
        {
            return objRptAdminAd.GetDsDanToc(objRptAdmin);
        }

        public void ThemDMDanToc()
        {
            objRptAdminAd.ThemDMDanToc(objRptAdmin);
        }

        public void CapNhatDMDanToc()
        {
            objRptAdminAd.CapNhatDMDanToc(objRptAdmin);
        }

        public void XoaDMDanToc()
        {
            objRptAdminAd.XoaDMDanToc(objRptAdmin);
        }

        //Danh mục CongViecPTTT
        public DataTable GetDsCongViecPTTT()
        {
            return objRptAdminAd.GetDsCongViecPTTT(objRptAdmin);
        }

        public void ThemDMCongViecPTTT()
        {
            objRptAdminAd.ThemDMCongViecPTTT(objRptAdmin);
        }

        public void CapNhatDMCongViecPTTT()
        {
            objRptAdminAd.CapNhatDMCongViecPTTT(objRptAdmin);
        }

        public void XoaDMCongViecPTTT()
        {
            objRptAdminAd.XoaDMCongViecPTTT(objRptAdmin);
        }

        //Danh mục Loại cận lâm sàng
        public DataTable GetDsLoaiCLS()
        {
            return objRptAdminAd.GetDsLoaiCLS(objRptAdmin);
        }

        public DataTable GetDsKhoCLS()
        {
            return objRptAdminAd.GetDsKhoCLS(objRptAdmin);
        }

        /// <summary>
        /// Is a separate adapter call from GetDsKhoCLS. This layer adds no filtering, so any
        /// difference between the two lists comes from the adapter.
        /// </summary>
        public DataTable GetDsKhoCLSCK917()
        {
            return objRptAdminAd.GetDsKhoCLSCK917(objRptAdmin);
        }

        public void ThemDMLoaiCLS()
        {
            objRptAdminAd.ThemDMLoaiCLS(objRptAdmin);
        }

        public void CapNhatDMLoaiCLS()
        {
            objRptAdminAd.CapNhatDMLoaiCLS(objRptAdmin);
        }
        //Danh mục mã hóa ck917
        public DataTable GetDsMaHoaCK917() { return objRptAdminAd.GetDsMaHoaCK917(objRptAdmin); }

        /// <summary>
        /// Is distinct from GetDsKhoCLSCK917 above, and each maps to its own adapter method.
        /// </summary>
        public DataTable GetDsKhoCLS917() { return objRptAdminAd.GetDsKhoCLS917(objRptAdmin); }

        public void ThemDMMaHoaCK917() { objRptAdminAd.ThemDMMaHoaCK917(objRptAdmin); }

        public void CapNhatDMMaHoaCK917() { objRptAdminAd.CapNhatDMMaHoaCK917(objRptAdmin); }

        public void XoaDMMaHoaCK917() { objRptAdminAd.XoaDMMaHoaCK917(objRptAdmin); }

        public void XoaDMLoaiCLS()
        {
            objRptAdminAd.XoaDMLoaiCLS(objRptAdmin);
        }

        //Danh mục Phân loại bệnh nhân
        public DataTable GetDsPLBenh()
        {
            return objRptAdminAd.GetDsPLBenh(objRptAdmin);
        }

        public void ThemDMPLBenh()
        {
            objRptAdminAd.ThemDMPLBenh(objRptAdmin);
        }

        public void CapNhatDMPLBenh()
        {
            objRptAdminAd.CapNhatDMPLBenh(objRptAdmin);
        }

        public void XoaDMPLBenh()
        {
            objRptAdminAd.XoaDMPLBenh(objRptAdmin);
        }

        /// <summary>
        /// Forwards to the adapter's SuDungPLBenh, whose name lacks the DM in this method's name.
        /// </summary>
        public void SuDungDMPLBenh()
        {
            objRptAdminAd.SuDungPLBenh(objRptAdmin);
        }

        //Danh mục khoa
        public DataTable GetDsKhoa()
        {
            return objRptAdminAd.GetDsKhoa(objRptAdmin);
        }

        public void ThemDMKhoa()
        {
            objRptAdminAd.ThemDMKhoa(objRptAdmin);
        }

        public void CapNhatDMKhoa()
        {
            objRptAdminAd.CapNhatDMKhoa(objRptAdmin);
        }

        public void XoaDMKhoa()
        {
            objRptAdminAd.XoaDMKhoa(objRptAdmin);
        }

        /// <summary>
        /// iSuDung goes to the adapter as given, next to rpt; this layer places no limit on its
        /// value.
        /// </summary>
        public void SuDungDMKhoa(int iSuDung)
        {
            objRptAdminAd.SuDungDMKhoa(objRptAdmin, iSuDung);
        }

        //Danh mục phòng khám
        public DataTable GetDsPhongKham()
        {
            return objRptAdminAd.GetDsPhongKham(objRptAdmin);
        }

        public void ThemDMPhongKham()
        {
            objRptAdminAd.ThemDMPhongKham(objRptAdmin);
        }

        public void CapNhatDMPhongKham()
        {
            objRptAdminAd.CapNhatDMPhongKham(objRptAdmin);
        }

        public void XoaDMPhongKham()
        {
            objRptAdminAd.XoaDMPhongKham(objRptAdmin);
        }

        /// <summary>
        /// Follows the same pattern as SuDungDMKhoa, passing iSuDung through unchanged.
        /// </summary>
        public void SuDungDMPhongKham(int iSuDung)
        {
            objRptAdminAd.SuDungDMPhongKham(objRptAdmin, iSuDung);
        }

        //Danh mục Máy tính
        public DataTable GetDsMayTinh()
        {
            return objRptAdminAd.GetDsMayTinh(objRptAdmin);
        }

        public void ThemDMMayTinh()
        {
            objRptAdminAd.ThemDMMayTinh(objRptAdmin);
        }

        public void CapNhatDMMayTinh()
        {
            objRptAdminAd.CapNhatDMMayTinh(objRptAdmin);
        }

        public void XoaDMMayTinh()
        {
            objRptAdminAd.XoaDMMayTinh(objRptAdmin);
        }

        /// <summary>
        /// bResetDaCap is passed through unchanged next to rpt. Its effect depends only on the
        /// adapter.
        /// </summary>
        public void XoaTCDMMayTinh(bool bResetDaCap)
        {
            objRptAdminAd.XoaTCDMMayTinh(objRptAdmin, bResetDaCap);
        }

        public DataTable GetDsMayTinhW()
        {
            return objRptAdminAd.GetDsMayTinhW(objRptAdmin);
        }

        //Danh mục tỉnh
        public DataSet GetDsTenTinh()
        {
            // Returns a DataSet rather than a DataTable, so callers pick tables from it by index
            // or name.
            return objRptAdminAd.GetDsTenTinh(objRptAdmin);
        }

        public DataTable GetDsTenXa()
        {
            return objRptAdminAd.GetDsTenXa(objRptAdmin);
        }

        public void ThemDMTinh()
        {
            objRptAdminAd.ThemDMTinh(objRptAdmin);
        }

        public void CapNhatDMTinh()
        {
            objRptAdminAd.CapNhatDMTinh(objRptAdmin);
        }

        public void XoaDMTinh()
        {
            objRptAdminAd.XoaDMTinh(objRptAdmin);
        }

        //Danh mục xã
        public void ThemDMXa()
        {
            objRptAdminAd.ThemDMXa(objRptAdmin);
        }

        public void CapNhatDMXa()
        {
            objRptAdminAd.CapNhatDMXa(objRptAdmin);
        }

        public void XoaDMXa()
        {
            objRptAdminAd.XoaDMXa(objRptAdmin);
        }

        //Danh mục huyện
        public void ThemDMHuyen()
        {
            objRptAdminAd.ThemDMHuyen(objRptAdmin);
        }

        public void CapNhatDMHuyen()
        {
            objRptAdminAd.CapNhatDMHuyen(objRptAdmin);
        }

        public void XoaDMHuyen()
        {
            objRptAdminAd.XoaDMHuyen(objRptAdmin);
        }

        //Danh mục nhóm người dùng phân quyền người dùng

        public DataSet GetDsNhomND()
        {
            // Also returns a DataSet, unlike the DataTable getters around it.
            return objRptAdminAd.GetDsNhomND(objRptAdmin);
        }

        public DataTable GetDsQuyenNhom()
        {
            return objRptAdminAd.GetDsQuyenNhom(objRptAdmin);
        }

        public DataTable GetDsQuyenND()
        {
            return objRptAdminAd.GetDsQuyenND(objRptAdmin);
        }

        /// <summary>
        /// Reads everything from rpt, so the rights being saved must already be on it when this
        /// runs.
        /// </summary>
        public void CatNhatPhanQuyenND()
        {
            objRptAdminAd.CatNhatPhanQuyenND(objRptAdmin);
        }

        public DataTable GetDsTaiKhoan()
        {
            return objRptAdminAd.GetDsTaiKhoan(objRptAdmin);
        }

        public DataTable GetDsTenNhomND()
        {
            return objRptAdminAd.GetDsTenNhomND(objRptAdmin);
        }

        public DataTable GetDsTaiKhoanNhom()
        {
            return objRptAdminAd.GetDsTaiKhoanNhom(objRptAdmin);
        }

        public void CatNhatPhanQuyenNDAddTK()
        {
            objRptAdminAd.CatNhatPhanQuyenNDAddTK(objRptAdmin);
        }

        //Danh mục nhóm người dùng

        public DataTable GetDsDMNhomND()
        {
            return objRptAdminAd.GetDsDMNhomND(objRptAdmin);
        }

        public void ThemDMNhomND()
        {
            objRptAdminAd.ThemDMNhomND(objRptAdmin);
        }

        public void CapNhatDMNhomND()
        {
            objRptAdminAd.CapNhatDMNhomND(objRptAdmin);
        }

        public void XoaDMNhomND()
        {
            objRptAdminAd.XoaDMNhomND(objRptAdmin);
        }

        /// <summary>
        /// Takes the group code as a decimal, unlike most lookups here. A string code must be
        /// converted by the caller.
        /// </summary>
        public string GetTenNhomND(decimal pMaNhom)
        {
            return objRptAdminAd.GetTenNhomND(pMaNhom);
        }

        //Danh mục đối tượng

        public DataTable GetDsDMDoiTuong()
        {
            return objRptAdminAd.GetDsDMDoiTuong(objRptAdmin);
        }

        public DataTable GetLoaiBHYT()
        {
            return objRptAdminAd.GetLoaiBHYT(objRptAdmin);
        }

        public DataTable GetDsDMDoiTuongKhoCP()
        {
            return objRptAdminAd.GetDsDMDoiTuongKhoCP(objRptAdmin);
        }

        public void ThemDMDoiTuong()
        {
            objRptAdminAd.ThemDMDoiTuong(objRptAdmin);
        }

        public void CapNhatDMDoiTuong()
        {
            objRptAdminAd.CapNhatDMDoiTuong(objRptAdmin);
        }

        /// <summary>
        /// The public name repeats DM, but the call goes to the adapter's XoaDMDoiTuong.
        /// </summary>
        public void XoaDMDMDoiTuong()
        {
            objRptAdminAd.XoaDMDoiTuong(objRptAdmin);
        }

        public string GetTenDoiTuong(string pMaDT)
        {
            return objRptAdminAd.GetTenDoiTuong(pMaDT);
        }

        //Chọn đối tượng khoa chi phí

        public DataTable GetDsDMKhoCP()
        {
            return objRptAdminAd.GetDsDMKhoCP(objRptAdmin);
        }

        public DataTable GetDsDoiTuongKhoCP()
        {
            return objRptAdminAd.GetDsDoiTuongKhoCP(objRptAdmin);
        }

        public DataTable GetDmKhoCPDoiTuong()
        {
            return objRptAdminAd.GetDmKhoCPDoiTuong(objRptAdmin);
        }

        public void CapNhatDMDoiTuongKhoCP()
        {
            objRptAdminAd.CapNhatDMDoiTuongKhoCP(objRptAdmin);
        }

        //Danh mục chu cai

        public DataTable GetDsChuCai()
        {
            return objRptAdminAd.GetDsChuCai(objRptAdmin);
        }

        public void ThemDMChuCai()
        {
            objRptAdminAd.ThemDMChuCai(objRptAdmin);
        }

        public void CapNhatDMChuCai()
        {
            objRptAdminAd.CapNhatDMChuCai(objRptAdmin);
        }

        public void XoaDMChuCai()
        {
            objRptAdminAd.XoaDMChuCai(objRptAdmin);
        }

        /// <summary>
        /// pMaCC and pMaQL are strings and pTheMoi is a decimal; all three go to the adapter
        /// unchanged and rpt is not used.
        /// </summary>
        public string GetTenChuCai(string pMaCC, decimal pTheMoi, string pMaQL)
        {
            return objRptAdminAd.GetTenChuCai(pMaCC, pTheMoi, pMaQL);
        }

        //Thong so
        public DataTable GetThamSo()
        {
            return objRptAdminAd.GetThamSo(objRptAdmin);
        }

        public void CapNhatTSPrinter()
        {
            objRptAdminAd.CapNhatTSPrinter(objRptAdmin);
        }

        public void CapNhatThamSo()
        {
            objRptAdminAd.CapNhatThamSo(objRptAdmin);
        }

        public void AddThamSoHT()
        {
            objRptAdminAd.AddThamSoHT(objRptAdmin);
        }

        /// <summary>
        /// Repeats the constructor's load into the current rpt. After rpt is reassigned, this is
        /// the way to refill htThamSo on the new object.
        /// </summary>
        public void LoadThamSoHT()
        {
            objRptAdmin.htThamSo = objRptAdminAd.GetHtThamSo();
        }

        //Danh mục bộ cận lâm sàng
        public DataTable GetDMBoCLS()
        {
            return objRptAdminAd.GetDMBoCLS(objRptAdmin);
        }

        public DataTable GetDMCLS()
        {
            return objRptAdminAd.GetDMCLS(objRptAdmin);
        }

        public DataTable GetDMBoCLSDM()
        {
            return objRptAdminAd.GetDMBoCLSDM(objRptAdmin);
        }

        public DataTable GetChiTietBoCLS()
        {
            return objRptAdminAd.GetChiTietBoCLS(objRptAdmin);
        }

        public void ThemChiTietBoCLS()
        {
            objRptAdminAd.ThemChiTietBoCLS(objRptAdmin);
        }

        public void XoaChiTietBoCLS()
        {
            objRptAdminAd.XoaChiTietBoCLS(objRptAdmin);
        }

        //Danh mục thẻ BHYT
        public DataTable GetDMTheBHYT()
        {
            return objRptAdminAd.GetDMTheBHYT(objRptAdmin);
        }

        public void KhoaTheBHYT()
        {
            objRptAdminAd.KhoaTheBHYT(objRptAdmin);
        }

        //Danh mục số y tế
        public DataTable GetDMSoYTe()
        {
            return objRptAdminAd.GetDMSoYTe(objRptAdmin);
        }

        public void ThemDMSoYTe()
        {
            objRptAdminAd.ThemDMSoYTe(objRptAdmin);
        }

        public void CapNhatDMSoYTe()
        {
            objRptAdminAd.CapNhatDMSoYTe(objRptAdmin);
        }

        public void XoaDMSoYTe()
        {
            objRptAdminAd.XoaDMSoYTe(objRptAdmin);
        }

        public bool ExistMaSYT(string pMaSYT)
        {
            return objRptAdminAd.ExistMaSYT(pMaSYT);
        }

        //Danh mục nhóm ICD
        public DataTable GetDMNhomICD()
        {
            return objRptAdminAd.GetDMNhomICD(objRptAdmin);
        }

        public void ThemDMNhomICD()
        {
            objRptAdminAd.ThemDMNhomICD(objRptAdmin);
        }

        public void CapNhatDMNhomICD()
        {
            objRptAdminAd.CapNhatDMNhomICD(objRptAdmin);
        }

        public void XoaDMNhomICD()
        {
            objRptAdminAd.XoaDMNhomICD(objRptAdmin);
        }

        public bool ExistMaNhomICD(string pMaNhomICD)
        {
            return objRptAdminAd.ExistMaNhomICD(pMaNhomICD);
        }

        public bool ExistPhanMucICD(string pPhanMucICD)
        {
            return objRptAdminAd.ExistPhanMucICD(pPhanMucICD);
        }

        //Danh mục ICD
        public DataTable GetDMICD()
        {
            return objRptAdminAd.GetDMICD(objRptAdmin);
        }

        public void ThemDMICD()
        {
            objRptAdminAd.ThemDMICD(objRptAdmin);
        }

        public void CapNhatDMICD()
        {
            objRptAdminAd.CapNhatDMICD(objRptAdmin);
        }

        public void XoaDMICD()
        {
            objRptAdminAd.XoaDMICD(objRptAdmin);
        }

        public bool ExistMaICD(string pMaICD)
        {
            return objRptAdminAd.ExistMaICD(pMaICD);
        }

        //Chọn ICD cho khoa
        public DataTable GetChonDMICD()
        {
            return objRptAdminAd.GetChonDMICD(objRptAdmin);
        }

        public DataTable GetICDChonKhoa()
        {
            return objRptAdminAd.GetICDChonKhoa(objRptAdmin);
        }

        public DataTable GetICDChonPhong(string pMaDV)
        {
            return objRptAdminAd.GetICDChonPhong(objRptAdmin, pMaDV);
        }

        public DataTable GetChonDMICDDaChon()
        {
            return objRptAdminAd.GetChonDMICDDaChon(objRptAdmin);
        }

        public void CatNhatChonICDKhoa()
        {
            objRptAdminAd.CatNhatChonICDKhoa(objRptAdmin);
        }

        //Chọn ICD cho bác sĩ
        public DataTable GetChonDMICDBSDaChon()
        {
            return objRptAdminAd.GetChonDMICDBSDaChon(objRptAdmin);
        }

        public DataTable GetICDChonBacSi()
        {
            return objRptAdminAd.GetICDChonBacSi(objRptAdmin);
        }

        public void CatNhatChonICDBacSi()
        {
            objRptAdminAd.CatNhatChonICDBacSi(objRptAdmin);
        }

        /// <summary>
        /// Works only on the two rows passed in and never touches rpt, so no setup on the shared
        /// object is needed.
        /// </summary>
        public void DaoSTTChonICDBacSi(DataRow dr1, DataRow dr2)
        {
            objRptAdminAd.DaoSTTChonICDBacSi(dr1, dr2);
        }

        //KHóa lại dữ liệu
        public bool CheckPassword(string pMaNV, string pPassWord)
        {
            // Passes the code and password to the adapter exactly as given, with no trimming or
            // other change in this layer.
            return objRptAdminAd.CheckPassword(pMaNV, pPassWord);
        }

        public DataTable GetNgayLV()
        {
            return objRptAdminAd.GetNgayLV(objRptAdmin);
        }

        /// <summary>
        /// Returns null whenever the adapter does. Reading .Value on a null result throws
        /// InvalidOperationException, so callers check HasValue first.
        /// </summary>
        public DateTime? GetNgayBDOFThang(string pThangKT, string pNamKT)
        {
            return objRptAdminAd.GetNgayBDOFThang(pThangKT, pNamKT);
        }

        public DateTime? GetNgayKTOFThang(string pThangKT, string pNamKT)
        {
            return objRptAdminAd.GetNgayKTOFThang(pThangKT, pNamKT);
        }

        /// <summary>
        /// This overload takes month and year as one string. The compiler picks between the
        /// overloads by argument count, one string or two.
        /// </summary>
        public DateTime? GetNgayKTOFThang(string pThangNam)
        {
            return objRptAdminAd.GetNgayKTOFThang(pThangNam);
        }

        public void CatNhatKhoaNgayLV()
        {
            objRptAdminAd.CatNhatKhoaNgayLV(objRptAdmin);
        }

        public void TaoNgayLV()
        {
            objRptAdminAd.TaoNgayLV(objRptAdmin);
        }

        public bool TTKhoaThang(string pThangNamKT)
        {
            return objRptAdminAd.TTKhoaThang(pThangNamKT);
        }

        //Khóa tháng
        public DataSet GetThangNgayLV()
        {
            return objRptAdminAd.GetThangNgayLV(objRptAdmin);
        }

        /// <summary>
        /// Acts on the given row alone; rpt is not passed.
        /// </summary>
        public void KhoaNgay(DataRow dr)
        {
            objRptAdminAd.KhoaNgay(dr);
        }

        public void CapNhatNgayCuoiThang()
        {
            objRptAdminAd.CapNhatNgayCuoiThang(objRptAdmin);
        }

        /// <summary>
        /// Also row-based like KhoaNgay, while CapNhatNgayCuoiThang and MoThangMoi around it read
        /// rpt instead.
        /// </summary>
        public void KhoaThang(DataRow dr)
        {
            objRptAdminAd.KhoaThang(dr);
        }

        /// <summary>
        /// Returns the adapter's string as is; this layer does not parse it into a date.
        /// </summary>
        public string GetThangNamMax()
        {
            return objRptAdminAd.GetThangNamMax();
        }

        public void MoThangMoi()
        {
            objRptAdminAd.MoThangMoi(objRptAdmin);
        }

        //LOGO
        public DataTable GetLogo()
        {
            return objRptAdminAd.GetLogo();
        }

        /// <summary>
        /// The string and Image overloads share a name, and neither parameter type converts to the
        /// other. A bare null argument is therefore ambiguous and does not compile, so a typed null
        /// is needed.
        /// </summary>
        public void UpdateLogo(string pGiaTri)
        {
            objRptAdminAd.UpdateLogo(pGiaTri);
        }

        public void UpdateLogo(System.Drawing.Image image)
        {
            objRptAdminAd.UpdateLogo(image);
        }

        /// <summary>
        /// Takes year before month, the reverse of GetNgayBDOFThang. Both are strings, so a swap
        /// compiles, and a null result passes straight through.
        /// </summary>
        public DateTime? MaxDatePSHDXN(string pNamKT, string pThangKT)
        {
            return objRptAdminAd.MaxDatePSHDXN(pNamKT, pThangKT);
        }

        // Danh mục kết quả
        public DataTable GetDsKetQua()
        {
            return objRptAdminAd.GetDsKetQua(objRptAdmin);
        }

        public void ThemDMKetQua()
        {
            objRptAdminAd.ThemDMKetQua(objRptAdmin);
        }

        public void CapNhatDMKetQua()
        {
            objRptAdminAd.CapNhatDMKetQua(objRptAdmin);
        }

        public void XoaDMKetQua()
        {
            objRptAdminAd.XoaDMKetQua(objRptAdmin);
        }

        public bool ExistsMaKQ(string pMaKQ)
        {
            return objRptAdminAd.ExistsMaKQ(pMaKQ);
        }

        //Them Khu vuc
        public void ThemDMKhuVuc(string pMakv,string pTenkv,Decimal pLoai)
        {
            // The khu vuc methods take their values as arguments instead of reading rpt, so they
            // do not depend on what the shared object holds.
            objRptAdminAd.ThemDMKhuVuc(pMakv,pTenkv,pLoai);
        }

        public DataTable GetDMKhuVuc()
        {
            return objRptAdminAd.GetDMKhuVuc();
        }

        public void CapNhatDMKhuVuc(string pMakv,string pTenkv,Decimal pLoai)
        {
            objRptAdminAd.CapNhatDMKhuVuc(pMakv, pTenkv, pLoai);
        }

        public void XoaDMKhuVuc(string pMakv)
        {
            objRptAdminAd.XoaDMKhuVuc(pMakv);
        }

        public DataTable GetDMPhong()
        {
            return objRptAdminAd.GetDMPhong();
        }

        public void UpdatePhong(string pMaPhong,string pMakv)
        {
            objRptAdminAd.UpdatePhong(pMaPhong,pMakv);
        }

        /// <summary>
        /// Passes the code and date range unchanged; this layer does not compare pTuNgay with
        /// pDenNgay.
        /// </summary>
        public Decimal getThoiGianPhucVu(string pMaPhong,DateTime pTuNgay,DateTime pDenNgay)
        {
            return objRptAdminAd.getThoiGianPhucVu(pMaPhong,pTuNgay,pDenNgay);
        }

        /// <summary>
        /// pThoiGian goes to the adapter as a decimal with no range check here.
        /// </summary>
        public void UpdateThoiGianPhucVu(string pMaPhong,Decimal pThoiGian)
        {
            objRptAdminAd.UpdateThoiGianPhucVu(pMaPhong,pThoiGian);
        }
    }
}
