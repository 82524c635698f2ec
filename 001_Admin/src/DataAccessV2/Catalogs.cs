/*
 * Entity classes that implement IEntity and hold the fields of catalog records as plain get/set
 * properties. Most catalog classes also build a text of changes: NoiDungChinh starts with the
 * record's code, then appends one Ctrl.Other.GetDiff result per column, passing the value held in
 * drChinh first and the property's current value second. ChonICDKhoa and ChonICDBacSi instead
 * compare the keys of htChinh with the "maicd" column of dtCapNhat and list which codes appear
 * only on one side. Callers must assign drChinh, or htChinh and dtCapNhat, before reading these
 * text properties. No state is shared between the classes.
 */
using System;
using System.Collections;
using System.Data;

namespace DataAccessV2
{
	#region Bo Icd
	/// <summary>
	/// Holds one ICD record together with a unit and a room, and produces the text of ICD codes
	/// that differ between the keys of htChinh and the rows of dtCapNhat, under a header with the
	/// unit name.
	/// </summary>
	public class ChonICDKhoa : IEntity
	{
		private string _MaICD  = "";
		private string _TenViet  = "";
		private string _TenAnh  = "";
		private string _TenRieng = "";

		private string _MaDV  = "";
		private string _TenDV = "";
		private string _MaPhong  = "";
		private string _TenPhong = "";
		private string _MaPL = "";

		/// <summary>
		/// Of these four fields, only _ConditionTenDV is read in this class, and only as the name
		/// in the header of NoiDungChinhAddMAICD; the other three are just stored for callers.
		/// </summary>
		private string _ConditionMaDV = "";
		private string _ConditionTenDV = "";
		private string _ConditionMaPhong = "";
		private string _ConditionTenPhong = "";

		public string MaICD
		{
			get { return _MaICD; }
			set { _MaICD = value; }
		}
		public string TenViet
		{
			get { return _TenViet; }
			set { _TenViet = value; }
		}
		public string TenAnh
		{
			get { return _TenAnh; }
			set { _TenAnh = value; }
		}
		public string TenRieng
		{
			get { return _TenRieng; }
			set { _TenRieng = value; }
		}


		public string MaDV
		{
			get { return _MaDV; }
			set { _MaDV = value; }
		}
		public string TenDV
		{
			get { return _TenDV; }
			set { _TenDV = value; }
		}
		public string MaPhong
		{
			get { return _MaPhong; }
			set { _MaPhong = value; }
		}

		public string TenPhong
		{
			get { return _TenPhong; }
			set { _TenPhong = value; }
		}

		public string MaPL
		{
			get { return _MaPL; }
			set { _MaPL = value; }
		}
		public string ConditionMaDV
		{
			get { return _ConditionMaDV; }
			set { _ConditionMaDV = value; }
		}
		public string ConditionTenDV
		{
			get { return _ConditionTenDV; }
			set { _ConditionTenDV = value; }
		}
		public string ConditionMaPhong
		{
			get { return _ConditionMaPhong; }
			set { _ConditionMaPhong = value; }
		}
		public string ConditionTenPhong
		{
			get { return _ConditionTenPhong; }
			set { _ConditionTenPhong = value; }
		}

		/// <summary>
		/// dtCapNhat must have a "maicd" column, which is read by row index. In htChinh only the
		/// keys are compared and the values are never read.
		/// </summary>
		private DataTable _dtCapNhat;
		private DataTable _dtChinh;
		private Hashtable _htChinh;

		public DataTable dtCapNhat
		{
			get
			{
				return _dtCapNhat;
			}

			set
			{
				_dtCapNhat = value;
			}
		}

		public DataTable dtChinh
		{
			get
			{
				return _dtChinh;
			}

			set
			{
				_dtChinh = value;
			}
		}
		public Hashtable htChinh
		{
			get
			{
				return _htChinh;
			}

			set
			{
				_htChinh = value;
			}
		}


