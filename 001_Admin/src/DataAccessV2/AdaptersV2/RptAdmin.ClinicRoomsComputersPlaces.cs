/*
 * Runs add, edit, delete and list operations on catalog tables in the current schema of a
 * PostgreSQL database through Npgsql: clinic rooms, computers and their configurations, and places
 * (provinces, districts, communes). Each write method casts the entity to DataAccessV2.RptAdmin
 * and builds its SQL in the shared sql field. It then sets the log action and log text on
 * rptCondition and appends the text of GetSQLNhatKy, so the log statement goes out in the same
 * command as the change. All methods share the instance fields rptAdmin, sql, cmd, da, dt and ds
 * and overwrite them on every call, so one instance should not run two calls at once. Read methods
 * fill a new DataTable or DataSet on the existing conn and return it, and database errors are
 * rethrown to the caller.
 */
using Npgsql;
using System;
using System.Data;
using DataAccessV2;

namespace DataAccessV2.AdaptersV2
{
    public partial class RptAdmin
    {
        /// <summary>
        /// Inserts one clinic room from rptAdmin.DMPhongKham with all ten columns bound as
        /// parameters. The three code and name values are sent as Varchar and the other seven as
        /// Numeric, so those properties must hold values Npgsql can write as numeric. The log text
        /// reads "Phòng khám [code] name".
        /// </summary>
        public void ThemDMPhongKham(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmphong ";
            sql += "               (maphong, tenphong, madv, succhuant, noingoai, dichvu, capcuu, sophong, loaphat, thannhantao) ";
            sql += " VALUES        (:maphong, :tenphong, :madv, :succhuant, :noingoai, :dichvu, :capcuu, :sophong, :loaphat, :thannhantao) ";

            // The log action and log text are assigned before GetSQLNhatKy is read. The log SQL it
            // returns is appended after the INSERT, so both reach the server as one command text.
            rptAdmin.rptCondition.TacVuNK = "Thêm phòng khám";
            rptAdmin.rptCondition.NoiDungNK = "Phòng khám [" + rptAdmin.DMPhongKham.MaPhong + "] " + rptAdmin.DMPhongKham.TenPhong;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            // A new NpgsqlCommand is built on the shared conn for each call; parameter names match
            // the :name placeholders without the colon.
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maphong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPhongKham.MaPhong;
            cmd.Parameters.Add("tenphong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPhongKham.TenPhong;
            cmd.Parameters.Add("madv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPhongKham.MaDV;
            cmd.Parameters.Add("succhuant", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.SucChuaNT;
            cmd.Parameters.Add("noingoai", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.NoiNgoai;
            cmd.Parameters.Add("dichvu", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.DichVu;
            cmd.Parameters.Add("capcuu", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.CapCuu;
            cmd.Parameters.Add("sophong", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.SoPhong;
            cmd.Parameters.Add("loaphat", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.LoaPhat;
            cmd.Parameters.Add("thannhantao", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.ThanNhanTao;
            try
            {
                // ExecuteScalar only runs the batch here; its return value, the first column of
                // the first row if there is one, is discarded.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates every column except maphong on the row whose maphong matches. If no row matches,
        /// the UPDATE changes nothing and raises no error here, but the appended log SQL in the
        /// same command still runs.
        /// </summary>
        public void CapNhatDMPhongKham(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE    current.dmphong SET ";
            sql += "           tenphong = :tenphong, ";
            sql += "           madv = :madv, ";
            sql += "           succhuant = :succhuant, ";
            sql += "           noingoai = :noingoai, ";
            sql += "           dichvu = :dichvu, ";
            sql += "           capcuu = :capcuu, ";
            sql += "           sophong = :sophong, ";
            sql += "           loaphat = :loaphat, ";
            sql += "           thannhantao = :thannhantao ";
            sql += " WHERE     maphong = :maphong ";

            rptAdmin.rptCondition.TacVuNK = "Chỉnh phòng khám";
            // The log text is NoiDungChinh as already prepared on the DMPhongKham object; this
            // method does not build it.
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMPhongKham.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maphong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPhongKham.MaPhong;
            cmd.Parameters.Add("tenphong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPhongKham.TenPhong;
            cmd.Parameters.Add("madv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPhongKham.MaDV;
            cmd.Parameters.Add("succhuant", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.SucChuaNT;
            cmd.Parameters.Add("noingoai", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.NoiNgoai;
            cmd.Parameters.Add("dichvu", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.DichVu;
            cmd.Parameters.Add("capcuu", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.CapCuu;
            cmd.Parameters.Add("sophong", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.SoPhong;
            cmd.Parameters.Add("loaphat", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.LoaPhat;
            cmd.Parameters.Add("thannhantao", NpgsqlTypes.NpgsqlDbType.Numeric).Value = rptAdmin.DMPhongKham.ThanNhanTao;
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
        /// Deletes the clinic room by maphong alone. The log text reads TenPhong from the entity,
        /// so the caller must fill it for the log to show a name.
        /// </summary>
        public void XoaDMPhongKham(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM current.dmphong ";
            sql += " WHERE     maphong = :maphong ";

            rptAdmin.rptCondition.TacVuNK = "Xóa phòng khám";
            rptAdmin.rptCondition.NoiDungNK = "Phòng khám [" + rptAdmin.DMPhongKham.MaPhong + "] " + rptAdmin.DMPhongKham.TenPhong;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maphong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPhongKham.MaPhong;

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
        /// Writes iSuDung as-is into the xoa column of one room. The log action reads "use again"
        /// only for 0 and "stop using" for any other value, so 0 is logged as reuse and 1 as taking
        /// the room out of use.
        /// </summary>
        public void SuDungDMPhongKham(IEntity entity, int iSuDung)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = "";
            sql += " update    current.dmphong ";
            sql += " set       xoa = :xoa";
            sql += " where     maphong = :maphong ";
            if (iSuDung == 0)
            {
                rptAdmin.rptCondition.TacVuNK = "Sử dụng lại phòng khám";
            }
            else
            {
                rptAdmin.rptCondition.TacVuNK = "Ngưng sử dụng phòng khám";
            }
            // The log text is the bracketed code followed directly by the name; code P01 and name
            // Nội give "[P01]Nội".
            rptAdmin.rptCondition.NoiDungNK = "[" + rptAdmin.DMPhongKham.MaPhong + "]" + rptAdmin.DMPhongKham.TenPhong;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maphong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMPhongKham.MaPhong;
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

        /// <summary>
        /// Lists all computers ordered by tenmay, with the unit name and configuration details from
        /// left joins. Machines with no unit or no cauhinhmay row still appear, with nulls. A
        /// machine with three cauhinhmay rows appears three times. The entity is cast, but none of
        /// its values are used in the query.
        /// </summary>
        public DataTable GetDsMayTinh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select a.tenmay, a.diengiai,";
            // trangthai maps 0 to false and 1 to true. The CASE has no ELSE, so any other stored
            // value comes back as NULL.
            sql += "        case when current.isnull(a.trangthai,0) = 0 then false ";
            sql += "             when current.isnull(a.trangthai,0) = 1 then true ";
            sql += "        end as trangthai, ";
            // module shows 'Chưa cấu hình' when it is null or empty, which includes machines with
            // no matching cauhinhmay row.
            sql += "        (case when coalesce(c.module,'') = '' then  'Chưa cấu hình' else c.module end) as module, c.phienban, ";
            sql += "        a.madv, b.tendv, c.tenmayw ";
            sql += " from current.dmmaytinh a ";
            sql += " left join current.dmdonvi b on a.madv = b.madv ";
            sql += " left join current.cauhinhmay c on a.tenmay = c.tenmay ";
            sql += " order by a.tenmay ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);

            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                // Fill runs the select on conn and adds the result columns and rows to the new dt
                // returned below.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Adds a computer with trangthai fixed to 0 in the SQL rather than taken from the entity;
        /// XoaTCDMMayTinh can later set it back to 0.
        /// </summary>
        public void ThemDMMayTinh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmmaytinh ";
            sql += "               (tenmay, diengiai, madv, trangthai) ";
            sql += " VALUES        (:tenmay, :diengiai, :madv, 0) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm máy tính";
            rptAdmin.rptCondition.NoiDungNK = "Máy tính [" + rptAdmin.DMMayTinh.TenMay + "] " + rptAdmin.DMMayTinh.DienGiai;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("tenmay", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.TenMay;
            cmd.Parameters.Add("diengiai", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.DienGiai;
            cmd.Parameters.Add("madv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.MaDV;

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
        /// Only diengiai and madv change. tenmay is the match key and trangthai is left untouched.
        /// </summary>
        public void CapNhatDMMayTinh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE    current.dmmaytinh SET ";
            sql += "           diengiai = :diengiai, ";
            sql += "           madv = :madv ";
            sql += " WHERE     tenmay = :tenmay ";

            rptAdmin.rptCondition.TacVuNK = "Chỉnh danh mục máy tính";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMMayTinh.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("tenmay", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.TenMay;
            cmd.Parameters.Add("diengiai", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.DienGiai;
            cmd.Parameters.Add("madv", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.MaDV;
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
        /// Removes the computer row by tenmay alone; this statement does not touch cauhinhmay rows
        /// for that machine.
        /// </summary>
        public void XoaDMMayTinh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.dmmaytinh ";
            sql += " WHERE         tenmay = :tenmay ";

            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục máy tính";
            rptAdmin.rptCondition.NoiDungNK = "Máy tính [" + rptAdmin.DMMayTinh.TenMay + "] " + rptAdmin.DMMayTinh.DienGiai;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("tenmay", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.TenMay;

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
        /// Deletes the configuration row that matches all three of tenmay, tenmayw and module. When
        /// bResetDaCap is true, it also sets that computer's trangthai back to 0. The :tenmay
        /// parameter is bound once and used by both statements.
        /// </summary>
        public void XoaTCDMMayTinh(IEntity entity, bool bResetDaCap)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.cauhinhmay ";
            // The semicolon ends the DELETE, so the optional UPDATE and then the log SQL can
            // follow in the same command text.
            sql += " WHERE         tenmay = :tenmay AND tenmayw = :tenmayw AND module = :module; ";

            if (bResetDaCap)
            {
                sql += " UPDATE    current.dmmaytinh SET ";
                sql += "           trangthai = 0 ";
                sql += " WHERE     tenmay = :tenmay ";
            }

            rptAdmin.rptCondition.TacVuNK = "Xóa tham chiếu máy tính";
            rptAdmin.rptCondition.NoiDungNK = "Máy tính [" + rptAdmin.DMMayTinh.TenMay + "] " + rptAdmin.DMMayTinh.DienGiai;
            // The log text is built in steps: machine code and description, then the Windows
            // machine name, then the module. A note about the status reset is added only when
            // bResetDaCap is true.
            rptAdmin.rptCondition.NoiDungNK += "Tên máy window [" + rptAdmin.DMMayTinh.TenMayW;
            rptAdmin.rptCondition.NoiDungNK += "Module [" + rptAdmin.DMMayTinh.Module;
            if (bResetDaCap) { rptAdmin.rptCondition.NoiDungNK += ".Có trả lại trạng thái chưa cấp"; }
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("tenmay", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.TenMay;
            cmd.Parameters.Add("tenmayw", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.TenMayW;
            cmd.Parameters.Add("module", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.Module;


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
        /// Lists configuration rows for one Windows machine name, sorted by module. A null or empty
        /// TenMayW returns no rows, because equality with NULL is never true and the coalesce check
        /// excludes the empty string.
        /// </summary>
        public DataTable GetDsMayTinhW(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select    tenmayw, module, phienban, tenmay ";
            sql += " from      current.cauhinhmay ";
            sql += " where     tenmayw = :tenmayw and coalesce(tenmayw,'') <> '' ";
            sql += " order by  module ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("tenmayw", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMMayTinh.TenMayW;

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

        /// <summary>
        /// Returns a DataSet with two tables: "tentinh" (provinces by name) and "tenhuyen"
        /// (districts by name, each with its province name). They are linked by a relation named
        /// "ChiTiet" on matinh, so a consumer can go from a province row to its districts.
        /// </summary>
        public DataSet GetDsTenTinh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            DataTable dtTentinh = new DataTable();
            DataTable dtTenhuyen = new DataTable();
            ds = new DataSet();

            sql = "";
            // The literal loai column tags each row with its level. Both queries alias the
            // province link code as ma_lienthong_t, so both tables carry it under the same name.
            sql += " select    matinh, tentinh, 'tinh' AS loai, ma_lienthong AS ma_lienthong_t ";
            sql += " from      current.dmtinh ";
            sql += " order by  tentinh ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);

            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dtTentinh);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            sql = "";
            sql += " select    huyen.mahuyen, huyen.tenhuyen, huyen.matinh, 'huyen' AS loai, ";
            sql += "           tinh.tentinh, huyen.ma_lienthong AS ma_lienthong_h, tinh.ma_lienthong AS ma_lienthong_t ";
            sql += " from      current.dmhuyen AS huyen ";
            // The LEFT JOIN keeps districts whose matinh has no province row; their tentinh and
            // ma_lienthong_t come back null.
            sql += " left join current.dmtinh AS tinh ON tinh.matinh = huyen.matinh ";
            sql += " order by  huyen.tenhuyen ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);

            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                da.Fill(dtTenhuyen);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            dtTentinh.TableName = "tentinh";
            dtTenhuyen.TableName = "tenhuyen";

            ds.Tables.Add(dtTentinh);
            ds.Tables.Add(dtTenhuyen);
            // AcceptChanges marks every loaded row Unchanged, so a later GetChanges on this
            // DataSet reports only edits made after loading.
            ds.AcceptChanges();

            if (dtTentinh.Columns.Contains("matinh") && dtTenhuyen.Columns.Contains("matinh"))
            {
                // The final false tells ADO.NET not to create unique or foreign key constraints.
                // Duplicate province codes, or districts whose matinh has no province, therefore
                // do not throw when the relation is added.
                DataRelation dataRelation = new DataRelation("ChiTiet", ds.Tables["tentinh"].Columns["matinh"], ds.Tables["tenhuyen"].Columns["matinh"], false);
                ds.Relations.Add(dataRelation);
            }
            return ds;
        }

        /// <summary>
        /// Lists communes with their district and province names, ordered by tenxa. An empty
        /// MaTinhLoad or MaHuyenLoad drops that filter, so with both empty every commune that has a
        /// district and a province is returned.
        /// </summary>
        public DataTable GetDsTenXa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            sql = "";
            sql += " select        xa.maxa, xa.tenxa, xa.viettat, xa.ma_medisoft, ";
            sql += "               xa.mahuyen, huyen.tenhuyen, huyen.matinh, tinh.tentinh, xa.ma_lienthong ";
            sql += " from          current.dmxa AS xa ";
            // The inner joins leave out any commune whose district, or whose district's province,
            // is missing.
            sql += " inner join    current.dmhuyen AS huyen ON huyen.mahuyen = xa.mahuyen ";
            sql += " inner join    current.dmtinh AS tinh ON tinh.matinh = huyen.matinh ";
            if (rptAdmin.DMDiaPhuong.MaTinhLoad != "")
            {
                // The province filter is appended to the ON clause of the province join; because
                // that join is inner, communes of other provinces are still removed.
                sql += "                                  AND tinh.matinh = :matinh ";
            }
            if (rptAdmin.DMDiaPhuong.MaHuyenLoad != "")
            {
                // The district filter is the only WHERE clause, so it needs no AND to combine with
                // the province filter.
                sql += " where     xa.mahuyen = :mahuyen ";
            }
            sql += " order by  tenxa ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            // Both parameters are added on every call, whether or not their condition was appended
            // to the SQL.
            cmd.Parameters.Add("mahuyen", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaHuyenLoad;
            cmd.Parameters.Add("matinh", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaTinhLoad;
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

        /// <summary>
        /// Inserts a province with its code, name and link code, and logs the code and name.
        /// </summary>
        public void ThemDMTinh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmtinh ";
            sql += "               (matinh, tentinh, ma_lienthong) ";
            sql += " VALUES        (:matinh, :tentinh, :ma_lienthong) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục tỉnh";
            rptAdmin.rptCondition.NoiDungNK = "Tên tỉnh [" + rptAdmin.DMDiaPhuong.MaTinh + "] " + rptAdmin.DMDiaPhuong.TenTinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("matinh", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaTinh;
            cmd.Parameters.Add("tentinh", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.TenTinh;
            cmd.Parameters.Add("ma_lienthong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.Tinh_Ma_lienthong;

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
        /// Updates the name and link code of the province matched by matinh. The log text holds the
        /// code plus GetDiff's output for TenTinh against TenTinhEdit under the label "Tên tỉnh". A
        /// change to the link code alone therefore adds nothing from GetDiff.
        /// </summary>
        public void CapNhatDMTinh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE current.dmtinh SET ";
            sql += "           tentinh = :tentinh, ma_lienthong = :ma_lienthong ";
            sql += " WHERE     matinh = :matinh ";

            rptAdmin.rptCondition.TacVuNK = "Chỉnh danh mục tỉnh";
            rptAdmin.rptCondition.NoiDungNK = "Mã tỉnh [" + rptAdmin.DMDiaPhuong.MaTinh + "] ";
            rptAdmin.rptCondition.NoiDungNK += rptAdmin.GetDiff(rptAdmin.DMDiaPhuong.TenTinh, rptAdmin.DMDiaPhuong.TenTinhEdit, "Tên tỉnh");
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("matinh", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaTinh;
            cmd.Parameters.Add("tentinh", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.TenTinh;
            cmd.Parameters.Add("ma_lienthong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.Tinh_Ma_lienthong;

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
        /// Deletes the province by matinh; this statement does not touch district or commune rows.
        /// </summary>
        public void XoaDMTinh(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM current.dmtinh ";
            sql += " WHERE     matinh = :matinh ";

            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục tỉnh";
            rptAdmin.rptCondition.NoiDungNK = "Tên tỉnh [" + rptAdmin.DMDiaPhuong.MaTinh + "] " + rptAdmin.DMDiaPhuong.TenTinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("matinh", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaTinh;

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
        /// Inserts a commune with six values, all bound as Varchar. mahuyen links it to a district,
        /// and GetDsTenXa lists the commune only when that district and its province exist.
        /// </summary>
        public void ThemDMXa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " INSERT INTO   current.dmxa ";
            sql += "               (maxa, tenxa, viettat, mahuyen, ma_medisoft, ma_lienthong) ";
            sql += " VALUES        (:maxa, :tenxa, :viettat, :mahuyen, :ma_medisoft, :ma_lienthong) ";

            rptAdmin.rptCondition.TacVuNK = "Thêm danh mục xã";
            rptAdmin.rptCondition.NoiDungNK = "Tên xã [" + rptAdmin.DMDiaPhuong.MaXa + "] " + rptAdmin.DMDiaPhuong.TenXa;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maxa", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaXa;
            cmd.Parameters.Add("tenxa", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.TenXa;
            cmd.Parameters.Add("viettat", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.VietTat;
            cmd.Parameters.Add("mahuyen", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaHuyen;
            cmd.Parameters.Add("ma_medisoft", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.Ma_Medisoft;
            cmd.Parameters.Add("ma_lienthong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.Xa_Ma_lienthong;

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
        /// Updates every column except maxa on the matched commune, so changing MaHuyen moves it to
        /// another district. The log text is NoiDungChinh as prepared on DMDiaPhuong.
        /// </summary>
        public void CapNhatDMXa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " UPDATE    current.dmxa SET ";
            sql += "               tenxa = :tenxa, ";
            sql += "               viettat = :viettat, ";
            sql += "               mahuyen = :mahuyen, ";
            sql += "               ma_medisoft =:ma_medisoft, ";
            sql += "               ma_lienthong =:ma_lienthong ";
            sql += " WHERE         maxa = :maxa ";

            rptAdmin.rptCondition.TacVuNK = "Chỉnh danh mục xã";
            rptAdmin.rptCondition.NoiDungNK = rptAdmin.DMDiaPhuong.NoiDungChinh;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maxa", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaXa;
            cmd.Parameters.Add("tenxa", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.TenXa;
            cmd.Parameters.Add("viettat", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.VietTat;
            cmd.Parameters.Add("mahuyen", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaHuyen;
            cmd.Parameters.Add("ma_medisoft", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.Ma_Medisoft;
            cmd.Parameters.Add("ma_lienthong", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.Xa_Ma_lienthong;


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
        /// Deletes one commune by maxa and logs its code and name.
        /// </summary>
        public void XoaDMXa(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            sql = " ";
            sql += " DELETE FROM   current.dmxa ";
            sql += " WHERE         maxa = :maxa ";

            rptAdmin.rptCondition.TacVuNK = "Xóa danh mục xã";
            rptAdmin.rptCondition.NoiDungNK = "Tên xã [" + rptAdmin.DMDiaPhuong.MaXa + "] " + rptAdmin.DMDiaPhuong.TenXa;
            sql += rptAdmin.rptCondition.GetSQLNhatKy;

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("maxa", NpgsqlTypes.NpgsqlDbType.Varchar).Value = rptAdmin.DMDiaPhuong.MaXa;

            try
            {
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
};
