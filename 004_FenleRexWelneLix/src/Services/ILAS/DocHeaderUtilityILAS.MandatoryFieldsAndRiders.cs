/*
 * Static helpers on the ILAS document header cover proposal checks, reinstatement eligibility,
 * suitability labels and rider handling during alterations. Mandatory-field validation walks a
 * fixed map of containers, reads each container's configured field list and checks those fields
 * against the document's first matching row in the configured table. The rider helpers fill a
 * rider model from product setup, total the contributions of mapped riders, and tag, insert or
 * untag rows of TK_ILL_DOC_RIDERS. The two delete helpers open their own transaction, while the
 * other helpers run on the OracleCommand the caller passes in. A last helper lists a party's
 * documents joined to its client setup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Returns normally when every configured field is filled, and throws CustomException at
        /// the first empty one, naming the field label and the container's screen path.
        /// </summary>
        public static void ValidateProposalMandatoryFields(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            // Keys are the CONTAINER_ID values looked up in SM_MANDATORY_FIELDS_T, and values are
            // the screen paths shown in the error message.
            Dictionary<string, string> containers = new Dictionary<string, string>();
            containers.Add("PersonalInfo", "Member Information > Personal Info");
            containers.Add("ProfessionalInfo", "Member Information > Occupational Info");
            containers.Add("SocialAccounts", "Member Information > Social Accounts");
            containers.Add("ClientAddress", "Member Information > Address");
            containers.Add("ClientContact", "Member Information > Contact");
            containers.Add("ClientBank", "Member Information > Bank");
            containers.Add("PersonDetails", "Member Information > Person Info");
            containers.Add("InsuranceHeader", "Member Information > Insurance Takaful History Header");
            containers.Add("ClientProfile", "Member Information > Profile");
            foreach (var containerId in containers.Keys)
            {
                // Both variables are reset for each container, so each container fetches its own
                // data row.
                DataRow row = null;
                bool isTableFound = false;
                string container = containerId;
                string containerName = containers[containerId];
                StringBuilder mandatoryFieldsQuery = new StringBuilder(
                        "select FIELD_ID,FIELD_LABEL,TABLE_NAME from SM_MANDATORY_FIELDS_T where CONTAINER_ID='")
                    .Append(container).Append("' ");
                // When the SUITE_ANALYSIS reserve word is "Y", only fields flagged VISIBLE='Y' are
                // checked.
                if (CacheManager.GetReserveWord("SUITE_ANALYSIS") == "Y")
                    mandatoryFieldsQuery.Append(" and VISIBLE='Y' ");
                DataTable mandatoryFields = DB.ExecuteQuery(mandatoryFieldsQuery.ToString(), command);
                if (mandatoryFields.Rows.Count > 0)
                {
                    foreach (DataRow field in mandatoryFields.Rows)
                    {
                        string fieldToValidate = field["FIELD_ID"].ToString().ToUpper();
                        string fieldName = field["FIELD_LABEL"].ToString();
                        string tableName = field["TABLE_NAME"].ToString().ToUpper();
                        // The data table is queried only until a row is found, using the
                        // TABLE_NAME of the current field. After that, the later fields of the
                        // same container are read from that same row, whatever their own
                        // TABLE_NAME says.
                        if (!isTableFound)
                        {
                            var fetchTable = DB.ExecuteQuery(
                                "select * from " + tableName + " " + DB.GetWhereFromParam(doc.GetWhereParams),
                                doc.GetWhereParams, command);
                            // When no row comes back, the next field retries with its own table.
                            // If no table yields a row, the container's fields are not checked and
                            // no error is raised.
                            if (fetchTable.Rows.Count > 0)
                            {
                                row = fetchTable.Rows[0];
                                isTableFound = true;
                            }
                        }

                        // DBNull and an empty string both count as missing. FIELD_ID is
                        // upper-cased and used as the column name in the fetched row.
                        if (isTableFound && (row[fieldToValidate] == DBNull.Value ||
                                             string.IsNullOrEmpty(row[fieldToValidate].ToString())))
                        {
                            throw new CustomException("Please Enter Value for " + fieldName + " in " + containerName);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Decides whether a reinstatement status change is allowed by comparing paid contributions
        /// with unposted installments due by the alteration date. A grace-period rule tolerates one
        /// missing payment.
        /// </summary>
        public static bool IsApplicableChangeStatusReinstatement(DocAllocationService AllocationService,
            DocumentHeaderModelILAS docHeader, DocumentHeaderModelILAS docHeaderForSuspense, OracleCommand command)
        {
            int paidContributions = AllocationService.GetPaidContributions(docHeaderForSuspense, command);
            // Only installments that are not posted are counted. The cut-off is the alteration
            // date.
            int dueContributions = AllocationService.GetDueInstallments(docHeaderForSuspense, docHeader.AlterationDate, command)
                .Where(a => !a.IsPosted).ToList().Count;
            bool lastContPaidWithInGracePeriod = false;
            if (dueContributions > 0)
            {
                // The latest due installment by SERIAL_NO is taken from installments due by
                // today's date, not by the alteration date.
                DocInstallmentDataModel dueInstallment = AllocationService.GetDueInstallments(docHeaderForSuspense, DateTime.Now.ToString("dd/MM/yyyy"), command).OrderByDescending(i => i.SERIAL_NO).First();
                string dueDate = dueInstallment.DUE_DATE;
                DateTime installmentDate = dueDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime altDate = docHeader.AlterationDate.ToDateTime("dd/MM/yyyy").Value;
                // Whole days from that installment's due date to the alteration date. For a due
                // date of 01/03/2024 and an alteration on 20/03/2024, pendingDays is 19.
                double pendingDays = (altDate.Date - installmentDate.Date).TotalDays;
                int gracePeriodDays = AllocationService.GetGracePeriodDays(docHeader, command);
                // With a grace period of 30 days, the 19 pending days above fall inside the grace
                // period.
                bool isInGracePeriod = pendingDays.Round(0) <= gracePeriodDays;
                if (isInGracePeriod)
                    lastContPaidWithInGracePeriod = ((paidContributions) >= (dueContributions - 1));
            }

            // The first test reduces to paid >= due. With paid=3 and due=4, it is 2 >= 3, which is
            // false, so the result rests on the grace-period flag. With paid=4 and due=4, the
            // result is true.
            return ((paidContributions - 1) >= (dueContributions - 1)) || lastContPaidWithInGracePeriod;
        }
        /// <summary>
        /// Returns the decision label whose SCORE_FROM..SCORE_TO band contains the document's
        /// TotalScore for its organisation. If bands overlap, the first row returned is used.
        /// Returns an empty string when no band matches.
        /// </summary>
        public static string GetSuitabilityAnalysis(DocumentHeaderModelILAS DocObj,OracleCommand command = null)
        { 
            StringBuilder sqlString = new StringBuilder("SELECT DECISION_LABEL FROM SUITABILITY_SCORE_LABELING_T where ORG_ID ="+DocObj.OrgId.ToString());
            sqlString.Append(" AND "+DocObj.TotalScore.ToString()+" between SCORE_FROM and SCORE_TO");
            DataTable dt = DB.ExecuteQuery(sqlString.ToString(),command);
            if(dt.Rows.Count>0)
            {
                return dt.Rows[0][0].ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Forwards the document's organisation, application and sub-product identifiers to the
        /// overload below.
        /// </summary>
        public static void SetRiderValuesFromProduct(DocumentHeaderModelILAS model, IllustrationRiderDataModel rider, OracleCommand command = null)
        {
            SetRiderValuesFromProduct(model.OrgId, model.ApplicationId, model.SubProductCode, rider, command);
        }
        /// <summary>
        /// Copies the product's rider setup onto the given rider model, using the rider's RiderCode
        /// for the lookup. If the product has no setup row for that rider, the model is left
        /// unchanged.
        /// </summary>
        public static void SetRiderValuesFromProduct(int OrgId, string ApplicationId, int SubProductCode, IllustrationRiderDataModel rider, OracleCommand command = null)
        {
            CommonParamsILASService service = new CommonParamsILASService();
            var riders = service.GetProductRidersByRiderId(OrgId, ApplicationId, SubProductCode, rider.RiderCode, command);
            if (riders.Rows.Count > 0)
            {
                DataRow row = riders.Rows[0];
                // Only the exact value "Y" makes the rider chargeable. Any other value, including
                // an empty one, sets it to false.
                rider.Chargable = row["CHARGABLE"]?.ToString() == "Y";
                rider.CalculationType = row["CALCULATION_TYPE_IL"].ToString().ToInt32();
                rider.InputBasis = row["INPUT_BASIS"].ToString();
                rider.IncludeTerm = row["INCLUDE_TERM"].ToString();
                rider.DISPLAY_ORDER = row["DISPLAY_ORDER"].ToString().ToInt32();
                rider.IndexationOn = row["INDEXATION_ON"].ToString();
                rider.CalculationOrder = row["CALCULATION_ORDER"].ToString().ToInt32();
                rider.MaxSA = row["MAX_SA"].ToString().ToDouble();
                rider.MinSA = row["MIN_SA"].ToString().ToDouble();
                // LOADING_FACTOR_TYPE is converted to a double, like the amount columns around it.
                rider.LoadingFactorType = row["LOADING_FACTOR_TYPE"].ToString().ToDouble();
                rider.LoadingFactorAmount = row["LOADING_FACTOR_VALUE"].ToString().ToDouble();
                rider.WakalaPercent = row["WAKALA_PERCENT"].ToString().ToDouble();
                rider.ContributionRateBasis = row["CONT_RATE_BASIS"].ToString();
                rider.TermWiseTag = row["TERM_WISE_TAG"].ToString();
                rider.RiderDesc = row["BENEFIT_DESC"].ToString();
                rider.MinSACap = row["MIN_SA_CAP"].ToString().ToDouble();
                rider.MaxSACap = row["MAX_SA_CAP"].ToString().ToDouble();
                rider.SAType = row["SA_TYPE"].ToString();
                rider.BenefitTermType = row["BENEFIT_TERM_TYPE"].ToString();
                rider.MappingType = row["MAPPING_TYPE"].ToString();
                rider.MinAge = row["MIN_AGE"].ToString().ToInt32();
                rider.MaxAge = row["MAX_AGE"].ToString().ToInt32();
            }
        }
        /// <summary>
        /// Sums modal contribution plus modal loading over the document's rider rows whose benefit
        /// code is mapped, as RIDER_MAPPING_CODE, to the given rider's code for the same product.
        /// The extra join keeps only mapping codes that also appear in the sub-product benefit map.
        /// </summary>
        public static double GetMappedRidersContribution(DocumentHeaderModelILAS model,IllustrationRiderDataModel rider,OracleCommand command)
        {
            // These named parameters are passed with the query. Its filter text comes from the
            // model's GetWhereCondWithAlias for the alias pos.
            var whereParams = new[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId),
                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CALCULATION_ORDER", rider.CalculationOrder)
            };
            // NVL turns a null part into zero before adding. A row with no loading and a modal
            // contribution of 120 adds 120 to the sum.
            StringBuilder sqlString = new StringBuilder(
                    " SELECT sum(MODE_RIDER_CONTRIBUTION)  FROM ( SELECT a.RIDER_MAPPING_CODE ")
                .Append(", (").Append(DBSyntax.NVL).Append("(POS.LOADING_CONTRIBUTION_MODAL, 0) ")
                .Append(" + ").Append(DBSyntax.NVL).Append("(POS.CONTRIBUTION_MODAL, 0)) MODE_RIDER_CONTRIBUTION ")
                .Append(" FROM TK_ILL_DOC_RIDERS pos ")
                .Append(
                    " INNER JOIN GLAS_SUB_PROD_BEN_RIDER_MAP_T a ON a.ORG_ID = POS.ORG_ID AND a.MAIN_PRODUCT_CODE = POS.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = POS.SUB_PRODUCT_CODE AND a.RIDER_MAPPING_CODE = pos.BENEFIT_CODE AND a.BENEFIT_CODE =  ")
                .Append(rider.RiderCode)
                .Append(
                    " INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T b ON     a.ORG_ID = b.ORG_ID AND a.RIDER_MAPPING_CODE = b.BENEFIT_CODE AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ")
                .Append(model.GetWhereCondWithAlias("pos")).Append(")");
            // The result stays 0 when the query returns no row.
            double totalMappedRiderContribution = 0;
            DataTable rs = DB.ExecuteQuery(sqlString.ToString(), whereParams, command);
            if (rs.Rows.Count > 0)
            {
                // SUM over no matching rows returns one row holding NULL. This check then leaves
                // the total at 0 instead of converting DBNull.
                if (rs.Rows[0][0] != DBNull.Value)
                    totalMappedRiderContribution = rs.Rows[0][0].ToString().ToDouble();
            }

            return totalMappedRiderContribution;
        }
        /// <summary>
        /// Builds a unit NAV adjustment model that carries only ORG_ID, BRANCH_ID and PROCESS_ID,
        /// read through DBService from the saved record.
        /// </summary>
        public static UnitNAVAdjustmentEntryILModel GetUnitNavDocObjForDBService(SaveDataModel record)
        {
            DBService service = new DBService();
            UnitNAVAdjustmentEntryILModel doc = new UnitNAVAdjustmentEntryILModel();
            doc.ORG_ID = Convert.ToInt32(service.GetColumnValue(record, "ORG_ID"));
            doc.BRANCH_ID = Convert.ToInt32(service.GetColumnValue(record, "BRANCH_ID"));
            doc.PROCESS_ID = Convert.ToInt32(service.GetColumnValue(record, "PROCESS_ID"));
            return doc;
        }

        /// <summary>
        /// Marks a rider as deleted in an alteration by setting ENDORSEMENT_TAG to 'D' on its
        /// TK_ILL_DOC_RIDERS row; the row stays in the table. The work runs in a transaction of its
        /// own.
        /// </summary>
        public static void DeleteRiderFromAlteration(DocumentHeaderModelILAS doc, int RiderCode)
        {
            var trnHandler = new DordaTia.Utils.TransactionHandler();

            // The handler supplies the command, so the basic-benefit lookup and the update share
            // one transaction.
            DordaTia.Utils.TransactionHandler.TransactionBody body = (command) =>
            {
                var basicBenefit = GetBasicBenefitCode(doc, command);
                // The document's basic benefit cannot be tagged as deleted. Asking for it throws
                // before any update.
                if (RiderCode == basicBenefit.BENEFIT_CODE) throw new CustomException("Main Plan cannot be Deleted");
                // The document's key parameters plus BENEFIT_CODE select exactly this rider's row
                // or rows.
                var whereParams =
                    doc.GetWhereParams.ToList();
                whereParams.Add(new OracleParameter("BENEFIT_CODE", RiderCode));
                var updateParams = new[]
                {
                    new OracleParameter("ENDORSEMENT_TAG", "D"),
                    new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                    new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                };
                DB.UpdateRecord("TK_ILL_DOC_RIDERS", updateParams, whereParams.ToArray(), command);
            };

            trnHandler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Undoes a delete tag by setting ENDORSEMENT_TAG back to null in a transaction of its own.
        /// Whatever tag the row had is cleared, including 'A'. There is no basic-benefit check
        /// here.
        /// </summary>
        public static void DeleteUndoRiderFromAlteration(DocumentHeaderModelILAS doc, int RiderCode)
        {
            var trnHandler = new DordaTia.Utils.TransactionHandler();

            DordaTia.Utils.TransactionHandler.TransactionBody body = (command) =>
            {
                var whereParams =
                    doc.GetWhereParams.ToList();
                whereParams.Add(new OracleParameter("BENEFIT_CODE", RiderCode));
                var updateParams = new[]
                {
                    new OracleParameter("ENDORSEMENT_TAG", DBNull.Value),
                    new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                    new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                };
                DB.UpdateRecord("TK_ILL_DOC_RIDERS", updateParams, whereParams.ToArray(), command);
            };

            trnHandler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Updates each given rider through UpdateRider on the caller's command. A null or empty
        /// array does nothing.
        /// </summary>
        public static void UpdateRidersFromAlteration(DocumentHeaderModelILAS doc, IllustrationRiderDataModel[] riders,
            OracleCommand command)
        {
            if (riders == null || riders.Length == 0) return;
            foreach (var rider in riders)
            {
                UpdateRider(doc, rider, command);
            }
        }
        /// <summary>
        /// Replaces the alteration's added riders. It first deletes the document's rider rows, then
        /// inserts each given rider tagged 'A', all on the caller's command. A null or empty array
        /// returns before anything is deleted.
        /// </summary>
        public static void SaveRidersFromAlteration(DocumentHeaderModelILAS doc, IllustrationRiderDataModel[] riders,
            OracleCommand command)
        {
            if (riders == null || riders.Length == 0) return;
            var labels = new CommonLabelsDataModel();
            string PT = labels.PaymentTerm;
            string PolTerm = labels.PolicyTerm;
            // The copy differs from the document only in RecordType "P". Its where condition
            // selects the P record's riders, which the delete keeps.
            DocumentHeaderModelILAS modelCopy = GetDocCopy(doc);
            modelCopy.RecordType = "P";
            // Rows are kept when they hold the basic benefit or a benefit code present on the P
            // record. With current riders 10 (basic), 11 and 12, and a P record holding 11, only
            // 12 is deleted.
            StringBuilder sqlString = new StringBuilder("delete from TK_ILL_DOC_RIDERS ");
            sqlString.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sqlString.Append(" and BENEFIT_CODE <> ");
            sqlString.Append(GetBasicBenefitCode(doc, command).BENEFIT_CODE);
            sqlString.Append(" and BENEFIT_CODE not in (select BENEFIT_CODE from TK_ILL_DOC_RIDERS ")
                .Append(modelCopy.GetWhereCond).Append(")");
            DB.ExecuteDML(sqlString.ToString(), doc.GetWhereParams, command);
            List<string> groupCodes = new List<string>();
            foreach (var rider in riders)
            {
                // The checks run after the delete and between inserts. A rider that fails leaves
                // the earlier rows changed on the command, and undoing them depends on the
                // caller's transaction.
                if (rider.RiderTerm == 0)
                    throw new CustomException("Rider Term can not be Zero/Empty For Selected Rider");
                // A zero payment term is allowed only for a non-chargeable rider.
                if (rider.PaymentTerm == 0 && rider.Chargable)
                    throw new CustomException("Payment Term can not be Zero/Empty For Selected Rider");
                // Two riders may not share a non-empty group code from the benefit map. Empty
                // codes skip the check but are still added to the list.
                string groupCode = GetGroupCode(doc, rider.RiderCode.ToString() ?? "", command);
                if (groupCode != null && groupCode != "" && groupCodes.Contains(groupCode))
                    throw new CustomException("Duplicate Group Code Found");
                groupCodes.Add(groupCode);
                // The rate is rounded to 6 decimals before it is saved. For example, 0.12345678 is
                // stored as 0.123457.
                rider.RiderRate = rider.RiderRate.Round(6);
                // The insert starts from the document's key parameters, so the new row is keyed to
                // this document.
                var columnValues = doc.GetWhereParams.ToList();
                columnValues.Add(new OracleParameter("BENEFIT_CODE", rider.RiderCode));
                columnValues.Add(new OracleParameter("SUM_ASSURED", rider.RiderSA));
                columnValues.Add(new OracleParameter("CONTRIBUTION", rider.RiderContribution));
                columnValues.Add(new OracleParameter("RIDER_TERM", rider.RiderTerm));
                columnValues.Add(new OracleParameter("PAYMENT_TERM", rider.PaymentTerm));
                columnValues.Add(new OracleParameter("SA_PERCENT", rider.SAPercent));
                columnValues.Add(new OracleParameter("MONTHLY_AMOUNT", rider.MonthlyAmount));
                columnValues.Add(new OracleParameter("RIDER_RATE", rider.RiderRate));
                columnValues.Add(new OracleParameter("RIDER_NET_RATE", rider.RiderNetRate));
                columnValues.Add(new OracleParameter("CONTRIBUTION_MODAL", rider.RiderContributionModal));
                columnValues.Add(new OracleParameter("NET_CONTRIBUTION_MODAL", rider.RiderNetContributionModal));
                columnValues.Add(new OracleParameter("NET_CONTRIBUTION", rider.RiderNetContribution));
                columnValues.Add(new OracleParameter("ENDORSEMENT_TAG", "A"));
                columnValues.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                columnValues.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("TK_ILL_DOC_RIDERS", columnValues.ToArray(), command);
            }
        }
        /// <summary>
        /// Reads GROUP_CODE from the sub-product benefit map for the document's organisation and
        /// product, using bound parameters. Returns an empty string when nothing matches.
        /// </summary>
        public static string GetGroupCode(DocumentHeaderModelILAS model,string benefitcode , OracleCommand command){
            string GroupCode= string.Empty;
            var whereParams = new[]
            {
                new OracleParameter("ORG_ID", model.OrgId.ToString()),
                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode.ToString() ?? ""),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode.ToString()),
                new OracleParameter("BENEFIT_CODE", (object)benefitcode ?? "")
            };
            StringBuilder sqlString=new StringBuilder("select GROUP_CODE FROM GLAS_SUB_PROD_BENEFIT_MAP_T WHERE ORG_ID=:ORG_ID")
                    .Append(" AND MAIN_PRODUCT_CODE =:MAIN_PRODUCT_CODE")
                    .Append(" AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE")
                    .Append(" AND BENEFIT_CODE=:BENEFIT_CODE");
            DataTable dt=DB.ExecuteQuery(sqlString.ToString(),whereParams,command);
            if(dt.Rows.Count>0)
            {
                GroupCode=dt.Rows[0][0].ToString();
            }
            return GroupCode;
        }

         /// <summary>
         /// Lists every TK_DOC_HEADER_T row of the organisation whose PPS_PARTY_CODE equals the
         /// header's party code. A null party code is bound as an empty string.
         /// </summary>
         public static List<DocumentHeaderModel> GetGroupLifeDocuments(DocumentHeaderModel docHeader, OracleCommand command, bool FromUndCustomerProfile = false)
        {
            var whereParams = new[]
            {
                new OracleParameter("ORG_ID",docHeader.OrgId),
                new OracleParameter("PPS_PARTY_CODE", (object)docHeader.PartyCode?.ToString() ?? "")
            };
            List<DocumentHeaderModel> cList = new List<DocumentHeaderModel>();
            StringBuilder sqlString = new StringBuilder(
                "select a.ORG_ID,a.BRANCH_ID,a.PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.APPLICATION_ID,a.ENDORSEMENT_NO, GCST.CLIENT_CODE,GCST.CLIENT_DESC,GCST.CLIENT_SHORT_DESC,a.BASE_DOC_NO,a.GDH_COMM_DATE, ");
            sqlString.Append(" a.GDH_DOC_REFERENCE_NO,a.MASTER_REF_NO ");
            // The database formats EXPIRY_DATE as text, so ExpiryDate gets a string in the
            // DD_MM_YYYY pattern.
            sqlString.Append(" ,to_char(a.EXPIRY_DATE,'")
                .Append(DateFormats.DD_MM_YYYY)
                .Append("') EXPIRY_DATE");
            sqlString.Append(" from TK_DOC_HEADER_T a ");
            // The left join keeps documents without a client setup; CLIENT_CODE then comes
            // back empty and ClientCode keeps the model's default below.
            sqlString.Append(" LEFT OUTER JOIN GLAS_CLIENT_SETUP_T  GCST ON a.ORG_ID = GCST.ORG_ID AND a.PPS_PARTY_CODE=GCST.CLIENT_CODE ");
            sqlString.Append(" where a.ORG_ID = :ORG_ID  ");
            sqlString.Append(" and a.PPS_PARTY_CODE = :PPS_PARTY_CODE ");
            DataTable rs = DB.ExecuteQuery(sqlString.ToString(), whereParams, command);
            foreach (DataRow rw in rs.Rows)
            {
                DocumentHeaderModel newDoc = new DocumentHeaderModel();
                newDoc.OrgId = Convert.ToInt32(rw["ORG_ID"].ToString());
                newDoc.BranchId = Convert.ToInt32(rw["BRANCH_ID"].ToString());
                newDoc.MainProductCode = rw["PRODUCT_CODE"].ToString();
                newDoc.SubProductCode = rw["SUB_PRODUCT_CODE"].ToString();
                newDoc.InsuType = rw["TAKAFUL_TYPE"].ToString();
                newDoc.DocType = rw["DOCUMENT_TYPE"].ToString();
                newDoc.DocNo = rw["DOCUMENT_NO"].ToString();
                newDoc.RecordType = rw["RECORD_TYPE"].ToString();
                newDoc.DocumentYear = rw["DOCUMENT_YEAR"].ToString();
                newDoc.IssueCount = rw["ISSUE_COUNT"].ToString();
                newDoc.ApplicationId = rw["APPLICATION_ID"].ToString();
                // AppId is the integer form of the same APPLICATION_ID column. Convert.ToInt32
                // throws if that text is not numeric.
                newDoc.AppId = Convert.ToInt32(rw["APPLICATION_ID"].ToString());
                newDoc.EndorsementNo = rw["ENDORSEMENT_NO"].ToString();
                if (rw["CLIENT_CODE"] != DBNull.Value && !string.IsNullOrEmpty(rw["CLIENT_CODE"].ToString()))
                    newDoc.ClientCode = Convert.ToInt32(rw["CLIENT_CODE"].ToString());
                newDoc.ClientDesc = rw["CLIENT_DESC"].ToString();
                newDoc.ClientShortDesc = rw["CLIENT_SHORT_DESC"].ToString();
                newDoc.CommDate = rw["GDH_COMM_DATE"].ToString();
                newDoc.MasterRefNo = rw["MASTER_REF_NO"].ToString();
                newDoc.RefNo = rw["GDH_DOC_REFERENCE_NO"].ToString();
                newDoc.ExpiryDate = rw["EXPIRY_DATE"].ToString();
                // BaseDocNo is set only when the column holds a value. Otherwise it keeps the
                // model's default.
                if (rw["BASE_DOC_NO"] != DBNull.Value && !string.IsNullOrEmpty(rw["BASE_DOC_NO"].ToString()))
                    newDoc.BaseDocNo = rw["BASE_DOC_NO"].ToString();
                cList.Add(newDoc);

            }
            return cList;
        }

    }
}
