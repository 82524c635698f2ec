/*
 * Reads and changes rows in PostgreSQL tables through Npgsql on the shared conn: accounting months
 * (thangkt) and their working days (ngaylv), the logo stored in current.system, the latest pshdxn
 * date, the dmketqua catalogue, and areas and rooms (dmkhuvuc, dmphong). Every method rebuilds the
 * shared sql, cmd and, where it reads, da, dt or ds fields, so two calls must not run at once on
 * one instance. Most writes set rptAdmin.rptCondition.TacVuNK and NoiDungNK and then append the
 * text of GetSQLNhatKy, so that extra SQL runs in the same command. Writes that attach the shared
 * trans never commit it, which leaves commit and rollback to its owner; MoThangMoi and XoaDMKhuVuc
 * open, commit and roll back their own. The DataRow methods read rptAdmin without assigning it, so
 * a method that takes an entity must have set it first.
 */
namespace DataAccessV2.AdaptersV2
{
    #region using directives

    using Npgsql;
    using System;
    using System.Data;

    using System.Windows.Forms;
    

    using System.Linq;

    #endregion

    public partial class RptAdmin
    {
        #region cap nhat ngaylv, thanglv

        /// <summary>
        /// Writes NgayLV.DaKhoa exactly as given, so the entity carries the target state; KhoaNgay
        /// instead flips the value found in a grid row. The WHERE casts ngay to date, so any time
        /// part in the stored column is ignored. Both the date and thang must match, and zero
        /// matched rows raises no error.
        /// </summary>
        public void CatNhatKhoaNgayLV(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            sql = "";
            sql += " UPDATE        current.ngaylv ";
            sql += " SET           dakhoa = :dakhoa ";
            sql += " WHERE         ngay::date = :ngay ";
            sql += "   AND         thang = :thang";
            sql += " ";

            // The log label is chosen from the target flag: true picks the lock text and false
            // picks the unlock text.
            if (rptAdmin.NgayLV.DaKhoa == true)
                rptAdmin.rptCondition.TacVuNK = "KHÓA ngày làm việc";
            else
                rptAdmin.rptCondition.TacVuNK = "MỞ KHÓA ngày làm việc";

            rptAdmin.rptCondition.NoiDungNK = "Ngày [" + rptAdmin.NgayLV.Ngay.ToString("dd/MM/yyyy") + "]";

            // TacVuNK and NoiDungNK are set before GetSQLNhatKy is read, so any use it makes of
            // them sees this call's values, and its SQL runs in the same round trip as the UPDATE.
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("thang", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.NgayLV.Thang;

            cmd.Parameters.Add("dakhoa", NpgsqlTypes.NpgsqlDbType.Boolean).Value
               = rptAdmin.NgayLV.DaKhoa;

            cmd.Parameters.Add("ngay", NpgsqlTypes.NpgsqlDbType.Date).Value
               = rptAdmin.NgayLV.Ngay;

            // The command joins the caller's open transaction and is not committed here, so the
            // update and the appended SQL take effect only when trans is committed.
            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// TAO TRƯỚC NGẠY LÀM VIỆC
        /// </summary>
        /// <param name="entity"></param>
        public void TaoNgayLV(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            sql = "";
            // Inserts one row dated ThangLV.NgayTaoTruoc with dakhoa forced to false, under
            // ThangLV.Thang. No check for an existing row with that date is made here.
            sql += " INSERT INTO current.ngaylv (ngay,dakhoa,thang) ";
            sql += " VALUES (:ngay, :dakhoa, :thang); ";

            rptAdmin.rptCondition.TacVuNK = "Tạo ngày trước";
            rptAdmin.rptCondition.NoiDungNK = "Ngày [" + rptAdmin.ThangLV.NgayTaoTruoc.ToString("dd/MM/yyyy") + "]";
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("ngay", NpgsqlTypes.NpgsqlDbType.Date).Value
               = rptAdmin.ThangLV.NgayTaoTruoc;
            cmd.Parameters.Add("dakhoa", NpgsqlTypes.NpgsqlDbType.Boolean).Value
               = false;
            cmd.Parameters.Add("thang", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.ThangLV.Thang;
            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        //thanglv
        // ========= >     THANG KE TOAN      <==========
        public DataTable GetThangKT(IEntity entity)
        {
            // Returns the thangkt rows for the year in ThangLV.ConditionNamKT, ordered by thang.
            // thang is aliased to thangnam, which is the column name that CatNhatKhoaThangLV and
            // KhoaThang read back from a row.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    thangkt, namkt, ngaybd, ngaykt,";
            sql += "           thang as thangnam, current.isnull(dakhoa,false) as dakhoa, ";
            sql += "           current.isnull(ketchuyen,false) as ketchuyen, ghichu ";
            sql += " FROM      current.thangkt ";
            sql += " WHERE     namkt = :namkt";
            sql += " ORDER BY  thang";

            cmd = new NpgsqlCommand(sql, conn);

            // A null year becomes "", so the parameter is never bound as a database null.
            cmd.Parameters.Add("namkt", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.ThangLV.ConditionNamKT ?? "";

            da = new NpgsqlDataAdapter();

            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (Exception er)
            {
                throw er;
            }

            return dt;
        }
        
        /// <summary>
        /// Toggles the lock on one thangkt row taken from a grid row, which holds the current state
        /// in dakhoa, and writes !dakhoa. The row is matched on all five of thangkt, namkt,
        /// thangnam, ngaybd and ngaykt. It uses the rptAdmin left by an earlier entity call.
        /// </summary>
        public void CatNhatKhoaThangLV(DataRow dr)
        {
            // Convert.ToBoolean throws on DBNull, so the row's dakhoa must be filled. The select
            // queries in this class pass it through current.isnull before it reaches a grid.
            bool DaKhoa = Convert.ToBoolean(dr["dakhoa"]);

            sql = "";
            sql += " UPDATE        current.thangkt ";
            sql += " SET           dakhoa = :dakhoa ";
            sql += " WHERE         thangkt = :thangkt ";
            sql += "   AND         namkt = :namkt";
            sql += "   AND         thang = :thangnam";
            sql += "   AND         ngaybd::date = :ngaybd";
            sql += "   AND         ngaykt::date = :ngaykt;";
            sql += " ";
            // When the month goes from unlocked to locked, every ngaylv row with the same thang is
            // locked as well. For example, dakhoa false gives :dakhoa = true, which locks the
            // month and all of its days. Unlocking a month leaves each day's own flag unchanged.
            if (DaKhoa == false)
            {
                sql += " UPDATE    current.ngaylv ";
                sql += " SET       dakhoa = :dakhoa ";
                sql += " WHERE     thang = :thangnam ;";
            }
            
            if (DaKhoa == true)
                rptAdmin.rptCondition.TacVuNK = "MỞ KHÓA tháng làm việc";
            else
                rptAdmin.rptCondition.TacVuNK = "KHÓA tháng làm việc";

            rptAdmin.rptCondition.NoiDungNK = "Tháng [" + dr["thangnam"] + "]";

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            // The parameter is the negation of the row's current flag, and the same :dakhoa drives
            // both UPDATE statements.
            cmd.Parameters.Add("dakhoa", NpgsqlTypes.NpgsqlDbType.Boolean).Value
               = !DaKhoa;

            cmd.Parameters.Add("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar).Value
               = dr["thangkt"];

            cmd.Parameters.Add("namkt", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = dr["namkt"];

            cmd.Parameters.Add("thangnam", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = dr["thangnam"];

            cmd.Parameters.Add("ngaybd", NpgsqlTypes.NpgsqlDbType.Date).Value
                = Convert.ToDateTime(dr["ngaybd"]);

            cmd.Parameters.Add("ngaykt", NpgsqlTypes.NpgsqlDbType.Date).Value
                = Convert.ToDateTime(dr["ngaykt"]);

            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Builds a two-table DataSet for a master-detail view. thanglv holds the months of the
        /// requested year, and ngaylv holds every working day in the table, with no year filter.
        /// The literal key column tags each row with its table name.
        /// </summary>
        public DataSet GetThangNgayLV(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            DataTable dtThangLV = new DataTable();
            DataTable dtNgayLV = new DataTable();

            ds = new DataSet();
            sql = "";
            sql += " SELECT    thangkt, namkt, ngaybd, ngaykt,";
            sql += "           thang as thangnam, current.isnull(dakhoa,false) as dakhoa, ";
            sql += "           current.isnull(ketchuyen,false) as ketchuyen, ghichu, 'thanglv' AS key ";
            sql += " FROM      current.thangkt ";
            sql += " WHERE     namkt = :namkt";
            sql += " ORDER BY  thang";

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("namkt", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.ThangLV.ConditionNamKT ?? "";

            da = new NpgsqlDataAdapter();

            da.SelectCommand = cmd;

            try
            {
                da.Fill(dtThangLV);
            }
            catch (Exception er)
            {
                throw er;
            }

            sql = "";
            // The days are not restricted by namkt, so the child table can hold days whose thang
            // has no parent row in thanglv.
            sql += " SELECT    ngay, current.isnull(dakhoa,false) as dakhoa, thang AS thangnam, 'ngaylv' AS key ";
            sql += " FROM      current.ngaylv ";
            sql += " ORDER BY  ngay ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();

            da.SelectCommand = cmd;

            try
            {
                da.Fill(dtNgayLV);
            }
            catch (Exception er)
            {
                throw er;
            }

            dtThangLV.TableName = "thanglv";
            dtNgayLV.TableName = "ngaylv";

            ds.Tables.Add(dtThangLV);
            ds.Tables.Add(dtNgayLV);


            // Marks every loaded row as unchanged, so later change tracking on this DataSet
            // reports only edits made after the load.
            ds.AcceptChanges();

            if (dtThangLV.Columns.Contains("thangnam") && dtNgayLV.Columns.Contains("thangnam"))
            {
                // The relation links thanglv.thangnam to ngaylv.thangnam. Because
                // createConstraints is false, no unique or foreign key constraint is added, so
                // days from other years, whose parent row is absent, do not cause an error.
                DataRelation DTRelations = new DataRelation(
                    "ChiTiet", ds.Tables["thanglv"].Columns["thangnam"],
                    ds.Tables["ngaylv"].Columns["thangnam"], false);

                ds.Relations.Add(DTRelations);
            }

            return ds;
        }

        /// <summary>
        /// Flips the lock of one day taken from a ngaylv grid row, writing !dakhoa for the row's
        /// ngay and thangnam. As with CatNhatKhoaThangLV, the row holds the current state, and
        /// rptAdmin must already be set.
        /// </summary>
        public void KhoaNgay(DataRow dr)
        {
            bool DaKhoa = Convert.ToBoolean(dr["dakhoa"]);
            // Convert.ToDateTime throws on DBNull, so the row must carry a date. Only the date
            // part matters, because the WHERE compares ngay::date.
            DateTime Ngay = Convert.ToDateTime(dr["ngay"]);
            string Thang = dr["thangnam"].ToString();

            sql = "";
            sql += " UPDATE        current.ngaylv ";
            sql += " SET           dakhoa = :dakhoa ";
            sql += " WHERE         ngay::date = :ngay ";
            sql += "   AND         thang = :thang";
            sql += " ";

            if (DaKhoa == true)
                rptAdmin.rptCondition.TacVuNK = "MỞ KHÓA ngày làm việc";
            else
                rptAdmin.rptCondition.TacVuNK = "KHÓA ngày làm việc";

            rptAdmin.rptCondition.NoiDungNK = "Ngày [" + Ngay.ToString("dd/MM/yyyy") + "]";

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("thang", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = Thang;

            cmd.Parameters.Add("dakhoa", NpgsqlTypes.NpgsqlDbType.Boolean).Value
               = !DaKhoa;

            cmd.Parameters.Add("ngay", NpgsqlTypes.NpgsqlDbType.Date).Value
               = Ngay;

            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        //THANGLV
        public void CapNhatNgayCuoiThang(IEntity entity)
        {
            // Sets the end date and note of every thangkt row whose thang equals ThangLV.Thang,
            // and the log text comes from ThangLV.NoiDungChinh. This command is not given trans,
            // so it is not bound to the caller's transaction.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = "";
            sql += " UPDATE        current.thangkt ";
            sql += " SET           ngaykt = :ngaykt,  ";
            sql += "               ghichu = :ghichu ";
            sql += " WHERE         thang = :thang";
            sql += " ";

            rptAdmin.rptCondition.TacVuNK = "Cập nhật tháng kế toán";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.ThangLV.NoiDungChinh;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("thang", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.ThangLV.Thang;

            cmd.Parameters.Add("ghichu", NpgsqlTypes.NpgsqlDbType.Varchar).Value
               = rptAdmin.ThangLV.GhiChu;

            cmd.Parameters.Add("ngaykt", NpgsqlTypes.NpgsqlDbType.Date).Value
               = rptAdmin.ThangLV.NgayKT;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Toggles a month's lock by thang alone. The rows matched can be broader than in
        /// CatNhatKhoaThangLV, which also needs thangkt, namkt and both dates to match. A current
        /// dakhoa of false yields :dakhoa = true, and the ngaylv statement is appended only in that
        /// branch, so the month's days are locked too. Unlocking touches only thangkt.
        /// </summary>
        public void KhoaThang(DataRow dr)
        {
            bool DaKhoa = Convert.ToBoolean(dr["dakhoa"]);
            string Thang = Convert.ToString(dr["thangnam"]);

            sql = "";
            sql += " UPDATE        current.thangkt ";
            sql += " SET           dakhoa = :dakhoa ";
            sql += " WHERE         thang = :thang;";
            sql += " ";

            if (DaKhoa == true)
                rptAdmin.rptCondition.TacVuNK = "MỞ KHÓA tháng làm việc";
            else
            {
                rptAdmin.rptCondition.TacVuNK = "KHÓA tháng làm việc";

                sql += " UPDATE    current.ngaylv ";
                sql += " SET       dakhoa = :dakhoa";
                sql += " WHERE     thang = :thang;";
            }

            rptAdmin.rptCondition.NoiDungNK = "Tháng [" + Thang + "]";

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("thang", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = Thang;

            cmd.Parameters.Add("dakhoa", NpgsqlTypes.NpgsqlDbType.Boolean).Value
               = !DaKhoa;

            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// NAM MAX
        /// </summary>
        /// <returns></returns>
        public string GetThangNamMax()
        {
            // Returns thangkt/namkt from the row whose namkt||thangkt text sorts highest. The
            // ordering compares text, character by character, not numbers. An empty table gives a
            // null scalar, which is turned into "".
            sql = "";
            sql += " SELECT    thangkt||'/'||namkt ";
            sql += " FROM      current.thangkt ";
            sql += " ORDER BY  namkt||thangkt desc ";
            sql += " LIMIT 1 ";

            cmd = new NpgsqlCommand(sql, conn);

            return cmd.ExecuteScalar()?.ToString() ?? "";
        }

        /// <summary>
        /// Opens the next accounting month in one transaction that this method starts, stores in
        /// the shared trans, and commits or rolls back itself. One multi-statement command clears
        /// counters, inserts the thangkt row and its first ngaylv day, and repoints the THANGLV
        /// setting. If any statement fails, the deletions are undone as well.
        /// </summary>
        public void MoThangMoi(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            trans = conn.BeginTransaction();

            sql = "";
            sql += " DELETE FROM   current.sokb; ";

            // sobn is cleared only when PPMoThang is MoThangNEWYear. sokb is cleared on every
            // call.
            if (rptAdmin.ThangLV.PPMoThang == ThangLV.v_MoThang.MoThangNEWYear)
            {
                sql += " DELETE FROM   current.sobn; ";
            }

            // The six tables from soba to socs are cleared only when ResetSoBA is Co.
            if (rptAdmin.ThangLV.ResetSoBA == ThangLV.v_ResetSoBA.Co)
            {
                sql += " DELETE FROM   current.soba; ";
                sql += " DELETE FROM   current.sobangoai; ";
                sql += " DELETE FROM   current.soluutru; ";
                sql += " DELETE FROM   current.soluutrungoai; ";
                sql += " DELETE FROM   current.socv; ";
                sql += " DELETE FROM   current.socs; ";
            }

            sql += " INSERT INTO   current.thangkt ";
            sql += "               (thangkt, namkt, thang, ngaybd, ngaykt, ghichu) ";
            sql += " VALUES ";
            sql += "               (:thangkt, :namkt, :thang, :ngaybd, :ngaykt, :ghichu);    ";

            // Seeds the new month with its start date NgayBD as an unlocked working day under the
            // same thang.
            sql += " INSERT INTO   current.ngaylv ";
            sql += "               (ngay, dakhoa, thang) ";
            sql += " VALUES ";
            sql += "               (:ngaybd, 'false', :thang);    ";

            // Points the system setting whose tents is THANGLV in any letter case at the new
            // month's thang value.
            sql += " UPDATE        current.system ";
            sql += " SET           giatri = :thang ";
            sql += " WHERE         upper(tents) = 'THANGLV';";

            rptAdmin.rptCondition.TacVuNK = "Mở tháng kế toán";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.ThangLV.NoiDungMoThang;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.ThangLV.ThangKT;

            cmd.Parameters.Add("namkt", NpgsqlTypes.NpgsqlDbType.Varchar).Value
               = rptAdmin.ThangLV.NamKT;

            cmd.Parameters.Add("thang", NpgsqlTypes.NpgsqlDbType.Varchar).Value
               = rptAdmin.ThangLV.Thang;

            cmd.Parameters.Add("ngaybd", NpgsqlTypes.NpgsqlDbType.Date).Value
               = rptAdmin.ThangLV.NgayBD;

            cmd.Parameters.Add("ngaykt", NpgsqlTypes.NpgsqlDbType.Date).Value
               = rptAdmin.ThangLV.NgayKT;


            cmd.Parameters.Add("ghichu", NpgsqlTypes.NpgsqlDbType.Varchar).Value
               = rptAdmin.ThangLV.GhiChu;

            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();

                trans.Commit();
            }
            catch (Exception er)
            {
                // The rollback discards every delete and insert above before the exception is
                // passed on to the caller.
                trans.Rollback();

                throw er;
            }
        }

        #endregion

        #region CAU HINH


        /// <summary>
        /// Returns the anh column for the row whose tents is exactly 'logo'. This match is
        /// case-sensitive, while UpdateLogo compares upper(tents) and so matches any case.
        /// </summary>
        public DataTable GetLogo()
        {
            sql = "";
            sql += " SELECT anh FROM current.system WHERE tents = 'logo'";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            dt = new DataTable();

            da.Fill(dt);

            return dt;
        }

        public void UpdateLogo(string pGiaTri)
        {
            sql = "";
            sql += " UPDATE current.system SET ";
            // The base64 text is decoded on the server, so the column receives the raw image bytes
            // rather than the text.
            sql += " anh = decode(:anh,'base64') ";
            sql += " WHERE upper(tents) = 'LOGO' ";
            
            cmd = new NpgsqlCommand(sql, conn);

            // This runs outside any transaction and is not logged through rptCondition, unlike the
            // other writes.
            cmd.Parameters.AddWithValue(":anh", pGiaTri);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Encodes the image with ImageToBase64String and then stores it through the string
        /// overload.
        /// </summary>
        public void UpdateLogo(System.Drawing.Image image)
        {
            UpdateLogo(ImageToBase64String(image));
        }

        public string ImageToBase64String(System.Drawing.Image image)
        {
            // A null image gives an empty string rather than an exception.
            if (image == null)
            {
                return string.Empty;
            }

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // Saving with RawFormat writes the image in the encoding it was loaded with, so
                // the stored bytes keep that file format.
                image.Save(ms, image.RawFormat);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
        #endregion

        #region HDXN
        /// <summary>
        /// Returns the latest ngayhd among the pshdxn rows of one month and year with xoa = 0, or
        /// null when no row matches. Null arguments are bound as "" rather than as a database null.
        /// </summary>
        public DateTime? MaxDatePSHDXN(string pNamKT, string pThangKT)
        {
            DateTime? ReturnValue;

            sql = "";
            sql += " SELECT    ngayhd ";
            sql += " FROM      current.pshdxn ";
            sql += " WHERE     thangkt = :thangkt ";
            sql += "   AND     namkt = :namkt ";
            sql += "   AND     xoa = 0 ";
            // PostgreSQL sorts NULLs first in descending order, so a matching row with a null
            // ngayhd would be returned first. It comes back as DBNull, whose ToString is empty, so
            // the method returns null.
            sql += " ORDER BY  ngayhd desc ";
            sql += " LIMIT 1 ";

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("thangkt", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = pThangKT ?? "";

            cmd.Parameters.Add("namkt", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = pNamKT ?? "";

            // The date goes through a string and back. ToString and Convert.ToDateTime both use
            // the current culture, so the round trip stays within the same culture settings.
            string sNgayHD = cmd.ExecuteScalar()?.ToString() ?? "";

            if (sNgayHD == "")
                ReturnValue = null;
            else
                ReturnValue = Convert.ToDateTime(sNgayHD);

            return ReturnValue;
        }
        #endregion  

        #region kết quả điều trị
        /// <summary>
        /// Lists the whole dmketqua catalogue with a label derived from tinhtrang. rptAdmin is
        /// assigned here, but the query takes no parameters from it.
        /// </summary>
        public DataTable GetDsKetQua(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;

            dt = new DataTable();
            sql = "";

            sql += " select    kq.makq, kq.tenkq, kq.ma_medisoft, kq.tinhtrang, ";
            // A null tinhtrang is coalesced to 0, so null and 0 get the same first label, while 1
            // and 2 get their own labels. Any other value, such as 3 or 5, falls to the else
            // label.
            sql += "           case when coalesce(kq.tinhtrang,0) = 0 then 'Tình trạng khác' ";
            sql += "                when coalesce(kq.tinhtrang,0) = 1 then 'Bệnh thuyên giảm, tiến triển tốt, ra viện' ";
            sql += "                when coalesce(kq.tinhtrang,0) = 2 then 'Bệnh không thuyên giảm, nặng lên' ";
            sql += "                else 'Tử vong' end as tentinhtrang ";
            sql += " from      current.dmketqua as kq ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();

            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (Exception er)
            {
                throw er;
            }

            return dt;
        }


        /// <summary>
        /// Inserts one catalogue row from rptAdmin.DMKetQua and appends the log SQL. The command is
        /// not given trans, and no duplicate check is made here, so ExistsMaKQ is the method that
        /// tests for an existing code.
        /// </summary>
        public void ThemDMKetQua(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmketqua ";
            sql += "               (makq, tenkq, tinhtrang, ma_medisoft) ";
            sql += " VALUES        (:makq, :tenkq, :tinhtrang, :ma_medisoft) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục kết quả";
            // The log content is [MaKQ] immediately followed by TenKQ, with no separator between
            // them.
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMKetQua.MaKQ + "]" + rptAdmin.DMKetQua.TenKQ;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("makq", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.DMKetQua.MaKQ;

            cmd.Parameters.Add("tenkq", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.DMKetQua.TenKQ;

            cmd.Parameters.Add("ma_medisoft", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.DMKetQua.Ma_Medisoft;

            // TinhTrang is bound as numeric, which matches the numeric comparisons the CASE in
            // GetDsKetQua makes on this column.
            cmd.Parameters.Add("tinhtrang", NpgsqlTypes.NpgsqlDbType.Numeric).Value
                = rptAdmin.DMKetQua.TinhTrang;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Overwrites tenkq, tinhtrang and ma_medisoft for the row with this makq. The code match
        /// here is exact and case-sensitive, while ExistsMaKQ ignores case. When no row matches,
        /// nothing changes and no error is raised.
        /// </summary>
        public void CapNhatDMKetQua(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE        current.dmketqua ";
            sql += " SET           tenkq = :tenkq, ";
            sql += "               tinhtrang = :tinhtrang, ";
            sql += "               ma_medisoft = :ma_medisoft ";
            sql += " WHERE         makq = :makq ";

            rptAdmin.rptCondition.TacVuNK = "Chỉnh danh mục kết quả";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMKetQua.NoiDungChinh;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("makq", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.DMKetQua.MaKQ;

            cmd.Parameters.Add("tenkq", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.DMKetQua.TenKQ;

            cmd.Parameters.Add("ma_medisoft", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.DMKetQua.Ma_Medisoft;

            cmd.Parameters.Add("tinhtrang", NpgsqlTypes.NpgsqlDbType.Numeric).Value
                = rptAdmin.DMKetQua.TinhTrang;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Deletes the catalogue row whose makq matches exactly. The log text is built from the
        /// entity's MaKQ and TenKQ, not from the deleted row.
        /// </summary>
        public void XoaDMKetQua(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.dmketqua ";
            sql += " WHERE         makq = :makq ";

            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục kết quả";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMKetQua.MaKQ + "]" + rptAdmin.DMKetQua.TenKQ;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("makq", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = rptAdmin.DMKetQua.MaKQ;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Reports whether any row's makq equals pMaKQ when both are compared in upper case. A null
        /// pMaKQ is searched as "".
        /// </summary>
        public bool ExistsMaKQ(string pMaKQ)
        {
            sql = "";
            // Only the first returned value is checked; ExecuteScalar gives null when no row
            // matches, and that null becomes "" and then false.
            sql += " select makq from current.dmketqua where upper(makq) = upper(:makq)";

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("makq", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = pMaKQ ?? "";

            if ((cmd.ExecuteScalar()?.ToString() ?? "") == "")
                return false;
            else
                return true;
        }
        #endregion

        #region khu vực & vùng

        /// <summary>
        /// Inserts one area with no log SQL and no transaction. loai is declared decimal but is
        /// bound as an integer parameter.
        /// </summary>
        public void ThemDMKhuVuc(string makv, string tenkv, decimal loai)
        {
            sql = " ";
            sql += " INSERT INTO   current.dmkhuvuc ";
            sql += "               (makv, tenkv, loai) ";
            sql += " VALUES        (:makv, :tenkv, :loai) ";           
            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("makv", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = makv;

            cmd.Parameters.Add("tenkv", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = tenkv;

            cmd.Parameters.Add("loai", NpgsqlTypes.NpgsqlDbType.Integer).Value
                = loai;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }

     /// <summary>
     /// Returns every area, sorted by makv.
     /// </summary>
     public DataTable GetDMKhuVuc()
        {
            dt = new DataTable();
            sql = "";

            sql += " select    makv, tenkv, loai ";
            sql += " from      current.dmkhuvuc ORDER BY makv ASC";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();

            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (Exception er)
            {
                throw er;
            }

            return dt;
        }

        /// <summary>
        /// Updates the name and type of the area with this makv. When no row matches, nothing
        /// changes and no error is raised.
        /// </summary>
        public void CapNhatDMKhuVuc(string makv, string tenkv, decimal loai)
        {
            sql = " ";
            sql += " UPDATE        current.dmkhuvuc ";
            sql += " SET           tenkv = :tenkv, ";
            sql += "               loai = :loai ";
            sql += " WHERE         makv = :makv ";
            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("makv", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = makv;

            cmd.Parameters.Add("tenkv", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = tenkv;

            cmd.Parameters.Add("loai", NpgsqlTypes.NpgsqlDbType.Integer).Value
                = loai;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        /// <summary>
        /// Deletes an area and detaches its rooms in one command under a transaction that this
        /// method opens itself. If either statement fails, both are rolled back.
        /// </summary>
        public void XoaDMKhuVuc(string makv)
        {
            trans = conn.BeginTransaction();
            sql = "";
            sql += " DELETE FROM   current.dmkhuvuc ";
            sql += " WHERE         makv = :makv ; ";
            // Rooms that pointed at the deleted area get makv set to '', not to a database null.
            sql += " UPDATE        current.dmphong ";
            sql += " SET           makv = '' ";
            sql += " WHERE         makv = :makv ";

            cmd = new NpgsqlCommand(sql, conn);

            cmd.Parameters.Add("makv", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                = makv;

            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
                trans.Commit();
            }
            catch (Exception er)
            {
                trans.Rollback();
                throw er;
            }
        }

        /// <summary>
        /// Returns every room with its area code and sophutthuchien, sorted by maphong.
        /// </summary>
        public DataTable GetDMPhong()
        {
            dt = new DataTable();
            sql = "";

            sql += " select    maphong, tenphong, makv, sophutthuchien ";
            sql += " from      current.dmphong ORDER BY maphong ASC";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();

            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (Exception er)
            {
                throw er;
            }

            return dt;
        }

        /// <summary>
        /// Assigns one room to an area. Neither value is checked against dmkhuvuc here.
        /// </summary>
        public void UpdatePhong(string maphong, string makv)
        {
            try
            {
                sql = "";
                sql += " UPDATE        current.dmphong ";
                sql += " SET           makv = :makv ";
                sql += " WHERE         maphong = :maphong ";

                cmd = new NpgsqlCommand(sql, conn);

                cmd.Parameters.Add("maphong", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                    = maphong;

                cmd.Parameters.Add("makv", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                    = makv;

                cmd.ExecuteScalar();
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        /// <summary>
        /// Returns a room's average service time in minutes, rounded to two decimals, over
        /// psphanluong rows with trangthai = 1 and ngaylamviec within the range. BETWEEN includes
        /// both ends of the range.
        /// </summary>
        public decimal getThoiGianPhucVu(string maphong, DateTime tungay, DateTime denngay)
        {
            decimal kq = 0;
            try
            {
                sql = "";
                // Each row's duration in seconds is divided by 60 before averaging. For example,
                // two rows lasting 600 s and 900 s give 10 and 15, which average to 12.50.
                sql += " SELECT    ROUND(CAST(AVG(EXTRACT(EPOCH FROM (thoigianketthuc - thoigianbatdau)) / 60) AS NUMERIC), 2) AS thoi_gian_tb_phuc_vu_phut ";
                sql += " FROM      current.psphanluong ";
                sql += " WHERE trangthai = 1 ";
                sql += " AND maphong = :maphong ";
                // GROUP BY maphong returns no row when nothing matches, so ExecuteScalar yields
                // null. A group whose durations are all null yields DBNull instead.
                sql += " AND ngaylamviec BETWEEN :tungay AND :denngay GROUP BY maphong ";

                cmd = new NpgsqlCommand(sql, conn);

                cmd.Parameters.Add("maphong", NpgsqlTypes.NpgsqlDbType.Varchar).Value
                    = maphong;
                cmd.Parameters.Add("tungay", NpgsqlTypes.NpgsqlDbType.Date).Value
                   = tungay;
                cmd.Parameters.Add("denngay", NpgsqlTypes.NpgsqlDbType.Date).Value
                   = denngay;

                var result = cmd.ExecuteScalar();

                // Both the null and the DBNull case leave kq at 0, so a returned 0 can mean either
                // no data or a true zero average.
                if (result != null && result != DBNull.Value)
                {
                    kq = Convert.ToDecimal(result);
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            return kq;
        }
        #endregion

    }
}
