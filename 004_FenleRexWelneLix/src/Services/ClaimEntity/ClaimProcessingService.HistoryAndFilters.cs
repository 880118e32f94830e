/*
 * Reads claim-processing data from Oracle and returns each result as a DataTable. The results are
 * claim history for a policy, agent distribution details, assessment rows tied to the policy's
 * original issue, benefits a claim can be reopened for, and distinct values that feed
 * claim-processing filters and member pickers. Each method builds its SQL in a StringBuilder,
 * binds model values through named OracleParameters and passes both to DB.ExecuteQuery.
 * GetClaimHistoryData runs inside a TransactionHandler body on the command that body receives, and
 * GetPolicyDetailAgainstClaimAssessment uses a caller's command when one is passed; the others
 * pass none.
 */
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.OAuth;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using Oracle.ManagedDataAccess.Types;
using FenleRex.DordaTia.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.DynamicData;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.CalvoVio;
using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {

        /// <summary>
        /// Created once per ClaimProcessingService instance and visible to every part of the
        /// partial class.
        /// </summary>
        ClaimUtilityService claimUtilityService = new ClaimUtilityService();

        /// <summary>
        /// Evaluated when the service object is constructed, so every member of one instance sees
        /// the same SQL text that DBSyntax.GetSysdateSyntax returned.
        /// </summary>
        string DateNow = DBSyntax.GetSysdateSyntax();
         
        /// <summary>
        /// Retrieves the Claim History Data for Claim Services Interface using ClaimModel.
        /// </summary>
        /// <param name="model">Model Contains Parameters such as ORG_ID, BRANCH_ID, APPLICATION_ID,SUB_PRODUCT_CODE, POLICY_NO and Insured_Id.</param>
        /// <returns>Returns the DataTable Containing List of Claim Lodged against the specified policy</returns>
        public DataTable GetClaimHistoryData(ClaimModel model)
        {
            // Declared outside the lambda so the table assigned inside the transaction body can be
            // returned after ExecuteTransaction; it stays an empty table if neither branch assigns
            // it.
            DataTable dt = new DataTable();
            var query = new StringBuilder();
            var executor = new TransactionHandler();

            // The body receives an OracleCommand from the TransactionHandler, and both branches
            // pass that command to DB.ExecuteQuery so the query runs on it.
            var body = new TransactionHandler.TransactionBody((OracleCommand command) =>
            {

                // Writes AppId back onto the caller's model. The queries here bind APPLICATION_ID,
                // but GetPolicyDetailAgainstClaimAssessment and GetBenefitsForReopen bind AppId,
                // so a model passed through here already carries it.
                model.AppId = model.APPLICATION_ID.ToInt32();

                // Group claims are matched on employee_id rather than insured_id, so the result
                // lists claims recorded under that employee, with the claimant's relation
                // description and first name.
                if (model.IsGroupHealth) // For Group Only
                {
                    query = new StringBuilder("select ");

                    // REPORTING_DATE and EVENT_DATE are formatted in the database using
                    // DateFormats.DD_MON_YYYY_DASH, concatenated in as a literal. CREATION_DATE
                    // uses a fixed 12-hour pattern with seconds, and the raw columns still come
                    // through A.*.
                    query.Append(" a.claim_no,a.reporting_time,a.claim_year,a.INSURED_ID,a.claim_reference_no,rel.RELATION_DESC,ins.first_name,a.insured_id,a.employee_id,c.DESCRIPTION CLAIM_STATUS_DESC,to_char(A.REPORTING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as FORMATTED_INTIMATION_DATE,A.*,");
                    query.Append(" to_char(A.EVENT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as FORMATTED_EVENT_DATE");
                    query.Append(" ,to_char(a.CREATION_DATE,'DD-Mon-YYYY HH12:MI:SS AM') AS CREATED_DISPLAY,");
                    query.Append(" d.TITLE AS LOSS_TYPE_DESC from TK_CLAIM_INTIMATION_T A");
                    // Status text comes from the parameter setup header named CLAIM_STATUS and its
                    // detail row whose ABBREVIATION equals the claim's status code; the left joins
                    // keep claims with no match, leaving CLAIM_STATUS_DESC null.
                    query.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T b ON b.ORG_ID = a.ORG_ID AND b.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_NAME = 'CLAIM_STATUS' ");
                    query.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T c ON  c.ORG_ID = a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_ID = c.SETUP_ID ");
                    query.Append(" AND c.ABBREVIATION = A.CLAIM_STATUS ");
                    // LOSS_TYPE_DESC is the loss type setup TITLE for the claim's LOSS_TYPE, and
                    // is null when no setup row exists.
                    query.Append(" LEFT JOIN GP_LOSS_TYPE_SETUP_T d ON d.ORG_ID = a.ORG_ID AND d.APPLICATION_ID = A.APPLICATION_ID  AND d.LOSS_TYPE_CODE =A.LOSS_TYPE ");
                    // The policy header is found by master_ref_no equal to the claim's policy_no
                    // at the claim's own endorsement, so the insured items come from that
                    // endorsement's document.
                    query.Append(" left join  TK_DOC_HEADER_T doc on doc.ORG_ID=a.ORG_ID and doc.BRANCH_ID=a.BRANCH_ID and doc.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE  ");
                    query.Append(" and doc.master_ref_no=a.policy_no  AND DOC.ENDORSEMENT_NO=A.ENDORSEMENT_NO AND A.APPLICATION_ID=DOC.APPLICATION_ID");
                    // inse is the employee's item (ITEM_NO equals EMPLOYEE_ID). ins is the
                    // claimant's item in the same document that shares the employee's personal_id
                    // and has ITEM_NO equal to INSURED_ID; its relation_code yields RELATION_DESC.
                    query.Append(" left join  GLAS_DOC_INSURED_ITEMS_T inse   on doc.ORG_ID=inse.ORG_ID and doc.BRANCH_ID=inse.BRANCH_ID and doc.PRODUCT_CODE=inse.PRODUCT_CODE and doc.SUB_PRODUCT_CODE=inse.SUB_PRODUCT_CODE  and doc.TAKAFUL_TYPE=inse.TAKAFUL_TYPE");
                    query.Append(" and doc.DOCUMENT_TYPE = inse.DOCUMENT_TYPE and doc.DOCUMENT_NO = inse.DOCUMENT_NO and doc.DOCUMENT_YEAR = inse.DOCUMENT_YEAR and doc.RECORD_TYPE = inse.RECORD_TYPE and doc.BRANCH_ID = inse.BRANCH_ID");
                    query.Append(" and doc.ISSUE_COUNT = inse.ISSUE_COUNT AND doc.ENDORSEMENT_NO = inse.ENDORSEMENT_NO  AND INSe.ITEM_NO=A.EMPLOYEE_ID AND INSE.APPLICATION_ID=A.APPLICATION_ID");
                    query.Append(" left join  GLAS_DOC_INSURED_ITEMS_T ins   on doc.ORG_ID=ins.ORG_ID and doc.BRANCH_ID=ins.BRANCH_ID and doc.PRODUCT_CODE=ins.PRODUCT_CODE and doc.SUB_PRODUCT_CODE=ins.SUB_PRODUCT_CODE  and doc.TAKAFUL_TYPE=ins.TAKAFUL_TYPE");
                    query.Append(" and doc.DOCUMENT_TYPE = ins.DOCUMENT_TYPE and doc.DOCUMENT_NO = ins.DOCUMENT_NO and doc.DOCUMENT_YEAR = ins.DOCUMENT_YEAR and doc.RECORD_TYPE = ins.RECORD_TYPE and doc.BRANCH_ID = ins.BRANCH_ID");
                    query.Append(" and doc.ISSUE_COUNT = ins.ISSUE_COUNT AND doc.ENDORSEMENT_NO = ins.ENDORSEMENT_NO  AND INS.personal_id=inse.personal_id and ins.item_no=a.insured_id AND INS.APPLICATION_ID=A.APPLICATION_ID");
                    query.Append(" left join GLAS_RELATION_SETUP_T rel on rel.org_id=ins.org_id and rel.relation_code=ins.relation_code");
                    query.Append(" where A.ORG_ID=:ORG_ID ");
                    query.Append(" AND A.BRANCH_ID=:BRANCH_ID ");
                    query.Append(" AND A.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
                    query.Append(" AND  A.POLICY_NO=:POLICY_NO ");
                    query.Append(" AND A.APPLICATION_ID=:APPLICATION_ID ");
                    // EMPLOYEE_ID is bound from model.InsuredId below, so in the group case the
                    // caller supplies the employee's item number in InsuredId.
                    query.Append(" and a.employee_ID=:EMPLOYEE_ID");

                    // Parameters are listed in the order their placeholders appear in the SQL.
                    // ODP.NET binds by position unless BindByName is set on the command, so keep
                    // both orders in step when adding or moving a condition. Every method in this
                    // class follows the same pattern.
                    OracleParameter[] groupParameters = new OracleParameter[]{
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("POLICY_NO", model.PolicyNo),
                    new OracleParameter("APPLICATION_ID", model.APPLICATION_ID),
                    new OracleParameter("EMPLOYEE_ID", model.InsuredId),
                };

                    dt = DB.ExecuteQuery(query.ToString(), groupParameters, command);
                }
                else
                {
                    // Individual claims use only the status and loss type lookups and filter on
                    // the claim's own INSURED_ID, so each row is a claim lodged for exactly that
                    // insured.
                    query = new StringBuilder("select ");
                    query.Append(" c.DESCRIPTION CLAIM_STATUS_DESC");
                    query.Append(" ,to_char(A.REPORTING_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') as FORMATTED_INTIMATION_DATE");
                    query.Append(" ,A.*");
                    query.Append(" ,to_char(A.EVENT_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') as FORMATTED_EVENT_DATE");
                    query.Append(" ,to_char(a.CREATION_DATE,'DD-Mon-YYYY HH12:MI:SS AM')AS CREATED_DISPLAY");
                    query.Append(" ,d.TITLE AS LOSS_TYPE_DESC ");
                    query.Append(" from TK_CLAIM_INTIMATION_T A ");
                    query.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T b ON b.ORG_ID = a.ORG_ID AND b.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_NAME = 'CLAIM_STATUS' ");
                    query.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T c ON  c.ORG_ID = a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_ID = c.SETUP_ID AND c.ABBREVIATION = A.CLAIM_STATUS ");
                    query.Append(" LEFT JOIN GP_LOSS_TYPE_SETUP_T d ON d.ORG_ID = a.ORG_ID AND d.APPLICATION_ID = A.APPLICATION_ID AND d.LOSS_TYPE_CODE =A.LOSS_TYPE");
                    query.Append(" where A.ORG_ID=:ORG_ID AND A.BRANCH_ID=:BRANCH_ID AND A.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND A.POLICY_NO=:POLICY_NO AND INSURED_ID=:INSURED_ID AND A.APPLICATION_ID=:APPLICATION_ID ");

                    OracleParameter[] oracleParameters = new OracleParameter[]{
                    new OracleParameter("ORG_ID", model.OrgId) ,
                     new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("POLICY_NO", model.PolicyNo),
                    new OracleParameter("INSURED_ID", model.InsuredId),
                    new OracleParameter("APPLICATION_ID", model.APPLICATION_ID),
                };

                    dt = DB.ExecuteQuery(query.ToString(), oracleParameters.ToArray(), command);

                }

            });
            // Runs the body built above; dt holds the query result only after this call returns.
            executor.ExecuteTransaction(body);
            return dt;
        }

        /// <summary>
        /// Retrieves the Claim distribution detail to be used in the ClaimProcessing view.
        /// </summary>
        /// <param name="model">Model contains ORG_ID, BRANCH_ID,SUB_PRODUCT_CODE,POLICY_NO, ENDORSEMENT_NO</param>
        /// <returns>Returns the datatable against given policy number and endorsement containing commission details agents etc.</returns>
        public DataTable GetClaimDistributionDetail(ClaimModel model)
        {
            DataTable dt = new DataTable();
            // Returns the agent rows for one policy endorsement. Contact details, partner,
            // channel, model and designation names are resolved through left joins, so an agent
            // without a lookup row still appears.
            var query = new StringBuilder("select ");
            query.Append(" C.AGENT_NAME,C.EMAIL_ID,C.CNIC,EA.MOBILE_PHONE,A.COMMISSION_RATE,A.PARTNER_ID,D.PARTNER_NAME,A.CHANNEL_ID");
            query.Append(" ,E.CHANNEL_NAME,A.MODEL_ID,F.MODEL_NAME,A.DESIGNATION_ID,SD.DESCRIPTION as DESIGNATION_DESCRIPTION,A.*");
            query.Append(" from tk_doc_header_t B ");

            query.Append(" INNER join GLAS_DOC_AGENT_T A ON A.ORG_ID=B.ORG_ID AND A.BRANCH_ID=B.BRANCH_ID AND A.PRODUCT_CODE=B.PRODUCT_CODE AND A.SUB_PRODUCT_CODE=B.SUB_PRODUCT_CODE");
            query.Append(" AND A.TAKAFUL_TYPE=B.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=B.DOCUMENT_TYPE AND A.DOCUMENT_NO=B.DOCUMENT_NO AND A.RECORD_TYPE=B.RECORD_TYPE AND A.DOCUMENT_YEAR=B.DOCUMENT_YEAR AND A.ISSUE_COUNT=B.ISSUE_COUNT AND A.ENDORSEMENT_NO=B.ENDORSEMENT_NO AND A.APPLICATION_ID=B.APPLICATION_ID  ");
            // The mobile phone comes from the address record of entity type 'AGT' whose entity
            // code is the agent code.
            query.Append(" left join ENTITY_ADDRESS_T EA ON EA.ORG_ID=A.ORG_ID AND EA.ENTITY_CODE=A.AGENT_CODE AND EA.ENTITY_TYPE='AGT' ");
            query.Append(" left join AM_AGENT_T C ON A.ORG_ID=C.ORG_ID AND A.AGENT_CODE=C.AGENT_ID  ");
            query.Append(" left join AM_PARTNER_T D ON A.ORG_ID=D.ORG_ID AND A.PARTNER_ID=D.PARTNER_ID  ");
            query.Append(" LEFT JOIN AM_CHANNEL_MODEL_T F ON A.ORG_ID=F.ORG_ID AND A.CHANNEL_ID=F.CHANNEL_ID AND A.MODEL_ID=F.MODEL_ID ");
            query.Append(" left join AM_DISTRIBUTION_CHANNEL_T E ON A.ORG_ID=E.ORG_ID AND A.CHANNEL_ID=E.CHANNEL_ID  ");

            query.Append(" LEFT JOIN AM_DESIGNATION_T AMD on AMD.ORG_ID = A.ORG_ID AND AMD.DESIGNATION_ID = A.DESIGNATION_ID  ");
            // Designation text is resolved through the parameter setup named DESIGNATION under
            // AgencyManagementAppId, which is concatenated into the SQL. It is matched on the
            // agent designation's name after to_char.
            query.Append(" left join GEN_PARAM_SETUPHD_T SH on SH.ORG_ID = A.org_id   ");
            query.Append(" AND SH.APPLICATION_ID=" + AgencyManagementAppId + " ");
            query.Append(" and SH.SETUP_NAME='DESIGNATION'  ");
            query.Append(" left join GEN_PARAM_SETUP_DTL_T SD on SH.ORG_ID= SD.ORG_ID and  SH.SETUP_ID=SD.SETUP_ID AND SH.APPLICATION_ID=SD.APPLICATION_ID and SD.ABBREVIATION=to_char(AMD.DESIGNATION_NAME)  ");
            // NVL maps a null COMMISION_TYPE to 'C', so rows with no commission type are kept and
            // only type 'O' is excluded. Only AGENCY_TYPE 'P' rows qualify.
            query.Append(" WHERE  NVL(A.COMMISION_TYPE,'C') <> 'O' ");
            query.Append(" AND A.AGENCY_TYPE='P' ");
            query.Append(" AND B.MASTER_REF_NO=:POLICY_NO ");
            query.Append(" AND B.ORG_ID=:ORG_ID ");
            query.Append(" AND B.ENDORSEMENT_NO=:ENDORSEMENT_NO ");
            query.Append(" and B.BRANCH_ID=:BRANCH_ID ");
            query.Append(" AND B.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            // The header record type follows the endorsement. Endorsement 0 reads the 'O' record,
            // and any other number, for example 3, reads the 'P' record.
            query.Append(" and b.record_type= case B.endorsement_no when  0 then 'O' else 'P' end  ");


            OracleParameter[] oracleParameters = new OracleParameter[]{
                    new OracleParameter("POLICY_NO", model.PolicyNo),
                    new OracleParameter("ORG_ID", model.OrgId) ,
                    new OracleParameter("ENDORSEMENT_NO", model.EndorsmentNo),
                     new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                  };
            // No OracleCommand is accepted here, unlike GetPolicyDetailAgainstClaimAssessment, so
            // this call is never handed a caller's command.
            dt = DB.ExecuteQuery(query.ToString(), oracleParameters.ToArray());
            return dt;
        }


        /// <summary>
        /// Returns assessment rows for one claim and benefit, joined to the claim benefit, benefit
        /// setup, claim intimation and the policy's original issue header. APPLICATION_ID is bound
        /// from AppId, so callers must set AppId rather than APPLICATION_ID. Passing a command runs
        /// the query on it, which lets a caller read within its own transaction; with null,
        /// DB.ExecuteQuery is called without a command.
        /// </summary>
        public DataTable GetPolicyDetailAgainstClaimAssessment(ClaimModel claimModel, OracleCommand command = null)
        {
            var query = new StringBuilder("select *  ");
            query.Append(" from TK_CLAIM_ASSESSMENT_T a ");
            query.Append(" left join tk_claim_benefits_t ben on (a.ORG_ID=ben.ORG_ID AND a.BRANCH_ID=ben.BRANCH_ID AND A.SUB_PRODUCT_CODE=BEN.SUB_PRODUCT_CODE AND A.APPLICATION_ID=BEN.APPLICATION_ID AND A.CLAIM_NO=BEN.CLAIM_NO  and a.benefit_code=ben.BENEFIT_CODE) ");
            query.Append(" LEFT JOIN GLAS_BENEFIT_SETUP_T BB ON (BEN.ORG_ID=BB.ORG_ID AND BEN.APPLICATION_ID=BB.APPLICATION_ID AND BEN.BENEFIT_CODE=BB.BENEFIT_CODE) ");
            query.Append(" left join TK_CLAIM_INTIMATION_T b on a.org_id=b.org_id and a.branch_id=b.branch_id and a.sub_product_code=b.sub_product_code and a.claim_no=b.claim_no ");
            // The WHERE clause narrows this header to endorsement 0 with record type 'O', which
            // also makes the left join act as a filter: a claim with no original issue header
            // returns no rows.
            query.Append(" left join tk_doc_header_t c on b.policy_no=c.master_ref_no and b.org_id=c.org_id and b.application_id=c.application_id ");
            query.Append(" where  ");
            query.Append(" a.ORG_ID=:ORG_ID  ");
            query.Append(" AND a.BRANCH_ID=:BRANCH_ID  ");
            query.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            query.Append(" and a.CLAIM_NO=:CLAIM_NO  ");
            query.Append(" and c.endorsement_no=0 and c.record_type='O'  ");
            query.Append(" and c.APPLICATION_ID=:APPLICATION_ID   ");
            query.Append(" AND A.BENEFIT_CODE=:BENEFIT_CODE");
            // A nonzero ASSESSMENT_ID selects that one assessment, and zero selects every
            // assessment with status 'A'. Neither branch adds a placeholder, so the parameter list
            // below is the same in both cases.
            if (claimModel.ASSESSMENT_ID != 0)
                query.Append("  AND A.ASSESSMENT_ID=" + claimModel.ASSESSMENT_ID + "");
            else
                query.Append(" AND A. ASSESSMENT_STATUS in ('A') ");

            OracleParameter[] oracleParameters = new OracleParameter[]{
                    new OracleParameter("ORG_ID", claimModel.OrgId),
                    new OracleParameter("BRANCH_ID", claimModel.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode),
                    new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                    new OracleParameter("APPLICATION_ID", claimModel.AppId),
                    new OracleParameter("BENEFIT_CODE", claimModel.BENEFIT_CODE),
                  };

            return command == null
                ? DB.ExecuteQuery(query.ToString(), oracleParameters)
                : DB.ExecuteQuery(query.ToString(), oracleParameters, command);
        }

        /// <summary>
        /// Get Claimed Benefits to be used for Reopen
        /// </summary>
        /// <param name="model">ClaimModel contains model.ClaimNo</param>
        /// <returns>Returns a DataTable of Benefits</returns>
        public DataTable GetBenefitsForReopen(ClaimModel model)
        {
            // DISTINCT collapses repeated claim benefit rows so each benefit code appears once.
            // Its description comes from the benefit setup and is null if no setup row exists.
            StringBuilder sb = new StringBuilder("SELECT DISTINCT B.BENEFIT_CODE,B.BENEFIT_DESC ");
            sb.Append(" FROM TK_CLAIM_BENEFITS_T a");
            sb.Append(" left join glas_benefit_setup_t B ON (A.ORG_ID=B.ORG_ID AND A.BENEFIT_CODE=B.BENEFIT_CODE AND A.APPLICATION_ID=B.APPLICATION_ID)");
            // Only claim benefits in status C, D or A are offered. The claim is identified by
            // number and CLAIM_YEAR together, and APPLICATION_ID is bound from AppId.
            sb.Append(" WHERE A.CLAIM_BENEFIT_STATUS IN ('C','D','A')  ");
            sb.Append(" and A.CLAIM_NO=:CLAIM_NO  ");
            sb.Append(" and a.claim_year=:CLAIM_YEAR  ");
            sb.Append(" AND A.ORG_ID=:ORG_ID  ");
            sb.Append(" AND A.BRANCH_ID=:BRANCH_ID  ");
            sb.Append(" AND A.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            sb.Append(" AND A.APPLICATION_ID=:APPLICATION_ID");

            OracleParameter[] oracleParameters = new OracleParameter[]{
                    new OracleParameter("CLAIM_NO", model.ClaimNo),
                    new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("APPLICATION_ID", model.AppId),
                  };

            return DB.ExecuteQuery(sb.ToString(), oracleParameters);
        }
        /// <summary>
        /// Lists the distinct claim reference numbers for one org, application, branch and sub
        /// product in descending order. tableJoins carries the WHERE and ORDER BY clauses, which
        /// are appended after the table name.
        /// </summary>
        public DataTable GetClaimProcessingNo(CommonParamsDataModel model)
        {
            string talbeName = "TK_CLAIM_INTIMATION_T a";
            StringBuilder tableJoins = new StringBuilder(" where a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID and a.BRANCH_ID=:BRANCH_ID and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            tableJoins.Append(" ORDER BY a.CLAIM_REFERENCE_NO DESC");
            var columnName = new StringBuilder("distinct a.CLAIM_REFERENCE_NO");
            // The assembled text reads "select distinct a.CLAIM_REFERENCE_NO from
            // TK_CLAIM_INTIMATION_T a  where ... ORDER BY a.CLAIM_REFERENCE_NO DESC". The ordered
            // column is in the select list, which Oracle requires alongside DISTINCT.
            string sqlQuery = new StringBuilder("select ").Append(columnName).Append(" from ").Append(talbeName).Append(" ").Append(tableJoins).ToString();

            return DB.ExecuteQuery(sqlQuery, new OracleParameter[]{
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("APPLICATION_ID", model.AppId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                  });
        }
        /// <summary>
        /// Lists the main members of a group policy: insured items whose relation code is the org's
        /// self relation, taken from every header with the given master reference. Because
        /// endorsement_no is selected, a member present in several endorsements appears at least
        /// once per endorsement even with DISTINCT.
        /// </summary>
        public DataTable GetGHEmployee(ClaimModel model)
        {
            var query = new StringBuilder("select  ");
            query.Append(" distinct a.ITEM_NO,a.EMPLOYEE_EMAIL_ADDRESS,a.PLAN_CODE,a.RELATION_CODE,a.endorsement_no,a.FOLIO_NO ");
            query.Append(" ,a.PERSONAL_ID ");
            // ITEM_NAME joins the personal id, first and last name, then the CNIC in parentheses.
            // For example, P1, First, Last and 42 give "P1 First Last(42)". Oracle treats a null
            // part as empty text, so a missing CNIC leaves "()".
            query.Append(" ,(a.PERSONAL_ID||' '||a.FIRST_NAME || ' ' || a.LAST_NAME || '(' ||  a.CNIC_NO || ')' ) as ITEM_NAME  ");
            query.Append(" from GLAS_DOC_INSURED_ITEMS_T a , TK_DOC_HEADER_T b  ");
            query.Append(" where a.ORG_ID=b.ORG_ID and a.BRANCH_ID=b.BRANCH_ID and a.PRODUCT_CODE=b.PRODUCT_CODE and a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE  ");
            query.Append(" and a.TAKAFUL_TYPE=b.TAKAFUL_TYPE and a.DOCUMENT_TYPE=b.DOCUMENT_TYPE and a.DOCUMENT_NO=b.DOCUMENT_NO and a.DOCUMENT_YEAR=b.DOCUMENT_YEAR  and a.RECORD_TYPE=b.RECORD_TYPE ");
            query.Append(" and a.BRANCH_ID=b.BRANCH_ID and a.ISSUE_COUNT=b.ISSUE_COUNT AND a.ENDORSEMENT_NO=b.ENDORSEMENT_NO  ");
            query.Append(" and a.BRANCH_ID=:BRANCH_ID  ");
            query.Append(" and a.ORG_ID=:ORG_ID  ");
            query.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            query.Append(" and b.MASTER_REF_NO=:POLICY_NO  ");
            // The scalar subquery must return at most one self relation per org, or Oracle raises
            // an error. If it returns none, the comparison is null and no member qualifies.
            query.Append(" and a.RELATION_CODE=(SELECT R.RELATION_CODE FROM GLAS_RELATION_SETUP_T R WHERE R.ORG_ID=a.ORG_ID AND R.SELF_RELATION='Y')");

            OracleParameter[] oracleParameters = new OracleParameter[]{
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("POLICY_NO", model.PolicyNo),
                  };

            return DB.ExecuteQuery(query.ToString(), oracleParameters);
        }


        /// <summary>
        /// Supplies the distinct policy numbers that have claims under one org, application, branch
        /// and sub product, sorted ascending. The SQL is assembled the same way as in
        /// GetClaimProcessingNo.
        /// </summary>
        public DataTable GetFilterPolicyNoForClaimProcessing(CommonParamsDataModel model)
        {
            string talbeName = "TK_CLAIM_INTIMATION_T a";
            StringBuilder tableJoins = new StringBuilder(" where a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID and a.BRANCH_ID=:BRANCH_ID and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            tableJoins.Append(" ORDER BY a.POLICY_NO ");
            var columnName = new StringBuilder("distinct a.POLICY_NO");
            string sqlQuery = new StringBuilder("select ").Append(columnName).Append(" from ").Append(talbeName).Append(" ").Append(tableJoins).ToString();

            return DB.ExecuteQuery(sqlQuery, new OracleParameter[]{
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("APPLICATION_ID", model.AppId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                  });
        }

        /// <summary>
        /// Supplies policy holder names and codes for the filter. The inner join keeps only claims
        /// whose policy_holder is a client of type 'CO'; a claim with no such client contributes
        /// nothing.
        /// </summary>
        public DataTable GetFilterPolicyHolderForClaimProcessing(CommonParamsDataModel model)
        {
            string talbeName = "TK_CLAIM_INTIMATION_T a inner join GLAS_CLIENT_SETUP_T b on a.org_id=b.org_id and a.policy_holder=b.CLIENT_CODE ";
            StringBuilder tableJoins = new StringBuilder(" where a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID and a.BRANCH_ID=:BRANCH_ID and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and b.CLIENT_TYPE='CO' ");
            tableJoins.Append(" ORDER BY B.CLIENT_DESC ");
            var columnName = new StringBuilder("distinct B.CLIENT_DESC,B.CLIENT_CODE ");
            string sqlQuery = new StringBuilder("select ").Append(columnName).Append(" from ").Append(talbeName).Append(" ").Append(tableJoins).ToString();

            return DB.ExecuteQuery(sqlQuery, new OracleParameter[]{
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("APPLICATION_ID", model.AppId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                  });
        }

        /// <summary>
        /// Finds insured members for a policy number pattern as of an event date. It returns the
        /// policy, its holder, the member's item and personal id, a self-relation flag and a
        /// display name built the same way as in GetGHEmployee.
        /// </summary>
        public DataTable GetMemberAgainstPolicy(CommonParamsDataModel model)
        {
            var query = new StringBuilder("select  ");
            query.Append(" distinct b.MASTER_REF_NO,c.CLIENT_DESC,b.PPS_PARTY_CODE, a.ITEM_NO,a.PERSONAL_ID ");
            // IS_SELF_RELATION is 'Y' for the self relation and 'N' otherwise, and null when no
            // relation setup row matches.
            query.Append(" ,(SELECT case when R.SELF_RELATION='Y' THEN 'Y' ELSE 'N' END AS IS_SELF_RELATION FROM GLAS_RELATION_SETUP_T R  ");
            query.Append(" WHERE R.ORG_ID=:RELATION_ORG_ID and r.relation_code=a.relation_code) AS IS_SELF_RELATION ");
            query.Append(" ,(a.PERSONAL_ID||' '||a.FIRST_NAME || ' ' || a.LAST_NAME || '(' ||  a.CNIC_NO || ')' ) as ITEM_NAME  ");
            query.Append(" from GLAS_DOC_INSURED_ITEMS_T a , TK_DOC_HEADER_T b, GLAS_CLIENT_SETUP_T c  ");
            query.Append(" where a.ORG_ID=b.ORG_ID and a.BRANCH_ID=b.BRANCH_ID and a.PRODUCT_CODE=b.PRODUCT_CODE and a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE ");
            query.Append(" and a.TAKAFUL_TYPE=b.TAKAFUL_TYPE and a.DOCUMENT_TYPE=b.DOCUMENT_TYPE and a.DOCUMENT_NO=b.DOCUMENT_NO and a.DOCUMENT_YEAR=b.DOCUMENT_YEAR  and a.RECORD_TYPE=b.RECORD_TYPE");
            query.Append(" and a.BRANCH_ID=b.BRANCH_ID and a.ISSUE_COUNT=b.ISSUE_COUNT AND a.ENDORSEMENT_NO=b.ENDORSEMENT_NO and b.org_id = c.org_id and b.PPS_PARTY_CODE = c.client_code");
            query.Append(" and a.BRANCH_ID=:BRANCH_ID  ");
            query.Append(" and a.ORG_ID=:ORG_ID  ");
            query.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            // The policy number is matched as a substring, so '123' matches any reference
            // containing 123. Oracle treats an empty string as null, so an empty or null PolicyNo
            // yields '%%' and matches every non-null reference.
            query.Append(" and b.MASTER_REF_NO like '%' || :POLICY_NO || '%' ");
            // NVL with '' returns null in Oracle, so this reads as ALTERATION_TYPE 'ALT_ADD' or
            // endorsement 0. That covers members of the original issue plus those added by
            // endorsement, restricted to record type 'O'.
            query.Append(" and (nvl(B.ALTERATION_TYPE,'')='ALT_ADD' OR B.ENDORSEMENT_NO=0)  ");
            query.Append(" AND b.record_type='O'  ");
            // A member qualifies only if effective on or before the event date, and the event must
            // fall between the header's commencement and expiry dates, compared by day through
            // TRUNC. TO_DATE has no format mask, so the string from
            // Convert.ToString(model.EventDate) must parse under the session's date format.
            query.Append(" and trunc(A.EFFECTIVE_DATE)<=TRUNC(TO_DATE(:EFFECTIVE_EVENT_DATE))  ");
            query.Append(" and TRUNC(TO_DATE(:EVENT_DATE)) BETWEEN TRUNC(B.GDH_COMM_DATE) AND TRUNC(B.GDH_EXPIRY_DATE) ");

            // The org id and the event date each appear twice in the SQL, so each occurrence has
            // its own named parameter carrying the same value, listed in placeholder order.
            OracleParameter[] oracleParameters = new OracleParameter[]{
                    new OracleParameter("RELATION_ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("POLICY_NO", model.PolicyNo),
                    new OracleParameter("EFFECTIVE_EVENT_DATE", Convert.ToString(model.EventDate)),
                    new OracleParameter("EVENT_DATE", Convert.ToString(model.EventDate)),
                  };

            return DB.ExecuteQuery(query.ToString(), oracleParameters);
        }

    }

}
