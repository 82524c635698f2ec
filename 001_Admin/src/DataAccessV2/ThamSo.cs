using Ctrl;
using OTH.Entity;

namespace DataAccessV2
{
    public class ThamSo : IEntity
    {
        /// <summary>
        /// The explicit numbers match the codes listed for LoaiTS, so keep them when adding
        /// members.
        /// </summary>
        public enum v_LoaiTS { So = 0, Chuoi = 1, Ngay = 2 }
        /// <summary>
        /// Stays So, the zero member, until it is set.
        /// </summary>
        private v_LoaiTS _LoaiTS;
        /// <summary>
        /// Loại tham số: 0-Số, 1-Chuỗi, 2-Ngày
        /// </summary>
        public v_LoaiTS LoaiTS { get => _LoaiTS; set => _LoaiTS = value; }
        /// <summary>
        /// Tên của tham số
        /// </summary>
        private string _TenTS         = "";
        public  string TenTS         {get { return _TenTS;}        set { _TenTS        =value;} }
        /// <summary>
        /// Giá trị tham số vd:  
        /// Doi_tuong_BN_tiep_theo
        /// Doi_tuong_HD_mac_dinh
        /// Tiep_theo
        /// </summary>
        private string _GiaTri        = "";
        /// <summary>
        /// Held as text whatever LoaiTS says.
        /// </summary>
        public  string GiaTri        {get { return _GiaTri;}         set { _GiaTri        = value;} }
        /// <summary>
        /// Giá trị mặc định, không cho sửa.
        /// </summary>
        private string _GiaTriChinh     = "";
        public  string GiaTriChinh     {get { return _GiaTriChinh;}    set { _GiaTriChinh   = value;} }
        public ThamSo() {}
    }
}
