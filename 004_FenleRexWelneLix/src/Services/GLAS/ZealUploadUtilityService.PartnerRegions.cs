/*
 * Loads the rows of an uploaded DataTable into three nested partner tables: groups under a
 * partner, regions under a partner group, and areas under a partner region. Each method reads its
 * parent keys from the table's columns. Unless AppendRecords is set, it first deletes the existing
 * rows under the first row's keys. It then numbers the new rows by reading the current maximum ID
 * under the parent key and adding one per row. All deletes, queries and inserts go through the
 * caller's OracleCommand, so they share its connection and any transaction it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System.Data;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Expects column 0 to hold the partner ID and column 1 the group name; each row becomes
        /// one group under that partner.
        /// </summary>
        public void UploadPartnerGroup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command, string ExtraUploadValues)
        {
            // This service is recalculated based on PARTNER_ID
            var PARTNER_ID = dt.Rows[0][0].ToString();

            // Replacing rather than appending removes every group of this org and partner. The MAX
            // query below then returns 0, and numbering restarts at 1.
            if (!AppendRecords)
            {

                OracleParameter[] deleteParam = {
                                           new OracleParameter("ORG_ID",OrgId),
                                           new OracleParameter("PARTNER_ID",PARTNER_ID)
                                       };
                DB.DeleteRecord("AM_PARTNER_GROUP_T", deleteParam, command);

            }
            // MAX over no rows is null, and NVL turns it into 0, so the first group ID becomes 1.
            // For example, if the existing maximum is 4, three uploaded rows get IDs 5, 6 and 7.
            var nlQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(PARTNER_GROUP_ID),0)) FROM AM_PARTNER_GROUP_T where ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID");
            OracleParameter[] maxParam = {
                                           new OracleParameter("ORG_ID",OrgId),
                                           new OracleParameter("PARTNER_ID",PARTNER_ID)
                                       };
            var dtmax = QueryWithParams(nlQuery.ToString(), maxParam, command);

            // The query returns a single row and a single column; that scalar is the starting
            // point that each loop pass increments.
            int iMax = Int32.Parse(dtmax.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                iMax += 1;
                // Holds the 1-based position of the row being processed, set before its insert
                // runs.
                this.RowCounter = i + 1;

                var PARTNER_GROUP_NAME = dt.Rows[i][1].ToString();

                var cols = new List<OracleParameter>();

                cols.Add(new OracleParameter("ORG_ID", OrgId));
                cols.Add(new OracleParameter("PARTNER_ID", PARTNER_ID));
                cols.Add(new OracleParameter("PARTNER_GROUP_ID", iMax));
                cols.Add(new OracleParameter("GROUP_NAME", PARTNER_GROUP_NAME));
                cols.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                cols.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                // Only groups get an ACTIVE_FLAG; the region and area inserts below set none.
                cols.Add(new OracleParameter("ACTIVE_FLAG", 'Y'));

                // The same parameter list supplies both the column names of the generated insert
                // and its bind values, so each parameter name must match a column of the table.
                var sqlInsert = DB.GetInsertQueryFromParam("AM_PARTNER_GROUP_T", cols.ToArray());
                this.ExecuteQuery(sqlInsert.ToString(), cols.ToArray(), command);
            }

        }

        /// <summary>
        /// Expects column 0 to hold the partner ID, column 1 the group ID and column 2 the region
        /// name. The partner and group are taken from the first row and applied to every row.
        /// </summary>
        public void UploadPartnerRegion(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command, string ExtraUploadValues)
        {
            var PARTNER_ID = dt.Rows[0][0].ToString();
            var PARTNER_GROUP_ID = dt.Rows[0][1].ToString();


            // The delete is scoped to the partner and group, so regions of other groups of the
            // same partner are kept.
            if (!AppendRecords)
            {

                OracleParameter[] deleteParam = {
                                           new OracleParameter("ORG_ID",OrgId),
                                           new OracleParameter("PARTNER_ID",PARTNER_ID),
                                           new OracleParameter("PARTNER_GROUP_ID",PARTNER_GROUP_ID)
                                       };
                DB.DeleteRecord("AM_PARTNER_REGION_T", deleteParam, command);

            }
            // Region IDs are numbered separately within each partner and group, so two groups can
            // both have a region 1.
            var nlQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(PARTNER_REGION_ID),0)) FROM AM_PARTNER_REGION_T where ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID AND PARTNER_GROUP_ID=:PARTNER_GROUP_ID");
            OracleParameter[] maxParam = {
                                           new OracleParameter("ORG_ID",OrgId),
                                           new OracleParameter("PARTNER_ID",PARTNER_ID),
                                           new OracleParameter("PARTNER_GROUP_ID",PARTNER_GROUP_ID)
                                       };
            var dtmax = QueryWithParams(nlQuery.ToString(), maxParam, command);

            int iMax = Int32.Parse(dtmax.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                iMax += 1;
                this.RowCounter = i + 1;

                // Only the name column is read per row; the key columns of later rows are not
                // checked against the first row's.
                var PARTNER_REGION_NAME = dt.Rows[i][2].ToString();

                var cols = new List<OracleParameter>();

                cols.Add(new OracleParameter("ORG_ID", OrgId));
                cols.Add(new OracleParameter("PARTNER_ID", PARTNER_ID));
                cols.Add(new OracleParameter("PARTNER_GROUP_ID", PARTNER_GROUP_ID));
                cols.Add(new OracleParameter("PARTNER_REGION_ID", iMax));
                cols.Add(new OracleParameter("PARTNER_REGION_NAME", PARTNER_REGION_NAME));
                cols.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                cols.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sqlInsert = DB.GetInsertQueryFromParam("AM_PARTNER_REGION_T", cols.ToArray());
                this.ExecuteQuery(sqlInsert.ToString(), cols.ToArray(), command);
            }

        }

        /// <summary>
        /// Expects columns 0 to 3 to hold the partner ID, group ID, region ID and area name. Unlike
        /// the region upload, each row supplies its own group and region.
        /// </summary>
        public void UploadPartnerArea(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command, string ExtraUploadValues)
        {
            var PARTNER_ID = dt.Rows[0][0].ToString();
            var PARTNER_GROUP_ID = dt.Rows[0][1].ToString();


            // The delete uses the first row's group only, so existing areas under other groups
            // named in later rows are kept.
            if (!AppendRecords)
            {

                OracleParameter[] deleteParam = {
                                           new OracleParameter("ORG_ID",OrgId),
                                           new OracleParameter("PARTNER_ID",PARTNER_ID),
                                           new OracleParameter("PARTNER_GROUP_ID",PARTNER_GROUP_ID)
                                       };
                DB.DeleteRecord("AM_PARTNER_AREA_T", deleteParam, command);

            }
            // Since "-1" differs from any ID read from the table, the first row always triggers
            // the MAX query.
            var REGION = "-1";
            var GROUP = "-1";

            int iMax = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                PARTNER_GROUP_ID = dt.Rows[i][1].ToString();
                var PARTNER_REGION_ID = dt.Rows[i][2].ToString();

                // The maximum is re-read only when the group or region changes from the previous
                // row. For example, with no existing areas, rows (G1,R1), (G1,R1), (G1,R2) get
                // area IDs 1 and 2, then 1 again after the re-query for R2.
                if (REGION != PARTNER_REGION_ID || GROUP != PARTNER_GROUP_ID)
                {
                    var nlQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(PARTNER_AREA_ID),0)) FROM AM_PARTNER_AREA_T where ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID AND PARTNER_GROUP_ID=:PARTNER_GROUP_ID AND PARTNER_REGION_ID=:PARTNER_REGION_ID");
                    OracleParameter[] maxParam = {
                                           new OracleParameter("ORG_ID",OrgId),
                                           new OracleParameter("PARTNER_ID",PARTNER_ID),
                                           new OracleParameter("PARTNER_GROUP_ID",PARTNER_GROUP_ID),
                                           new OracleParameter("PARTNER_REGION_ID",PARTNER_REGION_ID)
                                       };
                    var dtRa = QueryWithParams(nlQuery.ToString(), maxParam, command);

                    // This resets the counter to the existing maximum for the new pair, replacing
                    // the count carried over from the previous pair.
                    iMax = Int32.Parse(dtRa.Rows[0][0].ToString());
                }

                iMax += 1;
                RowCounter = i + 1;

                var PARTNER_AREA_NAME = dt.Rows[i][3].ToString();

                var cols = new List<OracleParameter>();

                cols.Add(new OracleParameter("ORG_ID", OrgId));
                cols.Add(new OracleParameter("PARTNER_ID", PARTNER_ID));
                cols.Add(new OracleParameter("PARTNER_GROUP_ID", PARTNER_GROUP_ID));
                cols.Add(new OracleParameter("PARTNER_REGION_ID", PARTNER_REGION_ID));
                cols.Add(new OracleParameter("PARTNER_AREA_ID", iMax));
                cols.Add(new OracleParameter("PARTNER_AREA_NAME", PARTNER_AREA_NAME));
                cols.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                cols.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var sqlInsert = DB.GetInsertQueryFromParam("AM_PARTNER_AREA_T", cols.ToArray());
                this.ExecuteQuery(sqlInsert.ToString(), cols.ToArray(), command);

                //Keep Track
                REGION = PARTNER_REGION_ID;
                // Remembers this row's pair so the next row can tell whether it starts a new
                // region or group.
                GROUP = PARTNER_GROUP_ID;
            }

        }
    }

}
