/*
 * Holds two selections, a store group and a document type, and turns them into text. SQLLoaiXN
 * yields a WHERE-clause fragment that filters on column loaixn of a table aliased ct. strTextForm
 * yields a title for the chosen group. A new instance holds TatCa and NhapHoaDon, the zero members
 * of each enum, so its filter is the two-code one.
 */
namespace DataAccessV2
{
    public class MoKhoaCT : IEntity
    {
#region Methodes.
        public enum v_KhoaDuoc
        {
            TatCa = 0,
            KhoaDuoc = 1,
            NhaThuoc = 2
        }

        public enum v_LoaiXN
        {
            NhapHoaDon = 0,
            XuatKhoLe = 1,
            KhoLeDieuVe = 2,
            XuatTuTruc = 3,
            TuTrucDieuVe = 4,
            XuatKhoaPhong = 5,
            NhapKhoaPhongTra = 6,
            XuatTramXa = 7,
            NhapTramXaTra = 8,
            XuatTraNhaCC = 9,
            XuatHuHong = 10,
            XuatKhac = 11
        }
#endregion

#region Properties.
        private v_KhoaDuoc _KhoaDuoc;
        private v_LoaiXN _LoaiXN;

        public v_KhoaDuoc KhoaDuoc { get { return _KhoaDuoc; } set { _KhoaDuoc = value; } }
        public v_LoaiXN LoaiXN { get { return _LoaiXN; } set { _LoaiXN = value; } }
        /// <summary>
        /// The fragment begins with spaces and AND, so it must be appended after an existing WHERE
        /// condition in a query that aliases the detail table as ct. A value outside the enum, such
        /// as (v_LoaiXN)12, matches no case and gives an empty string, which leaves the query
        /// without a type filter.
        /// </summary>
        public string SQLLoaiXN
        {
            get
            {
                string d = "";
                switch (_LoaiXN)
                {
                    case v_LoaiXN.NhapHoaDon:
                        // This is the only type that matches two codes.
                        d = "   AND ct.loaixn IN ('ndt','nkt') ";
                        break;
                    case v_LoaiXN.XuatKhoLe:
                        d = "   AND ct.loaixn IN ('xql') ";
                        break;
                    case v_LoaiXN.KhoLeDieuVe:
                        d = "   AND ct.loaixn IN ('nkl') ";
                        break;
                    case v_LoaiXN.XuatTuTruc:
                        d = "   AND ct.loaixn IN ('xtt') ";
                        break;
                    case v_LoaiXN.TuTrucDieuVe:
                        d = "   AND ct.loaixn IN ('ntt') ";
                        break;
                    case v_LoaiXN.XuatKhoaPhong:
                        d = "   AND ct.loaixn IN ('xkp') ";
                        break;
                    case v_LoaiXN.NhapKhoaPhongTra:
                        d = "   AND ct.loaixn IN ('nkp') ";
                        break;
                    case v_LoaiXN.XuatTramXa:
                        d = "   AND ct.loaixn IN ('xtx') ";
                        break;
                    case v_LoaiXN.NhapTramXaTra:
                        d = "   AND ct.loaixn IN ('ntx') ";
                        break;
                    case v_LoaiXN.XuatTraNhaCC:
                        d = "   AND ct.loaixn IN ('xth') ";
                        break;
                    case v_LoaiXN.XuatHuHong:
                        d = "   AND ct.loaixn IN ('xhb') ";
                        break;
                    case v_LoaiXN.XuatKhac:
                        d = "   AND ct.loaixn IN ('xkh') ";
                        break;
                }
                return d;
            }
        }
        /// <summary>
        /// TatCa and any unlisted value give an empty title.
        /// </summary>
        public string strTextForm
        {
            get
            {
                string d = "";
                switch (_KhoaDuoc)
                {
                    case v_KhoaDuoc.TatCa:
                        d = "";
                        break;
                    case v_KhoaDuoc.KhoaDuoc:
                        d = "Mở khóa chứng từ khoa Dược";
                        break;
                    case v_KhoaDuoc.NhaThuoc:
                        d = "Mở khóa chứng từ Nhà thuốc";
                        break;
                    default:
                        d = "";
                        break;
                }
                return d;
            }
        }
#endregion

#region Constructors.
        /// <summary>
        /// Nothing to set up; both fields start at their zero enum members.
        /// </summary>
        public MoKhoaCT()
        {
        }
#endregion
    }
}
