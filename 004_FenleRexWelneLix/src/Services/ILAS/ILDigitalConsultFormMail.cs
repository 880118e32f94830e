/*
 * Reads proposal records that are ready for an emailed consent step and sends consent mails for a
 * batch of them. Two read methods build Oracle SELECT text by appending fragments to a
 * StringBuilder, then return the DataTable from DB.ExecuteQuery as it comes back. One reads bulk
 * point-of-sale detail rows and the other reads individual proposal headers whose contact prefers
 * email. Two send methods take a batch of header entries and look up each entry's row by master
 * reference number inside one TransactionHandler transaction. They pass the values found to
 * DigitalConsentService.SentConsentMail on the shared command. The methods share no state and need
 * no call order.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using Newtonsoft.Json;
using FenleRex.WelneLix.Services;
using Oracle.ManagedDataAccess.Client;
using static FenleRex.WelneLix.Services.CyveNo.BulkPosService;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Holds no fields, so every call builds its own query or transaction and nothing carries over
    /// between calls.
    /// </summary>
    public class ILDigitalConsultFormMail

    {
        /// <summary>
        /// Returns every bulk POS detail row of the request's organisation that has both a master
        /// reference number and an email address, together with display names and lookup
        /// descriptions. All lookups are left joins, so a detail row is kept even when a lookup
        /// finds no match, and that lookup's columns then come back null. Only ReqModel.OrgId is
        /// read from the request.
        /// </summary>
        public DataTable GetBulkPOSProposal(CommonParamsDataModel ReqModel)
        {
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("SELECT");
            strQuery.Append(" BPDT.ORG_ID,");
            strQuery.Append(" BPDT.BULK_POS_ID,");
            strQuery.Append(" BPDT.DTL_SR_NO,");
            strQuery.Append(" BPDT.BRANCH_ID,");
            strQuery.Append(" BPDT.MAIN_PRODUCT_CODE,");
            strQuery.Append(" BPDT.SUB_PRODUCT_CODE,");
            // The product label is the main-product description, then " - ", then the sub-product
            // description. Oracle's || treats NULL as empty, so with no main-product match and a
            // sub-product description "Plan A" the label is " - Plan A".
            strQuery.Append(" c.DESCRIPTION||' - '||a.DESCRIPTION as DESCRIPTION,");
            strQuery.Append(" BPDT.DOCUMENT_NO,");
            strQuery.Append(" BPDT.DOCUMENT_YEAR,");
            strQuery.Append(" BPDT.APPLICATION_ID,");
            strQuery.Append(" BPDT.DOC_REFERENCE_NO,");
            strQuery.Append(" BPDT.ISSUE_COUNT,");
            strQuery.Append(" BPDT.NAME1,");
            strQuery.Append(" BPDT.MIDDLE_NAME1,");
            strQuery.Append(" BPDT.LAST_NAME1,");
            strQuery.Append(" BPDT.DOB1,");
            strQuery.Append(" BPDT.GENDER1,");
            strQuery.Append(" BPDT.CNIC_NO,");
            strQuery.Append(" BPDT.AGE1,");
            strQuery.Append(" BPDT.MOBILE_NO,");
            strQuery.Append(" BPDT.PAYMENT_TERM,");
            strQuery.Append(" BPDT.POLICY_TERM,");
            strQuery.Append(" BPDT.BASIC_CONTRIBUTION_MODAL,");
            strQuery.Append(" BPDT.SUM_COVERED_MODAL,");
            strQuery.Append(" BPDT.BASIC_CONTRIBUTION,");
            strQuery.Append(" BPDT.COMM_DATE,");
            strQuery.Append(" BPDT.TOTAL_CONTRIBUTION_MODAL,");
            strQuery.Append(" BPDT.CHANNEL_ID,");
            strQuery.Append(" ADCT.CHANNEL_NAME,");
            strQuery.Append(" BPDT.MODEL_ID,");
            strQuery.Append(" ACMT.MODEL_NAME,");
            strQuery.Append(" BPDT.AGENT_ID,");
            strQuery.Append(" AGT.AGENT_NAME,");
            strQuery.Append(" BPDT.PARTNER_ID,");
            strQuery.Append(" APT.PARTNER_NAME,");
            strQuery.Append(" BPDT.PARTNER_BRANCH_ID,");
            strQuery.Append(" BPDT.TITLE,");
            // Title codes 1 to 5 get a prefix of their own. Any other value, NULL included, falls
            // to the ELSE and shows 'Eng.', so TITLE 7 displays as 'Eng.'.
            strQuery.Append(" CASE WHEN BPDT.TITLE = 1 THEN 'Mr.'");
            strQuery.Append(" WHEN BPDT.TITLE = 2 THEN 'Mrs.'");
            strQuery.Append(" WHEN BPDT.TITLE = 3 THEN 'Ms.'");
            strQuery.Append(" WHEN BPDT.TITLE = 4 THEN 'Dr.'");
            strQuery.Append(" WHEN BPDT.TITLE = 5 THEN 'Pr.'");
            strQuery.Append(" ELSE 'Eng.' END AS TITLE_DISP,");
            strQuery.Append(" BPDT.PAYMENT_MODE,");
            // Only 'A', 'H' and 'Q' have labels of their own. Every other code, and NULL, displays
            // as 'Monthly', so 'M' and an unset mode look the same here.
            strQuery.Append(" CASE");
            strQuery.Append(" WHEN BPDT.PAYMENT_MODE = 'A' THEN 'Annualy'");
            strQuery.Append(" WHEN BPDT.PAYMENT_MODE = 'H' THEN 'Half Yearly'");
            strQuery.Append(" WHEN BPDT.PAYMENT_MODE = 'Q' THEN 'Quaterly'");
            strQuery.Append(" ELSE 'Monthly'");
            strQuery.Append(" END AS PAYMENT_MODE_DISP,");
            strQuery.Append(" BPDT.COVER_MULTIPLE,");
            strQuery.Append(" BPDT.CONTRIBUTION_INDEX,");
            strQuery.Append(" BPDT.SUM_COVERED_INDEX,");
            strQuery.Append(" BPDT.NO_OF_PERSONS,");
            strQuery.Append(" BPDT.TAXSTATUS,");
            strQuery.Append(" BPDT.SUM_COVERED,");
            strQuery.Append(" BPDT.ERROR_REMARKS,");
            strQuery.Append(" BPDT.BENEFICIARY_NAME,");
            strQuery.Append(" BPDT.BENEFICIARY_CNIC,");
            strQuery.Append(" BPDT.BENEFICIARY_DOB,");
            strQuery.Append(" BPDT.BENEFICIARY_PERCENTAGE,");
            strQuery.Append(" BPDT.BENEFICIARY_RELATION,");
            strQuery.Append(" b2.DESCRIPTION BENEFICIARY_RELATION_DESC,");
            strQuery.Append(" GUARDIAN_NAME,");
            strQuery.Append(" GUARDIAN_DOB,");
            strQuery.Append(" GUARDIAN_CNIC_NO,");
            strQuery.Append(" GUARDIAN_RELATION_CODE,");
            strQuery.Append(" b1.DESCRIPTION GUARDIAN_RELATION_DESC,");
            strQuery.Append(" BPDT.MASTER_REF_NO,");
            strQuery.Append(" BPDT.LIABILITY_EXPENSES_CURRENT_YEAR,");
            strQuery.Append(" BPDT.LIABILITY_EXPENSES_LAST_YEAR,");
            strQuery.Append(" BPDT.ASSETS_INHERITANCE_CURRENT_YEAR,");
            strQuery.Append(" BPDT.ASSETS_INHERITANCE_LAST_YEAR,");
            strQuery.Append(" BPDT.ASSETS_ANNUAL_CURRENT_YEAR,");
            strQuery.Append(" BPDT.ASSETS_ANNUAL_LAST_YEAR,");
            strQuery.Append(" BPDT.ASSETS_PROPERTY_CURRENT_YEAR,");
            strQuery.Append(" BPDT.ASSETS_PROPERTY_LAST_YEAR,");
            strQuery.Append(" BPDT.ASSETS_BONUSES_CURRENT_YEAR,");
            strQuery.Append(" BPDT.ASSETS_BONUSES_LAST_YEAR,");
            strQuery.Append(" BPDT.LIABILITY_LOAN_CURRENT_YEAR,");
            strQuery.Append(" BPDT.LIABILITY_LOAN_LAST_YEAR,");
            strQuery.Append(" BPDT.PENSION_PLANNING,");
            strQuery.Append(" BPDT.DESIRABLE_LIMIT_COVERAGE,");
            strQuery.Append(" BPDT.DESIRABLE_SUM_ASSURED,");
            strQuery.Append(" BPDT.LIFE_INSURANCE,");
            strQuery.Append(" BPDT.DESIRABLE_PENSION,");
            strQuery.Append(" BPDT.DESIRABLE_RETURNS,");
            strQuery.Append(" BPDT.CONVERT_TO_PROPOSAL,");
            strQuery.Append(" BPDT.HEALTH_INSURANCE,");
            strQuery.Append(" BPDT.SAVING_AND_INVESTMENT,");
            strQuery.Append(" BPDT.UNFAVORABLE_DETAIL,");
            strQuery.Append(" BPDT.UNFAVORABLE_INFO,");
            strQuery.Append(" BPDT.UNFAVORABLE_INFO,");
            strQuery.Append(" BPDT.APPLICATION_PENDING,");
            strQuery.Append(" BPDT.TAKAFUL_PURPOSE,");
            strQuery.Append(" BPDT.RELATION_STATE,");
            strQuery.Append(" BPDT.IS_RELATIVE,");
            strQuery.Append(" BPDT.KNOWN_DURATION,");
            strQuery.Append(" BPDT.COLD_CONTACT,");
            strQuery.Append(" BPDT.CONSULTANT_CODE,");
            strQuery.Append(" BPDT.CONSULTANT_NAME,");
            strQuery.Append(" BPDT.MEMBERSHIP_RECOM,");
            strQuery.Append(" BPDT.RISK_ELEMENTS,");
            strQuery.Append(" BPDT.YEAR_COMMITMENT,");
            strQuery.Append(" BPDT.POLICY_RECOMMENDATION,");
            strQuery.Append(" BPDT.APPETITE_FOR_RISK_RECOM,");
            strQuery.Append(" BPDT.PROTECTION_NEED_RECOM,");
            strQuery.Append(" BPDT.COVERED_INCOME,");
            strQuery.Append(" BPDT.LIFE_STAGE_RECOM,");
            strQuery.Append(" BPDT.SAVING_NEEDS,");
            strQuery.Append(" BPDT.BUILDING_CAPITAL,");
            strQuery.Append(" BPDT.INVESTING_CAPITAL,");
            strQuery.Append(" BPDT.PLANNING_CHILDREN_WEDDING,");
            strQuery.Append(" BPDT.PLANNING_CHILDREN_EDUCATION,");
            strQuery.Append(" BPDT.RETIREMENT_INCOME,");
            strQuery.Append(" BPDT.FINANCIAL_SECURITY_IN_EVENT_OF_DEATH,");
            strQuery.Append(" BPDT.FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS,");
            strQuery.Append(" BPDT.EMAIL_ADDRESS,");
            strQuery.Append(" BPDT.REPROCESS_TAG");
            strQuery.Append(" FROM");
            strQuery.Append(" BULK_POSDTL_T BPDT");
            // Alias a matches on organisation and both product codes and supplies the sub-product
            // description. It also supplies the application id that the main-product header join
            // below depends on.
            strQuery.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T a ");
            strQuery.Append(" ON BPDT.ORG_ID = a.ORG_ID ");
            strQuery.Append(" AND BPDT.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
            strQuery.Append(" AND BPDT.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
            // Aliases b and c resolve the main-product description. b is the 'MAIN PRODUCT'
            // parameter header for the sub-product's application, and c is its detail row whose
            // ABBREVIATION equals the main product code. to_char is used because ABBREVIATION is
            // compared as text.
            strQuery.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T b ON");
            strQuery.Append(" a.ORG_ID = b.ORG_ID");
            strQuery.Append(" AND a.APPLICATION_ID = b.APPLICATION_ID");
            strQuery.Append(" AND b.SETUP_NAME = 'MAIN PRODUCT'");
            strQuery.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T c ON");
            strQuery.Append(" B.ORG_ID = c.ORG_ID");
            strQuery.Append(" AND b.SETUP_ID = c.SETUP_ID");
            strQuery.Append(" AND b.APPLICATION_ID = c.APPLICATION_ID");
            strQuery.Append(" AND c.ABBREVIATION = to_char(BPDT.MAIN_PRODUCT_CODE)");
            // The agent, channel, model and partner joins each add one name column. The model join
            // also needs the channel id, because a model is matched within its channel.
            strQuery.Append(" LEFT JOIN AM_AGENT_T AGT ON ");
            strQuery.Append(" BPDT.ORG_ID = AGT.ORG_ID ");
            strQuery.Append(" AND BPDT.AGENT_ID = AGT.AGENT_ID");
            strQuery.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON ");
            strQuery.Append(" BPDT.ORG_ID = ADCT.ORG_ID ");
            strQuery.Append(" AND BPDT.CHANNEL_ID = ADCT.CHANNEL_ID");
            strQuery.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON ");
            strQuery.Append(" BPDT.ORG_ID = ACMT.ORG_ID ");
            strQuery.Append(" AND BPDT.CHANNEL_ID = ACMT.CHANNEL_ID");
            strQuery.Append(" AND BPDT.MODEL_ID = ACMT.MODEL_ID");
            strQuery.Append(" LEFT JOIN AM_PARTNER_T APT ON ");
            strQuery.Append(" BPDT.ORG_ID = APT.ORG_ID ");
            strQuery.Append(" AND BPDT.PARTNER_ID = APT.PARTNER_ID");
            // The 'RELATION' parameter setup is joined twice under separate aliases: a2/b2 for the
            // beneficiary relation and a1/b1 for the guardian relation. This gives each code its
            // own description column, and both codes go through TO_CHAR to match ABBREVIATION.
            strQuery.Append(" LEFT JOIN  GEN_PARAM_SETUPHD_T a2 ON");
            strQuery.Append(" BPDT.ORG_ID = a2.ORG_ID");
            strQuery.Append(" AND a2.SETUP_NAME = 'RELATION'");
            strQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b2 ON");
            strQuery.Append(" a2.ORG_ID = b2.ORG_ID");
            strQuery.Append(" AND a2.SETUP_ID = b2.SETUP_ID");
            strQuery.Append(" AND TO_CHAR(BPDT.BENEFICIARY_RELATION)  = b2.ABBREVIATION");
            strQuery.Append(" LEFT JOIN  GEN_PARAM_SETUPHD_T a1 ON");
            strQuery.Append(" BPDT.ORG_ID = a1.ORG_ID");
            strQuery.Append(" AND a1.SETUP_NAME = 'RELATION'");
            strQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b1 ON");
            strQuery.Append(" a1.ORG_ID = b1.ORG_ID");
            strQuery.Append(" AND a1.SETUP_ID = b1.SETUP_ID");
            strQuery.Append(" AND TO_CHAR(BPDT.GUARDIAN_RELATION_CODE)  = b1.ABBREVIATION");
            // OrgId is appended without quotes, so it lands in the SQL as a numeric literal.
            strQuery.Append(" WHERE BPDT.ORG_ID=").Append(ReqModel.OrgId);
            // These two filters limit the result to rows that already have a reference to send
            // under and an address to send to.
            strQuery.Append(" AND  BPDT.MASTER_REF_NO IS NOT NULL AND EMAIL_ADDRESS IS NOT NULL");
            DataTable Dt = DB.ExecuteQuery(strQuery.ToString());
            return Dt;
        }

        /// <summary>
        /// Returns proposal headers of document type 'Q' for the request's organisation, branch and
        /// application whose client contact uses the email channel. It adds the same product,
        /// channel, model, agent and partner lookups as the bulk query. Unlike GetBulkPOSProposal
        /// it also filters on BranchId and AppId, and it selects no title, beneficiary or
        /// questionnaire columns.
        /// </summary>
        public DataTable GetILProposal(CommonParamsDataModel ReqModel)
        {
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("SELECT");
            strQuery.Append(" IDHT.ORG_ID,");
            strQuery.Append(" IDHT.BRANCH_ID,");
            strQuery.Append(" IDHT.MAIN_PRODUCT_CODE,");
            strQuery.Append(" IDHT.SUB_PRODUCT_CODE,");
            strQuery.Append(" c.DESCRIPTION||' - '||a.DESCRIPTION as DESCRIPTION,");
            strQuery.Append(" IDHT.DOCUMENT_NO,");
            strQuery.Append(" IDHT.DOCUMENT_YEAR,");
            strQuery.Append(" IDHT.APPLICATION_ID,");
            strQuery.Append(" IDHT.DOC_REFERENCE_NO,");
            strQuery.Append(" IDHT.MASTER_REF_NO,");
            strQuery.Append(" IDHT.ISSUE_COUNT,");
            strQuery.Append(" IDHT.NAME1,");
            strQuery.Append(" IDHT.MIDDLE_NAME1,");
            strQuery.Append(" IDHT.LAST_NAME1,");
            strQuery.Append(" IDHT.DOB1,");
            strQuery.Append(" IDHT.GENDER1,");
            strQuery.Append(" IDHT.CNIC_NO,");
            strQuery.Append(" IDHT.AGE1,");
            strQuery.Append(" IDHT.ENDORSEMENT_NO,");
            strQuery.Append(" IDHT.PAYMENT_TERM,");
            strQuery.Append(" IDHT.POLICY_TERM,");
            strQuery.Append(" IDHT.BASIC_CONTRIBUTION_MODAL,");
            strQuery.Append(" IDHT.SUM_COVERED_MODAL,");
            strQuery.Append(" IDHT.BASIC_CONTRIBUTION,");
            strQuery.Append(" IDHT.COMM_DATE,");
            strQuery.Append(" IDHT.TOTAL_CONTRIBUTION_MODAL,");
            strQuery.Append(" IDHT.CHANNEL_ID,");
            strQuery.Append(" ADCT.CHANNEL_NAME,");
            strQuery.Append(" IDHT.MODEL_ID,");
            strQuery.Append(" ACMT.MODEL_NAME,");
            strQuery.Append(" IDHT.AGENT_ID,");
            strQuery.Append(" AGT.AGENT_NAME,");
            strQuery.Append(" IDHT.PARTNER_ID,");
            strQuery.Append(" APT.PARTNER_NAME,");
            strQuery.Append(" IDHT.PARTNER_BRANCH_ID,");
            strQuery.Append(" IDHT.PAYMENT_MODE,");
            strQuery.Append(" CASE");
            strQuery.Append(" WHEN IDHT.PAYMENT_MODE = 'A' THEN 'Annualy'");
            strQuery.Append(" WHEN IDHT.PAYMENT_MODE = 'H' THEN 'Half Yearly'");
            strQuery.Append(" WHEN IDHT.PAYMENT_MODE = 'Q' THEN 'Quaterly'");
            strQuery.Append(" ELSE 'Monthly'");
            strQuery.Append(" END AS PAYMENT_MODE_DISP,");
            strQuery.Append(" IDHT.COVER_MULTIPLE,");
            strQuery.Append(" IDHT.CONTRIBUTION_INDEX,");
            strQuery.Append(" IDHT.SUM_COVERED_INDEX,");
            strQuery.Append(" IDHT.SUM_COVERED");
            strQuery.Append(" FROM");
            strQuery.Append(" IL_DOC_HEADER_T IDHT");
            // A contact row is matched by the relation condition that
            // DocHeaderUtilityILAS.GetRelationWhere builds for the aliases IDHT and CONT, plus
            // equal client codes.
            strQuery.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (" + DocHeaderUtilityILAS.GetRelationWhere("IDHT","CONT") + " AND cont.CLIENT_CODE = idht.CLIENT_CODE) ");
            strQuery.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T a ");
            strQuery.Append(" ON IDHT.ORG_ID = a.ORG_ID ");
            strQuery.Append(" AND IDHT.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
            strQuery.Append(" AND IDHT.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
            strQuery.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T b ON");
            strQuery.Append(" a.ORG_ID = b.ORG_ID");
            strQuery.Append(" AND a.APPLICATION_ID = b.APPLICATION_ID");
            strQuery.Append(" AND b.SETUP_NAME = 'MAIN PRODUCT'");
            strQuery.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T c ON");
            strQuery.Append(" B.ORG_ID = c.ORG_ID");
            strQuery.Append(" AND b.SETUP_ID = c.SETUP_ID");
            strQuery.Append(" AND b.APPLICATION_ID = c.APPLICATION_ID");
            strQuery.Append(" AND c.ABBREVIATION = to_char(IDHT.MAIN_PRODUCT_CODE)");
            strQuery.Append(" LEFT JOIN AM_AGENT_T AGT ON ");
            strQuery.Append(" IDHT.ORG_ID = AGT.ORG_ID ");
            strQuery.Append(" AND IDHT.AGENT_ID = AGT.AGENT_ID");
            strQuery.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON ");
            strQuery.Append(" IDHT.ORG_ID = ADCT.ORG_ID ");
            strQuery.Append(" AND IDHT.CHANNEL_ID = ADCT.CHANNEL_ID");
            strQuery.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON ");
            strQuery.Append(" IDHT.ORG_ID = ACMT.ORG_ID ");
            strQuery.Append(" AND IDHT.CHANNEL_ID = ACMT.CHANNEL_ID");
            strQuery.Append(" AND IDHT.MODEL_ID = ACMT.MODEL_ID");
            strQuery.Append(" LEFT JOIN AM_PARTNER_T APT ON ");
            strQuery.Append(" IDHT.ORG_ID = APT.ORG_ID ");
            strQuery.Append(" AND IDHT.PARTNER_ID = APT.PARTNER_ID");
            strQuery.Append(" WHERE IDHT.ORG_ID=").Append(ReqModel.OrgId);
            strQuery.Append(" AND IDHT.BRANCH_ID=").Append(ReqModel.BranchId);
            strQuery.Append(" AND IDHT.APPLICATION_ID=").Append(ReqModel.AppId);
            strQuery.Append(" AND IDHT.DOCUMENT_TYPE = 'Q'");
            // This filter tests a CONT column in the WHERE clause. A header with no matching
            // contact row has NULL there and is dropped, so for the result the outer contact join
            // acts like an inner one.
            strQuery.Append(" AND CONT.COMMUNICATION_CHANNEL = 'E'");
            DataTable Dt = DB.ExecuteQuery(strQuery.ToString());
            return Dt;
        }

        /// <summary>
        /// For each header entry, reads the bulk POS detail row with that entry's organisation and
        /// master reference number and sends a consent mail from it. All lookups and sends run on
        /// the command of a single transaction.
        /// </summary>
        public string SentBulkPosMail(BulkPosHeaderModel ReqModel)
        {
            TransactionHandler ZTM = new TransactionHandler();
            // The delegate is the transaction body: ExecuteTransaction supplies the OracleCommand.
            // Passing that same command to every query and to SentConsentMail keeps all of them on
            // the one transaction.
            TransactionHandler.TransactionBody myFunction = delegate (OracleCommand command) {
                for (var i = 0; i < ReqModel.BulkPosHeadersData.Length; i++)
                {
                    StringBuilder strSQLMap = new StringBuilder("SELECT NAME1,EMAIL_ADDRESS FROM BULK_POSDTL_T WHERE ORG_ID=").Append(ReqModel.BulkPosHeadersData[i].OrgId);
                    // Single quotes in the reference are doubled so the value stays inside the
                    // quoted literal, so AB'12 is written as 'AB''12'. A null reference appends
                    // nothing between the quotes.
                    strSQLMap.Append(" AND MASTER_REF_NO='").Append(ReqModel.BulkPosHeadersData[i].MasterRefNo?.Replace("'", "''")).Append("'");
                    DataTable DtbulkPosDtl = DB.ExecuteQuery(strSQLMap.ToString(), command);
                    // Needs at least one matching row: Rows[0] on an empty table throws
                    // IndexOutOfRangeException, which leaves the body before later entries are
                    // handled. When several rows share the reference, only the first is read. The
                    // mail is sent with no check on either value.
                    string EmailTo = DtbulkPosDtl.Rows[0][0].ToString();
                    string RefNo = DtbulkPosDtl.Rows[0][1].ToString();
                    DigitalConsentService.SentConsentMail(EmailTo, ReqModel.BulkPosHeadersData[i].MasterRefNo, RefNo, ReqModel.BulkPosHeadersData[i].OrgId, command);
                }
            };
            // The body runs only here, so nothing is queried or sent until ExecuteTransaction is
            // called.
            ZTM.ExecuteTransaction(myFunction);
            // This text is returned whenever ExecuteTransaction returns normally, including for an
            // empty batch.
            return "Email has been sent";
        }

        /// <summary>
        /// Same batch flow as SentBulkPosMail, but for individual proposals. Each master reference
        /// is looked up on the first issue of its header (endorsement 0, issue count 1), joined to
        /// its contact row. An entry that finds no row or gets a blank value is skipped instead of
        /// stopping the batch.
        /// </summary>
        public string SentProposalMail(BulkPosHeaderModel ReqModel)
        {
            TransactionHandler ZTM = new TransactionHandler();
            TransactionHandler.TransactionBody myFunction = delegate (OracleCommand command)
            {
                for (var i = 0; i < ReqModel.BulkPosHeadersData.Length; i++)
                {
                 // The inner join pairs a contact row with its header on all twelve shared key
                 // columns. A header whose contact row differs in any one of them, or has none,
                 // yields no row.
                 StringBuilder strSQLMap = new StringBuilder("SELECT IL_DOC_HEADER_T.NAME1,IL_DOC_CONTACT_T.EMAIL FROM IL_DOC_CONTACT_T INNER JOIN IL_DOC_HEADER_T ON IL_DOC_CONTACT_T.ORG_ID = IL_DOC_HEADER_T.ORG_ID");
                 strSQLMap.Append(" AND IL_DOC_CONTACT_T.BRANCH_ID = IL_DOC_HEADER_T.BRANCH_ID AND IL_DOC_CONTACT_T.MAIN_PRODUCT_CODE = IL_DOC_HEADER_T.MAIN_PRODUCT_CODE");
                 strSQLMap.Append(" AND IL_DOC_CONTACT_T.SUB_PRODUCT_CODE = IL_DOC_HEADER_T.SUB_PRODUCT_CODE AND IL_DOC_CONTACT_T.TAKAFUL_TYPE = IL_DOC_HEADER_T.TAKAFUL_TYPE");
                 strSQLMap.Append(" AND IL_DOC_CONTACT_T.DOCUMENT_TYPE = IL_DOC_HEADER_T.DOCUMENT_TYPE AND IL_DOC_CONTACT_T.DOCUMENT_NO = IL_DOC_HEADER_T.DOCUMENT_NO");
                 strSQLMap.Append(" AND IL_DOC_CONTACT_T.RECORD_TYPE = IL_DOC_HEADER_T.RECORD_TYPE AND IL_DOC_CONTACT_T.DOCUMENT_YEAR = IL_DOC_HEADER_T.DOCUMENT_YEAR");
                 strSQLMap.Append(" AND IL_DOC_CONTACT_T.ISSUE_COUNT = IL_DOC_HEADER_T.ISSUE_COUNT AND IL_DOC_CONTACT_T.ENDORSEMENT_NO = IL_DOC_HEADER_T.ENDORSEMENT_NO");
                 strSQLMap.Append(" AND IL_DOC_CONTACT_T.APPLICATION_ID = IL_DOC_HEADER_T.APPLICATION_ID WHERE IL_DOC_HEADER_T.MASTER_REF_NO = '").Append(ReqModel.BulkPosHeadersData[i].MasterRefNo?.Replace("'", "''")).Append("'AND IL_DOC_HEADER_T.ENDORSEMENT_NO = 0");
                 strSQLMap.Append(" AND IL_DOC_HEADER_T.ISSUE_COUNT = 1");
                    DataTable DtbulkPosDtl = DB.ExecuteQuery(strSQLMap.ToString(), command);
                    // No matching row means no mail for this entry, and the loop moves on to the
                    // next one.
                    if (DtbulkPosDtl.Rows.Count == 0)
                    {
                        continue;
                    }
                    // A database NULL comes back as DBNull, whose ToString is an empty string. The
                    // ?. and ?? only guard a null reference, so a NULL column ends up as an empty
                    // string either way.
                    string EmailTo = DtbulkPosDtl.Rows[0][0]?.ToString() ?? string.Empty;
                    string RefNo = DtbulkPosDtl.Rows[0][1]?.ToString() ?? string.Empty;

                    // Both values must be non-empty before a mail is sent. An entry with either
                    // value NULL or blank is passed over, and nothing records which entries were
                    // skipped.
                    if (!string.IsNullOrEmpty(EmailTo) && !string.IsNullOrEmpty(RefNo))
                    {
                        DigitalConsentService.SentConsentMail(EmailTo, ReqModel.BulkPosHeadersData[i].MasterRefNo, RefNo, ReqModel.BulkPosHeadersData[i].OrgId, command);
                    }
                    
                }
            };
            // The same text is returned even when every entry was skipped and no mail went out.
            ZTM.ExecuteTransaction(myFunction);
            return "Email has been sent";
        }
    }
}
