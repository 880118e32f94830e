/*
 * Builds and runs the lookup query for a policy lapse inquiry. It selects policy headers (document
 * type 'P', endorsement 0) whose underwriting status equals the requested one. Each header is
 * joined to the status setup for its description and report path, and to the history entry
 * recording that status for its date. Reference number, CNIC and status-date filters are added
 * only when the corresponding model value is not "0". The result goes back to the caller as a
 * DataTable.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class ILPolicyLapseInquiryService
    {

        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            string Status = model.Status;
            StringBuilder sb = new StringBuilder("SELECT HEAD.DOC_REFERENCE_NO ,HEAD.CNIC_NO,to_char(HEAD.CREATION_DATE,'")
                  .Append(DateFormats.DD_MON_YYYY_DASH)
                  .Append("') CREATION_DATE_DISPLAY,to_char(HEAD.COMM_DATE,'")
                  .Append(DateFormats.DD_MON_YYYY_DASH)
                  .Append("') COMM_DATE_DISPLAY, STATUS.STATUS_DESC POLICY_STATUS, STATUS.REPORT_PATH REPORTPATH,to_char(STATUSHSITORY.STATUS_DATE,'")
                  .Append(DateFormats.DD_MON_YYYY_DASH)
                  .Append("') STATUS_DATE_DISPLAY,");

            sb.Append("HEAD.ORG_ID,HEAD.BRANCH_ID,HEAD.DOCUMENT_YEAR,HEAD.DOCUMENT_TYPE,HEAD.SUB_PRODUCT_CODE,HEAD.MAIN_PRODUCT_CODE,HEAD.TAKAFUL_TYPE,HEAD.RECORD_TYPE,");
            sb.Append("HEAD.APPLICATION_ID,HEAD.ISSUE_COUNT,HEAD.ENDORSEMENT_NO,HEAD.DOCUMENT_NO,HEAD.DOC_REFERENCE_KEY,");

            // Joins the non-null name parts with single spaces, e.g. NAME1 'Ali', MIDDLE_NAME1
            // null, LAST_NAME1 'Khan' gives 'Ali Khan'; a null NAME1 always yields NULL.
            sb.Append("CASE ");
            sb.Append("WHEN HEAD.NAME1 IS NOT NULL AND HEAD.MIDDLE_NAME1 IS NOT NULL AND HEAD.LAST_NAME1 IS NOT NULL THEN ");
            sb.Append("HEAD.NAME1 || ' ' || HEAD.MIDDLE_NAME1 || ' ' || HEAD.LAST_NAME1 ");
            sb.Append("WHEN HEAD.NAME1 IS NOT NULL AND HEAD.MIDDLE_NAME1 IS NOT NULL AND HEAD.LAST_NAME1 IS NULL THEN ");
            sb.Append("HEAD.NAME1 || ' ' || HEAD.MIDDLE_NAME1 ");
            sb.Append("WHEN HEAD.NAME1 IS NOT NULL AND HEAD.MIDDLE_NAME1 IS NULL AND HEAD.LAST_NAME1 IS NOT NULL THEN ");
            sb.Append("HEAD.NAME1 || ' ' || HEAD.LAST_NAME1 ");
            sb.Append("WHEN HEAD.NAME1 IS NOT NULL AND HEAD.MIDDLE_NAME1 IS NULL AND HEAD.LAST_NAME1 IS NULL THEN ");
            sb.Append("HEAD.NAME1 ");
            sb.Append("ELSE NULL ");
            sb.Append("END AS NAME1_DISPLAY ");

            sb.Append("FROM IL_DOC_HEADER_T HEAD ");
            sb.Append("INNER JOIN IL_DOC_STATUS_SETUP_T STATUS ON HEAD.ORG_ID = STATUS.ORG_ID AND HEAD.UNDWT_STATUS = STATUS.STATUS_CODE ");
            // The history join matches every document key column plus STATUS_CODE against the
            // current status, so a policy appears once per history entry for that status.
            sb.Append("INNER JOIN IL_DOC_HISTORY_T STATUSHSITORY ON HEAD.ORG_ID = STATUSHSITORY.ORG_ID  AND HEAD.BRANCH_ID = STATUSHSITORY.BRANCH_ID  AND HEAD.MAIN_PRODUCT_CODE = STATUSHSITORY.MAIN_PRODUCT_CODE AND HEAD.SUB_PRODUCT_CODE = STATUSHSITORY.SUB_PRODUCT_CODE AND HEAD.TAKAFUL_TYPE = STATUSHSITORY.TAKAFUL_TYPE AND HEAD.DOCUMENT_TYPE = STATUSHSITORY.DOCUMENT_TYPE AND HEAD.DOCUMENT_NO = STATUSHSITORY.DOCUMENT_NO AND HEAD.RECORD_TYPE = STATUSHSITORY.RECORD_TYPE AND HEAD.DOCUMENT_YEAR = STATUSHSITORY.DOCUMENT_YEAR AND HEAD.ISSUE_COUNT = STATUSHSITORY.ISSUE_COUNT AND HEAD.ENDORSEMENT_NO = STATUSHSITORY.ENDORSEMENT_NO AND HEAD.APPLICATION_ID = STATUSHSITORY.APPLICATION_ID AND HEAD.UNDWT_STATUS = STATUSHSITORY.STATUS_CODE ");
            sb.Append("WHERE HEAD.UNDWT_STATUS = '").Append(EscapeSql(Status)).Append("' AND HEAD.DOCUMENT_TYPE = 'P' AND HEAD.ENDORSEMENT_NO = 0 ");


            // "0" means the filter was not supplied; otherwise the value is matched anywhere
            // inside the column through LIKE '%value%'.
            if (model.DocNo != "0")
                sb.Append(" and HEAD.DOC_REFERENCE_NO like '%").Append(EscapeSql(model.DocNo)).Append("%' ");

            if (model.CNIC != "0")
                sb.Append(" and HEAD.CNIC_NO like '%").Append(EscapeSql(model.CNIC)).Append("%' ");

            // The range is applied only when both dates are given, parsed as
            // DateFormats.DD_MM_YYYY. TRUNC drops the time part, so entries made at any time on
            // ToDate are included.
            if (model.FromDate != "0" && model.ToDate != "0")
                sb.Append(" AND TRUNC(STATUSHSITORY.STATUS_DATE) between  to_date('").Append(EscapeSql(model.FromDate)).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') and to_date('").Append(EscapeSql(model.ToDate)).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') ");

            DataTable dt = DB.ExecuteQuery(sb.ToString());

            return dt;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; null passes
        /// through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
