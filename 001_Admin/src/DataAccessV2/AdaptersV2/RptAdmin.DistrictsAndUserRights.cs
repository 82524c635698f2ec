#region 
/// <summary>
/// Description  : DÙNG CHO BÁO CÁO ADMIN
/// </summary>
#endregion

using System;
using System.Data;
using System.Linq.Expressions;
using Npgsql;
using NpgsqlTypes;
using OTH;
using OTH.Entity;
using OTH.Common;

namespace DataAccessV2.AdaptersV2
{
    public partial class RptAdmin 
    {
        

        #region DMHUYEN

       /// <summary>
       /// Adds one district row to current.dmhuyen from the values in rptAdmin.DMDiaPhuong. The SQL
       /// text returned by rptCondition.GetSQLNhatKy is appended to the same command, so the insert
       /// and that extra SQL run together in one round trip. There is no transaction, so a failure
       /// in the appended part can leave the insert applied.
       /// </summary>
       public void ThemDMHuyen(IEntity entity)
        {
            // rptAdmin, sql, cmd and conn are fields of the class, not locals, so each call
            // overwrites what the previous method left in them. Calls on one instance must not
            // overlap.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmhuyen ";
            sql += "               (mahuyen, tenhuyen, matinh, ma_lienthong) ";
            sql += " VALUES        (:mahuyen, :tenhuyen, :matinh, :ma_lienthong) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục huyện";
            rptAdmin.rptCondition.NoiDungNK = "Tên huyện [" + rptAdmin.DMDiaPhuong.MaHuyen + "] " + rptAdmin.DMDiaPhuong.TenHuyen;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            // The parameter names below must match the :name placeholders in the SQL text. Every
            // value is bound as Varchar.
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mahuyen", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaHuyen;
            cmd.Parameters.Add("tenhuyen", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.TenHuyen;
            cmd.Parameters.Add("matinh", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaTinh;
            cmd.Parameters.Add("ma_lienthong", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.Huyen_Ma_lienthong;

            try
            {
                // ExecuteScalar runs every statement in the command text. Its return value (the
                // first column of the first row, if any) is discarded.
                cmd.ExecuteScalar();
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Updates the name, province code and ma_lienthong of an existing district. mahuyen is
        /// used only in the WHERE clause, so a district code cannot be changed here. If no row
        /// matches the code, nothing is updated and no error is raised.
        /// </summary>
        public void CapNhatDMHuyen(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE   current.dmhuyen SET ";
            sql += "              tenhuyen = :tenhuyen, matinh = :matinh, ma_lienthong = :ma_lienthong ";
            sql += " WHERE        mahuyen = :mahuyen ";

            rptAdmin.rptCondition.TacVuNK = "Chỉnh danh mục huyện";
            rptAdmin.rptCondition.NoiDungNK = "Mã huyện [" + rptAdmin.DMDiaPhuong.MaHuyen + "] ";
            // Appends the result of GetDiff for the province name pair and the district name pair.
            // Only these two pairs go into NoiDungNK, not matinh or ma_lienthong.
            rptAdmin.rptCondition.NoiDungNK += rptAdmin.GetDiff(rptAdmin.DMDiaPhuong.TenTinh, rptAdmin.DMDiaPhuong.TenTinhEdit, "Tên tỉnh");
            rptAdmin.rptCondition.NoiDungNK += rptAdmin.GetDiff(rptAdmin.DMDiaPhuong.TenHuyen, rptAdmin.DMDiaPhuong.TenHuyenEdit, "Tên huyện");

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mahuyen", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaHuyen;
            cmd.Parameters.Add("tenhuyen", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.TenHuyen;
            cmd.Parameters.Add("matinh", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaTinh;
            cmd.Parameters.Add("ma_lienthong", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.Huyen_Ma_lienthong;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

        }

        /// <summary>
        /// Deletes the district whose code is DMDiaPhuong.MaHuyen. TenHuyen is used only for
        /// NoiDungNK, not for matching rows.
        /// </summary>
        public void XoaDMHuyen(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM current.dmhuyen ";
            sql += " WHERE     mahuyen = :mahuyen ";

            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục huyện";
            rptAdmin.rptCondition.NoiDungNK = "Tên huyện [" + rptAdmin.DMDiaPhuong.MaHuyen + "] " + rptAdmin.DMDiaPhuong.TenHuyen;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mahuyen", NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaHuyen;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

        }

        #endregion

        #region PHÂN QUYỀN NGƯỜI DÙNG

        /// <summary>
        /// Builds a two-table DataSet for a group/user tree. "nhom" lists every user group, and
        /// "nguoidung" lists every group membership joined to the staff and unit tables. A
        /// DataRelation named "ChiTiet" links the two tables on manhom. Both queries take no
        /// parameters, so the entity is only cast and stored.
        /// </summary>
        public DataSet GetDsNhomND(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            DataTable dtnhom = new DataTable();
            DataTable dtnguoidung = new DataTable();
            ds = new DataSet();

            sql = "";
            // A NULL admin flag is reported as false. The constant loai column tags each row with
            // its level, 'nhom' here and 'nguoidung' in the second query.
            sql += " SELECT        nhom.manhom, nhom.tennhom, COALESCE(nhom.admin, false) AS admin, ";
            sql += "               'nhom' AS loai ";
            sql += " FROM          current.dmnhomnd AS nhom ";
            sql += " ORDER BY      nhom.manhom ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dtnhom);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

            sql = "";
            sql += " SELECT        psndnhom.taikhoan, psndnhom.manhom, ";
            sql += "               nv.holot || ' ' || nv.ten AS hoten, ";
            sql += "               nv.madv, dv.tendv, ";
            sql += "               'nguoidung' AS loai ";
            sql += " FROM          current.psndnhom AS psndnhom ";
            // Both joins are INNER, so a membership whose account has no staff row, or whose staff
            // has no matching unit, is left out of the result.
            sql += " INNER JOIN    current.dmnhanvien AS nv ON nv.taikhoan = psndnhom.taikhoan ";
            sql += " INNER JOIN    current.dmdonvi AS dv ON dv.madv = nv.madv ";
            sql += " ";

            // cmd and da are rebuilt for the second query because the first pair is still bound to
            // the group SELECT.
            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dtnguoidung);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

            dtnhom.TableName = "nhom";
            dtnguoidung.TableName = "nguoidung";
            ds.Tables.Add(dtnhom);
            ds.Tables.Add(dtnguoidung);

            // Marks all loaded rows as unchanged, so a consumer that later checks GetChanges sees
            // only its own edits.
            ds.AcceptChanges();

            if (dtnhom.Columns.Contains("manhom") && dtnguoidung.Columns.Contains("manhom"))
            {
                // The last argument false tells the relation not to create constraints. A
                // membership row whose manhom has no group row therefore does not make Add throw,
                // and group codes do not have to be declared unique.
                DataRelation drelation = new DataRelation("ChiTiet", ds.Tables["nhom"].Columns["manhom"], ds.Tables["nguoidung"].Columns["manhom"], false);
                ds.Relations.Add(drelation);
            }

            return ds;
        }

        /// <summary>
        /// Returns one row per function (chucnang) for group PhanQuyenND.MaNhom. Functions the
        /// group has a psquyennhom row for carry their stored flags, and all other functions come
        /// from the second half of the UNION with every flag false. The column change counts how
        /// many of the six flags xem, nhap, xuat, xoa, chinh and admin are true. fullcontrol is not
        /// counted.
        /// </summary>
        public DataTable GetDsQuyenNhom(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select a.ChucNang,b.diengiai,";
            sql += "      :tennhom AS tennhom, ";
            sql += "      current.isnull(Xem,false)   as xem , ";
            sql += "      current.isnull(Nhap,false)  as nhap,";
            sql += "      current.isnull(Xuat,false)  as xuat,";
            sql += "      current.isnull(Xoa,false)   as xoa,";
            sql += "      current.isnull(Chinh,false) as chinh ,";
            sql += "      current.isnull(Admin,false) as admin ,";
            sql += "      current.isnull(fullcontrol,false) as fullcontrol, ";
            sql += "      ( ";
            // The sum uses the raw columns, so a NULL flag counts as 0 because NULL = true is not
            // true. For example, xem true, nhap true and the rest false or NULL gives change = 2.
            sql += "      case when xem   = true then 1 else 0 end + ";
            sql += "      case when Nhap  = true then 1 else 0 end + ";
            sql += "      case when Xuat  = true then 1 else 0 end + ";
            sql += "      case when Xoa   = true then 1 else 0 end + ";
            sql += "      case when Chinh = true then 1 else 0 end + ";
            sql += "      case when Admin = true then 1 else 0 end   ";
            sql += "      ) as change ";
            sql += " from current.psquyennhom a ";
            sql += " inner join current.chucnang b on a.chucnang = b.chucnang ";
            sql += " where manhom = :manhom ";
            // UNION, not UNION ALL, removes identical rows. With no ORDER BY, the row order is
            // whatever the server returns.
            sql += "     union ";
            sql += " select ChucNang,diengiai,";
            sql += "      :tennhom AS tennhom, ";
            sql += "      false as Xem,";
            sql += "      false as Nhap,";
            sql += "      false as Xuat,";
            sql += "      false as Xoa,";
            sql += "      false as Chinh,";
            sql += "      false as Admin,";
            sql += "      false as fullcontrol, 0 as change ";
            sql += " from current.chucnang ";
            sql += " where chucnang not in (select chucnang from current.psquyennhom where manhom = :manhom)";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.MaNhom;
            cmd.Parameters.Add("tennhom", NpgsqlDbType.Varchar).Value = rptAdmin.PhanQuyenND.TenNhom ?? "";

            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch(System.Exception exp)
            {
                throw exp;
            }
            

            return dt;
        }

        /// <summary>
        /// Lists the function rights of every group that account PhanQuyenND.TaiKhoan belongs to.
        /// Each row is one (group, function) pair, so a function granted through two groups appears
        /// twice. Rows in which every flag is false are removed after loading.
        /// </summary>
        public DataTable GetDsQuyenND(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT        dmnhomnd.manhom, dmnhomnd.tennhom, ";
            sql += "               psquyennhom.chucnang, chucnang.diengiai, ";
            sql += "               COALESCE(psquyennhom.Xem,false)   AS xem, ";
            sql += "               COALESCE(psquyennhom.Nhap,false)  AS nhap,";
            sql += "               COALESCE(psquyennhom.Xuat,false)  AS xuat,";
            sql += "               COALESCE(psquyennhom.Xoa,false)   AS xoa,";
            sql += "               COALESCE(psquyennhom.Chinh,false) AS chinh,";
            sql += "               COALESCE(psquyennhom.Admin,false) AS admin,";
            sql += "               COALESCE(psquyennhom.fullcontrol,false) AS fullcontrol, ";
            sql += "               CASE WHEN COALESCE(psquyennhom.xem,false) = true then 1 else 0 end AS iXem, ";
            sql += "               CASE WHEN COALESCE(psquyennhom.Nhap,false)  = true then 1 else 0 end AS iNhap, ";
            sql += "               CASE WHEN COALESCE(psquyennhom.Xuat,false)  = true then 1 else 0 end AS iXuat, ";
            sql += "               CASE WHEN COALESCE(psquyennhom.Xoa,false)   = true then 1 else 0 end AS iXoa, ";
            sql += "               CASE WHEN COALESCE(psquyennhom.Chinh,false) = true then 1 else 0 end AS iChinh, ";
            sql += "               CASE WHEN COALESCE(psquyennhom.Admin,false) = true then 1 else 0 end AS iAdmin, ";
            sql += "               CASE WHEN COALESCE(psquyennhom.fullcontrol,false) = true then 1 else 0 end AS iFullcontrol ";
            sql += " FROM          current.dmnhomnd AS dmnhomnd ";
            sql += " INNER JOIN    current.psndnhom AS psndnhom ON psndnhom.manhom = dmnhomnd.manhom ";
            sql += "                                           AND psndnhom.taikhoan = :taikhoan ";
            sql += " INNER JOIN    current.psquyennhom AS psquyennhom ON psquyennhom.manhom = dmnhomnd.manhom ";
            // LEFT JOIN keeps rights whose function code has no chucnang row. For such rows
            // diengiai is NULL.
            sql += " LEFT JOIN     current.chucnang AS chucnang ON chucnang.chucnang = psquyennhom.chucnang ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.PhanQuyenND.TaiKhoan;
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Keeps only rows with at least one flag set. For example, iXem 1 plus six
                    // zeros gives 1 > 0, so the row stays, while all zeros gives 0 and the row is
                    // dropped.
                    dt.DefaultView.RowFilter = " iXem + iNhap + iXuat + iXoa + iChinh + iAdmin + iFullcontrol > 0 ";
                    // ToTable copies the rows visible through the filter into a new DataTable.
                    // When the query returns no rows, this step is skipped and the empty table is
                    // returned.
                    dt = dt.DefaultView.ToTable();
                }

            }
            catch (System.Exception exp)
            {

                throw exp;
            }

            return dt;
        }

        /// <summary>
        /// Replaces the whole rights list of group PhanQuyenND.MaNhom with the rows of
        /// PhanQuyenND.dtCapNhat, inside one transaction. The command deletes every psquyennhom row
        /// of the group and then inserts one row per dtCapNhat row. An empty dtCapNhat therefore
        /// leaves the group with no rights at all.
        /// </summary>
        public void CatNhatPhanQuyenND(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            trans = conn.BeginTransaction();

            sql = "";
            sql += " DELETE FROM   current.psquyennhom where manhom = :manhom; ";
            sql += " ";

            int i = 0;
            foreach(DataRow dr in rptAdmin.PhanQuyenND.dtCapNhat.Rows)
            {
                sql += " INSERT INTO   current.psquyennhom ";
                sql += "       (manhom,chucnang,xem,nhap,xuat,xoa,chinh,admin,fullcontrol) ";
                sql += " VALUES ";
                // Each row gets its own placeholders, suffixed with its index, while :manhom is
                // shared. With two rows the text holds :chucnang0 … :fullcontrol0 and :chucnang1 …
                // :fullcontrol1.
                sql += "       (:manhom, :chucnang" + i + ", :xem" + i + ", :nhap" + i + ", :xuat" + i + ", :xoa" + i + ", :chinh" + i + ", :admin" + i + ", :fullcontrol" + i + "); ";
                i++;
            }

            rptAdmin.rptCondition.TacVuNK = "Cập nhật quyền nhóm";
            // NoiDungChinh is taken as prepared by the caller. This method does not build the
            // change text itself.
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.PhanQuyenND.NoiDungChinh;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.MaNhom;

            // The counter restarts at 0, and the second loop walks the same rows in the same order
            // as the first. This keeps each suffix matched to the placeholders written for that
            // row; the rows must not change between the two loops.
            i = 0;
            foreach (DataRow dr in rptAdmin.PhanQuyenND.dtCapNhat.Rows)
            {
                // AddWithValue takes its database type from each cell's runtime value, so the
                // column types in dtCapNhat decide how the values are sent. Every row must have
                // chucnang, xem, nhap, xuat, xoa, chinh, admin and fullcontrol columns, or the
                // indexer throws before anything runs.
                cmd.Parameters.AddWithValue("chucnang" + i, dr["chucnang"]);
                cmd.Parameters.AddWithValue("xem" + i, dr["xem"]);
                cmd.Parameters.AddWithValue("nhap" + i, dr["nhap"]);
                cmd.Parameters.AddWithValue("xuat" + i, dr["xuat"]);
                cmd.Parameters.AddWithValue("xoa" + i, dr["xoa"]);
                cmd.Parameters.AddWithValue("chinh" + i, dr["chinh"]);
                cmd.Parameters.AddWithValue("admin" + i, dr["admin"]);
                cmd.Parameters.AddWithValue("fullcontrol" + i, dr["fullcontrol"]);
                i++;
            }

            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
                trans.Commit();
            }
            catch (System.Exception exp)
            {
                // Rollback undoes the delete as well, so a failed insert leaves the group's
                // previous rights in place before the exception is rethrown.
                trans.Rollback();
                throw exp;
            }


        }

        /// <summary>
        /// Returns the code and name of every user group. There is no ORDER BY, so the row order is
        /// not fixed.
        /// </summary>
        public DataTable GetDsTenNhomND(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT    dmnhomnd.manhom, dmnhomnd.tennhom ";
            sql += " FROM      current.dmnhomnd AS dmnhomnd ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            return dt;
        }

        /// <summary>
        /// Lists every staff member whose account is not empty, ordered by account. A NULL account
        /// is also excluded, because NULL &lt;&gt; '' is not true.
        /// </summary>
        public DataTable GetDsTaiKhoan(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT      nv.taikhoan, nv.holot || ' ' || nv.ten as hoten, dv.madv as madv, dv.tendv as tendv, ";
            // lpad pads the staff type to two characters, for example '1' becomes '01'. A value
            // longer than two characters is cut to its first two.
            sql += "             lpad(nv.loai,2,'0') as loainv, loainv.diengiai AS tenloainv ";
            sql += " FROM        current.dmnhanvien AS nv ";
            // The unit join only matches units with loaidv = 1. Staff in any other kind of unit
            // still appear, but with NULL madv and tendv.
            sql += " LEFT JOIN   current.dmdonvi AS dv ON dv.madv = nv.madv and dv.loaidv = 1 ";
            sql += " LEFT JOIN   current.dmloainv AS loainv ON loainv.loai = nv.loai ";
            sql += " WHERE       nv.taikhoan <> '' ";
            sql += " ORDER BY    nv.taikhoan ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            return dt;
        }

        /// <summary>
        /// Lists the accounts that belong to group PhanQuyenND.MaNhom, with the same name, unit and
        /// staff-type columns as GetDsTaiKhoan. The INNER JOIN drops memberships whose account has
        /// no staff row.
        /// </summary>
        public DataTable GetDsTaiKhoanNhom(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT        psndnhom.taikhoan, nv.holot || ' ' || nv.ten as hoten, nv.madv, dv.tendv, ";
            sql += "               lpad(nv.loai,2,'0') as loainv, loainv.diengiai AS tenloainv  ";
            sql += " FROM          current.psndnhom AS psndnhom ";
            sql += " INNER JOIN    current.dmnhanvien AS nv ON nv.taikhoan = psndnhom.taikhoan ";
            sql += " LEFT JOIN     current.dmdonvi AS dv ON dv.madv = nv.madv AND dv.loaidv = 1 ";
            sql += " LEFT JOIN     current.dmloainv AS loainv ON loainv.loai = nv.loai ";
            sql += " WHERE         psndnhom.manhom = :manhom ";
            sql += " ORDER BY      psndnhom.taikhoan ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.MaNhom;

            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

            return dt;
        }

        /// <summary>
        /// Replaces the membership list of group PhanQuyenND.MaNhom with the accounts in
        /// PhanQuyenND.dtCapNhat, in one transaction. All psndnhom rows of the group are deleted
        /// first. An empty table removes every member, and an account listed twice is inserted
        /// twice.
        /// </summary>
        public void CatNhatPhanQuyenNDAddTK(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            trans = conn.BeginTransaction();

            sql = "";
            sql += " DELETE FROM   current.psndnhom where manhom = :manhom; ";
            sql += " ";

            int i = 0;
            foreach (DataRow dr in rptAdmin.PhanQuyenND.dtCapNhat.Rows)
            {
                sql += " INSERT INTO   current.psndnhom ";
                sql += "       (taikhoan, manhom) ";
                sql += " VALUES ";
                // Only the account placeholder is suffixed per row; :manhom is bound once and
                // shared by every insert. For example, three rows produce :taikhoan0, :taikhoan1
                // and :taikhoan2.
                sql += "       (:taikhoan" + i + ", :manhom); ";
                i++;
            }

            rptAdmin.rptCondition.TacVuNK = "Đăng ký người dùng vào nhóm";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.PhanQuyenND.NoiDungChinhAddTK;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.MaNhom;

            i = 0;
            foreach (DataRow dr in rptAdmin.PhanQuyenND.dtCapNhat.Rows)
            {
                // A C# null cell becomes an empty string. A DBNull cell also gives an empty
                // string, because DBNull.ToString() returns String.Empty. In both cases the
                // account is stored as an empty value, not as NULL.
                cmd.Parameters.Add("taikhoan" + i, NpgsqlDbType.Varchar).Value = dr["taikhoan"]?.ToString() ?? "";
                i++;
            }

            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
                trans.Commit();
            }
            catch (System.Exception exp)
            {
                // On failure the old membership list is restored by the rollback before the
                // exception is rethrown.
                trans.Rollback();
                throw exp;
            }


        }

        /// <summary>
        /// Returns every user group for the group catalogue, ordered by code, with admin and hrm
        /// turned into non-null booleans.
        /// </summary>
        public DataTable GetDsDMNhomND(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " SELECT      manhom, tennhom, diengiai, ";
            sql += "             case when admin is null then false else admin end as admin, ";
            // hrm is stored as a number. A NULL value becomes 0 and is cast to integer then
            // boolean, so 0 gives false and any other value gives true.
            sql += "             cast(COALESCE(hrm,0)::integer as boolean) as hrm ";
            sql += " FROM        current.dmnhomnd ";
            sql += " ORDER BY    manhom ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            return dt;
        }

        /// <summary>
        /// Inserts a user group. The group code comes from PhanQuyenND.MaNhom, not from the
        /// database, so the caller must pick an unused code. The admin column is not set here.
        /// </summary>
        public void ThemDMNhomND(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmnhomnd ";
            sql += "               (manhom, tennhom, diengiai, hrm) ";
            sql += " VALUES        (:manhom, :tennhom, :diengiai, :hrm) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm nhóm người dùng";
            rptAdmin.rptCondition.NoiDungNK = "Tên nhóm [" + rptAdmin.PhanQuyenND.MaNhom.ToString() + "] " + rptAdmin.PhanQuyenND.TenNhom;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.MaNhom;
            cmd.Parameters.Add("tennhom", NpgsqlDbType.Varchar).Value = rptAdmin.PhanQuyenND.TenNhom;
            cmd.Parameters.Add("diengiai", NpgsqlDbType.Varchar).Value = rptAdmin.PhanQuyenND.DienGiai;
            // Hrm is bound as an integer, matching the numeric hrm column that GetDsDMNhomND reads
            // back as a boolean.
            cmd.Parameters.Add("hrm", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.Hrm;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

        }

        /// <summary>
        /// Updates the name, description and hrm of group PhanQuyenND.MaNhom. The code itself and
        /// the admin flag are not changed.
        /// </summary>
        public void CapNhatDMNhomND(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE        current.dmnhomnd SET ";
            sql += "               tennhom = :tennhom, ";
            sql += "               diengiai = :diengiai, ";
            sql += "               hrm = :hrm ";
            sql += " WHERE         manhom = :manhom";

            rptAdmin.rptCondition.TacVuNK = "Cập nhật nhóm người dùng";
            rptAdmin.rptCondition.NoiDungNK = "Tên nhóm [" + rptAdmin.PhanQuyenND.MaNhom.ToString() + "] " + rptAdmin.PhanQuyenND.TenNhom;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.MaNhom;
            cmd.Parameters.Add("tennhom", NpgsqlDbType.Varchar).Value = rptAdmin.PhanQuyenND.TenNhom;
            cmd.Parameters.Add("diengiai", NpgsqlDbType.Varchar).Value = rptAdmin.PhanQuyenND.DienGiai;
            cmd.Parameters.Add("hrm", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.Hrm;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Removes a group together with its memberships (psndnhom) and its function rights
        /// (psquyennhom), so no rows are left pointing at the deleted code. All three deletes and
        /// the appended SQL share one transaction and one :manhom parameter.
        /// </summary>
        public void XoaDMNhomND(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            trans = conn.BeginTransaction();

            sql = " ";
            sql += " DELETE FROM   current.dmnhomnd  ";
            sql += " WHERE         manhom = :manhom; ";
            sql += " DELETE FROM   current.psndnhom  ";
            sql += " WHERE         manhom = :manhom; ";
            sql += " DELETE FROM   current.psquyennhom  ";
            sql += " WHERE         manhom = :manhom; ";

            rptAdmin.rptCondition.TacVuNK = "Xóa nhóm người dùng";
            rptAdmin.rptCondition.NoiDungNK = "Tên nhóm [" + rptAdmin.PhanQuyenND.MaNhom.ToString() + "] " + rptAdmin.PhanQuyenND.TenNhom;

            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("manhom", NpgsqlDbType.Integer).Value = rptAdmin.PhanQuyenND.MaNhom;

            cmd.Transaction = trans;

            try
            {
                cmd.ExecuteScalar();
                trans.Commit();
            }
            catch (System.Exception exp)
            {
                trans.Rollback();
                throw exp;
            }
        }
        #endregion

        #region DANH MỤC ĐỐI TƯỢNG

        /// <summary>
        /// Returns the active patient-object catalogue (rows where xoa is NULL or 0), ordered by
        /// madt. The service-price column tienck is picked from one of three column pairs,
        /// depending on the htThamSo["thongtu37"] setting.
        /// </summary>
        public DataTable GetDsDMDoiTuong(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += "select     dt.madt, dt.tendt, dt.tienskb,";
            // "0" picks giabh/giadan and "1" picks giabh03/giadan03. Any other value, including a
            // missing or null entry, falls to giabh07/giadan07. In each case bhyt 1 or 2 takes the
            // insurance price and every other bhyt value takes the non-insurance price.
            if (rptAdmin.htThamSo["thongtu37"]?.ToString() == "0")
                sql += "           case when dt.bhyt in (1,2) then giabh else giadan end as tienck, ";
            else if (rptAdmin.htThamSo["thongtu37"]?.ToString() == "1")
                sql += "           case when dt.bhyt in (1,2) then giabh03 else giadan03 end as tienck, ";
            else
                sql += "           case when dt.bhyt in (1,2) then giabh07 else giadan07 end as tienck, ";

            sql += "           dt.tienckdv, ";
            // A NULL or 0 cothe is reported as false, and any other number as true.
            sql += "           case when current.isnull(dt.cothe,0) = 0 then false else true end as cothe, ";
            // These labels repeat the list that GetLoaiBHYT returns, so the two must be changed
            // together. A bhyt value outside 0–5 gives a NULL tenbhyt.
            sql += "           case when dt.bhyt = 0 then 'Thu phí' ";
            sql += "                when dt.bhyt = 1 then 'BHYT' ";
            sql += "                when dt.bhyt = 2 then 'Trẻ em' ";
            sql += "                when dt.bhyt = 3 then 'Miễn phí' ";
            sql += "                when dt.bhyt = 4 then 'Khám sức khỏe' ";
            sql += "                when dt.bhyt = 5 then 'Khác' ";
            sql += "                end as tenbhyt, dt.bhyt, ";
            sql += "           dt.ma_medisoft, dt.macls, ls.tencls, ";

            #region Add_Tich_CHi_Not_CHi
            // The format string uses {0} both inside COALESCE and as the alias, so each output
            // column keeps the name of its source column while turning 0 or NULL into false and
            // anything else into true.
            sql += ClsExtensionMethods.toVFormat("           CASE WHEN COALESCE({0},0) = 0 THEN FALSE ELSE TRUE END AS {0}, ", O.OfCol<decimal>(() => currentObj.dmdoituong.kttck));
            sql += ClsExtensionMethods.toVFormat("           CASE WHEN COALESCE({0},0) = 0 THEN FALSE ELSE TRUE END AS {0}, ", O.OfCol<decimal>(() => currentObj.dmdoituong.ktdongchitra01));
            #endregion

            sql += "           CASE WHEN COALESCE(sdnguonkhac,0) = 0 THEN FALSE ELSE TRUE END AS sdnguonkhac, ";
            sql += "           '' AS chuan_sql ";
            sql += " from current.dmdoituong AS dt ";
            sql += " left join current.dmcls AS ls ON ls.macls = dt.macls ";
            sql += " where coalesce(dt.xoa,0) = 0 ";
            sql += " order by dt.madt";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            return dt;

        }

        /// <summary>
        /// Returns the fixed list of bhyt codes 0–5 with their labels, built from constants without
        /// reading any table. UNION without ORDER BY does not fix the row order.
        /// </summary>
        public DataTable GetLoaiBHYT(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select  0 as bhyt,'Thu phí' as tenbhyt ";
            sql += " union ";
            sql += " select  1 as bhyt,'BHYT' as tenbhyt ";
            sql += " union ";
            sql += " select  2 as bhyt,'Trẻ em' as tenbhyt ";
            sql += " union ";
            sql += " select  3 as bhyt,'Miễn phí' as tenbhyt ";
            sql += " union ";
            sql += " select  4 as bhyt,'Khám sức khỏe' as tenbhyt ";
            sql += " union ";
            sql += " select  5 as bhyt,'Khác' as tenbhyt ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            return dt;
        }


        /// <summary>
        /// Lists the cost stores (khocp) linked to patient object DMDoiTuong.MaDT, splitting the
        /// numeric noitru column into two booleans. NULL or 0 means outpatient only, 1 means
        /// inpatient only, and 2 means both. Any other value sets both flags to false.
        /// </summary>
        public DataTable GetDsDMDoiTuongKhoCP(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    khocp.khocp, dmkhocp.diengiai,  ";
            sql += "           case when current.isnull(khocp.noitru,0) = 0 then true ";
            sql += "                when current.isnull(khocp.noitru,0) = 2 then true ";
            sql += "                                                        else false ";
            sql += "                end as ngoaitru, ";
            sql += "           case when current.isnull(khocp.noitru,0) = 1 then true ";
            sql += "                when current.isnull(khocp.noitru,0) = 2 then true ";
            sql += "                                                        else false ";
            sql += "                end as noitru ";
            sql += " from          current.dmdoituongkhocp AS khocp ";
            // INNER JOIN drops link rows whose store code has no dmkhocp row, so such stores are
            // left out of the result.
            sql += " inner join    current.dmkhocp AS dmkhocp ON dmkhocp.khocp = khocp.khocp ";
            sql += " where     khocp.madt = :madt ";
            sql += " order by  khocp.khocp ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("madt", NpgsqlDbType.Varchar).Value = rptAdmin.DMDoiTuong.MaDT;

            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            return dt;
        }
        #endregion

      

    }
}