		/// <summary>
		/// Matches codes in both directions. A row code that is found in a copy of htChinh is
		/// removed from that copy, and a code that is not found is added to the first list. Any
		/// keys left in the copy form the second list. Example: keys {A00, B01} with rows A00, C02
		/// give "Đơn vị [X]: \n- Thêm ICD: C02\n- Xóa ICD: B01". When neither list has entries, the
		/// result is "".
		/// </summary>
		public string NoiDungChinhAddMAICD
		{
			get
			{
				string Noidung = "";
				string NoidungThem = "";
				string NoidungXoa = "";
				// The removals below work on a shallow clone, so htChinh keeps all its keys and
				// the property can be read again with the same result. htChinh must be assigned
				// first, because Clone is called on it without a null check.
				Hashtable htConLai = (Hashtable)_htChinh.Clone();

				//Check in table capnhat
				if (_dtCapNhat != null && _dtCapNhat.Rows.Count > 0)
				{
					string MaIcd = "";

					for (int i = 0; i < _dtCapNhat.Rows.Count; i++)
					{
						// A DBNull cell gives "" through ToString. Contains matches only when the
						// keys of htChinh are strings equal to this text.
						MaIcd = _dtCapNhat.Rows[i]["maicd"].ToString();
						// If the same code appears in two rows, the first row removes it from the
						// copy and the second row no longer finds it, so that code is also added
						// to the first list.
						if (htConLai.Contains(MaIcd))
						{
							htConLai.Remove(MaIcd); //Remove Existing row allowcheck want delete
						}
						else
						{
							NoidungThem = NoidungThem + MaIcd + ",";
						}
					}
				}

				// Hashtable enumeration order is not defined, so the codes in the second list can
				// come out in any order from one run to the next.
				if (htConLai.Count > 0)
				{
					foreach (DictionaryEntry de in htConLai)
					{
						NoidungXoa = NoidungXoa + de.Key.ToString() + ",";
					}
				}

				// Each code was appended with a trailing comma, and Remove drops that last comma.
				// For example, "C02,D03," becomes "C02,D03".
				if (NoidungThem.Length > 0)
				{
					Noidung = "Đơn vị [" + _ConditionTenDV + "]: \n";
					NoidungThem = "- Thêm ICD: " + NoidungThem.Remove(NoidungThem.Length - 1, 1);
					Noidung = Noidung + NoidungThem;
				}

				if (NoidungXoa.Length > 0)
				{
					// The header is added here only when the first list was empty. In that case
					// the header has no trailing newline, because the second list text starts with
					// "\n" itself.
					if (Noidung == "")
					{
						Noidung = "Đơn vị [" + _ConditionTenDV + "]:";
					}

					NoidungXoa = "\n- Xóa ICD: " + NoidungXoa.Remove(NoidungXoa.Length - 1, 1);
					Noidung = Noidung + NoidungXoa;
				}

				return Noidung;
			}
		}
	}


	#endregion

	#region Bo Icd Cua BacSi Tron Phong
	/// <summary>
	/// Does the same as ChonICDKhoa, but for a staff member, using the staff fields. The header of
	/// the change text uses _ConditionTenNV.
	/// </summary>
	public class ChonICDBacSi : IEntity
	{
		private string _MaICD = "";
		private string _TenViet = "";
		private string _TenAnh = "";
		private string _TenRieng = "";

		private string _MaNV = "";
		private string _TenNV = "";
		private string _MaPL = "";
		/// <summary>
		/// Stt and the condition fields are only stored here; of them, only _ConditionTenNV is
		/// read, by NoiDungChinhAddMAICD.
		/// </summary>
		private decimal _Stt = 0;

		private string _ConditionMaNV = "";
		private string _ConditionTenNV = "";

		public string MaICD
		{
			get { return _MaICD; }
			set { _MaICD = value; }
		}
		public string TenViet
		{
			get { return _TenViet; }
			set { _TenViet = value; }
		}
		public string TenAnh
		{
			get { return _TenAnh; }
			set { _TenAnh = value; }
		}
		public string TenRieng
		{
			get { return _TenRieng; }
			set { _TenRieng = value; }
		}


		public string MaNV
		{
			get { return _MaNV; }
			set { _MaNV = value; }
		}
		public string TenNV
		{
			get { return _TenNV; }
			set { _TenNV = value; }
		}

		public string MaPL
		{
			get { return _MaPL; }
			set { _MaPL = value; }
		}

		public decimal Stt
		{
			get { return _Stt; }
			set { _Stt = value; }
		}

		public string ConditionMaNV
		{
			get { return _ConditionMaNV; }
			set { _ConditionMaNV = value; }
		}
		public string ConditionTenNV
		{
			get { return _ConditionTenNV; }
			set { _ConditionTenNV = value; }
		}

