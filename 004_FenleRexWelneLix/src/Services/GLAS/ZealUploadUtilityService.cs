/*
 * Loads rows from an uploaded DataTable into Oracle setup and claim tables, passing one
 * caller-supplied OracleCommand to every database call. The setup uploads read columns by
 * position; when AppendRecords is false they first clear the org's existing rows, or only the
 * matching subledger types, and then insert. The claim uploads read columns by header name and
 * take branch, application and sub-product values from a JSON payload. Inserts put the column
 * values in a parameter list, build the statement with DB.GetInsertQueryFromParam and run it
 * through ExecuteQuery. The setup uploads set the shared RowCounter to the 1-based row number
 * before handling each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System.Text;
using System.Web.Http;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {


        /// <summary>
        /// Removes every row of TableName that belongs to the org. The table name is joined into
        /// the SQL text rather than bound, so callers pass fixed table names, while the org id is
        /// bound as a parameter.
        /// </summary>
        private void DeleteWithOrgOnly(string TableName, string OrgId, OracleCommand command)
        {
            OracleParameter[] Params = {new OracleParameter("ORG_ID" ,OrgId)
                                        };
            StringBuilder query = new StringBuilder("delete from ")
                                        .Append(TableName)
                                        .Append(" where ORG_ID=:ORG_ID ");
            // Runs on the caller's command, like the inserts that follow it in each upload.
            DB.ExecuteDML(query.ToString(), Params, command);
        }


        #region G2

        /// <summary>
        /// Column order in dt is 0 description, 1 type, 2 payment type, 3 auto tag, 4 active, and
        /// is read by position, so moving a column in the sheet puts its values into the wrong
        /// field.
        /// </summary>
        public void UploadVoucherType(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // In replace mode the org's voucher types are wiped before any row is read, so the
            // file becomes the complete set. In append mode rows are added beside the existing
            // ones, and any duplicates are left to the table's own constraints.
            if (!AppendRecords)
                DeleteWithOrgOnly("GL_VOUCHER_TYPE_T", OrgId, command);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // 1-based row number, so the third data row (i = 2) is recorded as 3.
                RowCounter = i + 1;

                string voucherDesc = dt.Rows[i][0].ToString();
                string voucherType = dt.Rows[i][1].ToString();
                string voucherPayType = dt.Rows[i][2].ToString();
                string voucherTag = dt.Rows[i][3].ToString();
                // A DBNull cell turns into an empty string through ToString, so blank cells are
                // stored as empty text, not as NULL.
                var active = dt.Rows[i][4].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("VOUCHER_DESCRIPTION", voucherDesc));
                Params.Add(new OracleParameter("VOUCHER_TYPE", voucherType));
                Params.Add(new OracleParameter("VOUCHER_PAYMENT_TYPE", voucherPayType));
                Params.Add(new OracleParameter("AUTO_TAG", voucherTag));
                Params.Add(new OracleParameter("ACTIVE", active));

                // The audit columns come from the signed-in user and the server clock, not from
                // the file.
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                // The statement is built from the table name and this parameter array, and the
                // same array is then bound when it runs.
                var AppendQuery = DB.GetInsertQueryFromParam("GL_VOUCHER_TYPE_T", Params.ToArray());
                ExecuteQuery(AppendQuery.ToString(), Params.ToArray(), command);
            }
        }
        /// <summary>
        /// Returns the next numeric code as text: the highest FieldName value converted with
        /// to_number, plus one, with an empty result treated as 0. With codes '3' and '7' it
        /// returns "8", and with no matching rows it returns "1". The table name, field name and
        /// cond are joined straight into the SQL, so cond must carry its own "where". Every
        /// FieldName value it reads must be numeric text, or Oracle's to_number raises an error.
        /// </summary>
        public string GetMaxCode(string TableName, string FieldName, string cond, OracleCommand command)
        {
            var maxorgidQry = new StringBuilder("select ")
                .Append(DBSyntax.IsNull("max(to_number(" + FieldName + "))", "0"))
                .Append("+1 from " + TableName + " " + cond);
            // The select produces a single row and a single column, and that one cell is the
            // result.
            return DB.ExecuteQuery(maxorgidQry.ToString(), command).Rows[0][0].ToString();
        }

        /// <summary>
        /// Works in two passes over the same rows. The first pass, used only in replace mode,
        /// checks and deletes per subledger type. The second pass inserts every row. Columns are 0
        /// code, 1 type, 2 description, 3 auto tag, 4 active.
        /// </summary>
        public void UploadSubLedgerTypeSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            StringBuilder query = new StringBuilder("");
            List<string> list = new List<string>();
            //verify if records already exists in transaction tables
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string SL_TYPE = dt.Rows[i][1].ToString();
                string SL_CODE = dt.Rows[i][0].ToString();
                // In replace mode a type is cleared only when no advice or voucher-detail rows use
                // it. The checks and the delete run row by row, so rows before a failing row have
                // already had their accounts deleted when the exception is thrown.
                if (!AppendRecords)
                {
                    // Values are quoted by hand. Single quotes are doubled, so O'Brien becomes
                    // 'O''Brien', and a null OrgId becomes an empty string. The same where clause
                    // is reused for both checks and for the delete.
                    var whereCondForSubLedger = new StringBuilder("where ORG_ID= '")
                            .Append((OrgId ?? "").Replace("'", "''")).Append("' and SL_TYPE ='").Append(SL_TYPE.Replace("'", "''")).Append("' ");

                    var validateQry = new StringBuilder("select 'y' from GL_ADVICE_SUB_LEDGER_T ").Append(whereCondForSubLedger);
                    // Any matching advice row blocks the overwrite. The message names the type and
                    // code of the row that was being checked.
                    if (DB.ExecuteQuery(validateQry.ToString(), command).Rows.Count > 0)
                    {
                        throw new FenleRex.DordaTia.Utils.CustomException("Unable to Overwrite, Records found in Advice with Subledger Type: " + SL_TYPE + " Code: " + SL_CODE);
                    }
                    validateQry = new StringBuilder("select 'y' from GL_SUB_LEDGER_DETAIL_T ").Append(whereCondForSubLedger);
                    if (DB.ExecuteQuery(validateQry.ToString(), command).Rows.Count > 0)
                    {
                        throw new FenleRex.DordaTia.Utils.CustomException("Unable to Overwrite, Records found in Voucher with Subledger Type: " + SL_TYPE + " Code: " + SL_CODE);
                    }

                    // Deletes only this type's accounts, not the whole org, so types that are
                    // absent from the file keep their rows. All deletes finish before any insert,
                    // so two file rows with the same type cannot delete each other's inserted
                    // rows.
                    query = new StringBuilder("delete from GL_SUBLEDGER_ACCOUNTS ").Append(whereCondForSubLedger);
                    DB.ExecuteDML(query.ToString(), command);
                }
                list.Add(SL_TYPE);
            }

            // The insert pass runs in append mode too; only the validation and delete above depend
            // on AppendRecords.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                var SL_CODE = dt.Rows[i][0].ToString();
                var SL_TYPE = dt.Rows[i][1].ToString();
                var SL_DESC = dt.Rows[i][2].ToString();
                var AUTO_TAG = dt.Rows[i][3].ToString();
                var active = dt.Rows[i][4].ToString();

                OracleParameter[] Params = {new OracleParameter("ORG_ID",OrgId),
                                        new OracleParameter("SL_CODE",SL_CODE),
                                        new OracleParameter("SL_TYPE",SL_TYPE),
                                        new OracleParameter("SL_DESC",SL_DESC),
                                        new OracleParameter("AUTO_TAG",AUTO_TAG),
                                        new OracleParameter("ACTIVE",active)
                                        ,new OracleParameter("CREATED_BY" ,UserGlobals.GetUserName())
                                        ,new OracleParameter("CREATION_DATE" ,DateTime.Now)
                    };
                var AppendQuery = DB.GetInsertQueryFromParam("GL_SUBLEDGER_ACCOUNTS", Params);
                ExecuteQuery(AppendQuery, Params, command);
            }

        }
        #endregion

        #region TAKAFUL

        /// <summary>
        /// Same replace-or-append pattern as the voucher types. Columns are 0 code, 1 description,
        /// 2 auto tag, 3 active.
        /// </summary>
        public void UploadCostCenterSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            // Replace mode removes all of the org's cost centers before inserting, with no check
            // for records that use them.
            if (!AppendRecords)
                DeleteWithOrgOnly("TK_COST_CENTER_SETUP_T", OrgId, command);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string costCenterCode = dt.Rows[i][0].ToString();
                var costCenterDesc = dt.Rows[i][1].ToString();
                var AUTO_TAG = dt.Rows[i][2].ToString();
                var active = dt.Rows[i][3].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();

                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("COST_CENTER_CODE", costCenterCode));
                Params.Add(new OracleParameter("COST_CENTER_DESCRIPTION", costCenterDesc));
                Params.Add(new OracleParameter("AUTO_TAG", AUTO_TAG));
                Params.Add(new OracleParameter("ACTIVE", active));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                var appendQuery = DB.GetInsertQueryFromParam("TK_COST_CENTER_SETUP_T", Params.ToArray());
                ExecuteQuery(appendQuery.ToString(), Params.ToArray(), command);
            }
        }

        #endregion

        #region Claim

        /// <summary>
        /// Treats the whole table as one claim's document list. The claim key comes from the first
        /// row: column 1 application, 2 branch, 3 sub-product, 4 claim number. Every row then
        /// supplies columns 5 to 8. An empty table does nothing, not even the replace-mode delete,
        /// and no created-by audit values are written here.
        /// </summary>
        public void UploadClaimRequiredDocuments(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string branchId = "";
            string claimNo = "";
            string subProductCode = "";
            string AppId = "";
            if (dt.Rows.Count > 0)
            {
                // Only row 0's key columns are read. A later row with a different claim number is
                // still inserted under row 0's claim.
                branchId = dt.Rows[0][2].ToString();
                claimNo = dt.Rows[0][4].ToString();
                subProductCode = dt.Rows[0][3].ToString();
                AppId = dt.Rows[0][1].ToString();
                // No need to check for transaction where its used
                if (!AppendRecords)
                {
                    OracleParameter[] whereParams = {new OracleParameter("ORG_ID" ,OrgId)
                                        , new OracleParameter("APPLICATION_ID" ,AppId)
                                        , new OracleParameter("BRANCH_ID" ,branchId)
                                        , new OracleParameter("CLAIM_NO" ,claimNo)
                                        , new OracleParameter("SUB_PRODUCT_CODE" ,subProductCode)
                                        };
                    // Replace mode deletes only the documents under this claim's five-part key,
                    // leaving other claims untouched.
                    DB.DeleteRecord("TK_CLAIM_REQ_DOCUMENTS_T", whereParams, command);
                }

                var attachmentCode = "";
                var status = "";
                var desc = "";
                var remarks = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    attachmentCode = dt.Rows[i][5].ToString();
                    status = dt.Rows[i][6].ToString();
                    desc = dt.Rows[i][7].ToString();
                    remarks = dt.Rows[i][8].ToString();
                    List<OracleParameter> pList = new List<OracleParameter>();

                    pList.Add(new OracleParameter("ORG_ID", OrgId));
                    pList.Add(new OracleParameter("BRANCH_ID", branchId));
                    pList.Add(new OracleParameter("APPLICATION_ID", AppId));
                    pList.Add(new OracleParameter("CLAIM_NO", claimNo));
                    pList.Add(new OracleParameter("SUB_PRODUCT_CODE", subProductCode));
                    pList.Add(new OracleParameter("ATTACHMENT_CODE", attachmentCode));
                    pList.Add(new OracleParameter("ATTACHMENT_DESC", desc));
                    pList.Add(new OracleParameter("STATUS", status));
                    pList.Add(new OracleParameter("REMARKS", remarks));

                    var appendQuery = DB.GetInsertQueryFromParam("TK_CLAIM_REQ_DOCUMENTS_T", pList.ToArray());
                    ExecuteQuery(appendQuery.ToString(), pList.ToArray(), command);
                }

            }
        }

        /// <summary>
        /// Inserts claim intimations. Branch, application and sub-product come from the JSON in
        /// ExtraUploadValues, and the remaining fields come from columns named by their sheet
        /// headers, so renaming a header makes the column lookup fail for that field.
        /// </summary>
        public void UploadCLaimLiveData(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            PostingDataModel ExtraVal = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);
            var claimUtilityService = new ClaimEntity.ClaimUtilityService();
            var CPG = new CommonParamsGLService();
            if (dt.Rows.Count > 0)
            {
                foreach (var item in dt.Rows)
                {
                    // The first row whose first cell is DBNull ends the upload, and later rows are
                    // skipped even if filled. With five rows where row 3 is blank, only rows 1 and
                    // 2 are inserted.
                    if (((System.Data.DataRow)item)[0] == DBNull.Value)
                    {
                        break;
                    }
                    else
                    {
                        // The three date columns go through the same parser before they are bound.
                        var claimIssueDate = claimUtilityService.ParseDateStringToDbDFormat(((System.Data.DataRow)item)["CLAIM_ISSUE_DATE"].ToString());
                        var claimReportingDate = claimUtilityService.ParseDateStringToDbDFormat(((System.Data.DataRow)item)["CLAIM_REPORTING_DATE"].ToString());
                        var claimEventDate = claimUtilityService.ParseDateStringToDbDFormat(((System.Data.DataRow)item)["EVENT_DATE"].ToString());
                        var claimRefNo = ((System.Data.DataRow)item)["CLAIM_NO"].ToString();
                        // The claim number and the claim year are both derived from the one
                        // reference value in CLAIM_NO, and the reference itself is also stored.
                        var claimNo = claimUtilityService.ExtractClaimNmFromRefNm(claimRefNo);
                        var claimYear = claimUtilityService.ExtractClaimYearFromRefNm(claimRefNo);
                        var policyNo = ((System.Data.DataRow)item)["POLICY_NO"].ToString();
                        // The policy-holder lookup uses ORG_ID from the JSON payload, while the
                        // inserted row and the endorsement lookup use the OrgId argument.
                        var policyHolder = CPG.GetPolicyHolderAgainstPolicy(ExtraVal.ORG_ID.ToString(), policyNo);
                        var insuredId = ((System.Data.DataRow)item)["INSURED_ID/ITEM_NO"].ToString();
                        var endorsementNo = claimUtilityService.GetEndorsementNoAgainstSelectedInsured(OrgId, ExtraVal.APPLICATION_ID.ToString(), policyNo, insuredId);
                        // Any text containing uppercase "ME" gives "15", and anything else,
                        // including an empty cell or lowercase "me", gives "13". For example,
                        // "SELF (ME)" gives "15" and "SPOUSE" gives "13".
                        var reportedRelation = ((System.Data.DataRow)item)["REPORTED_RELATION"].ToString().Contains("ME") ? "15" : "13";
                        List<OracleParameter> pList = new List<OracleParameter>();

                        pList.Add(new OracleParameter("ORG_ID", OrgId));
                        pList.Add(new OracleParameter("BRANCH_ID", ExtraVal.BRANCH_ID));
                        pList.Add(new OracleParameter("APPLICATION_ID", ExtraVal.APPLICATION_ID));
                        pList.Add(new OracleParameter("SUB_PRODUCT_CODE", ExtraVal.SUB_PRODUCT_CODE));
                        pList.Add(new OracleParameter("CLAIM_YEAR", claimYear));
                        pList.Add(new OracleParameter("CLAIM_NO", claimNo));
                        pList.Add(new OracleParameter("CLAIM_REFERENCE_NO", claimRefNo));
                        pList.Add(new OracleParameter("REPORTED_BY", ((System.Data.DataRow)item)["REPORTED_BY"].ToString()));
                        pList.Add(new OracleParameter("POLICY_HOLDER", policyHolder));
                        pList.Add(new OracleParameter("ISSUE_DATE", claimIssueDate));
                        pList.Add(new OracleParameter("REPORTING_DATE", claimReportingDate));
                        pList.Add(new OracleParameter("EVENT_DATE", claimEventDate));
                        pList.Add(new OracleParameter("EVENT_PLACE", ((System.Data.DataRow)item)["EVENT_PLACE"].ToString()));
                        pList.Add(new OracleParameter("POLICY_NO", policyNo));
                        pList.Add(new OracleParameter("INSURED_ID", ((System.Data.DataRow)item)["INSURED_ID/ITEM_NO"].ToString()));
                        pList.Add(new OracleParameter("LOSS_TYPE", ((System.Data.DataRow)item)["LOSS_TYPE"].ToString()));
                        pList.Add(new OracleParameter("LOSS_NATURE", ((System.Data.DataRow)item)["LOSS_NATURE"].ToString()));
                        pList.Add(new OracleParameter("CAUSE_OF_LOSS", ((System.Data.DataRow)item)["CAUSE_OF_LOSS"].ToString()));
                        pList.Add(new OracleParameter("PROXIMATE_CAUSE", ((System.Data.DataRow)item)["PROXIMATE_CAUSE"].ToString()));
                        pList.Add(new OracleParameter("REPORTED_EMAIL", ((System.Data.DataRow)item)["REPORTED_EMAIL"].ToString()));
                        pList.Add(new OracleParameter("REPORTED_RELATION", reportedRelation));
                        pList.Add(new OracleParameter("EVENT_COUNTRY", ((System.Data.DataRow)item)["EVENT_COUNTRY"].ToString()));
                        pList.Add(new OracleParameter("EVENT_STATE", ((System.Data.DataRow)item)["EVENT_STATE"].ToString()));
                        pList.Add(new OracleParameter("ENDORSEMENT_NO", endorsementNo));

                        var appendQuery = DB.GetInsertQueryFromParam("tk_claim_intimation_t", pList.ToArray());
                        ExecuteQuery(appendQuery.ToString(), pList.ToArray(), command);
                    }

                }
            }
        }

        /// <summary>
        /// Updates existing claim-benefit rows with retention and quota-share amounts and inserts
        /// nothing. A row with no matching benefit changes zero rows, and the affected count is not
        /// checked here.
        /// </summary>
        public void UploadClaimRetentionLiveData(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            PostingDataModel ExtraVal = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);
            var claimUtilityService = new ClaimEntity.ClaimUtilityService();
            var CPG = new CommonParamsGLService();
            if (dt.Rows.Count > 0)
            {
                foreach (var item in dt.Rows)
                {
                    if (((System.Data.DataRow)item)[0] == DBNull.Value)
                    {
                        break;
                    }
                    else
                    {
                        var claimRefNo = ((System.Data.DataRow)item)["CLAIM_NO"].ToString();
                        var claimNo = claimUtilityService.ExtractClaimNmFromRefNm(claimRefNo);
                        var claimYear = claimUtilityService.ExtractClaimYearFromRefNm(claimRefNo);
                        var benefitCode = ((System.Data.DataRow)item)["BENEFIT_CODE"].ToString();

                        // Amounts are bound as text, and Oracle converts them to the column types.
                        var retention = ((System.Data.DataRow)item)["RETENTION_CLAIM_AMOUNT"].ToString();
                        var quota = ((System.Data.DataRow)item)["QUOTA_SHARE_AMOUNT"].ToString();

                        var updateQry = new StringBuilder("update TK_CLAIM_BENEFITS_T set RETENTION_CLAIM_AMOUNT=:RETENTION_CLAIM_AMOUNT, QUOTA_SHARE_AMOUNT=:QUOTA_SHARE_AMOUNT ");

                        updateQry.Append("where org_id=:ORG_ID and application_id=:APPLICATION_ID and branch_id=:BRANCH_ID and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and CLAIM_NO=:CLAIM_NO AND BENEFIT_CODE=:BENEFIT_CODE and claim_year=:CLAIM_YEAR ");
                        // The array lists the values in the same order as the placeholders in the
                        // statement. That order matters if the command binds by position instead
                        // of by name.
                        OracleParameter[] Params = {new OracleParameter("RETENTION_CLAIM_AMOUNT", retention),
                                        new OracleParameter("QUOTA_SHARE_AMOUNT", quota),
                                        new OracleParameter("ORG_ID", OrgId),
                                        new OracleParameter("APPLICATION_ID", ExtraVal.APPLICATION_ID),
                                        new OracleParameter("BRANCH_ID", ExtraVal.BRANCH_ID),
                                        new OracleParameter("SUB_PRODUCT_CODE", ExtraVal.SUB_PRODUCT_CODE),
                                        new OracleParameter("CLAIM_NO", claimNo),
                                        new OracleParameter("BENEFIT_CODE", benefitCode),
                                        new OracleParameter("CLAIM_YEAR", claimYear)
                                        };
                        DB.ExecuteDML(updateQry.ToString(), Params, command);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts claim-benefit rows. The claim key comes from the payload and from the claim
        /// reference, and the amounts and status come from named columns.
        /// </summary>
        public void UploadClaimBenefitLiveData(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            PostingDataModel ExtraVal = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);
            var claimUtilityService = new ClaimEntity.ClaimUtilityService();
            var CPG = new CommonParamsGLService();
            if (dt.Rows.Count > 0)
            {
                foreach (var item in dt.Rows)
                {
                    if (((System.Data.DataRow)item)[0] == DBNull.Value)
                    {
                        break;
                    }
                    else
                    {
                        var claimRefNo = ((System.Data.DataRow)item)["CLAIM_NO"].ToString();
                        var claimNo = claimUtilityService.ExtractClaimNmFromRefNm(claimRefNo);
                        var claimYear = claimUtilityService.ExtractClaimYearFromRefNm(claimRefNo);
                        List<OracleParameter> pList = new List<OracleParameter>();

                        pList.Add(new OracleParameter("ORG_ID", OrgId));
                        pList.Add(new OracleParameter("BRANCH_ID", ExtraVal.BRANCH_ID));
                        pList.Add(new OracleParameter("APPLICATION_ID", ExtraVal.APPLICATION_ID));
                        pList.Add(new OracleParameter("SUB_PRODUCT_CODE", ExtraVal.SUB_PRODUCT_CODE));
                        pList.Add(new OracleParameter("CLAIM_YEAR", claimYear));
                        pList.Add(new OracleParameter("CLAIM_NO", claimNo));
                        pList.Add(new OracleParameter("BENEFIT_CODE", ((System.Data.DataRow)item)["BENEFIT_CODE"].ToString()));
                        pList.Add(new OracleParameter("SUM_INSURED", ((System.Data.DataRow)item)["SUM_INSURED"].ToString()));
                        pList.Add(new OracleParameter("CLAIM_AMOUNT", ((System.Data.DataRow)item)["CLAIM_AMOUNT"].ToString()));
                        // The sheet header for status contains a space ("CLAIM STATUS"), unlike
                        // the other headers.
                        pList.Add(new OracleParameter("CLAIM_BENEFIT_STATUS", ((System.Data.DataRow)item)["CLAIM STATUS"].ToString()));
                        pList.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        pList.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                        var appendQuery = DB.GetInsertQueryFromParam("TK_CLAIM_BENEFITS_T", pList.ToArray());
                        ExecuteQuery(appendQuery.ToString(), pList.ToArray(), command);
                    }

                }
            }
        }

        /// <summary>
        /// Inserts claim assessments, giving each one the next assessment id for its claim benefit.
        /// A blank first cell ends the loop with break, while a pending row is only skipped with
        /// continue.
        /// </summary>
        public void UploadClaimAssessmentLiveData(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            PostingDataModel ExtraVal = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);
            var claimUtilityService = new ClaimEntity.ClaimUtilityService();
            var CPG = new CommonParamsGLService();
            if (dt.Rows.Count > 0)
            {
                foreach (var item in dt.Rows)
                {
                    if (((System.Data.DataRow)item)[0] == DBNull.Value)
                    {
                        break;
                    }
                    else
                    {
                        var assessmentStatus = ((System.Data.DataRow)item)["ASSESSMENT_STATUS"].ToString();
                        // The match is exact and case-sensitive, so "pe" or "PE " is uploaded as a
                        // normal assessment.
                        if (assessmentStatus == "PE")
                        {
                            //do not upload pending claim assessment
                            continue;
                        }
                        var claimRefNo = ((System.Data.DataRow)item)["CLAIM_NO"].ToString();
                        var claimNo = claimUtilityService.ExtractClaimNmFromRefNm(claimRefNo);
                        var claimYear = claimUtilityService.ExtractClaimYearFromRefNm(claimRefNo);

                        //get recently uploaded max assessment id
                        var benefitModel = new FenleRex.WelneLix.Models.Claim.ClaimModel();
                        // The lookup model carries only org, branch, sub-product, claim number and
                        // benefit code. Claim year and application are not part of it.
                        benefitModel.OrgId = OrgId.ToInt32();
                        benefitModel.BranchId = ExtraVal.BRANCH_ID;
                        benefitModel.SubProductCode = ExtraVal.SUB_PRODUCT_CODE.ToString();
                        benefitModel.ClaimNo = claimNo;
                        benefitModel.BENEFIT_CODE = ((System.Data.DataRow)item)["BENEFIT_CODE"].ToString().ToInt32();
                        var CPS = new ClaimEntity.ClaimProcessingService();
                        // The next id is the stored maximum plus one, so a benefit whose highest
                        // assessment is 4 gets 5. The lookup runs on the same command as these
                        // inserts. If it sees them, a second file row for the same benefit gets 6.
                        var assessmentId = CPS.GetMaxAssessmentId(benefitModel, command) + 1;

                        // Uses the same date parsing as the intimation upload, so both uploads
                        // expect the same date format in the sheet.
                        var assessmentDate = claimUtilityService.ParseDateStringToDbDFormat(((System.Data.DataRow)item)["ASSESSMENT_DATE"].ToString());

                        List<OracleParameter> pList = new List<OracleParameter>();

                        pList.Add(new OracleParameter("ORG_ID", OrgId));
                        pList.Add(new OracleParameter("BRANCH_ID", ExtraVal.BRANCH_ID));
                        pList.Add(new OracleParameter("APPLICATION_ID", ExtraVal.APPLICATION_ID));
                        pList.Add(new OracleParameter("SUB_PRODUCT_CODE", ExtraVal.SUB_PRODUCT_CODE));
                        pList.Add(new OracleParameter("CLAIM_YEAR", claimYear));
                        pList.Add(new OracleParameter("CLAIM_NO", claimNo));
                        pList.Add(new OracleParameter("BENEFIT_CODE", ((System.Data.DataRow)item)["BENEFIT_CODE"].ToString()));
                        pList.Add(new OracleParameter("ASSESSMENT_ID", assessmentId));
                        pList.Add(new OracleParameter("ASSESSMENT_AMOUNT", ((System.Data.DataRow)item)["ASSESSMENT_AMOUNT"].ToString()));
                        pList.Add(new OracleParameter("ASSESSMENT_DATE", assessmentDate));
                        // The retention and quota-share amounts are stored on the assessment row
                        // as well, taken straight from the sheet.
                        pList.Add(new OracleParameter("RETENTION_CLAIM_AMOUNT", ((System.Data.DataRow)item)["RETENTION_CLAIM_AMOUNT"].ToString()));
                        pList.Add(new OracleParameter("QUOTA_SHARE_AMOUNT", ((System.Data.DataRow)item)["QUOTA_SHARE_AMOUNT"].ToString()));
                        pList.Add(new OracleParameter("ASSESSMENT_STATUS", assessmentStatus));
                        pList.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        pList.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        
                        var appendQuery = DB.GetInsertQueryFromParam("TK_CLAIM_ASSESSMENT_T", pList.ToArray());
                        ExecuteQuery(appendQuery.ToString(), pList.ToArray(), command);
                    }

                }
            }
        }

        #endregion


    }
}
