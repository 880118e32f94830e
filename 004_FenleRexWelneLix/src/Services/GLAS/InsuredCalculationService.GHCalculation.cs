/*
 * Calculates group health contributions for a document and builds its installments.
 * CalculationProcessAsync posts the run model to a remote integration endpoint, except for the
 * GHBC process type. CalculationGHProcess loads the "O" document and runs everything on one
 * OracleCommand supplied by a TransactionHandler. Plain runs go to GHCalculationProcessInternal,
 * which reads each insured person's plan benefits, prorates their amounts, inserts benefit rows
 * and then rolls totals up to items, header, charges, discounts and installments. Financial
 * alterations instead build a deduction (D) copy and an addition (A) copy of the document,
 * recalculate them item by item, and refresh the original's totals last.
 */
using Microsoft.SqlServer.Server;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Web;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using static FenleRex.WelneLix.Models.CyveNo.DocumentHeaderModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using System.Globalization;
using System.Web.Configuration;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Services.ClaimEntity;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        /// <summary>
        /// Returns a fixed success message once the background post has finished; a failure status
        /// or network error comes out of the awaited task as an exception instead of this string.
        /// </summary>
        public async Task<string> CalculationProcessAsync(RunCalculationDataModel RunCalculationModel)
        {
            string result = "Calculation Process Executed Successfully";
            var transaction = new TransactionHandler();
            transaction.PrintTransactionErrorLog = true;
            transaction.ExecuteTransaction(command =>
            {
            });
            // HttpContext.Current is tied to the request thread and is not available on the
            // thread-pool thread used by Task.Run, so the context is captured here for reading the
            // Authorization header inside the lambda.
            HttpContext context = HttpContext.Current;
            await Task.Run(async () =>
            {
                // The GHBC process type makes no call at all; every other type is forwarded to
                // CalculateItemDetails.
                if (RunCalculationModel.ProcessType != CalculationProcessType.GHBC.ToString())
                {
                    // The target is the ApiUrl app setting with the endpoint path appended, so the
                    // setting needs its trailing separator; the same absolute URL is used as base
                    // address and as post target.
                    string URL = WebConfigurationManager.AppSettings["ApiUrl"] + "IntegrationService/CalculateItemDetails";
                    var client = new HttpClient();
                    client.BaseAddress = new Uri(URL);
                    string baseStr = JsonConvert.SerializeObject(RunCalculationModel);
                    var content = new StringContent(baseStr, Encoding.UTF8, "application/json");
                    // Passes on the caller's Authorization header values so the remote service
                    // runs under the same credentials.
                    client.DefaultRequestHeaders.Add("Authorization", context.Request.Headers.GetValues("Authorization"));
                    var response = await client.PostAsync(URL, content);

                    // Throws HttpRequestException for any non-success status, which surfaces
                    // through the await to the caller.
                    response.EnsureSuccessStatusCode();
                }
            });

            return result;
        }
        /// <summary>
        /// Runs the group health calculation for the document named by Org, BranchId, RefNo and
        /// ApplicationId. Plain runs are delegated whole; for financial alterations it builds
        /// refund and addition documents from the current item data.
        /// </summary>
        public void CalculationGHProcess(RunCalculationDataModel calculationModel)
        {
            var docService = new InsuredItemsUploadService();
            // The "O" document is loaded without a command, before the transaction starts; its
            // flags decide which branch runs below.
            var model = docService.GetDocObj(calculationModel.Org, calculationModel.BranchId, calculationModel.RefNo, "O", null, false, calculationModel.ApplicationId);
            DateTime EffectiveDate = new DateTime();
            // The "ii"-aliased condition selects the updated items that drive the per-item loop of
            // the financial branch.
            var wherecond = model.GetWhereCondWithAlias("ii", false);
            var transaction = new TransactionHandler();
            // Every step in both branches receives the same command from ExecuteTransaction, so
            // all writes go through one transaction.
            transaction.ExecuteTransaction(command =>
            {
                // Non-financial runs, including new business and other alteration types, are fully
                // handled by GHCalculationProcessInternal.
                if (!model.IsAlterationTypeFinancial)
                {
                    GHCalculationProcessInternal(calculationModel, model, command);
                }
                else if (model.IsAlterationTypeFinancial)
                {
                    #region Financial Alteration
                    // The "P" document supplies the values that the deduction side copies and
                    // refunds. D and A are separate fresh loads of the "O" document whose
                    // RecordType is overwritten, so they share the original's keys and differ only
                    // in record type.
                    var model_P = docService.GetDocObj(model.OrgId, model.BranchId, model.RefNo, "P", command, false, calculationModel.ApplicationId);
                    //make model to refund
                    var model_D = docService.GetDocObj(model.OrgId, model.BranchId, model.RefNo, "O", command, false, calculationModel.ApplicationId);
                    model_D.RecordType = TransAltType.D.ToString();
                    //make model to addition 
                    var model_A = docService.GetDocObj(model.OrgId, model.BranchId, model.RefNo, "O", command, false, calculationModel.ApplicationId);
                    model_A.RecordType = TransAltType.A.ToString();
                    //delete alteration document if exist for Addition and Deduction
                    DeleteAllItemData(model, command);
                    // A single-space extra condition makes the header, plan and benefit copies
                    // below take every row of the source document.
                    string wherecond1 = " ";
                    // The key columns plus CREATED_BY and CREATION_DATE are the column list passed
                    // to every CopyRecordInternal call in this branch.
                    var pkCols = DocHeaderUtility.GetPKCols();
                    pkCols.Add("CREATED_BY");
                    pkCols.Add("CREATION_DATE");
                    //copy original doc into new deduction and addition doc
                    try
                    {
                        DocHeaderUtility
                       .CopyRecordInternal("TK_DOC_HEADER_T", wherecond1, pkCols, model, model_D, command);
                        DocHeaderUtility
                        .CopyRecordInternal("GHAS_DOC_PLANS_T", wherecond1, pkCols, model, model_D, command);
                        DocHeaderUtility
                       .CopyRecordInternal("GHAS_DOC_BENEFIT_T", wherecond1, pkCols, model, model_D, command);
                    }
                    catch (Exception e)
                    {
                        // A failed copy is only written to the console and does not stop the run;
                        // the D document then keeps whatever header, plan and benefit rows it
                        // already had.
                        Console.WriteLine("  record already found for record_type= D ", e.Message);
                    }
                    // Item-level data and insured items of both D and A are removed before the
                    // per-item copies, so repeated runs start from empty item tables for both
                    // documents.
                    DeleteAllItemData(model_D, command);

                    DeleteAllItemData(model_A, command);
                    string sql = "delete from GLAS_DOC_INSURED_ITEMS_T " + model_D.GetWhereCond;
                    DB.ExecuteDML(sql, command);
                    sql = "delete from GLAS_DOC_INSURED_ITEMS_T " + model_A.GetWhereCond;
                    DB.ExecuteDML(sql, command);
                    // Same copy as for D, now into the addition document; a failure is again only
                    // logged and the run continues.
                    try
                    {
                        DocHeaderUtility
                        .CopyRecordInternal("TK_DOC_HEADER_T", wherecond1, pkCols, model, model_A, command);
                        DocHeaderUtility
                         .CopyRecordInternal("GHAS_DOC_PLANS_T", wherecond1, pkCols, model, model_A, command);
                        DocHeaderUtility
                        .CopyRecordInternal("GHAS_DOC_BENEFIT_T", wherecond1, pkCols, model, model_A, command);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(" record already found for record_type= A ", e.Message);
                    }
                    // Only the items returned by GetUpdatedItems are refunded and re-added; other
                    // items of the document are left alone.
                    var dtableItems = GetUpdatedItems(model, wherecond, command);
                    var policyItem = "N";
                    foreach (DataRow dr in dtableItems.Rows)
                    {
                        var itemNo = dr["ITEM_NO"].ToString();
                        // EFFECTIVE_DATE is read as a dd/MM/yyyy string; this date drives both the
                        // refund and the addition proration for the item.
                        EffectiveDate = ConversionExtensions.ToDateTime(dr["EFFECTIVE_DATE"].ToString(), "dd/MM/yyyy").Value;
                        policyItem = dr["POLICY_ITEM"].ToString();
                        // Narrows the insured-item copies below to the current item only.
                        wherecond1 = " AND ITEM_NO ='" + itemNo + "' ";
                        // Validation runs before anything is copied for the item, so an exception
                        // here leaves this item's D and A rows uncopied.
                        ValidateEffectiveDate(itemNo, EffectiveDate, model);
                        //Deduction
                        //copy from original doc it into deduction doc it
                        DocHeaderUtility
   .CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", wherecond1, pkCols, model_P, model_D, command);
                        //Calculate refund values based on effective date
                        CalculateRefundValuesForGHItem(itemNo, EffectiveDate, calculationModel, model_P, model_D, command);
                        //Addition
                        //copy from original doc it into Addition doc it
                        DocHeaderUtility
                       .CopyRecordInternal("GLAS_DOC_INSURED_ITEMS_T", wherecond1, pkCols, model, model_A, command);
                        //Calculate addition values based on effective date
                        CalculateAdditionValuesForGHItem(itemNo, EffectiveDate, calculationModel, model, model_A, command);
                        //update item contribution
                        //Refund
                        var filterCond = " and item_no=" + itemNo + "";
                        // Both copies take the item's effective date just before their item
                        // contributions are recomputed with the item filter.
                        model_D.EffectiveDate = dr["EFFECTIVE_DATE"].ToString();
                        model_A.EffectiveDate = dr["EFFECTIVE_DATE"].ToString();
                        UpdateGHItemsContribution(model_D, filterCond, command);
                        //Addition
                        UpdateGHItemsContribution(model_A, filterCond, command);
                    }

                    //Update Document Contribution
                    //Refund
                    UpdateGHDocHeaderContribution(model_D, command);
                    //Addition
                    UpdateGHDocHeaderContribution(model_A, command);

                    // Installments for D and A are built after their header totals, since
                    // CreateGHInstallments reads gross, special discount and no-wakala amounts
                    // from the document.
                    CreateGHInstallments(calculationModel, model_D, command);
                    CreateGHInstallments(calculationModel, model_A, command);

                    // Writes data from the addition document back into the original record before
                    // the original's totals are refreshed.
                    updateDatainOrignalRecord(model_A, command);


                    //Original
                    UpdateGHInsuredContributions(model, command);
                    // The original document's header totals are refreshed last, after its insured
                    // contributions.
                    UpdateGHDocHeaderContribution(model, command);

                    #endregion
                }
            });
        }
        /// <summary>
        /// Inserts one GLAS_DOC_INSURED_BENEFIT_T row per qualifying member and benefit, with
        /// gross, net and commission prorated by the document period or alteration basis. Then it
        /// updates item and header totals, charges and special discount, and creates installments.
        /// Callers must pass the transaction's command.
        /// </summary>
        public void GHCalculationProcessInternal(RunCalculationDataModel calculationModel, DocumentHeaderModel model,
                OracleCommand command)
        {
            #region insert Risk
            var pmdService = new PMDService();
            // Generate PKCol and PK Val
            var PKCols = DocHeaderUtility.GetPKColsForInsert();
            // Key columns and values come from the document, so every benefit row inserted below
            // carries the same document key.
            var PKVals = DocHeaderUtility.GetPKValsForInsert(model);

            // An alteration run must have a type, because the type selects both the item status
            // filter and the proration rules.
            if (model.IsAlteration && string.IsNullOrEmpty(model.AlterationType))
                throw new CustomException("Please Select Alteration Type");

            // Produces one row per insured person and matching benefit. INSURED_EFFECTIVE_DATE is
            // the document commencement date, and MEMBER_EFFECTIVE_DATE is the member's own date
            // formatted as dd/MM/yyyy.
            var colSql = "select '" + model.CommDate + "' as INSURED_EFFECTIVE_DATE,ip.AGE,ip.MARITAL_STATUS,ben.IS_MATERNITY,ip.RELATION_CODE,"
                            + "b.ADDITION_CHARGE_BASIS,b.ADDITION_CHARGE_BASIS_NEW_BORN,b.DELETION_REFUND_BASIS,b.BEN_PAYMENT_BASIS AS PAYMENT_BASIS,"
                            + "p.PLAN_CODE, p.PLAN_DESCRIPTION, ip.FIRST_NAME, ip.PERSONAL_ID, ip.ITEM_NO, "
                            + "ip.AGE as INSURED_PERSON_AGE, ip.GENDER AS INSURED_PERSON_GENDER , "
                            + "B.GH_BENEFIT_CODE AS BENEFIT_CODE, BA.MAX_AGE as BENEFIT_MAX_AGE, "
                            + " BC.BEN_CONTRIBUTION as NET_CONTRIBUTION, BC.WAKALA_AMOUNT, BC.GROSS_CONTRIBUTION_AMOUNT, BC.COMMISSION_AMOUNT,"
                            + "to_char(ip.EFFECTIVE_DATE, '" + DateFormats.DD_MM_YYYY + "') AS MEMBER_EFFECTIVE_DATE, ";

            // Sum assured by benefit type: 'M' uses the benefit limit or 0, 'F' prefers the family
            // limit when one exists, and any other type uses the benefit limit as it stands.
            colSql += "(case when B.BENEFIT_TYPE='M' THEN nvl(B.BENEFIT_LIMIT,0) ";
            colSql += "when b.benefit_type='F' and FAM.FAM_BENEFIT_LIMIT IS NOT NULL THEN FAM.FAM_BENEFIT_LIMIT ELSE B.BENEFIT_LIMIT END) AS BEN_SUM_ASSURED ";

            colSql += "from GLAS_DOC_INSURED_ITEMS_T ip join GHAS_DOC_PLANS_T p ";
            colSql += " on " + PMDService.GetRelativeCond("ip", "p") ;
            colSql += " AND ip.PLAN_CODE=p.PLAN_CODE ";
            colSql += " join GHAS_DOC_BENEFIT_T B ";
            colSql += "on " + PMDService.GetRelativeCond("ip", "B") + " and p.PLAN_CODE=B.PLAN_CODE ";
            colSql += " left join GLAS_BENEFIT_SETUP_T ben on b.org_id=ben.org_id and b.gh_benefit_code=ben.benefit_code and b.application_id=ben.application_id";
            colSql += " left join ghas_doc_benefit_fam_limit_t fam ";
            colSql += "on " + PMDService.GetRelativeCond("fam", "B") + " and fam.plan_code=b.plan_code and fam.gh_benefit_code=b.gh_benefit_code ";
            colSql += "JOIN GHAS_DOC_BEN_AGE_LIMIT_T BA ";
            // Age limits are matched on the member's relation code, so each relation can have its
            // own age range per benefit.
            colSql += "on " + PMDService.GetRelativeCond("B", "BA") + " and B.PLAN_CODE=BA.PLAN_CODE AND B.GH_BENEFIT_CODE=BA.GH_BENEFIT_CODE AND BA.RELATION=ip.RELATION_CODE ";
            colSql += "JOIN GHAS_BENEFIT_CONTRIBUTION_T BC ";
            colSql += "on " + PMDService.GetRelativeCond("B", "BC") + " and B.PLAN_CODE=BC.PLAN_CODE AND B.GH_BENEFIT_CODE=BC.GH_BENEFIT_CODE  ";
            colSql += model.GetWhereCondWithAlias("ip", false);
            // The contribution rate row must match gender, relation and an age band containing the
            // member's age. The member's age must also sit within any set min/max limits, and
            // benefits with payment basis 'A' are excluded, a null basis counting as 'C'.
            colSql += "AND BC.GENDER=ip.GENDER AND BC.RELATION=ip.RELATION_CODE   "
                + "AND ((BA.MAX_AGE IS NULL OR ip.AGE<=BA.MAX_AGE) and (BA.MIN_AGE IS NULL OR ip.AGE>=BA.MIN_AGE)) "
            + " and (ip.AGE between BC.AGE_FROM AND BC.AGE_TO) AND nvl(B.BEN_PAYMENT_BASIS,'C')<>'A' ";

            // Item status filter by alteration type: addition takes new items ('N', null counting
            // as 'N'), delete or update takes 'D', financial takes 'U'. Any other run has no
            // status filter.
            if (model.IsAlterationTypeAdditionOfInsuredPerson)
                colSql += " and " + DBSyntax.NVL + "(ip.ITEM_STATUS,'N') ='N' ";
            else if (model.IsAlterationTypeDeleteOfFamily || model.IsAlterationTypeUpdateOfInsuredPerson)
                colSql += " and " + DBSyntax.NVL + "(ip.ITEM_STATUS,'N') ='D' ";
            else if (model.IsAlterationTypeFinancial)
                colSql += " and " + DBSyntax.NVL + "(ip.ITEM_STATUS,'N') ='U' ";
            // Ordering by item number means the child cap below admits the lowest-numbered
            // children first.
            colSql += " order by ip.item_no asc ";

            // Existing item data is cleared before the query result is turned into new benefit
            // rows.
            DeleteAllItemData(model, command);
            DataRowCollection coll = DB.ExecuteQuery(colSql, command).Rows;

            // nvl turns a missing MAX_CHILD into 0. With maxChild at 0, no benefit row is ever
            // inserted for relation 3 or 4.
            var sqlQuery = "select nvl(MAX_CHILD,0)MAX_CHILD from tk_doc_header_t " + model.GetWhereCond;
            var dt = DB.ExecuteQuery(sqlQuery);
            var maxChild = 0;
            DateTime benefitDate = new DateTime();
            var wherecond = model.GetWhereCondWithAlias("ii", false);
            var occupationClass = model.OccupationalClass;
            var condition = model.GetWhereCond;
            if (dt.Rows.Count > 0)
            {
                maxChild = Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            List<string> colChild = new List<string>();
            List<string> colitem = new List<string>();
            // Rows are grouped by PERSONAL_ID: the first row with a new id triggers a scan of all
            // rows carrying that id, and colitem keeps each id from being handled twice. The cost
            // grows with the square of the row count.
            foreach (DataRow dr in coll)
            {

                if (!colitem.Contains(dr["PERSONAL_ID"].ToString()))
                {
                    colitem.Add(dr["PERSONAL_ID"].ToString());
                    // The child list restarts for each PERSONAL_ID, so the MAX_CHILD cap counts
                    // distinct child item numbers per personal id.
                    colChild = new List<string>();
                    foreach (DataRow row in coll)
                    {

                        if (row["PERSONAL_ID"].ToString() == dr["PERSONAL_ID"].ToString())
                        {
                            bool isItemClaimAlreadyCreated = false;
                            // For delete and update alterations, a member who already has a claim
                            // is skipped entirely and gets no refund row.
                            if (model.IsAlterationTypeDeleteOfFamily || model.IsAlterationTypeUpdateOfInsuredPerson)
                            {
                                var claimService = new ClaimRegistrationService();
                                isItemClaimAlreadyCreated = claimService.CheckMemberClaimAlreadyExists(model.OrgId, model.BranchId,
                                    model.SubProductCode, calculationModel.PolicyHolder, model.MasterRefNo,
                                     row["ITEM_NO"].ToString(), model.ApplicationId, command);
                            }
                            if (!isItemClaimAlreadyCreated)
                            {


                                var childAge = ConversionExtensions.ToInt32(row["AGE"].ToString());


                                var planCode = row["PLAN_CODE"].ToString();
                                var insuredperson_Agge = Convert.ToInt32(row["INSURED_PERSON_AGE"].ToString());
                                // A blank benefit max age means no upper limit.
                                var Benefit_Max_Agge = string.IsNullOrEmpty(row["BENEFIT_MAX_AGE"].ToString()) ? int.MaxValue : Convert.ToInt32(row["BENEFIT_MAX_AGE"].ToString());
                                // The member's own effective date is stored on the model and
                                // becomes the start of the proration period just below.
                                model.EffectiveDate = row["MEMBER_EFFECTIVE_DATE"].ToString();
                                if (insuredperson_Agge > Benefit_Max_Agge)
                                {
                                    continue;
                                }
                                decimal NetContribution;
                                decimal GrossContribution;
                                decimal CommissionAmount;
                                // Null amounts from the rate table count as zero.
                                GrossContribution = 0;
                                if (row["GROSS_CONTRIBUTION_AMOUNT"] != DBNull.Value)
                                    GrossContribution = Convert.ToDecimal(row["GROSS_CONTRIBUTION_AMOUNT"].ToString());

                                NetContribution = 0;
                                if (row["NET_CONTRIBUTION"] != DBNull.Value)
                                    NetContribution = Convert.ToDecimal(row["NET_CONTRIBUTION"].ToString());

                                CommissionAmount = 0;
                                if (row["COMMISSION_AMOUNT"] != DBNull.Value)
                                    CommissionAmount = Convert.ToDecimal(row["COMMISSION_AMOUNT"].ToString());

                                string ADDITION_CHARGE_BASIS = row["ADDITION_CHARGE_BASIS"].ToString();
                                string ADDITION_CHARGE_BASIS_NEW_BORN = row["ADDITION_CHARGE_BASIS_NEW_BORN"].ToString();
                                string DELETION_REFUND_BASIS = (row["DELETION_REFUND_BASIS"]).ToString();
                                CultureInfo provider = CultureInfo.InvariantCulture;
                                // ExpiryDate must be in the DD_MM_YYYY format; ParseExact throws
                                // otherwise and stops the whole calculation.
                                var expiry_date = DateTime.ParseExact(model.ExpiryDate, DateFormats.DD_MM_YYYY, provider);
                                // A blank effective date falls back to the current date and time.
                                var efect_date = DateTime.Now;
                                if (!string.IsNullOrEmpty(model.EffectiveDate))
                                {
                                    efect_date = DateTime.ParseExact(model.EffectiveDate, DateFormats.DD_MM_YYYY, provider);
                                }
                                string maritalStatus = row["MARITAL_STATUS"].ToString();
                                string relationCode = row["RELATION_CODE"].ToString();
                                TimeSpan t = expiry_date - efect_date;
                                // The day count includes both ends, and calculatedMonths holds a
                                // fraction of a year. Example: effective 01/07, expiry 31/12 of
                                // the same year gives 183 + 1 = 184 days and 184 / 365.25 ≈
                                // 0.5038.
                                decimal days = t.Days + 1;
                                var calculatedMonths = (days / Convert.ToDecimal(365.25));
                                // New business only: annual rates are scaled by DocumentDays /
                                // 365.25 unless the period type is "A". Example: 730 days gives
                                // about 1.9986 times the annual amount, while type "A" keeps the
                                // annual amount.
                                if (!model.IsAlteration)
                                {
                                    var periodType = model.PeriodType; //POLICY_PERIOD
                                    decimal calculatedyears = (Convert.ToDecimal(model.DocumentDays) / Convert.ToDecimal(365.25));
                                    if (periodType != "A")
                                    {
                                        GrossContribution = (calculatedyears * GrossContribution);
                                        NetContribution = (calculatedyears * NetContribution);
                                        CommissionAmount = (calculatedyears * CommissionAmount);
                                    }

                                }

                                #region
                                // Additions charge from the effective date and round partial
                                // periods up. A member aged 0 uses the newborn basis. With 0.5038:
                                // "D" charges 0.5038 of the annual rate, "M" ceil(6.045) = 7 gives
                                // 7/12, "Q" ceil(2.015) = 3 gives 3/4, and "H" ceil(1.0076) = 2
                                // gives the full amount. Any other basis leaves the annual amount
                                // unchanged.
                                if (model.IsAlterationTypeAdditionOfInsuredPerson)
                                {
                                    if (childAge == 0)
                                    {
                                        ADDITION_CHARGE_BASIS = ADDITION_CHARGE_BASIS_NEW_BORN;
                                    }
                                    if (ADDITION_CHARGE_BASIS == "D")
                                    {
                                        GrossContribution = (calculatedMonths * GrossContribution);
                                        NetContribution = (calculatedMonths * NetContribution);
                                        CommissionAmount = (calculatedMonths * CommissionAmount);



                                    }
                                    else if (ADDITION_CHARGE_BASIS == "M")
                                    {
                                        var totalMonth = Math.Ceiling(calculatedMonths * 12);
                                        GrossContribution = Math.Ceiling(totalMonth) * GrossContribution / 12;
                                        NetContribution = Math.Ceiling(totalMonth) * NetContribution / 12;
                                        CommissionAmount = Math.Ceiling(totalMonth) * CommissionAmount / 12;
                                    }
                                    else if (ADDITION_CHARGE_BASIS == "Q")
                                    {
                                        var totalQuarter = Math.Ceiling(calculatedMonths * 4);
                                        GrossContribution = Math.Ceiling(totalQuarter) * GrossContribution / 4;
                                        NetContribution = Math.Ceiling(totalQuarter) * NetContribution / 4;
                                        CommissionAmount = Math.Ceiling(totalQuarter) * CommissionAmount / 4;


                                    }
                                    else if (ADDITION_CHARGE_BASIS == "H")
                                    {
                                        var totalHalfYear = Math.Ceiling(calculatedMonths * 2);
                                        GrossContribution = Math.Ceiling(totalHalfYear) * GrossContribution / 2;
                                        NetContribution = Math.Ceiling(totalHalfYear) * NetContribution / 2;
                                        CommissionAmount = Math.Ceiling(totalHalfYear) * CommissionAmount / 2;


                                    }
                                }
                                #endregion

                                #region
                                // Refunds round partial periods down. With 0.5038: "M"
                                // floor(6.045) = 6 gives 6/12, "Q" gives 2/4, "H" gives 1/2, and
                                // "N" refunds nothing. Any other basis refunds the full annual
                                // amount.
                                if (model.IsAlterationTypeDeleteOfFamily || model.IsAlterationTypeUpdateOfInsuredPerson)
                                {
                                    if (DELETION_REFUND_BASIS == "D")
                                    {
                                        GrossContribution = (calculatedMonths * GrossContribution);
                                        NetContribution = (calculatedMonths * NetContribution);
                                        CommissionAmount = (calculatedMonths * CommissionAmount);
                                    }
                                    else if (DELETION_REFUND_BASIS == "M")
                                    {
                                        var totalMonth = Math.Floor(calculatedMonths * 12);
                                        GrossContribution = Math.Floor(totalMonth) * GrossContribution / 12;
                                        NetContribution = Math.Floor(totalMonth) * NetContribution / 12;
                                        CommissionAmount = Math.Floor(totalMonth) * CommissionAmount / 12;


                                    }
                                    else if (DELETION_REFUND_BASIS == "Q")
                                    {
                                        var totalQuarter = Math.Floor(calculatedMonths * 4);
                                        GrossContribution = Math.Floor(totalQuarter) * GrossContribution / 4;
                                        NetContribution = Math.Floor(totalQuarter) * NetContribution / 4;
                                        CommissionAmount = Math.Floor(totalQuarter) * CommissionAmount / 4;


                                    }
                                    else if (DELETION_REFUND_BASIS == "H")
                                    {
                                        var totalHalfYear = Math.Floor(calculatedMonths * 2);
                                        GrossContribution = Math.Floor(totalHalfYear) * GrossContribution / 2;
                                        NetContribution = Math.Floor(totalHalfYear) * NetContribution / 2;
                                        CommissionAmount = Math.Floor(totalHalfYear) * CommissionAmount / 2;


                                    }
                                    else if (DELETION_REFUND_BASIS == "N")
                                    {
                                        GrossContribution = 0;
                                        NetContribution = 0;
                                        CommissionAmount = 0;
                                    }
                                    // Negating after proration stores refunds as negative
                                    // contributions, so item and header totals net them against
                                    // additions.
                                    GrossContribution = -GrossContribution;
                                    NetContribution = -NetContribution;
                                    CommissionAmount = -CommissionAmount;

                                }  // Minus To Contribution
                                #endregion

                                var mbrName = row["FIRST_NAME"].ToString();
                                var memberCertId = row["ITEM_NO"].ToString();
                                var maternityBenefitCode = row["IS_MATERNITY"].ToString();

                                // Marital checks apply except for delete and update: relations 3
                                // and 4 may not be married or divorced ('M' or 'D'), and a
                                // maternity benefit needs status 'M'. Either exception aborts the
                                // whole calculation.
                                if (!model.IsAlterationTypeDeleteOfFamily && !model.IsAlterationTypeUpdateOfInsuredPerson)
                                {
                                    if (relationCode == "3" || relationCode == "4")
                                    {
                                        if (maritalStatus == "M" || maritalStatus == "D")
                                        {
                                            throw new CustomException("Member: " + mbrName + " (Cert ID: " + memberCertId + ") must be unmarried.");
                                        }
                                    }
                                    
                                    if (maternityBenefitCode == "Y")
                                    {
                                        if (maritalStatus != "M")
                                        {
                                            throw new CustomException("The member " + mbrName + " (Cert ID: " + memberCertId + ") must be married in order to get Maternity benefit.");
                                        }
                                    }
                                }



                                // The insert reads the current row and the three prorated amounts
                                // at the moment it is invoked, then writes them under the document
                                // key with the current user and the database sysdate.
                                Action AddBenefits = () =>
                                {
                                    var sumAssured = string.IsNullOrEmpty(row["BEN_SUM_ASSURED"].ToString()) ? "0" : row["BEN_SUM_ASSURED"].ToString();
                                    string sql = "insert into GLAS_DOC_INSURED_BENEFIT_T (";
                                    sql += PKCols + ",ITEM_NO,SUM_ASSURED,BENEFIT_CODE,NET_CONTRIBUTION,GROSS_CONTRIBUTION,COMMISSION_AMOUNT,CREATED_BY,CREATION_DATE)";
                                    sql += " values(" + PKVals + ",";
                                    // ITEM_NO and BENEFIT_CODE must parse as Int32, and a blank
                                    // sum assured is inserted as 0.
                                    sql += Convert.ToInt32(row["ITEM_NO"].ToString()) + ",";
                                    sql += Convert.ToDecimal(sumAssured) + ",";
                                    sql += Convert.ToInt32(row["BENEFIT_CODE"].ToString()) + ",";
                                    sql += NetContribution + ",";
                                    sql += GrossContribution + ",";
                                    sql += CommissionAmount + ",";
                                    sql += "'" + UserGlobals.GetUserName() + "',";
                                    sql += DBSyntax.GetSysdateSyntax() + ")";

                                    var count = DB.ExecuteDML(sql, command);
                                };


                                // Child cap example with maxChild 2 and child items 5, 6 and 7
                                // under one personal id: 5 and 6 are admitted and get all their
                                // benefits, while 7 gets none. Members with other relation codes
                                // are always inserted.
                                if (relationCode == "3" || relationCode == "4")
                                {
                                    if (colChild.Contains(row["ITEM_NO"].ToString()))
                                    {
                                        AddBenefits();
                                    }
                                    else
                                    {
                                        if (colChild.Count < maxChild)
                                        {
                                            colChild.Add(row["ITEM_NO"].ToString());
                                            AddBenefits();
                                        }

                                    }

                                }
                                else
                                {
                                    AddBenefits();
                                }

                            }
                        }
                    }
                }
            }


            // The commencement date is used when no member effective date was seen, so the total
            // updates below always have a date.
            model.EffectiveDate = string.IsNullOrEmpty(model.EffectiveDate) ? model.CommDate : model.EffectiveDate;
            // Item totals come before header totals, and both are computed from the benefit rows
            // just inserted.
            UpdateGHInsuredContributions(model, command);
            UpdateGHDocHeaderContribution(model, command);

            //Calculate Charges
            double GROSS_CONTRIBUTION_AMOUNT = GetGrossContribution(model, command);
            // Charges are based on the gross contribution read after the header update, so this
            // must follow UpdateGHDocHeaderContribution.
            UpdateCharges(model, command, GROSS_CONTRIBUTION_AMOUNT);
            // The special discount is updated before the installments, which read it from the
            // document again.
            UpdateSpecialDiscount(model, command);
            double SPECIAL_DISCOUNT_AMOUNT = GetSpecialDiscount(model, command);
            double DISCOUNTWITH_WAKALA_AMOUNT = GetDiscountwithNoWakala(model, command);
            //create installments
            CreateGHInstallments(calculationModel, model, command);

            #endregion
        }
        /// <summary>
        /// Builds installments for the given document (original, D or A) from its current gross,
        /// special discount and no-wakala totals. Rows are written per item and benefit, then per
        /// item, per branch and for the whole document.
        /// </summary>
        public void CreateGHInstallments(RunCalculationDataModel calculationModel, DocumentHeaderModel model_D, OracleCommand command)
        {
            var docService = new InsuredItemsUploadService();
            var model =docService.GetDocObj(calculationModel.Org, calculationModel.BranchId, calculationModel.RefNo, "O", null, false, calculationModel.ApplicationId);
            int itemno = 0;
            // These totals are read once, before the loop, and the same gross and special discount
            // amounts are passed to every item and benefit.
            double GROSS_CONTRIBUTION_AMOUNT = GetGrossContribution(model_D, command);
            double SPECIAL_DISCOUNT_AMOUNT = GetSpecialDiscount(model_D, command);
            double DISCOUNTWITH_WAKALA_AMOUNT = GetDiscountwithNoWakala(model_D, command);
            var wherecond = model_D.GetWhereCondWithAlias("ii", false);
            var occupationClass = model_D.OccupationalClass;
            var condition = model_D.GetWhereCond;
            DateTime benefitDate = new DateTime();
            // For delete and update alterations the deleted items replace the insured persons as
            // the installment source.
            DataTable items = GetInsuredPersons(model_D, wherecond, command);
            if (model_D.IsAlterationTypeDeleteOfFamily || model_D.IsAlterationTypeUpdateOfInsuredPerson)
            {
                items = GetDeletedItems(model_D, wherecond, command);
            }
            // Benefits are read for the document and its occupational class and are applied to
            // every item.
            var dtableBen = GetGHDocBenefits(model_D, condition, occupationClass, command);
            foreach (DataRow dr in items.Rows)
            {

                itemno = Convert.ToInt32(dr["ITEM_NO"].ToString());
                // Each item's installments start from its own EFFECTIVE_DATE, read in dd/MM/yyyy
                // form.
                benefitDate = ConversionExtensions.ToDateTime(dr["EFFECTIVE_DATE"].ToString(), "dd/MM/yyyy").Value;
                foreach (BenefitDataModel ben in dtableBen)
                {
                    CreateItemBenefitInstallments(model_D, itemno, ben.BENEFIT_CODE, GROSS_CONTRIBUTION_AMOUNT, SPECIAL_DISCOUNT_AMOUNT, benefitDate, command);
                }
            }
            // Item-level and branch-level rows are built from the per-benefit installments created
            // above, so this order must hold.
            insertItemwiseInstallments(model_D, command);
            insertItemBranchwiseInstallments(model_D, command);
            // The no-wakala adjustment applies to branch installments only, only when the amount
            // is positive, and before the document installments are built.
            if (DISCOUNTWITH_WAKALA_AMOUNT > 0)
            {
                UpdateNoWakalOnBranchInstallment(DISCOUNTWITH_WAKALA_AMOUNT, model_D, command);
            }
            insertDocumentInstallments(model_D, command);
        }
    }
}
