/*
 * Reads and updates the tables behind the admin screens that lock and unlock outpatient records
 * and edit the staff list. All methods share the partial class fields sql, cmd, da, dt, conn and
 * rptAdmin, and each call overwrites them, so two calls must not run at once on one instance. The
 * two list methods build a SELECT on current.chungtu and fill a DataTable. Their period filter
 * comes from rptAdmin.rptCondition: either one month plus a date range, or an OR-chain over the
 * htThangKT entries. The matching Set methods take one row from those tables, flip its dain flag
 * and append a record to current.nhatky in the same command. The check methods read the lock flags
 * in current.thangkt and current.ngaylv, and the staff methods read and rewrite
 * current.dmnhanvien.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LibraryApp;
using Npgsql;
using NpgsqlTypes;
using System.Windows.Forms;

namespace DataAccessV2.AdaptersV2
{
    public partial class RptAdmin
    {
        /// <summary>
        /// Returns undeleted outpatient 'xbb' documents of current.chungtu with toatutruc = 1,
        /// joined to the patient and to the staff member whose taikhoan created them. Each row
        /// carries every key column that SetMoKhoaCTNTCC later matches on.
        /// </summary>
        public DataTable MoKhoaCTNTCC(IEntity entity)
        {
            // The entity must be a DataAccessV2.RptAdmin; any other IEntity throws
            // InvalidCastException here, before any SQL is built.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            // Holds the per-period parameters of the OR-chain until the command exists to receive
            // them.
            List<NpgsqlParameter> lstThangKT = new List<NpgsqlParameter>();

            // sql, dt, cmd and da are shared fields, so each is reset here; the DataTable returned
            // is a fresh instance on every call.
            sql = "";
            sql += " SELECT    ct.mabn, ct.makh as makb, bn.holot || ' ' || bn.ten as hoten,";
            sql += "           bn.ten, bn.diachi, ct.sohd, ct.ngayhd, ct.ngayhd AS ngaykb, nv.holot || ' ' || nv.ten as nguoilap,  ";
            // dain is true only when the stored value, passed through current.isnull with default
            // 0, equals 1; the Set methods later read this column's text to pick the direction of
            // the toggle.
            sql += "           CASE WHEN current.isnull(ct.dain,0) = 1 THEN true ELSE false END as dain, ";
            sql += "           ct.khole, ct.loaixn, ct.thanhtien, ct.madv, CASE WHEN ct.toatutruc = 1 THEN 'X' ELSE '' END as tt, ";
            // khochan comes back with NULL as an empty string, which lines up with the COALESCE on
            // the same column in SetMoKhoaCTNTCC's WHERE clause.
            sql += "           ct.thangkt, ct.namkt, ct.makh, ct.taikhoan, COALESCE(ct.khochan,'') AS khochan, COALESCE(ct.khole,'') AS khole ";
            sql += " FROM      current.chungtu AS ct ";
            sql += " INNER JOIN current.dmbenhnhan bn on bn.mabn = ct.mabn ";
            sql += " INNER JOIN current.dmnhanvien nv on nv.taikhoan = ct.taikhoan ";
            sql += " WHERE         ct.xoa     = 0 ";
            sql += "       AND     ct.loaixn  = 'xbb' ";
            sql += "       AND     ct.noitru  = 0 ";
            sql += "       AND     ct.toatutruc = 1 ";

            // Month mode requires both conditions: the document's calendar date lies between
            // NgayBD and NgayKT, and it carries the working month ThangLV/NamLV. Any other LoaiBC
            // uses the htThangKT set instead.
            if (rptAdmin.rptCondition.LoaiBC == RptCondition.v_LoaiBC.Thang)
            {
                sql += "   AND     ct.ngayhd::date >= :ngaybd ";
                sql += "   AND     ct.ngayhd::date <= :ngaykt ";
                sql += "   AND     ct.thangkt = :thangkt ";
                sql += "   AND     ct.namkt   = :namkt ";
            }
            else
            {
                // i numbers the placeholders thang_i and nam_i and detects the last entry so that
                // no trailing OR is written. With two entries the clause becomes AND (
                // (..:thang_0..:nam_0) OR (..:thang_1..:nam_1) ).
                int i = 0;
                sql += " AND (";
                foreach (DictionaryEntry item in rptAdmin.rptCondition.htThangKT)
                {
                    if (i == rptAdmin.rptCondition.htThangKT.Count - 1)
                    {
                        sql += " (ct.thangkt = :thang_" + i + " AND ct.namkt = :nam_" + i + ") ";
                    }
                    else
                    {
                        sql += " (ct.thangkt = :thang_" + i + " AND ct.namkt = :nam_" + i + ") OR ";
                    }
                    // Split('_')[0] keeps the text before the first underscore of the key, and a
                    // key without an underscore is used whole. The year comes from the entry's
                    // value, with null giving an empty string. Hashtable order is arbitrary, which
                    // does not matter because the clauses are ORed.
                    lstThangKT.Add(new NpgsqlParameter("thang_" + i, NpgsqlDbType.Varchar) { Value = item.Key.ToString().Split('_')[0] });
                    lstThangKT.Add(new NpgsqlParameter("nam_" + i, NpgsqlDbType.Varchar) { Value = item.Value?.ToString() ?? "" });

                    i++;
                }
                sql += "   )";
            }
            sql += " ";

            // The four month-mode parameters are bound in both modes, alongside any thang_i/nam_i
            // parameters.
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add(new NpgsqlParameter("ngaybd", NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayBD;
            cmd.Parameters.Add(new NpgsqlParameter("ngaykt", NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayKT;
            cmd.Parameters.Add(new NpgsqlParameter("thangkt", NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.ThangLV;
            cmd.Parameters.Add(new NpgsqlParameter("namkt", NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.NamLV;
            foreach (NpgsqlParameter prm in lstThangKT)
            {
                cmd.Parameters.Add(prm);
            }

            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                // The adapter opens conn itself when it is closed and returns it to that state
                // afterwards. Any error is rethrown to the caller.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Lists one row per patient visit (mabn, makh) that has outpatient 'xbb' documents in the
        /// period, with age text and the visit's print flag from khambenh. The visit also needs
        /// matching undeleted khambenh and psdangky rows.
        /// </summary>
        public DataTable MoKhoaPhieu01ONLYTuTruc(IEntity entity)
        {
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();
            // Same OR-chain parameter list as MoKhoaCTNTCC, filled the same way below.
            List<NpgsqlParameter> lstThangKT = new List<NpgsqlParameter>();

            sql = "";
            sql += " SELECT    ct.mabn, ct.makh as makb, bn.holot || ' ' || bn.ten as hoten, ";
            // Aggregates replace per-document columns. The latest ngayhd becomes ngaykb, and MAX
            // of thangkt and namkt picks one period value per visit.
            sql += "           bn.ten, bn.diachi, MAX(ct.ngayhd) as ngaykb, MAX(ct.thangkt) AS thangkt, MAX(ct.namkt) AS namkt, ";
            // Age text appends 'Th' for dvttuoi 2, 'Ng' for dvttuoi 3 and nothing otherwise; for
            // example tuoi 5 with dvttuoi 2 gives '5 Th'.
            sql += "           (dk.tuoi || ' ' || CASE WHEN dk.dvttuoi = 2 THEN 'Th' WHEN dk.dvttuoi = 3 THEN 'Ng' ELSE '' END) AS tuoi, ";
            // One khambenh row with dain = 1 is enough for MAX to mark the whole visit true.
            sql += "           CASE WHEN MAX(kb.dain) = 1 THEN true ELSE false END as dain ";
            sql += " FROM      current.chungtu AS ct ";
            sql += " INNER JOIN current.dmbenhnhan bn on bn.mabn = ct.mabn ";
            // When several khambenh or psdangky rows match, the joins repeat the document rows,
            // and GROUP BY folds them back. Differing dk.tuoi or dvttuoi values would still
            // produce separate rows.
            sql += " INNER JOIN current.khambenh AS kb ON kb.mabn = ct.mabn AND kb.makb = ct.makh AND kb.xoa = 0 ";
            sql += " INNER JOIN current.psdangky AS dk ON dk.mabn = ct.mabn AND dk.makb = ct.makh AND dk.xoa = 0 ";
            sql += " WHERE         ct.xoa     = 0 ";
            sql += "       AND     ct.loaixn  = 'xbb' ";
            sql += "       AND     ct.noitru  = 0 ";

            // Same period filter as MoKhoaCTNTCC. It is applied before GROUP BY, so only the
            // period's documents count toward MIN(toatutruc).
            if (rptAdmin.rptCondition.LoaiBC == RptCondition.v_LoaiBC.Thang)
            {
                sql += "   AND     ct.ngayhd::date >= :ngaybd ";
                sql += "   AND     ct.ngayhd::date <= :ngaykt ";
                sql += "   AND     ct.thangkt = :thangkt ";
                sql += "   AND     ct.namkt   = :namkt ";
            }
            else
            {
                int i = 0;
                sql += " AND (";
                foreach (DictionaryEntry item in rptAdmin.rptCondition.htThangKT)
                {
                    if (i == rptAdmin.rptCondition.htThangKT.Count - 1)
                    {
                        sql += " (ct.thangkt = :thang_" + i + " AND ct.namkt = :nam_" + i + ") ";
                    }
                    else
                    {
                        sql += " (ct.thangkt = :thang_" + i + " AND ct.namkt = :nam_" + i + ") OR ";
                    }
                    lstThangKT.Add(new NpgsqlParameter("thang_" + i, NpgsqlDbType.Varchar) { Value = item.Key.ToString().Split('_')[0] });
                    lstThangKT.Add(new NpgsqlParameter("nam_" + i, NpgsqlDbType.Varchar) { Value = item.Value?.ToString() ?? "" });

                    i++;
                }
                sql += "   )";
            }

            // The display columns are grouped along with the visit keys so they can appear
            // unaggregated in the SELECT.
            sql += " GROUP BY ct.mabn, ct.makh, bn.holot || ' ' || bn.ten,  bn.ten, bn.diachi, dk.tuoi, dk.dvttuoi ";
            // Keeps only visits whose smallest toatutruc is non-zero. A visit with even one
            // toatutruc = 0 document in the period drops out, so what remains are visits made up
            // only of such prescriptions.
            sql += " HAVING MIN (ct.toatutruc) <> 0 ";
            sql += " ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add(new NpgsqlParameter("ngaybd", NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayBD;
            cmd.Parameters.Add(new NpgsqlParameter("ngaykt", NpgsqlDbType.Date)).Value = rptAdmin.rptCondition.NgayKT;
            cmd.Parameters.Add(new NpgsqlParameter("thangkt", NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.ThangLV;
            cmd.Parameters.Add(new NpgsqlParameter("namkt", NpgsqlDbType.Varchar)).Value = rptAdmin.rptCondition.NamLV;
            foreach (NpgsqlParameter prm in lstThangKT)
            {
                cmd.Parameters.Add(prm);
            }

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
        /// Returns true when any undeleted khambenh row of the visit has a dain other than 0. With
        /// no matching row, COALESCE gives 0 and the result is false; null arguments are bound as
        /// empty strings.
        /// </summary>
        public Boolean CheckInPhieu01(string pMaBN, string pMaKB)
        {
            sql = "";
            sql += " SELECT    COALESCE(MAX(kb.dain),0) ";
            sql += " FROM      current.khambenh AS kb ";
            sql += " WHERE         kb.mabn = :mabn ";
            sql += "       AND     kb.makb = :makb ";
            sql += "       AND     kb.xoa = 0 ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mabn", NpgsqlDbType.Varchar).Value = pMaBN ?? "";
            cmd.Parameters.Add("makb", NpgsqlDbType.Varchar).Value = pMaKB ?? "";
            // The aggregate always yields one row. Because the comparison is on text, any non-zero
            // value such as 1 or 2 counts as set. conn must already be open, since a command does
            // not open it the way the adapter does.
            if (cmd.ExecuteScalar()?.ToString() != "0") return true;

            return false;
        }

        /// <summary>
        /// Returns true if the accounting month is locked in current.thangkt; only when it is not
        /// does it check whether the given day is locked in current.ngaylv.
        /// </summary>
        public Boolean CheckKhoaNgayLV(string pNamKT, string pThangKT, DateTime pNgayLV)
        {
            sql = "";
            sql += " SELECT    COALESCE(thangkt.dakhoa,false) AS dakhoa ";
            sql += " FROM      current.thangkt AS thangkt ";
            sql += " WHERE         thangkt.thangkt = :pthangkt ";
            sql += "       AND     thangkt.namkt = :pnamkt ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("pthangkt", NpgsqlDbType.Varchar).Value = pThangKT ?? "";
            cmd.Parameters.Add("pnamkt", NpgsqlDbType.Varchar).Value = pNamKT ?? "";
            // ExecuteScalar returns null when no row matches and DBNull for a NULL value.
            // Convert.ToBoolean(null) is false, so a month with no thangkt row counts as unlocked.
            object obj = cmd.ExecuteScalar();
            bool b = Convert.ToBoolean((obj == DBNull.Value) ? false : obj);
            if (b)
            {
                return true;
            }
            else
            {
                // Reached only when the month is not locked. This second query replaces the shared
                // cmd field with a new command.
                sql = "";
                sql += " SELECT    COALESCE(ngaylv.dakhoa,false) AS dakhoa ";
                sql += " FROM      current.ngaylv AS ngaylv ";
                sql += " WHERE         ngaylv.thang = :pthang ";
                sql += "       AND     ngaylv.ngay = :ngay ";

                cmd = new NpgsqlCommand(sql, conn);
                // ngaylv.thang holds month and year as one text, so month '03' and year '2024' are
                // bound as '03/2024'. A null month here becomes '/2024', because concatenation
                // turns null into empty text.
                cmd.Parameters.Add("pthang", NpgsqlDbType.Varchar).Value = pThangKT + "/" + pNamKT;
                cmd.Parameters.Add("ngay", NpgsqlDbType.Date).Value = pNgayLV;
                obj = cmd.ExecuteScalar();
                b = Convert.ToBoolean((obj == DBNull.Value) ? false : obj);
                if (b) return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the same two lookups as CheckKhoaNgayLV but reports which lock applies. It returns
        /// the month message when the month is locked, the day message when only the day is locked,
        /// and an empty string when neither is set.
        /// </summary>
        public string CheckStrKhoaNgayLV(string pNamKT, string pThangKT, DateTime pNgayLV)
        {
            string strReturn = "";

            sql = "";
            sql += " SELECT    COALESCE(thangkt.dakhoa,false) AS dakhoa ";
            sql += " FROM      current.thangkt AS thangkt ";
            sql += " WHERE         thangkt.thangkt = :pthangkt ";
            sql += "       AND     thangkt.namkt = :pnamkt ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("pthangkt", NpgsqlDbType.Varchar).Value = pThangKT ?? "";
            cmd.Parameters.Add("pnamkt", NpgsqlDbType.Varchar).Value = pNamKT ?? "";
            object obj = cmd.ExecuteScalar();
            bool b = Convert.ToBoolean((obj == DBNull.Value) ? false : obj);
            if (b)
            {
                strReturn = "Tháng làm việc đã bị khóa";
            }
            else
            {
                sql = "";
                sql += " SELECT    COALESCE(ngaylv.dakhoa,false) AS dakhoa ";
                sql += " FROM      current.ngaylv AS ngaylv ";
                sql += " WHERE         ngaylv.thang = :pthang ";
                sql += "       AND     ngaylv.ngay = :ngay ";

                cmd = new NpgsqlCommand(sql, conn);
                cmd.Parameters.Add("pthang", NpgsqlDbType.Varchar).Value = pThangKT + "/" + pNamKT;
                cmd.Parameters.Add("ngay", NpgsqlDbType.Date).Value = pNgayLV;
                obj = cmd.ExecuteScalar();
                b = Convert.ToBoolean((obj == DBNull.Value) ? false : obj);
                if (b) strReturn = "Ngày làm việc đã bị khóa.";
            }

            return strReturn;
        }

        /// <summary>
        /// Mở khóa, khóa lại chứng từ ngoại trú có CC chèn
        /// </summary>
        public void SetMoKhoaCTNTCC(IEntity entity, DataRow dr)
        {
            // dr must come from MoKhoaCTNTCC's table; its dain, key columns, hoten, makb, sohd and
            // thanhtien are all read.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            string sTacVu = "";
            string sNoiDung = "";

            sql = "";
            sql += " UPDATE  current.chungtu ";
            // The row's current dain decides the direction. 'True' in any case sets 0, and
            // anything else, including DBNull, sets 1. Repeating the call with the same unchanged
            // row writes the same value again rather than toggling back.
            if ((dr["dain"]?.ToString() ?? "").ToUpper() == "TRUE")
            {
                sql += " SET       dain = 0 ";
                sTacVu = "Mở khóa chứng từ ngoại trú";
            }
            else
            {
                sql += " SET       dain = 1 ";
                sTacVu = "Khóa chứng từ ngoại trú";
            }
            sNoiDung = "";
            sNoiDung = sNoiDung + " Bệnh nhân " + dr["hoten"]?.ToString()
                                                        + "(MaKB: " + dr["makb"]?.ToString()
                                                        + ". MaBN: " + dr["mabn"]?.ToString() + ")";
            sNoiDung = sNoiDung + ". Số CT: " + dr["sohd"]?.ToString() + ". Tổng tiền: "
                                                    + Convert.ToDecimal(dr["thanhtien"]?.ToString() ?? "").ToString("###,###");
            // Every key column returned by the list query is matched. The nullable columns are
            // wrapped in COALESCE so that the '' sent for DBNull still matches NULL values.
            sql += " WHERE     xoa = 0 ";
            sql += "   AND     thangkt = :thangkt";
            sql += "   AND     namkt = :namkt";
            sql += "   AND     sohd = :sohd ";
            sql += "   AND     makh = :makh ";
            sql += "   AND     loaixn = :loaixn ";
            sql += "   AND     COALESCE(taikhoan,'') = :taikhoan ";
            sql += "   AND     COALESCE(mabn,'') = :mabn ";
            sql += "   AND     COALESCE(khochan,'') = :khochan ";
            sql += "   AND     COALESCE(khole,'') = :khole ";
            // The log insert runs in the same command as the UPDATE and is written even when the
            // UPDATE matches no row. hoadon reuses the :sohd parameter.
            sql += "; INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += " VALUES    ";
            sql += "           (:nk_taikhoan,current_timestamp,:nk_tenmay,:nk_tacvu,'1',";
            sql += "            :nk_noidung, :sohd) ";

            cmd = new NpgsqlCommand(sql, conn);
            // Every key is sent as the row's text, and DBNull becomes '' through ToString.
            cmd.Parameters.Add("thangkt", NpgsqlDbType.Varchar).Value = dr["thangkt"]?.ToString() ?? "";
            cmd.Parameters.Add("namkt", NpgsqlDbType.Varchar).Value = dr["namkt"]?.ToString() ?? "";
            cmd.Parameters.Add("sohd", NpgsqlDbType.Varchar).Value = dr["sohd"]?.ToString() ?? "";
            cmd.Parameters.Add("makh", NpgsqlDbType.Varchar).Value = dr["makh"]?.ToString() ?? "";
            cmd.Parameters.Add("loaixn", NpgsqlDbType.Varchar).Value = dr["loaixn"]?.ToString() ?? "";
            cmd.Parameters.Add("taikhoan", NpgsqlDbType.Varchar).Value = dr["taikhoan"]?.ToString() ?? "";
            cmd.Parameters.Add("mabn", NpgsqlDbType.Varchar).Value = dr["mabn"]?.ToString() ?? "";
            cmd.Parameters.Add("khochan", NpgsqlDbType.Varchar).Value = dr["khochan"]?.ToString() ?? "";
            cmd.Parameters.Add("khole", NpgsqlDbType.Varchar).Value = dr["khole"]?.ToString() ?? "";
            // The log records the acting user and machine from rptCondition, not the document's
            // own taikhoan.
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add("nk_tacvu", NpgsqlDbType.Varchar).Value = sTacVu;
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = sNoiDung;

            try
            {
                // ExecuteScalar only runs the batch, and its result is discarded. conn must
                // already be open.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Mở khóa, khóa lại Phiếu 01 - Chỉ có toa tủ trực
        /// </summary>
        public void SetMoKhoaPhieu01ONLYTuTruc(IEntity entity, DataRow dr)
        {
            // dr comes from MoKhoaPhieu01ONLYTuTruc's table; only dain, hoten, makb and mabn are
            // read. This flags the visit rather than a single document: every undeleted khambenh
            // row and every undeleted outpatient chidinhcls row of the visit receives the same
            // dain value.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            string sTacVu = "";
            string sNoiDung = "";

            sql = "";
            sql += " UPDATE  current.khambenh ";
            if ((dr["dain"]?.ToString() ?? "").ToUpper() == "TRUE")
            {
                sql += " SET       dain = 0 ";
                sTacVu = "Mở khóa Phiếu 01 - Chỉ có toa tủ trực";
            }
            else
            {
                sql += " SET       dain = 1 ";
                sTacVu = "Khóa Phiếu 01 - Chỉ có toa tủ trực";
            }
            sNoiDung = "";
            sNoiDung = sNoiDung + " Bệnh nhân " + dr["hoten"]?.ToString()
                                                        + " (MaKB: " + dr["makb"]?.ToString()
                                                        + ". MaBN: " + dr["mabn"]?.ToString() + ")";

            sql += " WHERE     xoa = 0 ";
            sql += "   AND     mabn = :mabn ";
            sql += "   AND     makb = :makb; ";
            sql += " UPDATE current.chidinhcls ";
            // The same test is repeated here, so chidinhcls receives the value chosen for
            // khambenh.
            if ((dr["dain"]?.ToString() ?? "").ToUpper() == "TRUE")
            {
                sql += " SET   dain = 0 ";
            }
            else
            {
                sql += " SET   dain = 1 ";
            }
            sql += " WHERE     xoa = 0 ";
            sql += "   AND     noitru = 0 ";
            sql += "   AND     mabn = :mabn ";
            sql += "   AND     makb = :makb; ";
            // hoadon is left empty; the visit keys appear only inside noidung.
            sql += "; INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += " VALUES    ";
            sql += "           (:nk_taikhoan,current_timestamp,:nk_tenmay,:nk_tacvu,'1',";
            sql += "            :nk_noidung, '') ";

            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("mabn", NpgsqlDbType.Varchar).Value = dr["mabn"]?.ToString() ?? "";
            cmd.Parameters.Add("makb", NpgsqlDbType.Varchar).Value = dr["makb"]?.ToString() ?? "";
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add("nk_tacvu", NpgsqlDbType.Varchar).Value = sTacVu;
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = sNoiDung;

            try
            {
                // All three statements run in one round trip; the log row is inserted even if
                // neither UPDATE matches.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Chuyển danh sách nhân viên vào datatable
        /// </summary>
        public DataTable GetDsNhanVien(IEntity entity)
        {
            // Returns every staff row except manv 'TD', ordered by manv. The left joins keep staff
            // whose lookup codes have no entry, with NULL for the joined names.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            dt = new DataTable();

            sql = "";
            // The password column is returned as its md5 hash under the name matkhau.
            sql += " select manv, manvnb, holot, ten, taikhoan, md5(matkhau) as matkhau, a.diachi, dienthoainb, mobile,";
            sql += "    dienthoair, email, chuky, a.loai, a.macv, a.matd, a.mack, a.madv, a.trangthai, ";
            sql += "    b.diengiai as tenloainv,c.tencv,d.tentd,";
            sql += "    e.tenck,f.tendv,t.diengiai as tentt, ";
            // duockham is true only when the stored text, after current.isnull with default '0',
            // equals '1'; gioitinh falls back to 0 when NULL.
            sql += "    case when current.isnull(a.duockham,'0') = '1' then true ";
            sql += "         else false ";
            sql += "    end as duockham, coalesce(a.gioitinh,0) as gioitinh, ";
            sql += "    a.ma_medisoft ";
            sql += " from current.dmnhanvien a ";
            sql += " left outer join current.dmloainv b on a.loai = b.loai ";
            sql += " left outer join current.dmchucvu c on a.macv = c.macv ";
            sql += " left outer join current.dmtrinhdo d on a.matd = d.matd ";
            sql += " left outer join current.dmchuyenkhoa e on a.mack = e.mack ";
            sql += " left outer join current.dmdonvi f on a.madv = f.madv ";
            sql += " left outer join current.dmtrangthai t on a.trangthai = t.trangthai ";
            sql += " where manv != 'TD' ";
            sql += " order by a.manv ";

            cmd = new NpgsqlCommand(sql, conn);


            da = new NpgsqlDataAdapter();
            da.SelectCommand = cmd;

            try
            {
                // The adapter opens and closes conn as needed, and errors are rethrown.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Cập nhật danh mục nhân viên
        /// </summary>
        public void CapNhatDMNhanVien(IEntity entity)
        {
            // Rewrites every editable field of the staff row whose manv is DMNhanVien.MaNV,
            // optionally renames the account in psndnhom, and logs the edit, all in one command.
            rptAdmin = (DataAccessV2.RptAdmin)entity;
            string sNoiDung = "";

            sql = " ";
            sql += " UPDATE        current.dmnhanvien ";
            sql += " SET           holot = :holot, ";
            sql += "               ten = :ten, ";
            sql += "               taikhoan = :taikhoan, ";
            sql += "               diachi = :diachi, ";
            sql += "               dienthoainb = :dienthoainb, ";
            sql += "               mobile = :mobile, ";
            sql += "               dienthoair = :dienthoair, ";
            sql += "               email = :email, ";
            sql += "               loai = :loai, ";
            sql += "               macv = :macv, ";
            sql += "               matd = :matd, ";
            sql += "               mack = :mack, ";
            sql += "               madv = :madv, ";
            sql += "               trangthai = :trangthai, ";
            // An empty ChuKy clears the signature to NULL. Otherwise ChuKy must be base64 text,
            // which decode(..., 'base64') turns into bytes on the server.
            if (rptAdmin.DMNhanVien.ChuKy == string.Empty)
            {
                sql += "           chuky = null, ";
            }
            else
            {
                sql += "           chuky = decode(:chuky,'base64'), ";
            }
            sql += "               duockham = :duockham, ";
            sql += "               gioitinh = :gioitinh, ";
            sql += "               manvnb = :manvnb, ";
            sql += "               ma_medisoft = :ma_medisoft ";
            // The row is keyed by manv alone, and taikhoan is one of the overwritten columns. For
            // that reason the psndnhom rename below looks up the old name through TaiKhoanChinh.
            sql += " WHERE         manv = :manv ";


            sql = (sql ?? "");
            // When the account name changes, psndnhom rows of the old account move to the new one.
            // The match ignores case, so 'ABC' and 'abc' are both renamed.
            if (rptAdmin.DMNhanVien.bTaiKhoanChanged)
            {
                sql += "; UPDATE current.psndnhom SET taikhoan = :taikhoannew ";
                sql += "  WHERE    upper(taikhoan) = upper(:taikhoanold) ";
            }

            sNoiDung = "";
            // The log text is 'Mã NV: ' plus MaNV, followed directly by NoiDungChinh with no
            // separator added here.
            sNoiDung = sNoiDung + "Mã NV: " + rptAdmin.DMNhanVien.MaNV;
            sNoiDung = sNoiDung + rptAdmin.DMNhanVien.NoiDungChinh;
            sql += "; INSERT INTO current.nhatky ";
            sql += "           (taikhoan,ngaygio,tenmay,tacvu,module,noidung,hoadon) ";
            sql += " VALUES    ";
            sql += "           (:nk_taikhoan,current_timestamp,:nk_tenmay,'Chỉnh danh mục nhân viên','1',";
            sql += "            :nk_noidung, '') ";


            sql = (sql ?? "");
            cmd = new NpgsqlCommand(sql, conn);
            cmd.Parameters.Add("holot", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.HoLot;
            cmd.Parameters.Add("ten", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Ten;
            cmd.Parameters.Add("taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.TaiKhoan;
            cmd.Parameters.Add("diachi", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.DiaChi;
            cmd.Parameters.Add("dienthoainb", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.DienThoaiNB;
            cmd.Parameters.Add("mobile", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Mobile;
            cmd.Parameters.Add("dienthoair", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.DienThoaiR;
            cmd.Parameters.Add("email", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Email;
            cmd.Parameters.Add("loai", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Loai;
            cmd.Parameters.Add("macv", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaCV;
            cmd.Parameters.Add("matd", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaTD;
            cmd.Parameters.Add("mack", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaCK;
            cmd.Parameters.Add("madv", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaDV;
            cmd.Parameters.Add("trangthai", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.TrangThai;
            // AddWithValue lets Npgsql infer the type from ChuKy; the parameter is bound even when
            // the SQL writes NULL instead.
            cmd.Parameters.AddWithValue("chuky", rptAdmin.DMNhanVien.ChuKy);
            cmd.Parameters.Add("duockham", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.DuocKham;
            cmd.Parameters.Add("gioitinh", NpgsqlDbType.Numeric).Value = rptAdmin.DMNhanVien.GioiTinh;
            cmd.Parameters.Add("manvnb", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaNVNB;

            cmd.Parameters.Add("manv", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.MaNV;
            cmd.Parameters.Add("ma_medisoft", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.Ma_Medisoft;

            // taikhoannew is the same TaiKhoan written to dmnhanvien, which keeps both tables on
            // one account name. Both rename parameters are bound whether or not the rename
            // statement is present.
            cmd.Parameters.Add("taikhoannew", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.TaiKhoan;
            cmd.Parameters.Add("taikhoanold", NpgsqlDbType.Varchar).Value = rptAdmin.DMNhanVien.TaiKhoanChinh;
            cmd.Parameters.Add("nk_taikhoan", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TaiKhoan ?? "";
            cmd.Parameters.Add("nk_tenmay", NpgsqlDbType.Varchar).Value = rptAdmin.rptCondition.TenMay ?? "";
            cmd.Parameters.Add("nk_noidung", NpgsqlDbType.Varchar).Value = sNoiDung;

            try
            {
                // One round trip runs the staff UPDATE, the optional rename and the log insert. If
                // no row has this manv, the rename and log statements still run. conn must be
                // open.
                cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