		private DataTable _dtCapNhat;
		private DataTable _dtChinh;
		private Hashtable _htChinh;

		public DataTable dtCapNhat
		{
			get
			{
				return _dtCapNhat;
			}

			set
			{
				_dtCapNhat = value;
			}
		}

		public DataTable dtChinh
		{
			get
			{
				return _dtChinh;
			}

			set
			{
				_dtChinh = value;
			}
		}
		public Hashtable htChinh
		{
			get
			{
				return _htChinh;
			}

			set
			{
				_htChinh = value;
			}
		}


		/// <summary>
		/// Uses the same two-way matching as ChonICDKhoa.NoiDungChinhAddMAICD. Codes found only in
		/// dtCapNhat go into the "Thêm ICD" list, keys left over from htChinh go into the "Xóa ICD"
		/// list, and the result is "" when both are empty. htChinh must be set, because it is
		/// cloned without a null check.
		/// </summary>
		public string NoiDungChinhAddMAICD
		{
			get
			{
				string Noidung = "";
				string NoidungThem = "";
				string NoidungXoa = "";
				Hashtable htConLai = (Hashtable)_htChinh.Clone();

				//Check in table capnhat
				if (_dtCapNhat != null && _dtCapNhat.Rows.Count > 0)
				{
					string MaIcd = "";

					for (int i = 0; i < _dtCapNhat.Rows.Count; i++)
					{
						MaIcd = _dtCapNhat.Rows[i]["maicd"].ToString();
						if (htConLai.Contains(MaIcd))
						{
							// Removing from the clone rather than from _htChinh leaves the
							// caller's table whole. Duplicate row codes are listed as added from
							// the second occurrence onward.
							htConLai.Remove(MaIcd); //Remove Existing row allowcheck want delete
						}
						else
						{
							NoidungThem = NoidungThem + MaIcd + ",";
						}
					}
				}

				if (htConLai.Count > 0)
				{
					foreach (DictionaryEntry de in htConLai)
					{
						NoidungXoa = NoidungXoa + de.Key.ToString() + ",";
					}
				}

				if (NoidungThem.Length > 0)
				{
					Noidung = "Bác sĩ [" + _ConditionTenNV + "]: \n";
					NoidungThem = "- Thêm ICD: " + NoidungThem.Remove(NoidungThem.Length - 1, 1);
					Noidung = Noidung + NoidungThem;
				}

				if (NoidungXoa.Length > 0)
				{
					if (Noidung == "")
					{
						Noidung = "Bác sĩ [" + _ConditionTenNV + "]:";
					}

					NoidungXoa = "\n- Xóa ICD: " + NoidungXoa.Remove(NoidungXoa.Length - 1, 1);
					Noidung = Noidung + NoidungXoa;
				}

				return Noidung;
			}
		}
	}


	#endregion


	#region Load2242 Va TT 03

	#region DMPLBenh
	/// <summary>
	/// A catalog record with a code, a name and a specialty code and name. Its change text compares
	/// these against the columns of drChinh.
	/// </summary>
	public class DMPLBenh : IEntity
	{
		private string _MaPL = "";
		private string _TenPL = "";
		private string _MaCK = "";
		private string _TenCK = "";

		public string MaPL { get { return _MaPL; } set { _MaPL = value; } }

		public string TenPL { get { return _TenPL; } set { _TenPL = value; } }

		public string MaCK { get { return _MaCK; } set { _MaCK = value; } }

		public string TenCK { get { return _TenCK; } set { _TenCK = value; } }

		private DataRow _drChinh;
		public DataRow drChinh
		{
			get { return _drChinh; }
			set { _drChinh = value; }
		}

		/// <summary>
		/// The text always begins with the code. The column comparisons are appended only when
		/// drChinh is set, so with no row the result is the code line alone.
		/// </summary>
		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Mã phân loại bệnh: " + _MaPL;

