/*
 * Runs PostgreSQL reads and writes for admin reports over one Npgsql connection: a key/value
 * settings table, the start and end dates of an accounting period, a filtered activity log from
 * current.nhatky, and period listings of current.thuchi and current.chungtu rows. Each public
 * method that takes an IEntity casts it to DataAccessV2.RptAdmin and reads its filter values from
 * the rptCondition, NKHeThong or MoKhoaCT members. The Set methods take a DataRow shaped like a
 * row returned by the matching listing query. Each sends one command that updates that row and
 * then inserts a current.nhatky entry. All methods overwrite the same instance fields for SQL
 * text, command, adapter and result table.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using LibraryApp;

using Npgsql;

namespace DataAccessV2.AdaptersV2
{
	public partial class RptAdmin
	{
		/// <summary>
		/// These fields are shared by every method and overwritten at the start of each call.
		/// Because dt is replaced with a new DataTable before each Fill, a table already returned
		/// to a caller is not changed by a later call.
		/// </summary>
		NpgsqlCommand cmd;
		NpgsqlDataAdapter da;
        NpgsqlTransaction trans;
		DataTable dt;
		DataSet ds;

		/// <summary>
		/// The SQL text is built up with +=, so each method first sets it to an empty string.
		/// Skipping that reset would append the new query to the previous one.
		/// </summary>
		String sql;
        /// <summary>
        /// The connection is read once, when the instance is created, so a later reassignment of
        /// ClsConnection.conn is not seen by the methods that use this field. DateSYS reads
        /// ClsConnection.conn directly instead.
        /// </summary>
        NpgsqlConnection conn = LibraryApp.ClsConnection.conn;

		/// <summary>
		/// Every method except GetHtThamSo and DateSYS replaces this with its cast entity argument;
		/// those two do not read it.
		/// </summary>
		DataAccessV2.RptAdmin rptAdmin = new DataAccessV2.RptAdmin();

		public RptAdmin() { }

		#region Various Tables
		/// <summary>
		/// Returns every tents value from current.system as a key mapped to its giatri text. A SQL
		/// NULL in either column reaches the table as DBNull, whose ToString is an empty string, so
		/// it is stored as "". When tents repeats, the first row read keeps its value and later
		/// ones are skipped. ContainsKey guards Add, which would otherwise throw on a duplicate
		/// key. An empty table yields an empty Hashtable.
		/// </summary>
		public Hashtable GetHtThamSo()
		{
			Hashtable ht = new Hashtable();
			dt = new DataTable();
			da = new NpgsqlDataAdapter();
			sql = "";
            sql += " SELECT    tents, giatri ";
            sql += " FROM      current.system ";

			//Command
			cmd = new NpgsqlCommand(sql, conn);

			//DataAdapter
			da.SelectCommand = cmd;
			try
			{
				da.Fill(dt);
				if (dt.Rows.Count > 0)
				{
					for (int i = 0; i < dt.Rows.Count; i++)
					{
						if (!ht.ContainsKey(dt.Rows[i]["tents"]?.ToString() ?? ""))
						{
							ht.Add(dt.Rows[i]["tents"]?.ToString() ?? "", dt.Rows[i]["giatri"]?.ToString() ?? "");
						}
					}
				}

			}
			catch (Exception ex)
			{
				// A failure in Fill reaches the caller, and no partly filled Hashtable is
				// returned.
				throw ex;
			}

			return ht;
		}

	
		/// <summary>
		/// Returns the database server's LOCALTIMESTAMP rather than the client clock. ExecuteScalar
		/// needs the connection to be open already. DataAdapter.Fill, used by the other methods,
		/// opens a closed connection on its own.
		/// </summary>
		public DateTime DateSYS()
		{
            NpgsqlCommand cmdDate = new NpgsqlCommand("select LOCALTIMESTAMP",ClsConnection.conn);
            return Convert.ToDateTime(cmdDate.ExecuteScalar());
		}

		/// <summary>
		/// Returns a two-element array {start, end} for the period named by rptCondition.ThangKT
		/// and NamKT, taken from the first current.thangkt row that matches. With no matching row,
		/// both elements are rptCondition.NgayLV. With an empty ngaykt, only the end falls back to
		/// NgayLV.
		/// </summary>
		public DateTime[] GetSandEofMonth(IEntity entity)
		{
			rptAdmin = (DataAccessV2.RptAdmin)entity;
			dt = new DataTable();
			sql = "";
			sql += " SELECT  ngaybd,ngaykt ";
			sql += " FROM    current.thangkt ";
			sql += " WHERE   thangkt = :thangkt ";
			sql += "   AND   namkt   = :namkt ";
			sql += @"  ";

			cmd = new NpgsqlCommand(sql, conn);
			// A null ThangKT or NamKT is sent as "". That matches no row unless one is stored that
			// way, which leads to the NgayLV fallback below.
			cmd.Parameters.Add(new NpgsqlParameter("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.ThangKT ?? "";
			cmd.Parameters.Add(new NpgsqlParameter("namkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.NamKT ?? "";

			da = new NpgsqlDataAdapter();
			da.SelectCommand = cmd;
			try
			{
				da.Fill(dt);
			}
			catch (Exception error)
			{
				throw error;
			}

			DateTime dDau;
			DateTime dCuoi;
			if (dt != null)
			{
				if (dt.Rows.Count > 0)
				{
					// A NULL ngaybd arrives as DBNull, and Convert.ToDateTime throws
					// InvalidCastException on it.
					dDau = Convert.ToDateTime(dt.Rows[0]["ngaybd"]);
					if ((dt.Rows[0]["ngaykt"]?.ToString() ?? "") != "")
						dCuoi = Convert.ToDateTime(dt.Rows[0]["ngaykt"]);
					else
						dCuoi = rptAdmin.rptCondition.NgayLV;
				}
				else
				{
					dDau = rptAdmin.rptCondition.NgayLV;
					dCuoi = rptAdmin.rptCondition.NgayLV;
				}
			}
			else
			{
				dDau = rptAdmin.rptCondition.NgayLV;
				dCuoi = rptAdmin.rptCondition.NgayLV;
			}

			DateTime[] dR = { dDau, dCuoi };

			return dR;
		}
		#endregion

        #region NhatKyChung
		/// <summary>
		/// Lists activity log rows from current.nhatky, newest first, with the account's full name
		/// from dmnhanvien. A LEFT JOIN keeps entries whose taikhoan has no staff row; hoten is
		/// then NULL, because || with NULL yields NULL. Rows are filtered by NKHeThong.Module and
		/// then, depending on rptCondition.LoaiBC, either by a date range or by a set of month/year
		/// pairs.
		/// </summary>
		public DataTable NhatKyChung(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            // The raw timestamp is kept as ngaygiothuc for ordering. The DD/MM/YYYY text in
            // ngaygio would sort by day before month and year.
            sql += " select nk.taikhoan,nk.ngaygio as ngaygiothuc, to_char(nk.ngaygio, 'DD/MM/YYYY HH24:MI:SS') as ngaygio, ";
            sql += "        nk.tenmay,nk.hostip,nk.tacvu,nk.bangdl,nk.hoadon,nk.maloi,nk.tenloi, ";
            // Codes '1' to '12' become display labels. Any other stored value, including a label
            // already stored as text, passes through unchanged by the ELSE.
            sql += "        case when nk.module = '1'  then 'MIRORIA.Hospital Admin' ";
            sql += "             when nk.module = '2'  then 'MIRORIA.Hospital Register' ";
            sql += "             when nk.module = '3'  then 'MIRORIA.Hospital Prescription' ";
            sql += "             when nk.module = '4'  then 'MIRORIA.Hospital Fees' ";
            sql += "             when nk.module = '5'  then 'MIRORIA.Hospital Laboratory' ";
            sql += "             when nk.module = '6'  then 'MIRORIA.Hospital Diagnose' ";
            sql += "             when nk.module = '7'  then 'MIRORIA.Hospital Printer' ";
            sql += "             when nk.module = '8'  then 'MIRORIA.Hospital Medicine' ";
            sql += "             when nk.module = '9'  then 'MIRORIA.Hospital SecondStore' ";
            sql += "             when nk.module = '10' then 'MIRORIA.Hospital Treatment' ";
            sql += "             when nk.module = '11' then 'MIRORIA.Hospital Reports' ";
            sql += "             when nk.module = '12' then 'MIRORIA.Hospital UpdateStuctures' ";
            sql += "        else nk.module end as module, ";
            sql += "        nk.noidung, nv.holot ||' '|| nv.ten as hoten ";
            sql += " from current.nhatky nk ";
            sql += " left join current.dmnhanvien nv on nv.taikhoan = nk.taikhoan ";

            sql += " where ";
            // Each module branch matches either the numeric code or the exact label that the CASE
            // above produces, so a row is selected whichever form it stores. The label text here
            // has to stay identical to the CASE text. TatCa and any unlisted value use nk.module
            // <> '', which drops empty and NULL modules, since NULL <> '' is not true.
            if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.TatCa)
            {
                sql += "           nk.module <> '' ";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Admin)
            {
                sql += "           (nk.module = '1' OR nk.module = 'MIRORIA.Hospital Admin')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Register)
            {
                sql += "           (nk.module = '2' OR nk.module = 'MIRORIA.Hospital Register')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Prescription)
            {
                sql += "           (nk.module = '3' OR nk.module = 'MIRORIA.Hospital Prescription')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Fees)
            {
                sql += "           (nk.module = '4' OR nk.module = 'MIRORIA.Hospital Fees')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Laboratory)
            {
                sql += "           (nk.module = '5' OR nk.module = 'MIRORIA.Hospital Laboratory')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Diagnose)
            {
                sql += "           (nk.module = '6' OR nk.module = 'MIRORIA.Hospital Diagnose')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Printer)
            {
                sql += "           (nk.module = '7' OR nk.module = 'MIRORIA.Hospital Printer')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Medicine)
            {
                sql += "           (nk.module = '8' OR nk.module = 'MIRORIA.Hospital Medicine')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.SecondStore)
            {
                sql += "           (nk.module = '9' OR nk.module = 'MIRORIA.Hospital SecondStore')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Treatment)
            {
                sql += "           (nk.module = '10' OR nk.module = 'MIRORIA.Hospital Treatment')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.Reports)
            {
                sql += "           (nk.module = '11' OR nk.module = 'MIRORIA.Hospital Reports')";
            }
            else if (rptAdmin.NKHeThong.Module == NKHeThong.v_Module.UpdateStructures)
            {
                sql += "           (nk.module = '12' OR nk.module = 'MIRORIA.Hospital UpdateStuctures')";
            }
            else
            {
                sql += "           nk.module <> '' ";
            }

            // Monthly reports filter on the calendar date of ngaygio, inclusive at both ends.
            // Other report types build an OR of month/year pairs from htThangKT.
            if (rptAdmin.rptCondition.LoaiBC == RptCondition.v_LoaiBC.Thang)
            {
                sql += "      AND  nk.ngaygio::date >= :ngaybd ";
                sql += "      AND  nk.ngaygio::date <= :ngaykt ";
            }
            else
            {
                int m = 0;
                sql += " AND (";
                foreach (DictionaryEntry key in rptAdmin.rptCondition.htThangKT)
                {
                    if (m == rptAdmin.rptCondition.htThangKT.Count - 1)
                    {
                        // The part of the key before '_' is the month, and the entry value is the
                        // year. Both go through Convert.ToInt32, so a key starting "03" compares
                        // as '3' against date_part. The last entry, found by comparing m with
                        // Count - 1, gets no trailing OR. With an empty htThangKT the clause is
                        // just "AND ( )", which the server rejects, so Fill throws.
                        sql += " (date_part('month',nk.ngaygio) = '" + Convert.ToInt32(key.Key.ToString().Split('_')[0]).ToString() + "' AND date_part('year',nk.ngaygio) = '" + Convert.ToInt32(key.Value).ToString() + "') ";
                    }
                    else
                    {
                        sql += " (date_part('month',nk.ngaygio) = '" + Convert.ToInt32(key.Key.ToString().Split('_')[0]).ToString() + "' AND date_part('year',nk.ngaygio) = '" + Convert.ToInt32(key.Value).ToString() + "') OR ";
                    }
                    m = m + 1;
                }
                sql += "   )";
            }

            sql += " order by ngaygiothuc desc ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add(new NpgsqlParameter("ngaybd", NpgsqlTypes.NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayBD;
            cmd.Parameters.Add(new NpgsqlParameter("ngaykt", NpgsqlTypes.NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayKT;

            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (Exception error)
            {
                throw error;
            }

            return dt;
        }
        #endregion

        #region Báo cáo Thu Chi
        /// <summary>
        /// Lists current.thuchi rows not marked deleted (xoa NULL or 0), with patient details from
        /// dmbenhnhan. The period filter mirrors NhatKyChung. Monthly reports need ngayct inside
        /// NgayBD..NgayKT and thangkt/namkt equal to ThangLV/NamLV; other types match any listed
        /// month/year pair. The raw loai is kept as loaixn, and ngayct is also returned as
        /// ngayct_string, because SetMoKhoaCT and SetNgayCT read those columns back.
        /// </summary>
        public DataTable MoKhoaCTThuChi(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            Hashtable htThangNam = new Hashtable();
            sql = "";
            // When the patient has no name, or no dmbenhnhan row matches, ten shows nguoigiao
            // instead.
            sql += " SELECT    b.holot,CASE WHEN COALESCE(b.ten,'') = '' THEN a.nguoigiao ELSE b.ten END AS ten, ";
            sql += "           a.mabn, a.makb, b.ngaysinh,date_part('year',b.ngaysinh) as namsinh, b.diachi,";
            sql += "           a.soct,a.ngayct,a.lydo,a.thucthu, ";
            // dain becomes a boolean here. SetMoKhoaCT relies on its text form "True" to decide
            // which way to toggle.
            sql += "           case when COALESCE(a.dain,0) = 0 then false ";
            sql += "                else true end as dain, ";
            sql += "           a.sobl, a.quyen, a.khct, ";
            sql += "           case when a.loai in ('tu') then 'Tạm ứng' ";
            sql += "                when a.loai in ('pc') then 'Hoàn ứng' ";
            sql += "                when a.loai in ('pct') then 'Phiếu chi trả' ";
            // The WHEN branches are tested in order, so a tu, pc or pct row keeps its own label
            // even when the patient name is empty.
            sql += "                when coalesce(b.ten,'') = '' then 'Phiếu thu bán lẻ' ";
            sql += "                else 'Phiếu thu' end as loai, ";
            sql += "           a.thangkt, a.namkt, a.loai as loaixn, ";
            sql += "           a.thangkt, a.namkt, a.loai as loaixn, ";
            sql += "           a.khct_hddt, a.quyen_hddt, a.sobl_hddt, ";
            sql += "           to_char(a.ngayct, 'DD/MM/YYYY HH24:MI:SS') AS ngayct_string ";
            sql += " FROM      current.thuchi a ";
            sql += " LEFT JOIN current.dmbenhnhan b on a.mabn = b.mabn ";
            sql += " WHERE     COALESCE(a.xoa,0) = 0 ";
            if (rptAdmin.rptCondition.LoaiBC == RptCondition.v_LoaiBC.Thang)
            {
                sql += "   AND     a.ngayct::date >= :ngaybd ";
                sql += "   AND     a.ngayct::date <= :ngaykt ";
                sql += "   AND     a.thangkt = :thangkt ";
                sql += "   AND     a.namkt   = :namkt ";
            }
            else
            {
                int m = 0;
                sql += " AND (";
                foreach (DictionaryEntry key in rptAdmin.rptCondition.htThangKT)
                {
                    // Each pair is bound as a named parameter (thang0/nam0, thang1/nam1 and so
                    // on), matching the placeholders written in the same pass. The month part is
                    // sent as text without integer conversion, so it must match the stored thangkt
                    // text exactly: "03" does not match "3".
                    htThangNam.Add("thang" + m, key.Key.ToString().Split('_')[0]);
                    htThangNam.Add("nam" + m, key.Value?.ToString() ?? "");
                    if (m == rptAdmin.rptCondition.htThangKT.Count - 1)
                    {
                        sql += " (a.thangkt = :thang" + m + " AND a.namkt = :nam" + m + ") ";
                    }
                    else
                    {
                        sql += " (a.thangkt = :thang" + m + " AND a.namkt = :nam" + m + ") OR ";
                    }
                    m = m + 1;

                }
                sql += "   )";
            }
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add(new NpgsqlParameter("ngaybd", NpgsqlTypes.NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayBD;
            cmd.Parameters.Add(new NpgsqlParameter("ngaykt", NpgsqlTypes.NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayKT;
            cmd.Parameters.Add(new NpgsqlParameter("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.ThangLV;
            cmd.Parameters.Add(new NpgsqlParameter("namkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.NamLV;
            foreach (DictionaryEntry thamSo in htThangNam)
            {
                cmd.Parameters.Add(new NpgsqlParameter(thamSo.Key.ToString(), NpgsqlTypes.NpgsqlDbType.Varchar)).Value = thamSo.Value;
            }
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (Exception error)
            {
                throw error;
            }

            return dt;
        }

        /// <summary>
        /// Toggles the dain flag of one current.thuchi row and logs the change. A single command
        /// holds an UPDATE followed by an INSERT into current.nhatky with module '1', the code that
        /// NhatKyChung lists under Admin. The row is located by period, patient, receipt
        /// identifiers and the raw loai from loaixn. The log entry is inserted whether or not the
        /// UPDATE matched a row.
        /// </summary>
        public void SetMoKhoaCT(IEntity entity, DataRow dr)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            string sTrang = "";
            string sNoiDung = "";
            sql = "";
            sql += " UPDATE  current.thuchi ";
            // A row read from MoKhoaCTThuChi gives "True" or "False". The comparison is
            // case-sensitive, so any other text, including an empty one, sets dain to 1.
            if ((dr["dain"]?.ToString() ?? "") == "True")
            {
                sql += " SET       dain = 0 ";
                sTrang = "Mở khóa chứng từ";
            }
            else
            {
                sql += " SET       dain = 1 ";
                sTrang = "Khóa chứng từ";
            }
            sNoiDung = "";
            sNoiDung += "Bệnh nhân: " + dr["holot"]?.ToString() + " " + dr["ten"]?.ToString() + " (Năm sinh: " + dr["namsinh"]?.ToString() + " . Mã BN: " + dr["mabn"]?.ToString() + ". Số ID: " + dr["makb"]?.ToString() + ")";
            // thucthu is converted through its text, so an empty value makes Convert.ToDecimal
            // throw before anything is sent. The "###,###" format uses the current culture's group
            // separator: it gives 1,500,000 for 1500000 under en-US, and an empty string for 0.
            sNoiDung += ". Số CT: " + dr["soct"]?.ToString() + ". Tổng tiền: " + Convert.ToDecimal(dr["thucthu"]?.ToString() ?? "").ToString("###,###");
            if ((dr["khct"]?.ToString() ?? "") != "")
                sNoiDung += ". Ký hiệu: " + dr["khct"]?.ToString();
            if ((dr["quyen"]?.ToString() ?? "") != "")
                sNoiDung += ". Quyển BL: " + dr["quyen"]?.ToString();
            if ((dr["sobl"]?.ToString() ?? "") != "")
                sNoiDung += ". Số BL: " + dr["sobl"]?.ToString();

            sql += " WHERE     xoa = 0 ";
            sql += "   AND     thangkt = :thangkt ";
            sql += "   AND     namkt = :namkt ";
            sql += "   AND     mabn = :mabn ";
            sql += "   AND     makb = :makb ";
            sql += "   AND     soct = :soct ";
            sql += "   AND     sobl = :sobl ";
            sql += "   AND     quyen = :quyen ";
            sql += "   AND     khct = :khct ";
            sql += "   AND     loai = :loai ;";

            sql += " INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung) ";
            sql += " VALUES    ";
            sql += "           (:taikhoan,current_timestamp,:tenmay,:tacvu,'1',";
            sql += "            :noidung) ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add(new NpgsqlParameter("mabn", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["mabn"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("makb", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["makb"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("soct", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["soct"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("sobl", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["sobl"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("quyen", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["quyen"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("khct", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["khct"]?.ToString() ?? "";
            // The loai parameter takes loaixn because the listing's loai column holds the display
            // label, not the stored code.
            cmd.Parameters.Add(new NpgsqlParameter("loai", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["loaixn"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["thangkt"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("namkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["namkt"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("taikhoan", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("tenmay", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("tacvu", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = sTrang;
            cmd.Parameters.Add(new NpgsqlParameter("noidung", NpgsqlTypes.NpgsqlDbType.Text)).Value = sNoiDung;

            try
            {
                // ExecuteScalar is used only to run both statements; its result is discarded. It
                // needs an already open connection.
                cmd.ExecuteScalar();
            }
            catch (Exception error)
            {
                throw error;
            }

        }

        /// <summary>
        /// Rewrites ngayct of one current.thuchi row from the row's ngayct_string, then logs the
        /// change in the same way as SetMoKhoaCT. When current.thangkt has a row whose ngaygiobd is
        /// at or before the new time and whose ngaygiokt is after it, the row is also moved to that
        /// row's period. The row is still located by its old thangkt and namkt.
        /// </summary>
        public void SetNgayCT(IEntity entity, DataRow dr)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            string sTrang = "Chỉnh ngày chứng từ thu chi";
            string sNoiDung = "";

            DateTime dtString;
            string sFormat = "dd/MM/yyyy HH:mm:ss";
            // The en-US culture keeps '/' a literal slash whatever the machine's culture. The
            // TryParseExact result is not checked. If the text does not fit the format, dtString
            // is DateTime.MinValue and that value is used below.
            DateTime.TryParseExact(dr["ngayct_string"]?.ToString() ?? "", sFormat, new System.Globalization.CultureInfo("en-US"),
                            System.Globalization.DateTimeStyles.None, out dtString);

            string sSQL = "";
            sSQL += " SELECT thang FROM current.thangkt ";
            sSQL += " WHERE ngaygiobd IS NOT NULL AND ngaygiokt IS NOT NULL ";
            sSQL += @" AND ngaygiobd <= " + PostgreSQLConvert.toCompareTimeStamp(dtString);
            sSQL += @" AND ngaygiokt > " + PostgreSQLConvert.toCompareTimeStamp(dtString) + @" LIMIT 1 ;";
            string sThangKT = Postgres.GetString(sSQL);

            sql = "";
            sql += " UPDATE  current.thuchi ";
            sql += @" SET     ngayct = " + PostgreSQLConvert.toCompareTimeStamp(dtString) + @" ";
            bool bDoiThang = false;
            // The period is applied only when the returned text contains '/'. A value "a/b" sets
            // thangkt_moi to a and namkt_moi to b. Otherwise only ngayct changes.
            if (sThangKT != "" && sThangKT.Contains("/"))
            {
                bDoiThang = true;
                sql += "     , thangkt = :thangkt_moi ";
                sql += "     , namkt = :namkt_moi ";
            }

            sNoiDung = "";
            sNoiDung += "Bệnh nhân: " + dr["holot"]?.ToString() + " " + dr["ten"]?.ToString() + " (Năm sinh: " + dr["namsinh"]?.ToString() + " . Mã BN: " + dr["mabn"]?.ToString() + ". Số ID: " + dr["makb"]?.ToString() + ")";
            sNoiDung += ". Số CT: " + dr["soct"]?.ToString() + ". Tổng tiền: " + Convert.ToDecimal(dr["thucthu"]?.ToString() ?? "").ToString("###,###");
            // dr["ngayct"] is converted directly, so a DBNull there throws InvalidCastException.
            // Only the date part is logged.
            sNoiDung += ". Ngày CT: " + Convert.ToDateTime(dr["ngayct"]).ToString("dd/MM/yyyy");
            if ((dr["khct"]?.ToString() ?? "") != "")
                sNoiDung += ". Ký hiệu: " + dr["khct"]?.ToString();
            if ((dr["quyen"]?.ToString() ?? "") != "")
                sNoiDung += ". Quyển BL: " + dr["quyen"]?.ToString();
            if ((dr["sobl"]?.ToString() ?? "") != "")
                sNoiDung += ". Số BL: " + dr["sobl"]?.ToString();

            // These use the row's current thangkt and namkt parameters, which are separate from
            // thangkt_moi and namkt_moi in SET. The row is therefore found in its old period while
            // it is being moved.
            sql += " WHERE     xoa = 0 ";
            sql += "   AND     thangkt = :thangkt ";
            sql += "   AND     namkt = :namkt ";
            sql += "   AND     mabn = :mabn ";
            sql += "   AND     makb = :makb ";
            sql += "   AND     soct = :soct ";
            sql += "   AND     sobl = :sobl ";
            sql += "   AND     quyen = :quyen ";
            sql += "   AND     khct = :khct ";
            sql += "   AND     loai = :loai ;";

            sql += " INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung) ";
            sql += " VALUES    ";
            sql += "           (:taikhoan,current_timestamp,:tenmay,:tacvu,'1',";
            sql += "            :noidung) ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add(new NpgsqlParameter("mabn", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["mabn"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("makb", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["makb"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("soct", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["soct"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("sobl", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["sobl"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("quyen", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["quyen"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("khct", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["khct"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("loai", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["loaixn"]?.ToString() ?? "";
            // The new-period parameters are added only when the SET clause references them.
            if (bDoiThang)
            {
                cmd.Parameters.Add(new NpgsqlParameter("thangkt_moi", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = sThangKT.Split('/')[0];
                cmd.Parameters.Add(new NpgsqlParameter("namkt_moi", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = sThangKT.Split('/')[1];
            }
            cmd.Parameters.Add(new NpgsqlParameter("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["thangkt"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("namkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["namkt"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("taikhoan", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("tenmay", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("tacvu", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = sTrang;
            cmd.Parameters.Add(new NpgsqlParameter("noidung", NpgsqlTypes.NpgsqlDbType.Text)).Value = sNoiDung;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception error)
            {
                throw error;
            }

        }
        #endregion

        #region BC Mở khóa chứng từ
        /// <summary>
        /// Lists current.chungtu rows not marked deleted, with unit, document type, staff and store
        /// names. The INNER JOINs on dmdonvi (for both makh and madv) and on dmloaixn drop rows
        /// that lack those entries; the store and staff joins are LEFT. The period filter works as
        /// in MoKhoaCTThuChi. It is followed by the MoKhoaCT.SQLLoaiXN text and an optional store
        /// restriction.
        /// </summary>
        public DataTable MoKhoaCTMed(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            Hashtable htThangNam = new Hashtable();
            sql = "";
            sql += " SELECT    ct.madv, ct.makh, dv_b.tendv, dv_b.diachi, ct.sohd, ct.ngayhd, ";
            // taikhoan, mabn, khochan and khole are turned from NULL into '' so that
            // SetMoKhoaCTMed can match them with COALESCE(column,'') = parameter. A plain
            // comparison with NULL would never be true.
            sql += "           ct.thanhtien, COALESCE(ct.taikhoan,'') AS taikhoan, ct.loaixn, current.isnull(ct.xoa,0) as xoa, ";
            sql += "           CASE WHEN current.isnull(ct.dain,0) = 1 THEN true ELSE false END AS dain,  ";
            sql += "           dmxn.diengiai AS tenloaixn, nv.holot || ' ' || nv.ten AS tentaikhoan, ";
            sql += "           ct.thangkt, ct.namkt, COALESCE(ct.mabn,'') AS mabn, COALESCE(ct.khochan,'') AS khochan, COALESCE(ct.khole,'') AS khole, ";

            sql += "           ct.khole AS makhonhan, ";
            sql += "           khocp_n.diengiai AS tenkhonhan, ";
            sql += "           ct.makh AS makhocp, ";
            sql += "           khocp_x.diengiai AS tenkhocp, ";
            sql += "           CASE WHEN current.isnull(ct.nhanct,0) = 1 THEN true ELSE false END as nhanct  ";

            sql += " FROM          current.chungtu AS ct ";
            sql += " INNER JOIN    current.dmdonvi AS dv_b  ON  dv_b.madv = ct.makh ";
            sql += " INNER JOIN    current.dmdonvi AS dv_c  ON  dv_c.madv = ct.madv ";
            sql += " INNER JOIN    current.dmloaixn AS dmxn ON  dmxn.loaixn = ct.loaixn ";
            sql += " LEFT JOIN     current.dmnhanvien AS nv ON  nv.taikhoan = ct.taikhoan ";
            sql += " LEFT JOIN     current.dmkhocp AS khocp_x ON khocp_x.khocp = ct.makh ";
            sql += " LEFT JOIN     current.dmkhocp AS khocp_n ON khocp_n.khocp = ct.khole ";
            
            sql += " WHERE current.isnull(ct.xoa,0) = 0 ";

            if (rptAdmin.rptCondition.LoaiBC == RptCondition.v_LoaiBC.Thang)
            {
                sql += "   AND     ct.ngayhd::date >= :ngaybd ";
                sql += "   AND     ct.ngayhd::date <= :ngaykt ";
                sql += "   AND     ct.thangkt = :thangkt ";
                sql += "   AND     ct.namkt   = :namkt ";
            }
            else
            {
                int m = 0;
                sql += " AND (";
                foreach (DictionaryEntry key in rptAdmin.rptCondition.htThangKT)
                {
                    htThangNam.Add("thang" + m, key.Key.ToString().Split('_')[0]);
                    htThangNam.Add("nam" + m, key.Value?.ToString() ?? "");
                    if (m == rptAdmin.rptCondition.htThangKT.Count - 1)
                    {
                        sql += " (ct.thangkt = :thang" + m + " AND ct.namkt = :nam" + m + ") ";
                    }
                    else
                    {
                        sql += " (ct.thangkt = :thang" + m + " AND ct.namkt = :nam" + m + ") OR ";
                    }
                    m = m + 1;

                }
                sql += "   )";
            }

            // This text is appended verbatim, so it must be empty or a valid continuation of the
            // WHERE clause, such as one beginning with AND.
            sql += rptAdmin.MoKhoaCT.SQLLoaiXN;

            // KhoaDuoc limits khochan to the khocpc values of dmkhocp rows with loai = 1 and
            // khoaduoc 1 or 2 respectively. Any other KhoaDuoc value adds no store condition.
            if (rptAdmin.MoKhoaCT.KhoaDuoc == MoKhoaCT.v_KhoaDuoc.KhoaDuoc)
            {
                sql += "   AND     ct.khochan IN (SELECT khocp2.khocpc FROM     current.dmkhocp AS khocp2 ";
                sql += @"                                              WHERE    khocp2.loai = 1 AND khocp2.khoaduoc IN (1) )";
            }
            else if (rptAdmin.MoKhoaCT.KhoaDuoc == MoKhoaCT.v_KhoaDuoc.NhaThuoc)
            {
                sql += "   AND     ct.khochan IN (SELECT khocp2.khocpc FROM     current.dmkhocp AS khocp2 ";
                sql += @"                                              WHERE    khocp2.loai = 1 AND khocp2.khoaduoc IN (2) )";
            }
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add(new NpgsqlParameter("ngaybd", NpgsqlTypes.NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayBD;
            cmd.Parameters.Add(new NpgsqlParameter("ngaykt", NpgsqlTypes.NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayKT;
            cmd.Parameters.Add(new NpgsqlParameter("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.ThangLV;
            cmd.Parameters.Add(new NpgsqlParameter("namkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.NamLV;
            foreach (DictionaryEntry thamSo in htThangNam)
            {
                cmd.Parameters.Add(new NpgsqlParameter(thamSo.Key.ToString(), NpgsqlTypes.NpgsqlDbType.Varchar)).Value = thamSo.Value;
            }
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (Exception error)
            {
                throw error;
            }

            return dt;
        }

        /// <summary>
        /// Toggles dain on one current.chungtu row and logs it, storing the document number in
        /// nhatky.hoadon, a column that NhatKyChung returns. The WHERE clause compares the
        /// COALESCE'd values produced by MoKhoaCTMed, so the DataRow must come from that listing.
        /// The tacvu text is followed by the row's tenloaixn.
        /// </summary>
        public void SetMoKhoaCTMed(IEntity entity, DataRow dr)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            string sTrang = "";
            string sNoiDung = "";
            sql = "";
            sql += " UPDATE  current.chungtu ";
            // Upper-casing accepts "True" in any letter case. Anything else sets dain to 1.
            if ((dr["dain"]?.ToString() ?? "").ToUpper() == "TRUE")
            {
                sql += " SET       dain = 0 ";
                sTrang = "Mở khóa chứng từ";
            }
            else
            {
                sql += " SET       dain = 1 ";
                sTrang = "Khóa chứng từ";
            }
            sTrang = sTrang + " " + dr["tenloaixn"]?.ToString();

            sNoiDung = "";
            sNoiDung = sNoiDung + "  Mã KH: " + dr["makh"]?.ToString();
            if ((dr["mabn"]?.ToString() ?? "") != "")
                sNoiDung = sNoiDung + ". Mã BN: " + dr["mabn"]?.ToString();
            sNoiDung = sNoiDung + ". Số CT: " + dr["sohd"]?.ToString() + ". Tổng tiền: " + Convert.ToDecimal(dr["thanhtien"]?.ToString() ?? "").ToString("###,###");
            sNoiDung = sNoiDung + ". Ngày HĐ " + Convert.ToDateTime(dr["ngayhd"]).ToString("dd/MM/yyyy");

            sql += " WHERE     xoa = 0 ";
            sql += "   AND     thangkt = :thangkt ";
            sql += "   AND     namkt = :namkt ";
            sql += "   AND     sohd = :sohd ";
            sql += "   AND     makh = :makh ";
            sql += "   AND     loaixn = :loaixn ";
            // taikhoan_ct is the document's own account, taken from the row. It is kept apart from
            // taikhoan, the rptCondition.TaiKhoan value written to the log.
            sql += "   AND     COALESCE(taikhoan,'') = :taikhoan_ct ";

            sql += "   AND     COALESCE(mabn,'') = :mabn ";

            sql += "   AND     COALESCE(khochan,'') = :khochan ";
            sql += "   AND     COALESCE(khole,'') = :khole ";

            // The leading semicolon ends the UPDATE so that the INSERT runs as a second statement
            // in the same command.
            sql += "; INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += " VALUES    ";
            sql += "           (:taikhoan,current_timestamp,:tenmay,:tacvu,'1',";
            sql += "            :noidung, :hoadon) ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add(new NpgsqlParameter("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["thangkt"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("namkt", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["namkt"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("taikhoan_ct", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["taikhoan"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("mabn", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["mabn"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("khochan", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["khochan"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("khole", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["khole"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("sohd", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["sohd"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("makh", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["makh"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("loaixn", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["loaixn"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("hoadon", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = dr["sohd"]?.ToString() ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("taikhoan", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("tenmay", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add(new NpgsqlParameter("tacvu", NpgsqlTypes.NpgsqlDbType.Varchar)).Value = sTrang;
            cmd.Parameters.Add(new NpgsqlParameter("noidung", NpgsqlTypes.NpgsqlDbType.Text)).Value = sNoiDung;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception error)
            {
                throw error;
            }
        }
        #endregion

    }
}
