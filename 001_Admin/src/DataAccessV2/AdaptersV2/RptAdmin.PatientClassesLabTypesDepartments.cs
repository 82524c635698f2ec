/*
 * Maintains administrative catalog tables in PostgreSQL through the connection in the shared conn
 * field. Write methods insert, update, delete or toggle usage for DMPLBenh, DMLoaiCLS,
 * DMMaHoaCK917 and unit (DMKhoa) rows, and two read methods return unit and room lists as
 * DataTables. Each write method casts the entity into the shared rptAdmin field and builds its
 * statement in the shared sql field. It then sets the log task and content on rptCondition,
 * appends GetSQLNhatKy to the same text, and runs the combined text as one command. Because
 * rptAdmin, sql, cmd, dt and da are instance fields reused by every method, overlapping calls on
 * one instance would overwrite each other's state.
 */
using System;
using System.Data;
using Npgsql;

namespace DataAccessV2.AdaptersV2
{
	public partial class RptAdmin
	{
		#region "DMPLBenh (phân loại bệnh)"

        /// <summary>
        /// Inserts one DMPLBenh row from rptAdmin.DMPLBenh. The entity must be a
        /// DataAccessV2.RptAdmin: any other type throws InvalidCastException at the cast, and a
        /// null entity fails on the first member access.
        /// </summary>
        public void ThemDMPLBenh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmplbenh ";
            sql += "               (mapl, tenpl, mack) ";
            sql += " VALUES        (:mapl, :tenpl, :mack) ";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Thêm phân loại bệnh";
            // The log content has the form "[code]name"; for example, code A01 and name X give
            // "[A01]X". TacVuNK and NoiDungNK are assigned before GetSQLNhatKy is read, so the log
            // text is taken after this operation's values are in place.
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMPLBenh.MaPL + "]" + rptAdmin.DMPLBenh.TenPL;
            // The log SQL is appended after the INSERT and sent in the same command text, so the
            // data change and its log entry go to the server together.
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mapl", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPLBenh.MaPL;
            cmd.Parameters.Add("tenpl", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPLBenh.TenPL;
            // An empty MaCK is stored as SQL NULL rather than an empty string. A null MaCK is not
            // equal to "", so it takes the first branch.
            if (rptAdmin.DMPLBenh.MaCK != "")
				 cmd.Parameters.Add("mack", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPLBenh.MaCK;
            else cmd.Parameters.Add("mack", NpgsqlTypes.NpgsqlDbType.Varchar).Value = DBNull.Value;
            // ExecuteScalar only runs the statements; its returned value is discarded. Any failure
            // is rethrown to the caller unchanged in type.
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

    #region "DMLoaiCLS (Loại Cận Lâm Sàng)"

        /// <summary>
        /// Rewrites every editable column of one dmloaicls row, matched by maloai. maloai itself is
        /// never changed. A maloai that matches no row updates nothing and raises no error.
        /// </summary>
        public void CapNhatDMLoaiCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE        current.dmloaicls ";
            sql += " SET           tenloai = :tenloai, ";
            sql += "               kho = :kho, ";
            sql += "               ma_nhom_cv2348 = :ma_nhom_cv2348, ";
            sql += "               sophutthuchienylenh = :sophutthuchienylenh, ";
            sql += "               sophuttraketqua = :sophuttraketqua ";
            sql += " WHERE         maloai = :maloai ";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Chỉnh loại CLS";
            // The log content comes from NoiDungChinh on the entity instead of the "[code]name"
            // form that the insert and delete methods build.
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMLoaiCLS.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            // Npgsql binds parameters by name, so the order of these Add calls does not need to
            // follow the order of the placeholders in the SQL.
            cmd.Parameters.Add("maloai", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.MaLoai;
            cmd.Parameters.Add("tenloai", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.TenLoai;
            cmd.Parameters.Add("kho", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.Kho;
            cmd.Parameters.Add("ma_nhom_cv2348", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.MaNhomCV2348;
            // The two minute counts are bound as Numeric, while the other columns are bound as
            // Varchar.
            cmd.Parameters.Add("sophutthuchienylenh", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMLoaiCLS.Sophutthuchienylenh;
            cmd.Parameters.Add("sophuttraketqua", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMLoaiCLS.Sophuttraketqua;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

    #region "DMMaHoaCK917 (Mã hóa chuyên khoa)"

        /// <summary>
        /// Updates tenck and kho of one mahoack917 row keyed by mack. Unlike the DMPLBenh methods,
        /// an empty code is bound as-is and not turned into NULL.
        /// </summary>
        public void CapNhatDMMaHoaCK917(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE        current.mahoack917 ";
            sql += " SET           tenck = :tenck, ";
            sql += "               kho = :kho ";
            sql += " WHERE         mack = :mack ";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Chỉnh mã hóa chuyên khoa 917";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMMaHoaCK917.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mack", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMaHoaCK917.MaCK;
            cmd.Parameters.Add("tenck", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMaHoaCK917.TenCK;
            cmd.Parameters.Add("kho", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMaHoaCK917.Kho;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region "DMPLBenh (phân loại bệnh)"

        /// <summary>
        /// Updates tenpl and mack of the dmplbenh row whose mapl matches. It keeps the same
        /// empty-to-NULL rule for mack as ThemDMPLBenh, so clearing the code stores NULL.
        /// </summary>
        public void CapNhatDMPLBenh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE        current.dmplbenh ";
            sql += " SET           tenpl = :tenpl, ";
            sql += "               mack = :mack ";
            sql += " WHERE         mapl = :mapl ";

			//Nhật ký thao tác
			rptAdmin.rptCondition.TacVuNK = "Chỉnh danh mục phân loại bệnh";
			rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMPLBenh.NoiDungChinh;
			sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mapl", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPLBenh.MaPL;
            cmd.Parameters.Add("tenpl", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPLBenh.TenPL;
            if (rptAdmin.DMPLBenh.MaCK != "")
				cmd.Parameters.Add("mack", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPLBenh.MaCK;
            else cmd.Parameters.Add("mack", NpgsqlTypes.NpgsqlDbType.Varchar).Value = DBNull.Value;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

    #region "DMLoaiCLS (Loại Cận Lâm Sàng)"

        /// <summary>
        /// Physically deletes one dmloaicls row by maloai. The log content is built from MaLoai and
        /// TenLoai on the entity, not read back from the deleted row, so the caller must fill both.
        /// </summary>
        public void XoaDMLoaiCLS(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.dmloaicls ";
            sql += " WHERE         maloai = :maloai ";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Xóa loại cận lâm sàng";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMLoaiCLS.MaLoai + "]" + rptAdmin.DMLoaiCLS.TenLoai;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maloai", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMLoaiCLS.MaLoai;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

    #region "DMMaHoaCK917 (Mã hóa chuyên khoa)"

        /// <summary>
        /// Deletes one mahoack917 row by mack. The logged name is TenCK as supplied by the caller.
        /// </summary>
        public void XoaDMMaHoaCK917(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.mahoack917 ";
            sql += " WHERE         mack = :mack ";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Xóa mã chuyên khoa";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMMaHoaCK917.MaCK + "]" + rptAdmin.DMMaHoaCK917.TenCK;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mack", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMaHoaCK917.MaCK;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region "DMPLBenh (phân loại bệnh)"

        /// <summary>
        /// Deletes the dmplbenh row with the given mapl. For a reversible on/off change,
        /// SuDungPLBenh is used instead.
        /// </summary>
        public void XoaDMPLBenh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.dmplbenh ";
            sql += " WHERE         mapl = :mapl ";

			//Nhật ký thao tác
			rptAdmin.rptCondition.TacVuNK = "Xóa mã phân loại bệnh";
			rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMPLBenh.MaPL + "]" + rptAdmin.DMPLBenh.TenPL;
			sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mapl", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPLBenh.MaPL;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    #region "DMPLBenh (phân loại bệnh)"

        /// <summary>
        /// Flips the sudung flag of one dmplbenh row in the database. The new value is computed
        /// from the stored one, so the entity only needs MaPL, plus MaPL and TenPL for the log.
        /// </summary>
        public void SuDungPLBenh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE current.dmplbenh SET ";
            // NULL and 0 both become 1; any other value becomes 0. For example, NULL → 1, 0 → 1, 1
            // → 0 and 2 → 0. Calling the method twice on a row holding 2 leaves it at 1.
            sql += "   sudung = CASE WHEN COALESCE(sudung,0) = 0 THEN 1 ELSE 0 END ";
            sql += " WHERE         mapl = :mapl ";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Thao tác [Sử dụng/Ngưng sử dụng] phân loại bệnh ";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMPLBenh.MaPL + "]" + rptAdmin.DMPLBenh.TenPL;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mapl", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPLBenh.MaPL;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region "DMKhoa (mã khoa)"

        /// <summary>
        /// Lists units where loaidv = 1, ordered by madv, with display labels and boolean columns
        /// derived in SQL. The entity is cast but no field of it is used in the query.
        /// </summary>
        public DataTable GetDsKhoa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += "select dv.madv,dv.tendv,dv.diachi,dv.dienthoai,dv.khoaduoc,dv.khocp,cp.diengiai, ";
            // The khoaduoc codes 0 to 9 map to fixed labels. A code outside that range matches no
            // branch, so tenkhoaduoc comes back NULL.
            sql += "   case when current.isnull(dv.khoaduoc,0) = 0 then 'Khoa' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 1 then 'Khoa dược' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 2 then 'Nhà thuốc' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 3 then 'Khoa Ngoại trú' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 4 then 'Khoa Nội trú' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 5 then 'Khoa Cận Lâm Sàng' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 6 then 'Tài Chánh' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 7 then 'Ban Giám Đốc' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 8 then 'Hành chánh' ";
            sql += "        when current.isnull(dv.khoaduoc,0) = 9 then 'Khác' ";
            sql += "   end as tenkhoaduoc,  ";
            // These flag columns are compared as the strings '0' and '1'. '1' gives true and '0'
            // gives false; any other stored text yields NULL.
            sql += "   case when current.isnull(dv.dieutri,'0') = '0' then false ";
            sql += "        when current.isnull(dv.dieutri,'0') = '1' then true  ";
            sql += "   end as dieutri,dv.vietngan,  ";
            sql += "   case when current.isnull(dv.cc,'0') = '0' then false ";
            sql += "        when current.isnull(dv.cc,'0') = '1' then true  ";
            sql += "   end as capcuu, ";
            sql += "   case when current.isnull(dv.khuvucdacbiet,'0') = '0' then false ";
            sql += "        when current.isnull(dv.khuvucdacbiet,'0') = '1' then true ";
            sql += "   end as khuvucdacbiet, ";
            sql += "   case when current.isnull(dv.dichvu,'0') = '0' then false ";
            sql += "        when current.isnull(dv.dichvu,'0') = '1' then true ";
            sql += "   end as dichvu, ";
            sql += "   case when current.isnull(dv.dvyc,'0') = '0' then false ";
            sql += "        when current.isnull(dv.dvyc,'0') = '1' then true ";
            sql += "   end as dvyc, ";
            // The parent-unit columns come from a left join, so a unit with no matching madvcha
            // still appears with NULL parent fields. xoa is coalesced so a NULL reads as 0.
            sql += "   dvcha.stt_hrm, dvcha.madvcha, dvcha.tendvcha, coalesce(dv.xoa,0) as xoa, ";
            sql += "   dv.ma_medisoft, ";
            sql += "   coalesce(dv.khoaduoc,0) as khoaduoc ";
            sql += " from current.dmdonvi dv ";
            sql += " left join current.dmkhocp cp on cp.khocp = dv.khocp ";
            sql += " left join current.dmdonvicha dvcha on dvcha.madvcha = dv.madvcha ";
            // Only rows with loaidv = 1 are listed, the same filter that SuDungDMKhoa applies to
            // its update.
            sql += " where dv.loaidv = 1 ";
            sql += " order by madv ";
            sql += " ";
            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                // Fill opens the connection itself if it is closed and leaves it as it found it.
                // Errors are rethrown, so dt is returned only on success.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Inserts one dmdonvi row with all sixteen columns taken from rptAdmin.DMKhoa. Unlike the
        /// DMPLBenh insert, no empty value is converted to NULL.
        /// </summary>
        public void ThemDMKhoa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmdonvi ";
            sql += "               (madv, tendv, diachi, dienthoai, khoaduoc, loaidv, dieutri, vietngan,";
            sql += "                cc, khocp, khuvucdacbiet, stt_hrm, madvcha, ma_medisoft, dichvu, dvyc) ";
            sql += " VALUES        (:madv, :tendv, :diachi, :dienthoai, :khoaduoc, :loaidv, :dieutri, :vietngan,";
            sql += "                :cc, :khocp, :khuvucdacbiet, :stt_hrm, :madvcha, :ma_medisoft, :dichvu, :dvyc) ";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Thêm đơn vị";
            rptAdmin.rptCondition.NoiDungNK = "Đơn vị [" + rptAdmin.DMKhoa.MaDV + "] " + rptAdmin.DMKhoa.TenDV;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.MaDV;
            cmd.Parameters.Add("tendv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.TenDV;
            cmd.Parameters.Add("diachi", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.DiaChi;
            cmd.Parameters.Add("dienthoai", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.DienThoai;
            // khoaduoc, loaidv, cc, khuvucdacbiet, stt_hrm, dichvu and dvyc are bound as Numeric.
            // dieutri, although shown as a '0'/'1' flag by GetDsKhoa, is bound as Varchar.
            cmd.Parameters.Add("khoaduoc", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.KhoaDuoc;
            cmd.Parameters.Add("loaidv", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.LoaiDV;
            cmd.Parameters.Add("dieutri", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.DieuTri;
            cmd.Parameters.Add("vietngan", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.VietNgan;
            cmd.Parameters.Add("cc", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.CC;
            cmd.Parameters.Add("khocp", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.KhoCP;
            cmd.Parameters.Add("khuvucdacbiet", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.KhuVucDacBiet;
            cmd.Parameters.Add("stt_hrm", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.Stt_HRM;
            cmd.Parameters.Add("madvcha", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.MaDVCha;
            cmd.Parameters.Add("ma_medisoft", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.Ma_Medisoft;
            cmd.Parameters.Add("dichvu", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.DichVu;
            cmd.Parameters.Add("dvyc", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.DVYC;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Overwrites every column except the key madv for the matching dmdonvi row, including
        /// loaidv. If loaidv is set to a value other than 1, the unit drops out of GetDsKhoa and
        /// out of SuDungDMKhoa's filter.
        /// </summary>
        public void CapNhatDMKhoa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE    current.dmdonvi SET ";
            sql += "           tendv = :tendv, ";
            sql += "           diachi = :diachi, ";
            sql += "           dienthoai = :dienthoai, ";
            sql += "           khoaduoc = :khoaduoc,";
            sql += "           loaidv = :loaidv,";
            sql += "           dieutri = :dieutri,";
            sql += "           vietngan = :vietngan,";
            sql += "           cc = :cc, ";
            sql += "           khocp = :khocp, ";
            sql += "           khuvucdacbiet = :khuvucdacbiet, ";
            sql += "           stt_hrm = :stt_hrm, ";
            sql += "           madvcha = :madvcha,";
            sql += "           ma_medisoft = :ma_medisoft, ";
            sql += "           dichvu = :dichvu, ";
            sql += "           dvyc = :dvyc ";
            sql += " WHERE     madv = :madv ";
            sql = sql ?? "";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Chỉnh đơn vị";
            // The log content is the entity's NoiDungChinh, which the caller supplies.
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMKhoa.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.MaDV;
            cmd.Parameters.Add("tendv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.TenDV;
            cmd.Parameters.Add("diachi", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.DiaChi;
            cmd.Parameters.Add("dienthoai", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.DienThoai;
            cmd.Parameters.Add("khoaduoc", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.KhoaDuoc;
            cmd.Parameters.Add("loaidv", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.LoaiDV;
            cmd.Parameters.Add("dieutri", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.DieuTri;
            cmd.Parameters.Add("vietngan", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.VietNgan;
            cmd.Parameters.Add("cc", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.CC;
            cmd.Parameters.Add("khocp", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.KhoCP;
            cmd.Parameters.Add("khuvucdacbiet", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.KhuVucDacBiet;
            cmd.Parameters.Add("stt_hrm", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.Stt_HRM;
            cmd.Parameters.Add("madvcha", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.MaDVCha;
            cmd.Parameters.Add("ma_medisoft", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.Ma_Medisoft;
            cmd.Parameters.Add("dichvu", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.DichVu;
            cmd.Parameters.Add("dvyc", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMKhoa.DVYC;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Hard-deletes a dmdonvi row by madv with no loaidv filter. SuDungDMKhoa is the reversible
        /// alternative that only changes xoa.
        /// </summary>
        public void XoaDMKhoa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.dmdonvi ";
            sql += " WHERE         madv =:madv ";

            //Nhật ký thao tác
            rptAdmin.rptCondition.TacVuNK = "Xóa đơn vị";
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMKhoa.MaDV + "]" + rptAdmin.DMKhoa.TenDV;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.MaDV;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Writes iSuDung straight into xoa for a unit with loaidv = 1. GetDsKhoa reads xoa with
        /// NULL as 0, so 0 is the in-use state and any other value is the stopped state.
        /// </summary>
        public void SuDungDMKhoa(IEntity entity, int iSuDung)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = "";
            sql += " update    current.dmdonvi ";
            sql += " set       xoa = :xoa";
            sql += " where     madv = :madv ";
            sql += "   and     loaidv = 1 ";
            // Only 0 selects the "use again" log task; every other value, such as 1 or -1, is
            // logged as stopping use.
            if (iSuDung == 0)
            {
                rptAdmin.rptCondition.TacVuNK = "Sử dụng lại đơn vị";
            }
            else
            {
                rptAdmin.rptCondition.TacVuNK = "Ngưng sử dụng đơn vị";
            }
            //Nhật ký thao tác
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMKhoa.MaDV + "]" + rptAdmin.DMKhoa.TenDV;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMKhoa.MaDV;
            // The int is bound as Numeric, so any integer is stored unchanged; no range check
            // limits it to 0 or 1.
            cmd.Parameters.Add("xoa", NpgsqlTypes.NpgsqlDbType.Numeric).Value = iSuDung;
            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region "DMPhongKham (Khoa gồm các phòng khám)"

        /// <summary>
        /// Lists every room joined to its unit and to a fixed table of seven noingoai labels,
        /// ordered by maphong. Both joins are inner joins, so some rows are left out.
        /// </summary>
        public DataTable GetDsPhongKham(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    maphong,tenphong,succhuant,a.madv,tendv,a.noingoai,c.tennoingoai, ";
            sql += "           coalesce(a.dichvu,0) as dichvu, coalesce(a.capcuu,0) as capcuu, ";
            // Each b-prefixed boolean is true for any non-zero value after NULL becomes 0. For
            // example, dichvu 2 gives bdichvu true, and NULL gives false.
            sql += "           CASE WHEN COALESCE(a.dichvu,0) = 0 THEN false ELSE true END AS bdichvu,";
            sql += "           CASE WHEN COALESCE(a.capcuu,0) = 0 THEN false ELSE true END AS bcapcuu,";
            sql += "           CASE WHEN COALESCE(a.thannhantao,0) = 0 THEN false ELSE true END AS bthannhantao,";
            sql += "           coalesce(a.sophong,0) as sophong, coalesce(a.loaphat,0) as loaphat, ";
            sql += "           coalesce(a.xoa,0) as xoa, coalesce(a.thannhantao,0) as thannhantao ";
            sql += " from current.dmphong a ";
            // A room whose madv has no row in dmdonvi is left out. There is no loaidv filter here,
            // so rooms under any unit type are included.
            sql += " inner join current.dmdonvi b on a.madv = b.madv ";
            // The inline table covers noingoai 0 to 6 only. A room with NULL or any other value
            // matches no label and is dropped from the result, not listed with an empty label.
            sql += " inner join ( ";
            sql += " select 0 as noingoai, 'Phòng khám bệnh ngoại trú' as tennoingoai ";
            sql += " union ";
            sql += " select 1 as noingoai, 'Phòng khám bệnh nội trú' as tennoingoai ";
            sql += " union ";
            sql += " select 2 as noingoai, 'Phòng thuộc loại cận lâm sàng' as tennoingoai ";
            sql += " union ";
            sql += " select 3 as noingoai, 'Phòng thuộc loại thu phí' as tennoingoai ";
            sql += " union ";
            sql += " select 4 as noingoai, 'Phòng thuộc loại khác' as tennoingoai ";
            sql += " union ";
            sql += " select 5 as noingoai, 'Phòng thuộc loại tự do' as tennoingoai ";
            sql += " union ";
            sql += " select 6 as noingoai, 'Phòng thuộc loại tư vấn CLS ngoại trú' as tennoingoai ";
            sql += " ) c on a.noingoai = c.noingoai ";
            sql += " order by maphong ";
            sql += " ";
            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion
    }
}