				if (_drChinh != null)
				{
					// Columns are looked up by name, so drChinh must contain "tenpl", "mack" and
					// "tenck"; the DataRow indexer throws ArgumentException for a missing column.
					// DBNull cells compare as "".
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenpl"].ToString(), _TenPL, "Tên phân loại bệnh");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["mack"].ToString(), _MaCK, "Mã chuyên khoa 917");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenck"].ToString(), _TenCK, "Tên chuyên khoa 917");
				}

				return Noidung;
			}
		}

	}

	#endregion

	#region DMMaHoaCK917
	/// <summary>
	/// A catalog record with a code, a name and a store code and name. NoiDungChinh compares the
	/// last three against the "tenck", "kho" and "tenkho" columns of drChinh.
	/// </summary>
	public class DMMaHoaCK917 : IEntity
	{
		private string _MaCK = "";
		private string _TenCK = "";
		private string _Kho = "";
		private string _TenKho = "";

		public string MaCK { get { return _MaCK; } set { _MaCK = value; } }

		public string TenCK { get { return _TenCK; } set { _TenCK = value; } }

		public string Kho { get { return _Kho; } set { _Kho = value; } }

		public string TenKho { get { return _TenKho; } set { _TenKho = value; } }

		private DataRow _drChinh;
		public DataRow drChinh
		{
			get { return _drChinh; }
			set { _drChinh = value; }
		}

		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Mã chuyên khoa: " + _MaCK;

				if (_drChinh != null)
				{
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenck"].ToString(), _TenCK, "Tên chuyên khoa");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["kho"].ToString(), _Kho, "Mã kho CLS");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenkho"].ToString(), _TenKho, "Tên kho CLS");
				}

				return Noidung;
			}
		}
	}

	#endregion

	#region DMCongViecPTTT
	/// <summary>
	/// A work-item catalog record. NoiDungChinh compares all three properties with drChinh,
	/// including the code.
	/// </summary>
	public class DMCongViecPTTT : IEntity
	{
		private string _MaCongViec = "";
		private string _DienGiai = "";
		private string _TenCongViec = "";

		public string MaCongViec { get { return _MaCongViec; } set { _MaCongViec = value; } }

		public string DienGiai { get { return _DienGiai; } set { _DienGiai = value; } }

		public string TenCongViec { get { return _TenCongViec; } set { _TenCongViec = value; } }

		private DataRow _drChinh;
		public DataRow drChinh
		{
			get { return _drChinh; }
			set { _drChinh = value; }
		}

		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Mã công việc: " + _MaCongViec;

				if (_drChinh != null)
				{
					// Unlike the other catalog classes, the code itself is also compared, so a
					// changed code is reported in addition to being shown in the first line.
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["macongviec"].ToString(), _MaCongViec, "Mã công việc");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["diengiai"].ToString(), _DienGiai, "Diễn giải");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tencongviec"].ToString(), _TenCongViec, "Hình thức");
				}

				return Noidung;
			}
		}
	}
	#endregion

	#region DMLoaiCLS
	/// <summary>
	/// A lab-type catalog record that has two integer minute counts in addition to its text fields.
	/// </summary>
	public class DMLoaiCLS : IEntity
	{
		private string _MaLoai = "";
		private string _TenLoai = "";
		private string _Kho = "";
		private string _TenKho = "";

		private string _MaNhomCV2348 = "";

		private int _sophutthuchienylenh = 0;

		private int _sophuttraketqua = 0;

		public string MaLoai { get { return _MaLoai; } set { _MaLoai = value; } }

		public string TenLoai { get { return _TenLoai; } set { _TenLoai = value; } }

		public string Kho { get { return _Kho; } set { _Kho = value; } }

		public string TenKho { get { return _TenKho; } set { _TenKho = value; } }

		public string MaNhomCV2348 { get { return _MaNhomCV2348; } set { _MaNhomCV2348 = value; } }

		public int Sophutthuchienylenh { get { return _sophutthuchienylenh; } set { _sophutthuchienylenh = value; } }

		public int Sophuttraketqua { get { return _sophuttraketqua; } set { _sophuttraketqua = value; } }

		private DataRow _drChinh;
		public DataRow drChinh
		{
			get { return _drChinh; }
			set { _drChinh = value; }
		}

		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Mã loại CLS: " + _MaLoai;

				if (_drChinh != null)
				{
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenloai"].ToString(), _TenLoai, "Tên loại CLS");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["kho"].ToString(), _Kho, "Mã kho CLS");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenkho"].ToString(), _TenKho, "Tên kho CLS");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["ma_nhom_cv2348"].ToString(), _MaNhomCV2348, "Mã nhóm CV2348");
					// The int fields are compared as text, so the row's column must format the
					// same way. A stored 30 gives "30" and matches, while a stored "30.0" would
					// not.
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["sophutthuchienylenh"].ToString(), _sophutthuchienylenh.ToString(), "Số phút thực hiện y lệnh");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["sophuttraketqua"].ToString(), _sophuttraketqua.ToString(), "Số phút trả kết quả");
				}

				return Noidung;
			}
		}
	}

	#endregion

	#region DMKetQua
	public class DMKetQua : IEntity
	{
		private string _MaKQ = "";
		private string _TenKQ = "";
		private string _Ma_Medisoft = "";
		private int _TinhTrang = 0;

		public string MaKQ { get { return _MaKQ; } set { _MaKQ = value; } }

		public string TenKQ { get { return _TenKQ; } set { _TenKQ = value; } }

		public string Ma_Medisoft { get { return _Ma_Medisoft; } set { _Ma_Medisoft = value; } }

		public int TinhTrang { get { return _TinhTrang; } set { _TinhTrang = value; } }

		/// <summary>
		/// Maps TinhTrang 0 to 3 onto fixed texts. Any other value, such as 4 or -1, falls through
		/// every branch and gives "".
		/// </summary>
		public string StrTinhTrang
		{
			get
			{
				string Strr = "";

				if (_TinhTrang == 0)
					Strr = "Tình trạng khác";
				else if (_TinhTrang == 1)
					Strr = "Bệnh thuyên giảm, tiến triển tốt, ra viện";
				else if (_TinhTrang == 2)
					Strr = "Bệnh không thuyên giảm, nặng lên";
				else if (_TinhTrang == 3)
					Strr = "Tử vong";

				return Strr;
			}
		}

		private DataRow _drChinh;
		public DataRow drChinh
		{
			get { return _drChinh; }
			set { _drChinh = value; }
		}

		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Mã kết quả: " + _MaKQ;

				if (_drChinh != null)
				{
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenkq"].ToString(), _TenKQ, "Tên kết quả");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["ma_medisoft"].ToString(), _Ma_Medisoft, "Mã quadero");
					// The current state is compared as text rather than as a number, so the
					// "tentinhtrang" column must hold the same wording that StrTinhTrang returns.
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tentinhtrang"].ToString(), StrTinhTrang, "Tình trạng");
				}

				return Noidung;
			}
		}
	}

	#endregion

	#region ThangLV
	/// <summary>
	/// A working-month record whose two text properties describe an edit of the month and the
	/// opening of a month. The "TruocChinh" fields carry the values before the edit and must be set
	/// by the caller before NoiDungChinh is read.
	/// </summary>
	public class ThangLV : IEntity
	{
		#region enum
		public enum v_MoThang
		{
			MoThangOLDYear,
			MoThangNEWYear
		}
		public enum v_ResetSoBA
		{
			Co,
			Khong
		}
		#endregion


		/// <summary>
		/// PPMoThang and most of the flags are only stored here; neither text property reads them.
		/// </summary>
		private v_MoThang _PPMoThang;
		private v_ResetSoBA _ResetSoBA;
		private string _ThangKT = "";
		private string _NamKT = "";
		private DateTime _NgayBD;
		private DateTime _NgayKT;
		private DateTime _NgayKTTruocChinh;
		private string _Thang = "";
		private bool _DaKhoa;
		private bool _KetChuyen;
		private string _GhiChu = "";
		private string _GhiChuTruocChinh = "";
		private decimal _CatChuyen;
		private bool _DaChuyen;
		private string _ConditionNamKT = "";

		/// <summary>
		/// This field has no access modifier, so it is private; it is exposed through NgayTaoTruoc.
		/// </summary>
		DateTime _NgayTaoTruoc;

		public v_MoThang PPMoThang
		{
			get { return _PPMoThang; }
			set { _PPMoThang = value; }
		}

		public v_ResetSoBA ResetSoBA
		{
			get { return _ResetSoBA; }
			set { _ResetSoBA = value; }
		}

		public string ThangKT { get { return _ThangKT; } set { _ThangKT = value; } }

		public string NamKT { get { return _NamKT; } set { _NamKT = value; } }

		public DateTime NgayBD { get { return _NgayBD; } set { _NgayBD = value; } }

		public DateTime NgayKT { get { return _NgayKT; } set { _NgayKT = value; } }

		public DateTime NgayKTTruocChinh { get { return _NgayKTTruocChinh; } set { _NgayKTTruocChinh = value; } }

		public bool DaKhoa { get { return _DaKhoa; } set { _DaKhoa = value; } }

		public string Thang { get { return _Thang; } set { _Thang = value; } }

		public bool KetChuyen { get { return _KetChuyen; } set { _KetChuyen = value; } }

		public string GhiChu { get { return _GhiChu; } set { _GhiChu = value; } }

		public string GhiChuTruocChinh { get { return _GhiChuTruocChinh; } set { _GhiChuTruocChinh = value; } }

		public decimal CatChuyen { get { return _CatChuyen; } set { _CatChuyen = value; } }

		public bool DaChuyen { get { return _DaChuyen; } set { _DaChuyen = value; } }

		public string ConditionNamKT { get { return _ConditionNamKT; } set { _ConditionNamKT = value; } }

		public DateTime NgayTaoTruoc { get { return _NgayTaoTruoc; } set { _NgayTaoTruoc = value; } }

		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Tháng: " + _Thang;

				// Dates are compared as text formatted by day, month and year, so a change only in
				// the time of day is not reported. An unset DateTime formats as 01/01/0001. The
				// "/" in the format is the culture's date separator.
				Noidung = Noidung + Ctrl.Other.GetDiff(_NgayKTTruocChinh.ToString("dd/MM/yyyy"), _NgayKT.ToString("dd/MM/yyyy"), "Ngày kết thúc");
				Noidung = Noidung + Ctrl.Other.GetDiff(_GhiChuTruocChinh, _GhiChu, "Ghi chú");

				return Noidung;
			}
		}

		/// <summary>
		/// Lists the new month's start date, end date, note and reset choice, each in brackets
		/// after a leading dot. Nothing is compared here.
		/// </summary>
		public string NoiDungMoThang
		{
			get
			{
				string Noidung = "Tháng: " + _Thang;

				Noidung = Noidung + ".Ngày BD [" + _NgayBD.ToString("dd/MM/yyyy") + "]";
				Noidung = Noidung + ".Ngày KT [" + _NgayKT.ToString("dd/MM/yyyy") + "]";
				Noidung = Noidung + ".Ghi chú [" + _GhiChu + "]";
				// The enum name is turned into upper case and then given accents: Co becomes "CO"
				// and then "CÓ", and Khong becomes "KHONG" and then "KHÔNG". "CO" is replaced
				// first; "KHONG" does not contain "CO", so it passes through that step unchanged.
				Noidung = Noidung + ".Reset các số BA, CV, CS, LT [" + _ResetSoBA.ToString().ToUpper().Replace("CO", "CÓ").Replace("KHONG", "KHÔNG") + "]";

				return Noidung;
			}
		}
	}
	#endregion

	#region NgayLV
	/// <summary>
	/// A working-day record that gives a date, its month and a locked flag. It has no text of
	/// changes.
	/// </summary>
	public class NgayLV : IEntity
	{
		private string _Thang = "";
		private DateTime _Ngay;
		private bool _DaKhoa;

		private string _ConditionThang = "";

		public DateTime Ngay { get { return _Ngay; } set { _Ngay = value; } }

		public bool DaKhoa { get { return _DaKhoa; } set { _DaKhoa = value; } }

		public string Thang { get { return _Thang; } set { _Thang = value; } }

		public string ConditionThang { get { return _ConditionThang; } set { _ConditionThang = value; } }
	}
	#endregion

	#region DMICD
	/// <summary>
	/// An ICD catalog record. NoiDungChinh compares eight columns of drChinh with the properties.
	/// </summary>
	public class DMICD : IEntity
	{
		private string _MaICD = "";
		private string _TenViet = "";
		private string _TenAnh = "";
		private string _TenRieng = "";
		private string _MaNhom = "";
		private string _TenNhom = "";
		private string _MaPL = "";
		private string _TenPL = "";
		private decimal _Ma15 = 0;

		public string MaICD { get { return _MaICD; } set { _MaICD = value; } }

		public string TenViet { get { return _TenViet; } set { _TenViet = value; } }

		public string TenAnh { get { return _TenAnh; } set { _TenAnh = value; } }

		public string TenRieng { get { return _TenRieng; } set { _TenRieng = value; } }

		public string MaNhom { get { return _MaNhom; } set { _MaNhom = value; } }

		public string TenNhom { get { return _TenNhom; } set { _TenNhom = value; } }

		public string MaPL { get { return _MaPL; } set { _MaPL = value; } }

		public string TenPL { get { return _TenPL; } set { _TenPL = value; } }

		public decimal Ma15 { get { return _Ma15; } set { _Ma15 = value; } }

		private DataRow _drChinh;
		public DataRow drChinh
		{
			get { return _drChinh; }
			set { _drChinh = value; }
		}

		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Mã ICD: " + _MaICD;

				if (_drChinh != null)
				{
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenviet"].ToString(), _TenViet, "Tên Việt");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenanh"].ToString(), _TenAnh, "Tên Anh");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenrieng"].ToString(), _TenRieng, "Tên riêng");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["manhom"].ToString(), _MaNhom, "Mã nhóm ICD");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tennhom"].ToString(), _TenNhom, "Tên nhóm ICD");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["mapl"].ToString(), _MaPL, "Mã phân loại");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenpl"].ToString(), _TenPL, "Tên phân loại");
					// The "stt" column is compared with Ma15 through decimal.ToString, which keeps
					// the scale. So 5.0m gives "5.0", which does not equal a stored "5".
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["stt"].ToString(), _Ma15.ToString(), "Số thứ tự");
				}

				return Noidung;
			}
		}
	}
	#endregion

	#region DMNhomICD
	/// <summary>
	/// An ICD group record. NoiDungChinh compares the name and the part code and name with drChinh.
	/// </summary>
	public class DMNhomICD : IEntity
	{
		private string _MaNhom = "";
		private string _TenNhom = "";
		private string _MaPhan = "";
		private string _TenPhan = "";

		public string MaNhom { get { return _MaNhom; } set { _MaNhom = value; } }

		public string TenNhom { get { return _TenNhom; } set { _TenNhom = value; } }

		public string MaPhan { get { return _MaPhan; } set { _MaPhan = value; } }

		public string TenPhan { get { return _TenPhan; } set { _TenPhan = value; } }

		private DataRow _drChinh;
		public DataRow drChinh
		{
			get { return _drChinh; }
			set { _drChinh = value; }
		}

		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Mã nhóm ICD: " + _MaNhom;

				if (_drChinh != null)
				{
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tennhom"].ToString(), _TenNhom, "Tên nhóm");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["maphan"].ToString(), _MaPhan, "Mã phần");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tenphan"].ToString(), _TenPhan, "Tên phần");
				}

				return Noidung;
			}
		}
	}
	#endregion

	#region DMSoYTe
	/// <summary>
	/// A catalog record with a code, a name and contact fields. NoiDungChinh compares six of its
	/// columns with drChinh.
	/// </summary>
	public class DMSoYTe : IEntity
	{
		private string _MaSYT = "";
		private string _TenSYT = "";
		private string _DiaChi = "";
		private string _DienThoai = "";
		private string _Fax = "";
		private string _Email = "";
		private string _Website = "";

		public string MaSYT { get { return _MaSYT; } set { _MaSYT = value; } }

		public string TenSYT { get { return _TenSYT; } set { _TenSYT = value; } }

		public string DiaChi { get { return _DiaChi; } set { _DiaChi = value; } }

		public string DienThoai { get { return _DienThoai; } set { _DienThoai = value; } }

		public string Fax { get { return _Fax; } set { _Fax = value; } }

		public string Email { get { return _Email; } set { _Email = value; } }

		public string Website { get { return _Website; } set { _Website = value; } }

		private DataRow _drChinh;
		public DataRow drChinh
		{
			get { return _drChinh; }
			set { _drChinh = value; }
		}

		public string NoiDungChinh
		{
			get
			{
				string Noidung = "Mã sở y tế: " + _MaSYT;

				if (_drChinh != null)
				{
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["tensyt"].ToString(), _TenSYT, "Tên");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["diachi"].ToString(), _DiaChi, "Địa chỉ");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["dienthoai"].ToString(), _DienThoai, "Điện thoại");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["fax"].ToString(), _Fax, "Fax");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["email"].ToString(), _Email, "Email");
					Noidung = Noidung + Ctrl.Other.GetDiff(_drChinh["website"].ToString(), _Website, "Website");
				}

				return Noidung;
			}
		}
	}
	#endregion

	#endregion

	#region DMTheBHYT
	/// <summary>
	/// Holds the fields of one card record plus the source row drThe. It has no text of changes,
	/// and drThe is only stored.
	/// </summary>
	public class DMTheBHYT : IEntity
	{
		private string _MaThe = "";
		private DateTime _NgayBD;
		private DateTime _NgayKT;
		private string _MaBVDK = "";
		private string _MaBVKB = "";
		private string _MaCC = "";
		private string _MaBN = "";
		private DateTime _NgayCuoi;
		private decimal _SoNgay = 0;
		private string _NamKT = "";
		private string _MaNoiCap = "";
		private decimal _TheMoi = 0;
		private decimal _Khoa = 0;
		private decimal _ChuaKy = 0;
		private DateTime _NgayKCB;

		public string MaThe { get { return _MaThe; } set { _MaThe = value; } }

		public DateTime NgayBD { get { return _NgayBD; } set { _NgayBD = value; } }

		public DateTime NgayKT { get { return _NgayKT; } set { _NgayKT = value; } }

		public string MaBVDK { get { return _MaBVDK; } set { _MaBVDK = value; } }

		public string MaBVKB { get { return _MaBVKB; } set { _MaBVKB = value; } }

		public string MaCC { get { return _MaCC; } set { _MaCC = value; } }

		public string MaBN { get { return _MaBN; } set { _MaBN = value; } }

		public DateTime NgayCuoi { get { return _NgayCuoi; } set { _NgayCuoi = value; } }

		public decimal SoNgay { get { return _SoNgay; } set { _SoNgay = value; } }

		public string NamKT { get { return _NamKT; } set { _NamKT = value; } }

		public string MaNoiCap { get { return _MaNoiCap; } set { _MaNoiCap = value; } }

		public decimal TheMoi { get { return _TheMoi; } set { _TheMoi = value; } }

		public decimal Khoa { get { return _Khoa; } set { _Khoa = value; } }

		public decimal ChuaKy { get { return _ChuaKy; } set { _ChuaKy = value; } }

		public DateTime NgayKCB { get { return _NgayKCB; } set { _NgayKCB = value; } }

		DataRow _drThe;
		public DataRow drThe
		{
			get { return _drThe; }
			set { _drThe = value; }
		}
	}
	#endregion

	#region GDPT

	#region CTBoCLS
	/// <summary>
	/// A row of a CLS set: the set code and name, one member code and its position. dtData is only
	/// stored here.
	/// </summary>
	public class CTBoCLS : IEntity
	{
		private string _MaBo = "";
		private string _TenBo = "";
		private string _MaCLS = "";
		private int _ThuTu = 0;

		private DataTable _dtData;

		public string MaBo
		{
			get { return _MaBo; }
			set { _MaBo = value; }
		}

		public string TenBo
		{
			get { return _TenBo; }
			set { _TenBo = value; }
		}

		public string MaCLS
		{
			get { return _MaCLS; }
			set { _MaCLS = value; }
		}

		public int ThuTu
		{
			get { return _ThuTu; }
			set { _ThuTu = value; }
		}

		public DataTable dtData
		{
			get { return _dtData; }
			set { _dtData = value; }
		}

	}

	#endregion

	#endregion

	#region SystemHT
	/// <summary>
	/// A system parameter record. Unlike the other classes, its strings default to null rather than
	/// "", except Module.
	/// </summary>
	public class SystemHT : IEntity
	{
		private int _ID;
		private string _TenTS;
		private string _DienGiai;
		private string _GiaTri;
		private object _Anh;
		private string _Loai;
		/// <summary>
		/// Module starts with this fixed value unless a caller sets it.
		/// </summary>
		private string _Module = "6";

		public SystemHT()
		{
		}
		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public string TenTS
		{
			get { return _TenTS; }
			set { _TenTS = value; }
		}

		public string DienGiai
		{
			get { return _DienGiai; }
			set { _DienGiai = value; }
		}

		public string GiaTri
		{
			get { return _GiaTri; }
			set { _GiaTri = value; }
		}

		public object Anh
		{
			get { return _Anh; }
			set { _Anh = value; }
		}

		public string Loai
		{
			get { return _Loai; }
			set { _Loai = value; }
		}
		public string Module
		{
			get { return _Module; }
			set { _Module = value; }
		}
	}
	#endregion
}
