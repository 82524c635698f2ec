/*
 * Holds the parameters of one report run, along with the account and machine details for one log
 * entry. The parameters are the period type, a start/end date range, an inpatient/outpatient
 * choice and working date fields. Read-only properties derive output from that state: a period
 * caption, a label for the inpatient choice, a table of period types for binding, and an SQL
 * INSERT for the log. Callers set LoaiBC, NgayBD and NgayKT before reading strThoiGianBC, and call
 * loadhtThangKT after setting the dates, since htThangKT stays null until then.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using LibraryApp;
namespace DataAccessV2
{
    public class RptCondition: IEntity
    {
        /// <summary>
        /// Declaration order is the row order in dtLoaiBC, and the member names are the exact
        /// strings ToLoaiBC accepts, so renaming or reordering members changes both.
        /// </summary>
        public enum v_LoaiBC { Thang, Qui1, Qui2, Qui3, Qui4, SauThangDau, SauThangCuoi, ChinThang, Nam }
        public enum v_NoiTru { NgoaiTru, NoiTru, TatCa }
        private string _NamKT;
        private string _ThangKT;
        private DateTime _NgayBD;
        private DateTime _NgayKT;
        /// <summary>
        /// Defaults to Thang, the first member, until LoaiBC or SetLoaiBC assigns another value;
        /// _NoiTru likewise defaults to NgoaiTru.
        /// </summary>
        private v_LoaiBC _LoaiBC;
        private v_NoiTru _NoiTru;
        private DateTime _NgayLV;
        private string _NamLV;
        private string _ThangLV;
        private Hashtable _htThangKT; 
        private string _TaiKhoan = "";
        private string _TenMay = "";
        private string _NoiDungNK = "";
        private string _TacVuNK = "";
        private string _HoaDonNK = "";
        public RptCondition() 
        {   
        }
        public string NamKT { get { return _NamKT; } set { _NamKT = value; } }
        public string NamLV { get { return _NamLV; } set { _NamLV = value; } }
        public string ThangKT { get { return _ThangKT; } set { _ThangKT = value; } }
        public string ThangLV { get { return _ThangLV; } set { _ThangLV = value; } }
        public DateTime NgayLV { get { return _NgayLV; } set { _NgayLV = value; } }
        public DateTime NgayKT { get { return _NgayKT; } set { _NgayKT = value; } }
        public DateTime NgayBD { get { return _NgayBD; } set { _NgayBD = value; } }
        public v_LoaiBC LoaiBC { get { return _LoaiBC; } set { _LoaiBC = value; } }
        public v_NoiTru NoiTru { get { return _NoiTru; } set { _NoiTru = value; } }
        /// <summary>
        /// TatCa maps to an empty string, so a caption built from this shows no qualifier when both
        /// kinds are included.
        /// </summary>
        public string strNoiTru {
            get {
                if (_NoiTru == v_NoiTru.NgoaiTru) return "Ngoại trú";
                else if (_NoiTru == v_NoiTru.NoiTru) return "Nội trú";
                else return "";
            }
        }
        public Hashtable htThangKT { get { return _htThangKT; } set { _htThangKT = value; } }
        public string strThoiGianBC
        {
            get {
                string strReturn = "";
                // Only Thang shows full days. Every other case shows month and year of the same
                // two dates behind a fixed prefix that is not checked against them, so SauThangDau
                // and SauThangCuoi differ only by the months shown.
                switch (_LoaiBC)
                {
                    case v_LoaiBC.Thang:
                        // Comparing the formatted dates ignores time of day, so a start and end on
                        // the same calendar day at different hours give the single-day caption.
                        // The "/" is the current culture's date separator; both sides use it, so
                        // the comparison is unaffected.
                        if (_NgayBD.ToString("dd/MM/yyyy") == _NgayKT.ToString("dd/MM/yyyy"))
                        {
                            strReturn = "NGÀY " + _NgayBD.ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            strReturn = "TỪ NGÀY " + _NgayBD.ToString("dd/MM/yyyy") + " ĐẾN NGÀY " + _NgayKT.ToString("dd/MM/yyyy");
                        }
                        break;
                    case v_LoaiBC.Qui1:
                        strReturn = " QUÍ 1, ";
                        strReturn += "TỪ THÁNG " + _NgayBD.ToString("MM/yyyy") + " ĐẾN THÁNG " + _NgayKT.ToString("MM/yyyy");
                        break;
                    case v_LoaiBC.Qui2:
                        strReturn = " QUÍ 2, ";
                        strReturn += "TỪ THÁNG " + _NgayBD.ToString("MM/yyyy") + " ĐẾN THÁNG " + _NgayKT.ToString("MM/yyyy");
                        break;
                    case v_LoaiBC.Qui3:
                        strReturn = " QUÍ 3, ";
                        strReturn += "TỪ THÁNG " + _NgayBD.ToString("MM/yyyy") + " ĐẾN THÁNG " + _NgayKT.ToString("MM/yyyy");
                        break;
                    case v_LoaiBC.Qui4:
                        strReturn = " QUÍ 4, ";
                        strReturn += "TỪ THÁNG " + _NgayBD.ToString("MM/yyyy") + " ĐẾN THÁNG " + _NgayKT.ToString("MM/yyyy");
                        break;
                    case v_LoaiBC.SauThangDau:
                        strReturn = " SÁU THÁNG, ";
                        strReturn += "TỪ THÁNG " + _NgayBD.ToString("MM/yyyy") + " ĐẾN THÁNG " + _NgayKT.ToString("MM/yyyy");
                        break;
                    case v_LoaiBC.SauThangCuoi:
                        strReturn = " SÁU THÁNG, ";
                        strReturn += "TỪ THÁNG " + _NgayBD.ToString("MM/yyyy") + " ĐẾN THÁNG " + _NgayKT.ToString("MM/yyyy");
                        break;
                    case v_LoaiBC.ChinThang:
                        strReturn = " CHÍN THÁNG, ";
                        strReturn += "TỪ THÁNG " + _NgayBD.ToString("MM/yyyy") + " ĐẾN THÁNG " + _NgayKT.ToString("MM/yyyy");
                        break;
                    case v_LoaiBC.Nam:
                        strReturn = " BÁO CÁO NĂM, ";
                        strReturn += "TỪ THÁNG " + _NgayBD.ToString("MM/yyyy") + " ĐẾN THÁNG " + _NgayKT.ToString("MM/yyyy");
                        break;
                    default:
                        strReturn = "";
                        break;
                }
                return strReturn;
            }
        }
        public string TaiKhoan { get { return _TaiKhoan; } set { _TaiKhoan = value; } }
        /// <summary>
        /// Fills in SystemInformation.ComputerName on the first read while the value is empty and
        /// keeps it, so setting "" makes the next read fetch the machine name again.
        /// </summary>
        public string TenMay { get { if (_TenMay == "") _TenMay = SystemInformation.ComputerName; return _TenMay; } set { _TenMay = value; } }
        public string NoiDungNK { get { return _NoiDungNK; } set { _NoiDungNK = value; } }
        public string TacVuNK { get { return _TacVuNK; } set { _TacVuNK = value; } }
        public string HoaDonNK { get { return _HoaDonNK; } set { _HoaDonNK = value; } }
        /// <summary>
        /// Builds a new table on each read, one row per enum member in declaration order. The
        /// columns get no type, so they hold strings; loaibc takes the enum in string form, the
        /// member name ToLoaiBC reads back.
        /// </summary>
        public DataTable dtLoaiBC
        {
            get {
                DataTable dt = new DataTable();
                dt.Columns.Add("loaibc");
                dt.Columns.Add("diengiai");
                DataRow dr;
                foreach (v_LoaiBC obj in Enum.GetValues(typeof(v_LoaiBC)))
                {
                    dr = dt.NewRow();
                    dr["loaibc"] = obj;
                    dr["diengiai"] = LoaiBCToString(obj);
                    dt.Rows.Add(dr);
                }
                return dt;
            }
        }
        public string LoaiBCToString(v_LoaiBC value)
        {
            switch (value)
            {
                case v_LoaiBC.Thang:
                    return "BC Tháng";
                case v_LoaiBC.Qui1:
                    return "Quí 1";
                case v_LoaiBC.Qui2:
                    return "Quí 2";
                case v_LoaiBC.Qui3:
                    return "Quí 3";
                case v_LoaiBC.Qui4:
                    return "Quí 4";
                case v_LoaiBC.SauThangDau:
                    return "6 tháng đầu năm";
                case v_LoaiBC.SauThangCuoi:
                    return "6 tháng cuối năm";
                case v_LoaiBC.ChinThang:
                    return "9 tháng";
                case v_LoaiBC.Nam:
                    return "BC Năm";
                default:
                    return "BC Tháng";
            }
        }
        /// <summary>
        /// Matching is exact and case-sensitive on member names. Anything else, including null,
        /// "Thang" or a label from LoaiBCToString, yields Thang.
        /// </summary>
        public v_LoaiBC ToLoaiBC(string value)
        {
            switch (value)
            {
                case "Qui1":
                    return v_LoaiBC.Qui1;
                case "Qui2":
                    return v_LoaiBC.Qui2;
                case "Qui3":
                    return v_LoaiBC.Qui3;
                case "Qui4":
                    return v_LoaiBC.Qui4;
                case "SauThangDau":
                    return v_LoaiBC.SauThangDau;
                case "SauThangCuoi":
                    return v_LoaiBC.SauThangCuoi;
                case "ChinThang":
                    return v_LoaiBC.ChinThang;
                case "Nam":
                    return v_LoaiBC.Nam;
                default:
                    return v_LoaiBC.Thang;
            }
        }
        public void SetLoaiBC(string value)
        {
            _LoaiBC = ToLoaiBC(value);
        }
        /// <summary>
        /// Replaces htThangKT with one entry per calendar month from NgayBD to NgayKT inclusive,
        /// counted by total months so the day of month is ignored. A single month gets a key of
        /// just the two-digit month, while longer ranges use month_year keys, so readers must
        /// handle both. If NgayKT falls in an earlier month, the loop never runs and the table is
        /// empty.
        /// </summary>
        public void loadhtThangKT()
        {
            _htThangKT = new Hashtable();
            int intdelta = (_NgayKT.Year * 12 + _NgayKT.Month) - (_NgayBD.Year * 12 + _NgayBD.Month);
            if (intdelta == 0)
            {
                _htThangKT.Add(_NgayBD.Month.ToString().PadLeft(2, '0'), _NgayBD.Year.ToString());
            }
            else
            {
                DateTime dtTam = _NgayBD;
                // Example: a start in November of year Y and an end in February of Y+1 give delta
                // (12(Y+1)+2)-(12Y+11)=3. So i runs 0..3 and adds 11_Y, 12_Y, 01_Y+1 and 02_Y+1.
                // AddMonths may pull a late day back to a month's last day, but only month and
                // year are read, so no month is skipped.
                for (int i = 0; i <= intdelta; i++)
                {
                    _htThangKT.Add(dtTam.Month.ToString().PadLeft(2, '0') + "_" + dtTam.Year.ToString(), dtTam.Year.ToString());
                    dtTam = dtTam.AddMonths(1);
                }
            }
        }
        /// <summary>
        /// Yields an INSERT into current.nhatky that starts with ";", so it can be appended after
        /// another statement. Each text value goes through PostgreSQLConvert.toSQL and is wrapped
        /// in single quotes. The time comes from the database's current_timestamp, and module is
        /// always '1'. Nothing is produced while TacVuNK is empty.
        /// </summary>
        public string GetSQLNhatKy
        {
            get
            {
                string strReturn = "";
                if (TacVuNK != "")
                {
                    strReturn += ";";
                    strReturn += " INSERT INTO current.nhatky ";
                    strReturn += "           (taikhoan, ngaygio, tenmay, tacvu, module, noidung, hoadon) ";
                    strReturn += " VALUES    ";
                    strReturn += "           ('" + PostgreSQLConvert.toSQL(TaiKhoan) + "',current_timestamp,'" + PostgreSQLConvert.toSQL(TenMay) + "','" + PostgreSQLConvert.toSQL(TacVuNK) + "','1',";
                    strReturn += "            '" + PostgreSQLConvert.toSQL(NoiDungNK) + "', '" + PostgreSQLConvert.toSQL(HoaDonNK) + "') ";
                    return strReturn;
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
