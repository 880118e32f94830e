/*
 * Reads and writes claim records in Oracle tables for a claims module. It looks up the latest
 * claim number, reserve and benefit amounts, and saves outstanding reserves, default attachment
 * rows and per-benefit reserve splits. It also posts accounting matrices for claim events. Some
 * statements run through a caller-supplied OracleCommand, via ExecuteBoundQuery, DB.ExecuteDML or
 * DB.ExecuteQuery, and others through DB.ExecuteQuery with no command. ClaimDistReserve chains
 * several lookups to split the newest reserve across benefits. CallClaimMatrix picks matrices by
 * event and benefit kind, runs them in order and writes the first advice reference back; it and
 * ClaimDistReserve both change fields of the ClaimModel they receive.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Models.GLAS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    /// <summary>
    /// Has no fields, so no state is kept between calls and an instance can be created wherever it
    /// is needed.
    /// </summary>
    public class ClaimUtilityService
    {
        /// <summary>
        /// Returns the highest CLAIM_NO for the model's org, branch and application as text, which
        /// ClaimDistReserve takes as the current claim. MAX over no rows still yields one row
        /// holding NULL, which becomes an empty string, so Rows[0] is always present.
        /// </summary>
        public string GetLastInsertedClaimIntimation(ClaimModel model, OracleCommand command)
        {
            string query = "select max(CLAIM_NO) from TK_CLAIM_INTIMATION_T "
                + "where org_id=:ORG_ID and branch_id=:BRANCH_ID "
                + "and APPLICATION_ID=:APPLICATION_ID ";
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId.ToString()), new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("APPLICATION_ID", model.AppId.ToString()) };

            return ExecuteBoundQuery(query, paramList, command).Rows[0][0].ToString();
        }

        /// <summary>
        /// Runs a select through the caller's command and returns its rows in a new DataTable.
        /// Bind-by-name is switched on so placeholders match by name whatever the array order. The
        /// prior setting and an empty parameter list are restored in finally, even when Fill
        /// throws, so later statements on the same command start without these parameters.
        /// CommandText is left holding this query.
        /// </summary>
        private static DataTable ExecuteBoundQuery(string query, OracleParameter[] paramList, OracleCommand command)
        {
            bool bindByName = command.BindByName;
            command.CommandText = query;
            command.BindByName = true;
            command.Parameters.Clear();
            command.Parameters.AddRange(paramList);
            try
            {
                DataTable dt = new DataTable();
                OracleDataAdapter adapter = new OracleDataAdapter(command);
                adapter.Fill(dt);
                return dt;
            }
            finally
            {
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }
        /// <summary>
        /// Returns the highest RESERVE_ID for the claim, with the MAX passed through DBSyntax.NVL
        /// and a default of 0 for a claim without reserve rows. orgId goes through Convert.ToInt32,
        /// so a non-numeric value throws FormatException before the query runs. SaveOSReserve adds
        /// 1 to get the next id, while ClaimDistReserve uses the value as is to read the newest
        /// reserve.
        /// </summary>
        public int GetLastInsertedOSReserveId(string orgId, string branchId, string subProductCode, string claimIntimationNumber, OracleCommand command)
        {
            string query = "select " + DBSyntax.NVL + "(MAX(RESERVE_ID), 0) from TK_CLAIM_RESERVE_T where ORG_ID=:ORG_ID "
                         + "and BRANCH_ID=:BRANCH_ID "
                         + "and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE "
                         + "and CLAIM_NO=:CLAIM_NO ";
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", Convert.ToInt32(orgId)), new OracleParameter("BRANCH_ID", branchId),
                new OracleParameter("SUB_PRODUCT_CODE", subProductCode), new OracleParameter("CLAIM_NO", claimIntimationNumber) };

            return Convert.ToInt32(ExecuteBoundQuery(query, paramList, command).Rows[0][0].ToString());
        }

        /// <summary>
        /// Reads the claim amount rounding setting for a sub product and application. NVL turns a
        /// null setting into 0, a missing configuration row also gives 0, and the query runs
        /// through DB.ExecuteQuery with no command.
        /// </summary>
        public int GetClaimAmountRounding(int OrgId, int SubProductCode, int ApplicationId)
        {
            StringBuilder SQl = new StringBuilder(" select nvl(CLAIM_AMOUNT_ROUNDING,0) from GLAS_SUB_PROD_OTHER_CONF_T where ORG_ID=:ORG_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND APPLICATION_ID=:APPLICATION_ID");
            OracleParameter[] ColParam = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("SUB_PRODUCT_CODE", SubProductCode), new OracleParameter("APPLICATION_ID", ApplicationId) };
            DataTable dtClmRnd = DB.ExecuteQuery(SQl.ToString(), ColParam);
            if (dtClmRnd.Rows.Count > 0)
            {
                return Convert.ToInt32(dtClmRnd.Rows[0][0].ToString());
            }
            return 0;
        }

        /// <summary>
        /// Returns every benefit row of the claim regardless of status, as BENEFIT_CODE then
        /// CLAIM_AMOUNT. GetTotalBenefitClaimAmount reads column 1 and ClaimDistReserve reads
        /// column 0, so the select list order must stay as it is. CLAIM_YEAR is not part of the
        /// filter.
        /// </summary>
        public DataRowCollection GetLastInsertedClaimBenefits(ClaimModel claimModel, OracleCommand command)
        {
            string query = "select BENEFIT_CODE, CLAIM_AMOUNT from TK_CLAIM_BENEFITS_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID"
                          + " and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and CLAIM_NO=:CLAIM_NO ";
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", claimModel.OrgId), new OracleParameter("BRANCH_ID", claimModel.BranchId.ToString()),
                new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode), new OracleParameter("CLAIM_NO", claimModel.ClaimNo) };

            return ExecuteBoundQuery(query, paramList, command).Rows;
        }

        /// <summary>
        /// Sums the CLAIM_AMOUNT column of rows from GetLastInsertedClaimBenefits, and an empty
        /// collection gives 0. Example: rows (10, 300) and (20, 700) give 1000.
        /// </summary>
        public int GetTotalBenefitClaimAmount(DataRowCollection rows)
        {
            int claimAmount = 0;
            if (rows.Count > 0)
            {
                foreach (DataRow row in rows)
                {
                    // Each amount goes through its string form and Convert.ToInt32, so a NULL
                    // amount (empty string) or one with a fractional part such as 250.5 throws
                    // FormatException.
                    claimAmount += Convert.ToInt32(row.ItemArray[1].ToString());
                }
            }

            return claimAmount;
        }

        /// <summary>
        /// Copies every default document requirement for the model's loss type into TableName, one
        /// pending attachment row each, stamped with the current user and the database's current
        /// date. When no default is mapped, nothing is written. TableName is spliced into the SQL
        /// text, so it must name a table with the listed columns.
        /// </summary>
        public void SaveRequiredAttachments(ClaimIntimationDataModel model, OracleCommand command, string TableName)
        {
            string query = "select  DOC_REQUIREMENT_CODE from LT_DOCUMENT_REQUIREMENT_MAP_T where ORG_ID=:ORG_ID "
                          + "AND LOSS_TYPE_CODE=:LOSS_TYPE_CODE AND APPLICATION_ID=:APPLICATION_ID and is_default='Y'";
            OracleParameter[] selectParams = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId.ToString()), new OracleParameter("LOSS_TYPE_CODE", model.LOSS_TYPE.ToString()),
                new OracleParameter("APPLICATION_ID", model.AppId.ToString()) };
            // The select goes through ExecuteBoundQuery, which clears its parameters afterwards,
            // so the inserts that follow on the same command start with an empty parameter list.
            DataTable dt = ExecuteBoundQuery(query, selectParams, command);

            foreach (DataRow row in dt.Rows)
            {
                // The statement is rebuilt on each pass, and only ATTACHMENT_CODE changes between
                // rows. STATUS is fixed at 'P' in the SQL text rather than bound.
                query = "insert into " + TableName + " (ORG_ID,BRANCH_ID,SUB_PRODUCT_CODE,CLAIM_NO,APPLICATION_ID,ATTACHMENT_CODE,STATUS,CREATED_BY,CREATION_DATE,CLAIM_YEAR) VALUES(";
                query += ":ORG_ID,:BRANCH_ID,:SUB_PRODUCT_CODE,:CLAIM_NO,:APPLICATION_ID,:ATTACHMENT_CODE";
                query += ",'P' ,:CREATED_BY," + DBSyntax.GetSysdateSyntax() + ",:CLAIM_YEAR)";

                OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode), new OracleParameter("CLAIM_NO", model.ClaimNo), new OracleParameter("APPLICATION_ID", model.AppId),
                    new OracleParameter("ATTACHMENT_CODE", row["DOC_REQUIREMENT_CODE"]), new OracleParameter("CREATED_BY", UserGlobals.GetUserName()), new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR) };

                DB.ExecuteDML(query, paramList, command);
            }
        }
        /// <summary>
        /// Sums claim amounts of the claim's benefits whose status is neither 'C' nor 'D', so it
        /// can be lower than the GetTotalBenefitClaimAmount total, which counts every row. The
        /// amount passes through DBSyntax.NVL with 0 before it is summed.
        /// </summary>
        public int GetClaimAmountOfAllApprovedBenefits(ClaimModel model, OracleCommand command)
        {
            string query = "select sum(" + DBSyntax.NVL + "(CLAIM_AMOUNT,0)) CLAIM_AMOUNT from TK_CLAIM_BENEFITS_T WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO and CLAIM_BENEFIT_STATUS<>'C' AND CLAIM_BENEFIT_STATUS<>'D'  ";
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode), new OracleParameter("CLAIM_NO", model.ClaimNo) };
            DataTable dt = DB.ExecuteQuery(query, paramList);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().ToInt32();
            }

            return 0;

        }

        /// <summary>
        /// Returns RESERVE_AMOUNT for one reserve id of the claim, or 0 when no such row exists.
        /// ClaimDistReserve passes the newest id, so a claim without reserves (id 0) reads 0 here.
        /// </summary>
        public int GetReserveAmount(int orgId, string branchId, string subProductCode, string claimNo, int reserveId, OracleCommand command)
        {
            string query = "select RESERVE_AMOUNT from TK_CLAIM_RESERVE_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID "
                         + "and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and RESERVE_ID=:RESERVE_ID and CLAIM_NO=:CLAIM_NO ";
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", orgId), new OracleParameter("BRANCH_ID", branchId),
                new OracleParameter("SUB_PRODUCT_CODE", subProductCode), new OracleParameter("RESERVE_ID", reserveId), new OracleParameter("CLAIM_NO", claimNo) };
            DataTable dt = DB.ExecuteQuery(query, paramList);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().ToInt32();
            }

            return 0;
        }

        /// <summary>
        /// Returns CLAIM_AMOUNT of one benefit of the claim, or 0 when the benefit row is missing.
        /// If several rows match the filter, the first one returned is used.
        /// </summary>
        public int GetBenefitClaimAmount(int orgId, string branchId, string subProductCode, string claimNo, int benefitCode, OracleCommand command)
        {
            string query = "select CLAIM_AMOUNT from TK_CLAIM_BENEFITS_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID "
                         + "and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and CLAIM_NO=:CLAIM_NO and BENEFIT_CODE=:BENEFIT_CODE";
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", orgId), new OracleParameter("BRANCH_ID", branchId),
                new OracleParameter("SUB_PRODUCT_CODE", subProductCode), new OracleParameter("CLAIM_NO", claimNo), new OracleParameter("BENEFIT_CODE", benefitCode) };
            DataTable dt = DB.ExecuteQuery(query, paramList);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().ToInt32();
            }

            return 0;
        }
        /// <summary>
        /// Adds a new outstanding reserve row for the model's benefit, numbered one past the
        /// claim's highest RESERVE_ID. For example, existing ids 1 and 2 give 3, and a claim with
        /// none gets 1. The reserve amount is the model's SumInsuredAmount, and both POST_BY and
        /// CREATED_BY are the current user name.
        /// </summary>
        public void SaveOSReserve(ClaimModel model, OracleCommand command)
        {
            string query = string.Empty;
            // The id is read through the same command before the insert, so a reserve added
            // earlier on this command counts toward the maximum.
            int reserveId = GetLastInsertedOSReserveId(model.OrgId.ToString() ?? "", model.BranchId.ToString() ?? "", model.SubProductCode, model.ClaimNo, command) + 1;

            query = "insert into TK_CLAIM_RESERVE_T(ORG_ID";
            query += ",BRANCH_ID";
            query += ",SUB_PRODUCT_CODE";
            query += ",CLAIM_NO";
            query += ",RESERVE_ID";
            query += ",RESERVE_AMOUNT";
            query += ",BENEFIT_CODE";
            query += ",RESERVE_TYPE,POST_TAG,POST_BY,POST_DATE,RESERVE_DATE";
            query += ",APPLICATION_ID";
            query += ",CREATION_DATE";
            query += ",CREATED_BY) ";
            query += "values(:ORG_ID";
            query += ",:BRANCH_ID";
            query += ",:SUB_PRODUCT_CODE";
            query += ",:CLAIM_NO";
            query += ",:RESERVE_ID";
            query += ",:RESERVE_AMOUNT";
            query += ",:BENEFIT_CODE";

            // New reserves are inserted with RESERVE_TYPE 1 and POST_TAG 'P'. REPORTING_DATE must
            // be in DateFormats.DD_MM_YYYY form for to_date to accept it.
            query += ",1,'P',:POST_BY," + DBSyntax.GetSysdateSyntax()

                    + ",to_date(:RESERVE_DATE,'" + DateFormats.DD_MM_YYYY + "')";

            query += ",:APPLICATION_ID";
            // CREATION_DATE, like POST_DATE, comes from the database's current date, not from the
            // model.
            query += "," + DBSyntax.GetSysdateSyntax();
            query += ",:CREATED_BY)";

            // Values are listed in the same order as the placeholders in the statement above.
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode), new OracleParameter("CLAIM_NO", model.ClaimNo), new OracleParameter("RESERVE_ID", reserveId),
                new OracleParameter("RESERVE_AMOUNT", model.SumInsuredAmount.ToString()), new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE.ToString()),
                new OracleParameter("POST_BY", UserGlobals.GetUserName()), new OracleParameter("RESERVE_DATE", model.REPORTING_DATE),
                new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("CREATED_BY", UserGlobals.GetUserName()) };

            DB.ExecuteDML(query, paramList, command);
        }
        /// <summary>
        /// Returns the claim's REPORTING_DATE as text in DateFormats.DD_MM_YYYY, the same mask
        /// SaveOSReserve's to_date expects for RESERVE_DATE. Rows[0] throws
        /// IndexOutOfRangeException when no intimation row matches, and a null date comes back as
        /// an empty string.
        /// </summary>
        public string GetClaimIntimationDate(ClaimModel model, OracleCommand command)
        {
            string query = "select to_char(REPORTING_DATE,'" + DateFormats.DD_MM_YYYY + "') FROM TK_CLAIM_INTIMATION_T "
                + "where ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID "
                + "AND CLAIM_NO=:CLAIM_NO AND APPLICATION_ID=:APPLICATION_ID";
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("CLAIM_NO", model.ClaimNo), new OracleParameter("APPLICATION_ID", model.AppId) };

            return DB.ExecuteQuery(query, paramList).Rows[0][0].ToString();
        }
        /// <summary>
        /// Maps a claim event constant to the activity label that CallClaimMatrix puts on the
        /// posting model, and any event not listed gives an empty string. The labels are returned
        /// exactly as spelled here, so any comparison against them must use the same spelling.
        /// </summary>
        public string ClaimEventName(int ClaimEvent)
        {
            string claimEvnet = "";

            if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_INTIMATION)
                claimEvnet = "Intimation";
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_SETTLEMENT_POST)
                claimEvnet = "Settlement";
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_SETTLEMENT_REVERSE)
                claimEvnet = "SettlementReverse";
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_POST)
                claimEvnet = "Reibmrusement";
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_REVERSE)
                claimEvnet = "ReibmrusementReverse";
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_REJECTION)
                claimEvnet = "Rejected";

            return claimEvnet;
        }

        /// <summary>
        /// Returns true when a benefit setup row for the benefit has ANNUITY_TAG 'Y'; a missing row
        /// or any other tag gives false. CallClaimMatrix reads ANNUITY_TAG from its joined policy
        /// query and does not call this method.
        /// </summary>
        public bool IsAnnuityBenefit(int OrgId, int BenefitCode, int AppId)
        {
            StringBuilder Sql = new StringBuilder("SELECT * FROM GLAS_BENEFIT_SETUP_T WHERE ORG_ID=:ORG_ID AND BENEFIT_CODE=:BENEFIT_CODE AND APPLICATION_ID=:APPLICATION_ID AND ANNUITY_TAG='Y'");
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("BENEFIT_CODE", BenefitCode), new OracleParameter("APPLICATION_ID", AppId) };
            DataTable dt = DB.ExecuteQuery(Sql.ToString(), paramList);
            if (dt.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Posts accounting for one claim event on one benefit. It loads the benefit's policy and
        /// setup details, works out whether the loss type is a death and whether the benefit is an
        /// annuity, and selects the matching matrices. It then calls each through
        /// DocHeaderUtility.CallMatrix in EXECUTION_ORDER. Only the first matrix's advice is
        /// written back, so when no matrix matches, no advice reference is saved.
        /// </summary>
        public void CallClaimMatrix(ClaimModel claimModel, int ClaimEvent, OracleCommand command)
        {
            DataTable dtMatrixs = new DataTable();
            DataTable dtPolicy = new DataTable();
            // Only the first row is used from here on, and an empty result makes Rows[0] throw
            // IndexOutOfRangeException before anything is posted.
            dtPolicy = GetPolicyDetailAgainstClaimBenefits(claimModel, command);
            // LOSS_TYPE_CODE is written into the caller's model before the death check, so
            // IsDeathBenefit sees the loss type of this claim's benefit.
            claimModel.LOSS_TYPE_CODE = Convert.ToInt32(dtPolicy.Rows[0]["LOSS_TYPE"].ToString());
            bool IsDeathBenefit = ClaimRegistrationUtility.IsDeathBenefit(claimModel.OrgId, claimModel.AppId, claimModel.LOSS_TYPE_CODE);
            // A null or empty tag, or any value other than 'Y', leaves the benefit treated as
            // non-annuity.
            bool IsAnnuityBenefit = false;
            if (!string.IsNullOrEmpty(dtPolicy.Rows[0]["ANNUITY_TAG"].ToString()))
            {
                if (dtPolicy.Rows[0]["ANNUITY_TAG"].ToString() == "Y")
                    IsAnnuityBenefit = true;
            }
            // GetMatrixesAgainstEvent gives annuity precedence over death, so a benefit flagged
            // both ways gets the annuity matrices.
            dtMatrixs = GetMatrixesAgainstEvent(claimModel.OrgId, ClaimEvent, IsDeathBenefit, IsAnnuityBenefit);
            claimModel.TREATY_CODE = dtPolicy.Rows[0]["TREATY_CODE"].ToString().ToInt32();
            string DocRefNo = dtPolicy.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
            string GLRefNo = dtPolicy.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
            // Loads the document header for the policy's 'O' record. Its GLClaimRegNo is then
            // replaced with the claim reference from the policy query, and the same document
            // reference goes to every matrix call.
            DocumentHeaderModel doc = new InsuredItemsUploadService().GetDocObj(claimModel.OrgId, claimModel.BranchId, DocRefNo, "O", command, false, 0);
            doc.GLClaimRegNo = dtPolicy.Rows[0]["CLAIM_REFERENCE_NO"].ToString();
            PostingDataModel insmod = new PostingDataModel();
            insmod.ORG_ID = claimModel.OrgId;
            insmod.BRANCH_ID = claimModel.BranchId;
            insmod.Activity = ClaimEventName(ClaimEvent);
            insmod.Benefit = dtPolicy.Rows[0]["BENEFIT_DESC"].ToString();
            // REF_NO carries the same claim reference that is copied into
            // claimModel.ClaimRegistrationNo below. COLS and VALS are set to empty arrays rather
            // than left null.
            insmod.REF_NO = "Claim Registration No. " + doc.GLClaimRegNo;
            insmod.MODULE_CODE = ProjectGlobalValues.MODULE_GL_CLAIM;
            insmod.COLS = new string[] { };
            insmod.VALS = new string[] { };
            claimModel.ClaimRegistrationNo = doc.GLClaimRegNo;
            int i = 0;
            // The counter makes only the first pass update the advice number. Later matrices still
            // run, but the advice models they return are not kept.
            foreach (DataRow dr in dtMatrixs.Rows)
            {
                AdviceHeaderModel tmpModel = DocHeaderUtility.CallMatrix(insmod, claimModel, dr["MATRIX_ID"].ToString(), command, DocRefNo);
                if (i == 0) UpdateAdviceNumberForClaim(tmpModel, claimModel, ClaimEvent, command);
                i++;
            }
        }
        /// <summary>
        /// Stores the advice reference of a posted matrix on the claim row for the event. The
        /// reference joins OrgId, BranchId, ADVICE_TYPE, FISCAL_YEAR and ADVICE_NO with '~'; for
        /// example OrgId 1, BranchId 3, type A, fiscal year 7 and advice 45 give 1~3~A~7~45.
        /// </summary>
        public void UpdateAdviceNumberForClaim(AdviceHeaderModel adviceModel, ClaimModel modal, int ClaimEvent, OracleCommand command)
        {
            List<OracleParameter> paramList = new List<OracleParameter>();
            string AdviceRefNo = adviceModel.OrgId.ToString()
                          + "~" + adviceModel.BranchId.ToString()
                          + "~" + adviceModel.ADVICE_TYPE
                          + "~" + adviceModel.FISCAL_YEAR
                          + "~" + adviceModel.ADVICE_NO;

            StringBuilder Sql = new StringBuilder(" WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            Sql.Append(" AND CLAIM_NO =:CLAIM_NO AND CLAIM_YEAR =:CLAIM_YEAR AND APPLICATION_ID =:APPLICATION_ID  AND BENEFIT_CODE =:BENEFIT_CODE");
            // The event picks the table. Intimation and rejection use TK_CLAIM_BENEFITS_T,
            // settlement post and reverse use TK_CLAIM_SETTLEMENT_T, and investigator post and
            // reverse use TK_INVEST_REIMBURSEMENT_T. Intimation and post events write
            // ADVICE_REFERENCE_NO, while rejection and reverse events write
            // REV_ADVICE_REFERENCE_NO, always bound under the one name ADVICE_REFERENCE_NO.
            StringBuilder sqlUpdate = new StringBuilder("");
            // Intimation
            if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_INTIMATION)
            {
                paramList.Add(new OracleParameter("ADVICE_REFERENCE_NO", AdviceRefNo));
                sqlUpdate = new StringBuilder("UPDATE TK_CLAIM_BENEFITS_T SET ADVICE_REFERENCE_NO=:ADVICE_REFERENCE_NO");
            }// Rejection
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_REJECTION)
            {
                paramList.Add(new OracleParameter("ADVICE_REFERENCE_NO", AdviceRefNo));
                sqlUpdate = new StringBuilder("UPDATE TK_CLAIM_BENEFITS_T SET REV_ADVICE_REFERENCE_NO=:ADVICE_REFERENCE_NO");
            }//Settlement
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_SETTLEMENT_POST)
            {
                paramList.Add(new OracleParameter("ADVICE_REFERENCE_NO", AdviceRefNo));
                sqlUpdate = new StringBuilder("UPDATE TK_CLAIM_SETTLEMENT_T SET ADVICE_REFERENCE_NO=:ADVICE_REFERENCE_NO");
            }
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_SETTLEMENT_REVERSE)
            {
                paramList.Add(new OracleParameter("ADVICE_REFERENCE_NO", AdviceRefNo));
                sqlUpdate = new StringBuilder("UPDATE TK_CLAIM_SETTLEMENT_T SET REV_ADVICE_REFERENCE_NO=:ADVICE_REFERENCE_NO");
            }
            //Settlement reimbursments
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_POST)
            {
                paramList.Add(new OracleParameter("ADVICE_REFERENCE_NO", AdviceRefNo));
                sqlUpdate = new StringBuilder("UPDATE TK_INVEST_REIMBURSEMENT_T SET ADVICE_REFERENCE_NO=:ADVICE_REFERENCE_NO");
            }
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_REVERSE)
            {
                paramList.Add(new OracleParameter("ADVICE_REFERENCE_NO", AdviceRefNo));
                sqlUpdate = new StringBuilder("UPDATE TK_INVEST_REIMBURSEMENT_T SET REV_ADVICE_REFERENCE_NO=:ADVICE_REFERENCE_NO");
            }
            // Parameters are appended in the order their placeholders appear: the SET value first,
            // then the model's WHERE values, then the event-specific keys. The list therefore
            // matches whether it is bound by name or by position.
            foreach (OracleParameter op in modal.GetWhereParamsWithBenefits) paramList.Add(op);
            // Settlement rows are further keyed by assessment and settlement, and reimbursement
            // rows by assessment, serial and investigator. Benefit-table events use only the base
            // filter.
            if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_SETTLEMENT_POST || ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_SETTLEMENT_REVERSE)
            {
                paramList.Add(new OracleParameter("ASSESSMENT_ID", modal.ASSESSMENT_ID));
                paramList.Add(new OracleParameter("SETTLEMENT_ID", modal.SETTLEMENT_ID));
                Sql.Append(" AND ASSESSMENT_ID=:ASSESSMENT_ID AND SETTLEMENT_ID=:SETTLEMENT_ID");
            }
            else if (ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_POST || ClaimEvent == ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_REVERSE)
            {
                paramList.Add(new OracleParameter("ASSESSMENT_ID", modal.ASSESSMENT_ID));
                paramList.Add(new OracleParameter("SERIAL_CODE", modal.SERIAL_CODE));
                paramList.Add(new OracleParameter("INVESTIGATOR_CODE", modal.INVESTIGATOR_CODE));
                Sql.Append(" AND ASSESSMENT_ID=:ASSESSMENT_ID AND SERIAL_CODE=:SERIAL_CODE AND INVESTIGATOR_CODE=:INVESTIGATOR_CODE");
            }

            // The shared WHERE text goes after the chosen UPDATE ... SET clause to form the full
            // statement.
            sqlUpdate.Append(Sql);


            DB.ExecuteDML(sqlUpdate.ToString(), paramList.ToArray(), command);
        }

        /// <summary>
        /// Sets each matching row of TableName to the issue_count of the policy's endorsement-0
        /// document header whose commencement-to-expiry span contains the row's event_date,
        /// compared by day. The rows to update are picked by model.GetWhereParams, turned into a
        /// WHERE on alias a. When no header matches, the subquery gives NULL and issue_count
        /// becomes NULL. When more than one matches, Oracle raises a single-row subquery error.
        /// </summary>
        public void UpdateIssueCount(string TableName, ClaimRegistrationDataModel model, OracleCommand command)
        {
            StringBuilder Sql = new StringBuilder("update ").Append(TableName).Append(" a set a.issue_count=(select b.issue_count from tk_doc_header_t b where ");
            Sql.Append("  a.org_id=b.org_id AND A.APPLICATION_ID=B.APPLICATION_ID AND A.SUB_PRODUCT_CODE=B.SUB_PRODUCT_CODE and a.branch_id=b.branch_id and b.master_ref_no=a.policy_no and trunc(a.event_date) BETWEEN TRUNC(b.GDH_COMM_DATE) AND TRUNC(b.GDH_EXPIRY_DATE) and b.endorsement_no=0)");
            Sql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            DB.ExecuteDML(Sql.ToString(), model.GetWhereParams, command);

        }

        /// <summary>
        /// Returns the issue_count of the policy's endorsement-0 header whose cover span contains
        /// EventDate, or 0 when no header matches or the count is null; if several match, the first
        /// row is used. EventDate must be text in 'dd-Mon-yyyy' form, such as
        /// ParseDateStringToDbDFormat returns.
        /// </summary>
        public int GetPolicyIssueCount(int OrgId, int BranchId, int AppId, string SubProductCode, string PolicyNo, string EventDate)
        {
            StringBuilder Sql = new StringBuilder("select b.issue_count from tk_doc_header_t b where ");
            Sql.Append("  b.org_id=:ORG_ID and b.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND B.APPLICATION_ID=:APPLICATION_ID");
            Sql.Append(" AND  b.branch_id=:BRANCH_ID and b.master_ref_no=:MASTER_REF_NO and trunc(to_date(:EVENT_DATE,'dd-Mon-yyyy')) BETWEEN TRUNC(b.GDH_COMM_DATE) AND TRUNC(b.GDH_EXPIRY_DATE) and b.endorsement_no=0");

            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
            new OracleParameter("SUB_PRODUCT_CODE",SubProductCode),new OracleParameter("APPLICATION_ID",AppId),new OracleParameter("BRANCH_ID",BranchId),
            new OracleParameter("MASTER_REF_NO",PolicyNo),new OracleParameter("EVENT_DATE",EventDate)};
            DataTable dt = DB.ExecuteQuery(Sql.ToString(), paramList);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    return Convert.ToInt32(dt.Rows[0][0].ToString());
                else return 0;
            }
            return 0;
        }

        /// <summary>
        /// Returns MATRIX_ID values mapped to the event for the org, sorted by EXECUTION_ORDER.
        /// CallClaimMatrix runs them in that order and takes the advice from the first one.
        /// </summary>
        public DataTable GetMatrixesAgainstEvent(int OrgId, int ClaimEvent, bool IsDeath, bool IsAnnuity)
        {

            // OrgId and ClaimEvent are ints written into the SQL text as literals, not bound, and
            // the query runs with no command.
            StringBuilder Sql = new StringBuilder("select MATRIX_ID from CLAIM_EVENT_MATRIX_MAPPING_T where ORG_ID=").Append(OrgId).Append(" AND EVENT_ID=").Append(ClaimEvent);

            // Investigator events skip the tag filters, so every matrix mapped to them is
            // returned. Other events get exactly one filter: annuity first, then death, otherwise
            // both tags must be 'N'.
            if (ClaimEvent != ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_POST && ClaimEvent != ProjectGlobalValues.CLAIM_EVENT_INVESTIGATOR_REVERSE)
            {
                if (IsAnnuity)
                    Sql.Append(" AND ANNUITY_TAG='Y'");
                else if (IsDeath)
                    Sql.Append(" AND DEATH_TAG='Y'");
                else
                    Sql.Append(" AND DEATH_TAG='N'  AND ANNUITY_TAG='N'");
            }

            Sql.Append(" order by EXECUTION_ORDER ASC");

            return DB.ExecuteQuery(Sql.ToString());
        }
        /// <summary>
        /// Joins the claim's benefit row to its benefit setup, its intimation and the policy
        /// document header, for one benefit and claim year. The WHERE conditions on c require an
        /// 'O' header with endorsement 0 for the application, so a benefit without one returns no
        /// rows even though the joins are LEFT joins. CallClaimMatrix reads LOSS_TYPE, ANNUITY_TAG,
        /// TREATY_CODE, GDH_DOC_REFERENCE_NO, CLAIM_REFERENCE_NO and BENEFIT_DESC from this result
        /// by name.
        /// </summary>
        public DataTable GetPolicyDetailAgainstClaimBenefits(ClaimModel claimModel, OracleCommand command)
        {
            StringBuilder Sql = new StringBuilder("select * from tk_claim_benefits_t ben \r\n "
            + "            LEFT JOIN GLAS_BENEFIT_SETUP_T BB ON (BEN.ORG_ID=BB.ORG_ID AND BEN.APPLICATION_ID=BB.APPLICATION_ID AND BEN.BENEFIT_CODE=BB.BENEFIT_CODE)  \r\n"
            +
            "            left join TK_CLAIM_INTIMATION_T b on ben.org_id=b.org_id and ben.branch_id=b.branch_id and ben.sub_product_code=b.sub_product_code and ben.claim_no=b.claim_no and b.claim_year=ben.claim_year\r\n"
            + "            left join tk_doc_header_t c on b.policy_no=c.master_ref_no and b.org_id=c.org_id and b.application_id=c.application_id\r\n"
            + "            where ben.ORG_ID=:ORG_ID AND ben.BRANCH_ID=:BRANCH_ID "
            + "            and ben.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE\r\n"
            + "            and ben.CLAIM_NO=:CLAIM_NO and c.endorsement_no=0 and c.record_type='O' and c.APPLICATION_ID=:APPLICATION_ID  "
            + "AND ben.BENEFIT_CODE=:BENEFIT_CODE and ben.CLAIM_YEAR=:CLAIM_YEAR");
            // ExecuteBoundQuery binds by name, so the array order need not follow the placeholder
            // order.
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", claimModel.OrgId.ToString()), new OracleParameter("BRANCH_ID", claimModel.BranchId),
                new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode), new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                new OracleParameter("APPLICATION_ID", claimModel.AppId.ToString()), new OracleParameter("BENEFIT_CODE", claimModel.BENEFIT_CODE.ToString()),
                new OracleParameter("CLAIM_YEAR", claimModel.CLAIM_YEAR) };
            return ExecuteBoundQuery(Sql.ToString(), paramList, command);
        }
        /// <summary>
        /// Like GetPolicyDetailAgainstClaimBenefits, but driven from the assessment table, with the
        /// benefit row reached by a LEFT join on the assessment's benefit code. It does not filter
        /// by claim year.
        /// </summary>
        public DataTable GetPolicyDetailAgainstClaimAssessment(ClaimModel claimModel, OracleCommand command)
        {
            StringBuilder Sql = new StringBuilder("select * from TK_CLAIM_ASSESSMENT_T a\r\n"
            +
            "            left join tk_claim_benefits_t ben on (a.ORG_ID=ben.ORG_ID AND a.BRANCH_ID=ben.BRANCH_ID AND A.SUB_PRODUCT_CODE=BEN.SUB_PRODUCT_CODE AND A.APPLICATION_ID=BEN.APPLICATION_ID AND A.CLAIM_NO=BEN.CLAIM_NO  and a.benefit_code=ben.BENEFIT_CODE)\r\n"
            + "             LEFT JOIN GLAS_BENEFIT_SETUP_T BB ON (BEN.ORG_ID=BB.ORG_ID AND BEN.APPLICATION_ID=BB.APPLICATION_ID AND BEN.BENEFIT_CODE=BB.BENEFIT_CODE)  \r\n"
            +
            "            left join TK_CLAIM_INTIMATION_T b on a.org_id=b.org_id and a.branch_id=b.branch_id and a.sub_product_code=b.sub_product_code and a.claim_no=b.claim_no\r\n"
            + "            left join tk_doc_header_t c on b.policy_no=c.master_ref_no and b.org_id=c.org_id and b.application_id=c.application_id\r\n"
            + "            where a.ORG_ID=:ORG_ID AND a.BRANCH_ID=:BRANCH_ID "
            + "            and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE\r\n"
            + "            and a.CLAIM_NO=:CLAIM_NO and c.endorsement_no=0 and c.record_type='O' and c.APPLICATION_ID=:APPLICATION_ID  "
            + "AND A.BENEFIT_CODE=:BENEFIT_CODE");
            // A nonzero ASSESSMENT_ID selects that assessment, appended as a literal. Zero selects
            // every assessment of the benefit with status 'A'.
            if (claimModel.ASSESSMENT_ID != 0)
                Sql.Append("  AND A.ASSESSMENT_ID=").Append(claimModel.ASSESSMENT_ID);
            else
                Sql.Append(" AND A. ASSESSMENT_STATUS in ('A') ");

            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", claimModel.OrgId.ToString()), new OracleParameter("BRANCH_ID", claimModel.BranchId),
                new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode), new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                new OracleParameter("APPLICATION_ID", claimModel.AppId.ToString()), new OracleParameter("BENEFIT_CODE", claimModel.BENEFIT_CODE.ToString()) };
            return ExecuteBoundQuery(Sql.ToString(), paramList, command);
        }
        /// <summary>
        /// Returns true only when the sub product's CREDIT_SHIELD flag is 'Y'. A null flag is read
        /// as 'N', and a missing setup row also gives false.
        /// </summary>
        public bool IsCreditShield(ClaimModel model)
        {
            string query = "select nvl(CREDIT_SHIELD,'N') CREDIT_SHIELD from GLAS_SUB_PRODUCT_SETUP_T where ORG_ID = :ORG_ID and MAIN_PRODUCT_CODE= :MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };
            DataTable dt = DB.ExecuteQuery(query, paramList);

            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "Y")
                    return true;
                else
                    return false;
            }

            return false;

        }

        /// <summary>
        /// Returns one row with the approved sum assured and its split into retention, quota share
        /// and the remainder, for one insured item, benefit and policy on the event date. The inner
        /// union adds regular benefit totals to underwriting-alteration totals, and the outer
        /// select rounds each sum to two places. Example: sum assured 1000, retention 600 and quota
        /// share 300 give APPROVED_SA 1000 and EXCESS_SA 100. With no matching rows, the NVLs make
        /// every column 0.
        /// </summary>
        public DataTable GetClaimBreakUp(ClaimModel model)
        {
            // For credit-shield products, both halves join TK_DOC_HEADER_MONTH_T and keep only
            // open months whose span contains the event date.
            bool isCreditShield = IsCreditShield(model);
            StringBuilder SQL = new StringBuilder(@"SELECT ROUND (NVL (SUM (NVL (sum_assured, 0)), 0), 2) APPROVED_SA,
       ROUND(NVL(SUM(NVL(RETENTION_SA, 0)), 0), 2) RETENTION_SA,
       ROUND(NVL(SUM(NVL(QUOTA_SHARE_SA, 0)), 0), 2) QUOTA_SHARE_SA,
       ROUND(NVL(SUM(NVL(sum_assured, 0)), 0), 2) -
       ROUND(NVL(SUM(NVL(RETENTION_SA, 0)), 0), 2) -
       ROUND(NVL(SUM(NVL(QUOTA_SHARE_SA, 0)), 0), 2) EXCESS_SA
  FROM(SELECT SUM(NVL(i.sum_assured, 0)) sum_assured,
               SUM(NVL(i.RETENTION_SA, 0)) RETENTION_SA,
               SUM(NVL(i.QUOTA_SHARE_SA, 0)) QUOTA_SHARE_SA
          FROM GLAS_DOC_INSURED_BENEFIT_T i
               INNER JOIN GLAS_DOC_INSURED_ITEMS_T p
                  ON(i.ORG_ID = P.ORG_ID
                      AND p.BRANCH_ID = i.BRANCH_ID
                      AND p.product_code = i.product_code
                      AND p.sub_product_code = i.sub_product_code
                      AND p.takaful_type = i.takaful_type
                      AND P.document_type = i.document_type
                      AND p.record_type = i.record_type
                      AND p.document_no = i.document_no
                      AND p.document_year = i.document_year
                      AND p.issue_count = i.issue_count
                      AND p.endorsement_no = i.endorsement_no
                      AND p.application_id = i.application_id
                      AND P.ITEM_NO = i.ITEM_NO)
               INNER JOIN tk_doc_header_t h
                  ON(i.ORG_ID = h.ORG_ID
                      AND i.BRANCH_ID = h.BRANCH_ID
                      AND i.PRODUCT_CODE = h.PRODUCT_CODE
                      AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE
                      AND i.TAKAFUL_TYPE = h.TAKAFUL_TYPE
                      AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE
                      AND i.DOCUMENT_NO = h.DOCUMENT_NO
                      AND i.RECORD_TYPE = h.RECORD_TYPE
                      AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR
                      AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO
                      AND i.ISSUE_COUNT = h.ISSUE_COUNT
                      AND i.APPLICATION_ID = h.APPLICATION_ID)");
            if (isCreditShield)
            {
                SQL.Append(@"                INNER JOIN TK_DOC_HEADER_MONTH_T M 
                ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND  
                m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE  
                AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID) ");
            }
            // The CASE leaves out headers of record type 'P' and 'O' headers with a FINANCIAL
            // alteration, and the next condition drops ALT_UNDWT and ALT_NF. ALT_UNDWT amounts
            // come from the second half of the union instead. EVENT_DATE must be DD/MM/YYYY text
            // here, unlike the dd-Mon-yyyy mask in GetPolicyIssueCount.
            SQL.Append(@" WHERE     h.master_ref_no = :POLICY_NO
               AND i.item_no = :ITEM_NO
               AND 'Y' =
                      CASE
                         WHEN H.RECORD_TYPE IN('P')
                         THEN
                            'N'
                         WHEN NVL(h.ALTERATION_TYPE, '-') = 'FINANCIAL'
                              AND H.RECORD_TYPE IN('O')
                         THEN
                            'N'
                         ELSE
                            'Y'
                      END
               AND NVL(ALTERATION_TYPE, '-') NOT IN('ALT_UNDWT', 'ALT_NF')
               AND i.benefit_code = :BENEFIT_CODE
               AND TRUNC(p.effective_date) <=  TRUNC(TO_DATE(:EVENT_DATE,'DD/MM/YYYY'))
               AND  TRUNC(TO_DATE(:EVENT_DATE,'DD/MM/YYYY')) BETWEEN TRUNC(H.GDH_COMM_DATE)
                                                 AND TRUNC(H.GDH_EXPIRY_DATE)");
            // For credit shield, this half also drops items whose status is 'E'.
            if (isCreditShield)
            {
                SQL.Append(@" and nvl(P.ITEM_STATUS,'N') <> 'E' and m.status='O'  AND  TRUNC(TO_DATE(:EVENT_DATE,'DD/MM/YYYY')) BETWEEN  trunc(m.month_start) and Trunc(m.month_end)");
            }
            // UNION ALL keeps both halves' totals even when they are equal, so the outer SUM adds
            // them; UNION would drop a duplicate total row.
            SQL.Append(@" UNION ALL
        SELECT SUM(NVL (i.sum_assured, 0)) sum_assured,
               SUM(NVL(i.RETENTION_SA, 0)) RETENTION_SA,
               SUM(NVL(i.QUOTA_SHARE_SA, 0)) QUOTA_SHARE_SA
        FROM    GLAS_DOC_INSURED_benefit_uw_T i
               INNER JOIN
                  tk_doc_header_t h
               ON(i.ORG_ID = h.ORG_ID
                   AND i.BRANCH_ID = h.BRANCH_ID
                   AND i.PRODUCT_CODE = h.PRODUCT_CODE
                   AND i.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE
                   AND i.TAKAFUL_TYPE = h.TAKAFUL_TYPE
                   AND i.DOCUMENT_TYPE = h.DOCUMENT_TYPE
                   AND i.DOCUMENT_NO = h.DOCUMENT_NO
                   AND i.RECORD_TYPE = h.RECORD_TYPE
                   AND i.DOCUMENT_YEAR = h.DOCUMENT_YEAR
                   AND i.ENDORSEMENT_NO = h.ENDORSEMENT_NO
                   AND i.ISSUE_COUNT = h.ISSUE_COUNT
                   AND i.APPLICATION_ID = h.APPLICATION_ID)");
            if (isCreditShield)
            {
                SQL.Append(@"   INNER JOIN TK_DOC_HEADER_MONTH_T M 
                ON(m.ORG_ID = h.ORG_ID AND m.BRANCH_ID = h.BRANCH_ID AND m.PRODUCT_CODE = h.PRODUCT_CODE AND m.SUB_PRODUCT_CODE = h.SUB_PRODUCT_CODE AND
                m.TAKAFUL_TYPE = h.TAKAFUL_TYPE AND m.DOCUMENT_TYPE = h.DOCUMENT_TYPE AND m.DOCUMENT_NO = h.DOCUMENT_NO AND m.RECORD_TYPE = h.RECORD_TYPE
                AND m.DOCUMENT_YEAR = h.DOCUMENT_YEAR AND m.ENDORSEMENT_NO = h.ENDORSEMENT_NO AND m.ISSUE_COUNT = h.ISSUE_COUNT AND m.APPLICATION_ID = h.APPLICATION_ID) ");
            }
            // This half has no join to the insured items table, so the effective date is checked
            // on the underwriting row itself.
            SQL.Append(@" WHERE h.master_ref_no = :POLICY_NO
            AND i.item_no = :ITEM_NO
           AND NVL(ALTERATION_TYPE, '-') = 'ALT_UNDWT'
               AND i.benefit_code = :BENEFIT_CODE
               AND TRUNC(i.effective_date) <=   TRUNC(TO_DATE(:EVENT_DATE,'DD/MM/YYYY'))
               AND  TRUNC(TO_DATE(:EVENT_DATE,'DD/MM/YYYY')) BETWEEN TRUNC(H.GDH_COMM_DATE)
                                                 AND TRUNC(
                                                        H.GDH_EXPIRY_DATE)");
            if (isCreditShield)
            {
                SQL.Append(@" and m.status='O'  AND  TRUNC(TO_DATE(:EVENT_DATE,'DD/MM/YYYY')) BETWEEN  trunc(m.month_start) and Trunc(m.month_end)");
            }
            SQL.Append(@") a");
            // ITEM_NO comes from InsuredId and, like BENEFIT_CODE, is bound as a string.
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("POLICY_NO", model.PolicyNo), new OracleParameter("ITEM_NO", model.InsuredId.ToString()),
                new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE.ToString()), new OracleParameter("EVENT_DATE", model.EventDate) };
            return DB.ExecuteQuery(SQL.ToString(), paramList);
        }

        /// <summary>
        /// Splits the claim's newest outstanding reserve across its benefits in proportion to each
        /// benefit's claim amount, and stores one distribution row per benefit under that reserve.
        /// The lookups before the loop run once, and ClaimNo in the caller's model is replaced
        /// first so every later query uses the new value.
        /// </summary>
        public void ClaimDistReserve(ClaimModel claimModel, OracleCommand command)
        {

            claimModel.ClaimNo = GetLastInsertedClaimIntimation(claimModel, command);
            int distClaimAmount = 0;
            DataRowCollection rows = GetLastInsertedClaimBenefits(claimModel, command);
            int claimAmount = GetTotalBenefitClaimAmount(rows);
            // The id is used as read, not plus one, to address the newest existing reserve. With
            // no reserve it is 0, GetReserveAmount then returns 0 and every share becomes 0.
            int osReserveId = GetLastInsertedOSReserveId(claimModel.OrgId.ToString() ?? "", claimModel.BranchId.ToString() ?? "", claimModel.SubProductCode, claimModel.ClaimNo, command);
            int osReserveAmount = GetReserveAmount(Convert.ToInt32(claimModel.OrgId), claimModel.BranchId.ToString() ?? "", claimModel.SubProductCode, claimModel.ClaimNo, osReserveId, command);
            int benefitAmount = 0;
            string query = string.Empty;


            if (rows.Count > 0)
            {
                foreach (DataRow row in rows)
                {
                    int benefitClaimAmount = GetBenefitClaimAmount(Convert.ToInt32(claimModel.OrgId), claimModel.BranchId.ToString() ?? "", claimModel.SubProductCode, claimModel.ClaimNo, Convert.ToInt32(row.ItemArray[0].ToString()), command);

                    // The product is taken in 64-bit arithmetic before dividing, so a large
                    // reserve times a large benefit amount does not wrap in int. Example: reserve
                    // 1000 with benefits 300 and 700 gives 300 and 700. Benefits 1, 1 and 1 give
                    // 333 each, and the 1 lost to integer truncation is not assigned to any
                    // benefit.
                    benefitAmount = (int)((long)osReserveAmount * benefitClaimAmount / claimAmount);

                    // The next RESERVE_DIST_ID is one past the highest under this reserve, with
                    // DBSyntax.IsNull supplying 0 when there is none. Each insert runs on the same
                    // command before the next read, so a reserve with no earlier rows gets ids 1,
                    // 2, 3 in benefit order.
                    query = "select " + DBSyntax.IsNull("max(RESERVE_DIST_ID)", "0") + "+1 from TK_CLAIM_RESERVE_BEN_DIST_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID"
                            + " and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and CLAIM_NO=:CLAIM_NO and RESERVE_ID=:RESERVE_ID";
                    OracleParameter[] distParams = new OracleParameter[] { new OracleParameter("ORG_ID", claimModel.OrgId), new OracleParameter("BRANCH_ID", claimModel.BranchId.ToString()),
                        new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode), new OracleParameter("CLAIM_NO", claimModel.ClaimNo), new OracleParameter("RESERVE_ID", osReserveId) };
                    int reserveDistId = Convert.ToInt32(DB.ExecuteQuery(query, distParams, command).Rows[0][0].ToString());

                    query = "insert into TK_CLAIM_RESERVE_BEN_DIST_T(";
                    query += "ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, RESERVE_ID, BENEFIT_CODE, RESERVE_DIST_ID, BENEFIT_AMOUNT, "
                           + " APPLICATION_ID,CREATED_BY,CREATION_DATE) ";
                    query += "values(:ORG_ID";
                    query += ",:BRANCH_ID";
                    query += ",:SUB_PRODUCT_CODE";
                    query += ",:CLAIM_NO";
                    query += ",:RESERVE_ID";
                    query += ",:BENEFIT_CODE";
                    query += ",:RESERVE_DIST_ID";
                    query += ",:BENEFIT_AMOUNT";

                    query += ",:APPLICATION_ID";
                    query += ",:CREATED_BY";
                    query += "," + DBSyntax.GetSysdateSyntax() + ")";

                    OracleParameter[] insertParams = new OracleParameter[] { new OracleParameter("ORG_ID", claimModel.OrgId), new OracleParameter("BRANCH_ID", claimModel.BranchId.ToString()),
                        new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode), new OracleParameter("CLAIM_NO", claimModel.ClaimNo), new OracleParameter("RESERVE_ID", osReserveId),
                        new OracleParameter("BENEFIT_CODE", Convert.ToInt32(row.ItemArray[0].ToString())), new OracleParameter("RESERVE_DIST_ID", reserveDistId),
                        new OracleParameter("BENEFIT_AMOUNT", benefitAmount), new OracleParameter("APPLICATION_ID", claimModel.AppId),
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName()) };

                    // Rows are only added, so a second call for the same reserve writes further
                    // rows with higher RESERVE_DIST_ID values rather than replacing these.
                    DB.ExecuteDML(query, insertParams, command);
                }
            }
        }

        // convert example string GF2020DS15 to claim no = 15
        public string ExtractClaimNmFromRefNm(string refNm)
        {
            // 'DT' is tried before 'DS', so a reference containing both splits on 'DT'. If it
            // contains neither, the array stays empty and claimNm[1] throws
            // IndexOutOfRangeException.
            string[] claimNm = new string[] { };
            if (refNm.Contains("DT")) claimNm = refNm.Split(new string[] { "DT" }, StringSplitOptions.None);
            else if (refNm.Contains("DS")) claimNm = refNm.Split(new string[] { "DS" }, StringSplitOptions.None);
            // Only the piece after the first separator is returned, so anything after a second
            // occurrence of the separator is dropped.
            return claimNm[1];
        }

        // convert example string GF2020DS15 to claim year = 2020
        public string ExtractClaimYearFromRefNm(string refNm)
        {
            // Splits on 'DT' or 'DS' as ExtractClaimNmFromRefNm does, then returns what follows
            // the first 'GF' in the front part. A front part without 'GF' gives a single piece,
            // and indexing [1] throws IndexOutOfRangeException.
            string[] claimYear = new string[] { };
            if (refNm.Contains("DT")) claimYear = refNm.Split(new string[] { "DT" }, StringSplitOptions.None);
            else if (refNm.Contains("DS")) claimYear = refNm.Split(new string[] { "DS" }, StringSplitOptions.None);
            // split with "GF"
            string year = claimYear[0].Split(new string[] { "GF" }, StringSplitOptions.None)[1];
            return year;
        }

        /// <summary>
        /// Parses inputDate under the current culture and returns day, abbreviated month and
        /// four-digit year. This fits the 'dd-Mon-yyyy' mask of GetPolicyIssueCount when .NET and
        /// the database use the same month abbreviations. Text that cannot be parsed throws
        /// FormatException.
        /// </summary>
        public string ParseDateStringToDbDFormat(string inputDate)
        {
            return DateTime.Parse(inputDate).ToString("dd-MMM-yyyy");
        }

        /// <summary>
        /// Returns, as text, the endorsement number under which the insured item appears on the
        /// policy, taken from the endorsement-0 document or an ALT_ADD endorsement. It defaults to
        /// "0" when nothing matches or the value is null. When several rows match, the first one
        /// returned is used, and no ORDER BY decides which.
        /// </summary>
        public string GetEndorsementNoAgainstSelectedInsured(string orgId, string appId, string masterRef, string itemNm)
        {
            string endmentNo = "0";
            StringBuilder sb = new StringBuilder("select nvl(a.ENDORSEMENT_NO,0) ENDORSEMENT_NO from GLAS_DOC_INSURED_ITEMS_T A left join tk_doc_header_t B ");
            sb.Append("on A.ORG_ID=B.ORG_ID AND A.BRANCH_ID=B.BRANCH_ID AND A.PRODUCT_CODE=B.PRODUCT_CODE AND A.SUB_PRODUCT_CODE=B.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE=B.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=B.DOCUMENT_TYPE ");
            sb.Append("AND A.DOCUMENT_NO=B.DOCUMENT_NO AND A.RECORD_TYPE=B.RECORD_TYPE AND A.DOCUMENT_YEAR=B.DOCUMENT_YEAR AND A.ISSUE_COUNT=B.ISSUE_COUNT AND A.APPLICATION_ID=B.APPLICATION_ID AND A.ENDORSEMENT_NO=B.ENDORSEMENT_NO ");
            // The conditions on b in the WHERE discard rows without a header match, so the LEFT
            // join acts as an inner join.
            sb.Append("WHERE A.ITEM_NO=:ITEM_NO  AND b.record_type='O' ");
            sb.Append("and (b.endorsement_no=0 or b.ALTERATION_TYPE='ALT_ADD') ");
            sb.Append("AND B.MASTER_REF_NO=:MASTER_REF_NO AND A.ORG_ID =:ORG_ID AND A.APPLICATION_ID=:APPLICATION_ID ");

            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ORG_ID", orgId), new OracleParameter("MASTER_REF_NO", masterRef), new OracleParameter("ITEM_NO", itemNm), new OracleParameter("APPLICATION_ID", appId) };
            DataTable dt = DB.ExecuteQuery(sb.ToString(), paramList);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    endmentNo = dt.Rows[0][0].ToString();
            }
            return endmentNo;
        }

    }
}
