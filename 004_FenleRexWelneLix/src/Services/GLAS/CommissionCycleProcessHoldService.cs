/*
 * Lets users put commission cycle records on hold or release them, and lists the records a branch
 * can act on. UpdateHoldRelease takes a header whose ORG_ID, BRANCH_ID and hold fields apply to
 * every detail row. For each detail it updates the cycle row in GLAS_DOC_COMMISSION_CYCLE_T, then
 * adds a numbered row to COMM_CYCLE_PROC_HOLD_HISTORY_T, all inside one TransactionHandler body.
 * GetLookUp reads the candidate rows with bound Oracle parameters and returns a DataTable that
 * also carries the key columns the update later reads back from each detail.
 */
using FenleRex.DordaTia.Utils;
using System.Data;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using System;
using System.Linq;
using System.Web.UI;
using FenleRex.BelvaVia.Utils; using FenleRex.WelneLix.Models.Operations;
using System.Text;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class CommissionCycleProcessHoldService
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each quote, so O'Neil
        /// becomes O''Neil; null stays null and StringBuilder appends nothing for it, which leaves
        /// an empty literal ''.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

		/// <summary>
		/// Every statement is built inside the delegate so they all run on the one command that
		/// ExecuteTransaction supplies; an empty Details list issues no SQL.
		/// </summary>
		public void UpdateHoldRelease(CommisionCycleProcessHeader record)
		{
			var tH = new TransactionHandler();
			var trans = new TransactionHandler.TransactionBody(
				command =>
				{
                    foreach (var Detail in record.Details)
                    {
                        StringBuilder sb = new StringBuilder("UPDATE GLAS_DOC_COMMISSION_CYCLE_T SET  ");
                        sb.Append("HOLD_FLAG='").Append(SqlText(record.HOLD_STATUS)).Append("' , ");
                        // Only an exact Y writes HOLD_COMMENT; any other status, including N,
                        // writes RELEASE_COMMENT instead, so the other comment column keeps its
                        // earlier value.
                        if (record.HOLD_STATUS == "Y")
                        {
                            sb.Append("HOLD_COMMENT='").Append(SqlText(record.HOLD_COMMENT)).Append("' , ");
                        }
                        else { sb.Append("RELEASE_COMMENT='").Append(SqlText(record.RELEASE_COMMENT)).Append("' , "); }
                        sb.Append("HOLD_BY='").Append(SqlText(UserGlobals.GetUserName())).Append("' ,");
                        // HOLD_BY and HOLD_DATE are stamped on release as well as on hold, so they
                        // record the last action rather than the last hold.
                        sb.Append("HOLD_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
                        // The update keys on organisation, branch, serial, cycle, product and
                        // record type, fewer columns than the history lookup below uses.
                        sb.Append("where ORG_ID='" + SqlText(record.ORG_ID) + "'  ");
                        sb.Append("and SERIAL_NO='" + SqlText(Detail.SERIAL_NO) + "'  ");
                        sb.Append("and BRANCH_ID='" + SqlText(record.BRANCH_ID) + "'  ");
                        sb.Append("AND COMMISSION_CYCLE_ID='" + SqlText(Detail.COMMISSION_CYCLE_ID) + "'  ");
                        sb.Append("AND PRODUCT_CODE='" + SqlText(Detail.PRODUCT_CODE) + "'  ");
                        sb.Append("AND RECORD_TYPE='" + SqlText(Detail.RECORD_TYPE) + "'  ");
                        DB.ExecuteDML(sb.ToString(), command);

                        // Finds the highest S_NO so far for this exact detail key. NVL turns the
                        // NULL that MAX gives when there are no rows into 0, so the first history
                        // row gets 1 and a key whose last entry is 3 gets 4.
                        StringBuilder sb1 = new StringBuilder("select to_number(" + DBSyntax.NVL + "(max(S_NO),0)) from COMM_CYCLE_PROC_HOLD_HISTORY_T ");
                        sb1.Append(" where org_id= '" + SqlText(record.ORG_ID) + "' and branch_id='" + SqlText(record.BRANCH_ID) + "' AND SERIAL_NO='" + SqlText(Detail.SERIAL_NO) + "' AND COMMISSION_CYCLE_ID='" + SqlText(Detail.COMMISSION_CYCLE_ID) + "' ");
                        sb1.Append("AND INSTALLMENT_NO='" + SqlText(Detail.INSTALLMENT_NO) + "' AND TAKAFUL_TYPE='" + SqlText(Detail.TAKAFUL_TYPE) + "' AND ISSUE_COUNT='" + SqlText(Detail.ISSUE_COUNT) + "' AND ENDORSEMENT_NO='" + SqlText(Detail.ENDORSEMENT_NO) + "'"
                            );
                        sb1.Append(" AND APPLICATION_ID='" + SqlText(Detail.APPLICATION_ID) + "' AND PRODUCT_CODE='" + SqlText(Detail.PRODUCT_CODE) + "' AND SUB_PRODUCT_CODE='" + SqlText(Detail.SUB_PRODUCT_CODE) + "' ");
                        sb1.Append("AND RECORD_TYPE='" + SqlText(Detail.RECORD_TYPE) + "' AND DOCUMENT_YEAR='" + SqlText(Detail.DOCUMENT_YEAR) + "' AND DOCUMENT_NO='" + SqlText(Detail.DOCUMENT_NO) + "' AND DOCUMENT_TYPE='" + SqlText(Detail.DOCUMENT_TYPE) + "' ");
                        DataTable dt = DB.ExecuteQuery(sb1.ToString(), command);
                        // An aggregate query without GROUP BY always returns one row, so
                        // Rows[0][0] exists even when no history rows match.
                        int ID = int.Parse(dt.Rows[0][0].ToString());
                        ID++;
                        StringBuilder sb2 = new StringBuilder("insert into COMM_CYCLE_PROC_HOLD_HISTORY_T ( ");
                        sb2.Append("S_NO ");
                        sb2.Append(",ORG_ID ");
                        sb2.Append(",BRANCH_ID ");
                        sb2.Append(",SERIAL_NO ");
                        sb2.Append(",COMMISSION_CYCLE_ID ");
                        sb2.Append(",INSTALLMENT_NO ");
                        sb2.Append(",TAKAFUL_TYPE ");
                        sb2.Append(",ISSUE_COUNT ");
                        sb2.Append(",ENDORSEMENT_NO ");
                        sb2.Append(",APPLICATION_ID ");
                        sb2.Append(",PRODUCT_CODE ");
                        sb2.Append(",SUB_PRODUCT_CODE ");
                        sb2.Append(",RECORD_TYPE ");
                        sb2.Append(",DOCUMENT_YEAR ");
                        sb2.Append(",DOCUMENT_NO ");
                        sb2.Append(",DOCUMENT_TYPE ");
                        sb2.Append(",ACTION_TYPE ");
                        sb2.Append(",HOLD_ACTION ");
                        sb2.Append(",ACTION_BY ");
                        sb2.Append(",ACTION_DATE )");
                        sb2.Append(" values (  ");
                        sb2.Append("'").Append(ID).Append("'  ");
                        sb2.Append(",'" + SqlText(record.ORG_ID) + "'  ");
                        sb2.Append(",'" + SqlText(record.BRANCH_ID) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.SERIAL_NO) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.COMMISSION_CYCLE_ID) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.INSTALLMENT_NO) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.TAKAFUL_TYPE) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.ISSUE_COUNT) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.ENDORSEMENT_NO) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.APPLICATION_ID) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.PRODUCT_CODE) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.SUB_PRODUCT_CODE) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.RECORD_TYPE) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.DOCUMENT_YEAR) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.DOCUMENT_NO) + "'  ");
                        sb2.Append(",'" + SqlText(Detail.DOCUMENT_TYPE) + "'  ");
                        // ACTION_TYPE is derived from the same status: any value containing Y is
                        // logged as Hold and anything else as Release, while HOLD_ACTION keeps the
                        // raw status.
                        if (record.HOLD_STATUS.Contains("Y"))
                        { sb2.Append(",'Hold'"); }
                        else { sb2.Append(",'Release'"); }
                        sb2.Append(",'" + SqlText(record.HOLD_STATUS) + "'");
                        
                        sb2.Append(",'" + SqlText(UserGlobals.GetUserName()) + "'  ");
                        // ACTION_DATE comes from the database clock through DBSyntax, the same
                        // source as the HOLD_DATE written above.
                        sb2.Append("," + DBSyntax.GetSysdateSyntax() + "");
                        sb2.Append(")");

                        DB.ExecuteDML(sb2.ToString(), command);
                    }
                }
			);
			// Runs the body built above; no statement reaches the database before this call.
			tH.ExecuteTransaction(trans);
		}
		/// <summary>
		/// Lists cycle rows of the header's organisation and branch, joined to their agent and to
		/// the description of their agency type.
		/// </summary>
		public DataTable GetLookUp(CommisionCycleProcessHeader record)
        {
            OracleParameter[] _p = { new OracleParameter("ORG_ID", record.ORG_ID),
                new OracleParameter("BRANCH_ID", record.BRANCH_ID)
                };

            string _table = "GLAS_DOC_COMMISSION_CYCLE_T R inner join AM_AGENT_T b on (b.AGENT_ID=R.AGENT_CODE and R.ORG_ID=b.ORG_ID)";
            // The code in R.AGENCY_TYPE is matched against ABBREVIATION in the AGENCY TYPE setup,
            // so a row whose code has no setup detail drops out of the inner join.
            _table += " inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=R.ORG_ID AND c.APPLICATION_ID = R.APPLICATION_ID AND C.SETUP_NAME='AGENCY TYPE') ";
            _table += " INNER JOIN GEN_PARAM_SETUP_DTL_T f ON (    f.Org_id = c.Org_id AND f.APPLICATION_ID = c.APPLICATION_ID and f.SETUP_ID=c.SETUP_ID AND f.ABBREVIATION = R.AGENCY_TYPE ) ";

            // HOLD_FLAG defaults to N for rows never held, and dates are returned as text in
            // year-month-day form.
            string _columns = "rownum as sr_no,f.DESCRIPTION AGENT_TYPE,b.AGENT_ID,b.AGENT_NAME,R.SERIAL_NO," + DBSyntax.NVL + "(R.HOLD_FLAG,'N') HOLD_FLAG,R.HOLD_BY,to_char(R.HOLD_DATE,'yyyy-MM-DD') HOLD_DATE,R.PRODUCT_CODE,R.TAKAFUL_TYPE,R.DOCUMENT_TYPE,to_char(R.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE,R.DOCUMENT_NO,R.RECORD_TYPE,R.DOCUMENT_YEAR,R.COMMISSION_RATE,R.COMMISSION_AMOUNT,R.GDH_DOC_REFERENCE_NO,R.CREATED_BY,R.GROSS_CONTRIBUTION,R.POSTING_TAG,R.POSTED_BY,R.COMMISSION_CYCLE_ID,R.HOLD_COMMENT,R.RELEASE_COMMENT ";
            // These are the key columns UpdateHoldRelease reads from each detail; some of them
            // repeat names already selected above.
            _columns += ", R.PRODUCT_CODE "
            +		",	R.SUB_PRODUCT_CODE "
            +		",	R.TAKAFUL_TYPE "
            +		",	R.DOCUMENT_TYPE "
            +		",	R.DOCUMENT_NO "
            +		",	R.RECORD_TYPE "
            +		",	R.DOCUMENT_YEAR " 
            +		",   R.ISSUE_COUNT "
            +		",	 R.ENDORSEMENT_NO "
            + ",R.APPLICATION_ID";
            // Keeps only endorsement 0 rows whose commission is not fully settled. A contribution
            // of 500 with 500 settled gives 0 and drops out, while 500 with no settlement gives
            // 500 and stays.
            string _filter = " where R.ORG_ID=:ORG_ID and R.BRANCH_ID=:BRANCH_ID AND ENDORSEMENT_NO=0 AND " + DBSyntax.NVL + "(r.CONTRIBUTION_RECEIVED,0)-" + DBSyntax.NVL + "(r.COMM_SETTLED,0) <> 0 ORDER BY R.SERIAL_NO DESC ";

            string _query = new StringBuilder("select ").Append(_columns).Append(" from ").Append(_table).Append(" ").Append(_filter).ToString();
            DataTable tbl = DB.ExecuteQuery(_query, _p);

            return tbl;
        }
	}
}
