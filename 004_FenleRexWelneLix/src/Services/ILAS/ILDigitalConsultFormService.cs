/*
 * Manages digital consent headers in IL_CONSENT_HEADER_T and the lookups around them. A header is
 * inserted with status 'P' and a new GUID-based auth code. The two update methods later set it to
 * 'E' or 'C' on a command the caller provides, and each writes a fresh auth code. GetConsentHeader
 * finds a header by its auth code only while the status is still 'P'. SentConsentOTP looks up the
 * client's email and name by proposal reference and passes them, with the auth code, to
 * DigitalConsentService.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Has no fields, so every call builds its own SQL and parameter lists and instances share no
    /// state.
    /// </summary>
    public class ILDigitalConsultFormService
    {
        /// <summary>
        /// Returns QUESTION_ID and QUESTION_DESC for every setup question of type 'D_C', whatever
        /// the model holds.
        /// </summary>
        public DataTable GetCheckListQuestion(CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder("SELECT QUESTION_ID, QUESTION_DESC FROM PF_RISK_PROF_QUESTION_SETUP_T WHERE QUESTION_TYPE = 'D_C'");
            DataTable dt = DB.ExecuteQuery(sb.ToString());
            return dt;
        }

        public string SaveConsentHeader(DigitalConsentModel ConsentModel)
        {
            new TransactionHandler().ExecuteTransaction((command) =>
            {
                // The "N" format gives 32 hex digits with no hyphens, so the code can be compared
                // as plain text in the WHERE clause of GetConsentHeader.
                string AuthenticationCode = String.Format("{0:N}", Guid.NewGuid());
                String Timer = "30";
                // NVL turns an empty org into 0, so the first header of an org gets id 1; if the
                // org's highest id is 7, the new row gets 8. Ids are numbered separately per
                // ORG_ID.
                StringBuilder sb = new StringBuilder("SELECT NVL(MAX(HEADER_REC_ID), 0) + 1 FROM IL_CONSENT_HEADER_T WHERE ORG_ID = ").Append(ConsentModel.OrgId); ;
                // An aggregate SELECT with no GROUP BY always yields exactly one row, so
                // Rows[0][0] is present even when the org has no headers.
                int headerRecId = Convert.ToInt32(DB.ExecuteQuery(sb.ToString(), command).Rows[0][0].ToString());

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", ConsentModel.OrgId));
                // The id is read and inserted on the same command, so both steps sit inside the
                // one ExecuteTransaction callback.
                parameters.Add(new OracleParameter("HEADER_REC_ID", headerRecId));
                parameters.Add(new OracleParameter("PROPOSAL_MASTER_REF_NO", ConsentModel.ProposalMasterRefNo));
                parameters.Add(new OracleParameter("URL_AUTH_CODE", AuthenticationCode));
                parameters.Add(new OracleParameter("URL_STATUS", "P"));
                parameters.Add(new OracleParameter("URL_TIMER", Timer));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                DB.InsertRecord("IL_CONSENT_HEADER_T", parameters.ToArray(), command);
            });
            // The same message is returned on every call that gets this far; the new id and auth
            // code are not handed back.
            return "Record Has Been Saved";
        }

        /// <summary>
        /// Uses the caller's command rather than opening its own transaction, so the caller decides
        /// when these writes run alongside its other statements.
        /// </summary>
        public string UpdateConsentHeaderExpired(DigitalConsentModel ConsentModel, OracleCommand command)
        {
            // A new code overwrites the stored one, so a lookup with the old code no longer
            // matches this row.
            string AuthenticationCode = String.Format("{0:N}", Guid.NewGuid());
            String Timer = "30";

            #region Update
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", ConsentModel.OrgId));
            parameters.Add(new OracleParameter("HEADER_REC_ID", ConsentModel.HeaderRecId));
            // Writes ProposalMasterRefNo into ILLUSTRATION_REF_KEY, not into
            // PROPOSAL_MASTER_REF_NO as the insert does.
            parameters.Add(new OracleParameter("ILLUSTRATION_REF_KEY", ConsentModel.ProposalMasterRefNo));
            parameters.Add(new OracleParameter("URL_AUTH_CODE", AuthenticationCode));
            parameters.Add(new OracleParameter("URL_STATUS", "E"));
            parameters.Add(new OracleParameter("URL_TIMER", Timer));
            // CREATED_BY and CREATION_DATE are overwritten with the current user and time on every
            // update, as well as the LAST_UPDATE fields.
            parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            parameters.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));

            // The row is matched on ORG_ID plus HEADER_REC_ID, the same pair the insert numbers
            // per org, so at most one header is targeted.
            List<OracleParameter> whereParameters = new List<OracleParameter>();
            whereParameters.Add(new OracleParameter("ORG_ID", ConsentModel.OrgId));
            whereParameters.Add(new OracleParameter("HEADER_REC_ID", ConsentModel.HeaderRecId));
            DB.UpdateRecord("IL_CONSENT_HEADER_T",parameters.ToArray(), whereParameters.ToArray(),command);
            #endregion

            return "Record Has Been Update";
        }

        /// <summary>
        /// Same as the expired update except that URL_STATUS becomes 'C'; once the status leaves
        /// 'P', GetConsentHeader no longer returns the row.
        /// </summary>
        public string UpdateConsentHeaderCompleted(DigitalConsentModel ConsentModel, OracleCommand command)
        {
            string AuthenticationCode = String.Format("{0:N}", Guid.NewGuid());
            String Timer = "30";

            #region Update
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", ConsentModel.OrgId));
            parameters.Add(new OracleParameter("HEADER_REC_ID", ConsentModel.HeaderRecId));
            parameters.Add(new OracleParameter("ILLUSTRATION_REF_KEY", ConsentModel.ProposalMasterRefNo));
            parameters.Add(new OracleParameter("URL_AUTH_CODE", AuthenticationCode));
            parameters.Add(new OracleParameter("URL_STATUS", "C"));
            parameters.Add(new OracleParameter("URL_TIMER", Timer));
            parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            parameters.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));

            List<OracleParameter> whereParameters = new List<OracleParameter>();
            whereParameters.Add(new OracleParameter("ORG_ID", ConsentModel.OrgId));
            whereParameters.Add(new OracleParameter("HEADER_REC_ID", ConsentModel.HeaderRecId));
            DB.UpdateRecord("IL_CONSENT_HEADER_T", parameters.ToArray(), whereParameters.ToArray(), command);
            #endregion

            return "Record Has Been Updated";
        }

        /// <summary>
        /// Looks up a pending header by auth code and adds document and product details.
        /// PAYMENT_MODE codes A/H/M/Q become text and any other code becomes '-'. PLAN_DESCRIPTION
        /// joins the main-product and sub-product descriptions with " - ".
        /// </summary>
        public DataTable GetConsentHeader(DigitalConsentModel model)
        {
            StringBuilder sb=new StringBuilder("SELECT ICHT.PROPOSAL_MASTER_REF_NO,ICHT.URL_TIMER,IDHT.MAIN_PRODUCT_CODE,IDHT.SUB_PRODUCT_CODE,IDHT.TAKAFUL_TYPE,");
            sb.Append("IDHT.DOCUMENT_TYPE,IDHT.DOCUMENT_NO,IDHT.DOCUMENT_YEAR,IDHT.ISSUE_COUNT,IDHT.ENDORSEMENT_NO,IDHT.APPLICATION_ID,IDHT.CLIENT_CODE");
            sb.Append(",IDHT.PARTNER_ID,IDHT.NAME1,IDHT.ILLUSTRATION_REF_NO,IDHT.DOC_REFERENCE_NO,IDHT.BASE_DOC_NO_KEY,IDHT.DOC_REFERENCE_KEY,");
            sb.Append("CASE WHEN IDHT.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN IDHT.PAYMENT_MODE = 'H' THEN 'HALF YEARLY'");
            sb.Append(" WHEN IDHT.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN IDHT.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS PAYMENT_MODE,c.DESCRIPTION||' - '||a.DESCRIPTION as PLAN_DESCRIPTION");
            sb.Append(" FROM IL_CONSENT_HEADER_T ICHT LEFT JOIN IL_DOC_HEADER_T IDHT ON ICHT.ORG_ID=IDHT.ORG_ID AND ICHT.PROPOSAL_MASTER_REF_NO=IDHT.MASTER_REF_NO");
            sb.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T a ON IDHT.ORG_ID = a.ORG_ID AND IDHT.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
            sb.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T b ON a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND b.SETUP_NAME = 'MAIN PRODUCT'");
            sb.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T c ON B.ORG_ID = c.ORG_ID AND b.SETUP_ID = c.SETUP_ID AND b.APPLICATION_ID = c.APPLICATION_ID AND c.ABBREVIATION = to_char(IDHT.MAIN_PRODUCT_CODE)");
            // These conditions test IDHT columns, so headers with no matching document row are
            // dropped despite the LEFT JOIN.
            sb.Append(" WHERE IDHT.RECORD_TYPE='O' AND IDHT.ENDORSEMENT_NO=0 AND IDHT.DOCUMENT_TYPE='Q' AND");
            // A null auth code becomes an empty string, and single quotes are doubled before the
            // value goes into the literal.
            sb.Append(" ICHT.URL_STATUS='P' AND ICHT.ORG_ID=").Append(model.OrgId).Append("AND ICHT.URL_AUTH_CODE='").Append((model.UrlAuthCode ?? string.Empty).Replace("'", "''")).Append("'");

            DataTable dt = DB.ExecuteQuery(sb.ToString());
            return dt;
        }

        /// <summary>
        /// Returns a status message instead of throwing; callers must check the text to know
        /// whether it failed.
        /// </summary>
        public string SentConsentOTP(DigitalConsentModel model)
        {
            string result = string.Empty;
            try
            {
                new TransactionHandler().ExecuteTransaction((command) =>
                {
                    StringBuilder sb = new StringBuilder("SELECT EMAIL_ADDRESS,NAME1 FROM BULK_POSDTL_T WHERE ORG_ID=").Append(model.OrgId).Append(" AND MASTER_REF_NO='").Append((model.ProposalMasterRefNo ?? string.Empty).Replace("'", "''")).Append("'");
                    DataTable dt = DB.ExecuteQuery(sb.ToString(),command);
                    // If no BULK_POSDTL_T row matches, nothing is sent, yet the success message
                    // below is still returned.
                    if (dt.Rows.Count > 0)
                    {
                        // Column 1 is NAME1 and column 0 is EMAIL_ADDRESS, following the SELECT
                        // order; only the first matching row is used.
                        string ClientName = dt.Rows[0][1].ToString();
                        string Email = dt.Rows[0][0].ToString();
                        DigitalConsentService.SentConsentOtp(ClientName, Email, model.OrgId,model.UrlAuthCode,command);
                    }
                });
                result = "OTP has been sent to mail";

                return result;
            }
            catch (Exception)
            {
                // Any exception from the lookup or the send ends up here, and its details are
                // dropped from the message.
                result = "Some error occured";
                return result;
            }
        }
    }
}
