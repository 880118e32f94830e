/*
 * Computes the amounts used when a document is cancelled or reinstated, checks the dates entered
 * for cancellation and dispatch, and reads benefit mapping and rider rows from Oracle tables. The
 * amount methods first reload the header through GetDocObj. Paid figures come from the
 * issue-count-one copy of the document, while charge and waiver figures come from the reloaded
 * header. GetRiders resolves the basic benefit code before reading rows: a row matching that code
 * gets commencement-based dates and mapping type "B", and every other row is a rider. The
 * validators throw CustomException at the first broken rule, and the optional OracleCommand is
 * passed through to every database call.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Net refundable is paid contribution (installments plus allocated top-up) minus the
        /// amount chargeable to the owner. For example, 10,000 paid plus 2,000 top-up, less 1,500
        /// chargeable, gives 10,500. The result is not clamped, so it can go negative.
        /// </summary>
        public static CancellationChargeableDataModel GetCancellationChargableInfo(DocumentHeaderModelILAS doc, OracleCommand command = null)
        {
            // Reloads the header using only its key, record type and doc type, so any other values
            // on the caller's object are ignored from here on.
            doc = GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command);
            CancellationChargeableDataModel model = new CancellationChargeableDataModel();

            // Paid amounts are read from this issue-count-one copy, while every chargeable total
            // below uses the reloaded header.
            DocumentHeaderModelILAS docProc = doc.GetDocOnIssueCountOne(command);

            model.TotalPaidContribution = GetTotalPaidInstallmentsAmount(docProc, command) + GetTotalTopUpAllocated(docProc, command);

            model.TotalChargableToOwner = GetTotalChargableToCustomer(doc, command);
            model.TotalChargableToAgent = GetTotalChargableToAgent(doc, command);

            model.TotalChargable = GetTotalChargable(doc, command);

            DataTable dtMedicalCharges = new ProposalEntryService().GetTotalMedicalCharges(doc, command);

            // When the query returns no row, TotalMedicalCharges keeps the model's default. It is
            // reported on its own and does not reduce NetRefundableAmount.
            if (dtMedicalCharges.Rows.Count > 0)
            {
                model.TotalMedicalCharges = Convert.ToDouble(dtMedicalCharges.Rows[0][0].ToString());
            }

            model.NetRefundableAmount = model.TotalPaidContribution - model.TotalChargableToOwner;
            return model;
        }

        /// <summary>
        /// Works out what must be paid to reinstate. Installments due up to today are reduced by
        /// paid or waived amounts and by regular suspense. A second pending figure also leaves out
        /// the last unpaid bill when the alteration date falls within the grace period. All three
        /// totals are floored at zero.
        /// </summary>
        public static CancellationChargeableDataModel GetReinstatementPaymentInfo(DocumentHeaderModelILAS doc, OracleCommand command = null)
        {
            doc = GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command);
            CancellationChargeableDataModel model = new CancellationChargeableDataModel();


            DocumentHeaderModelILAS docProc = doc.GetDocOnIssueCountOne(command);
            // Due installments are taken up to today's date in dd/MM/yyyy form, so the result
            // depends on when the call is made.
            List<DocInstallmentDataModel> dues = new DocAllocationService().GetDueInstallments(docProc, DateTime.Now.ToString("dd/MM/yyyy"), command, true);

            ///Paid Contribution
            model.TotalPaidORWaivedAmount = GetTotalPaidORWaivedInstallmentsAmount(docProc, command);
            model.TotalPaidContribution = GetTotalPaidInstallmentsAmount(docProc, command) + GetTotalTopUpAllocated(docProc, command);

            //Total due Contribution     
            model.TotalDueContribution = dues.Select(inst => inst.TOTAL_CONTRIBUTION_MODAL).Sum();


            // With no dues there is no last bill, so TotalDueContributionWithinGracePeriod keeps
            // its default.
            if (dues.Count > 0)
            {
                // The last unpaid bill is the due installment with the highest SERIAL_NO.
                DocInstallmentDataModel LastUnpaidBill = dues.OrderByDescending(i => i.SERIAL_NO).First();
                string Dtinsd = LastUnpaidBill.DUE_DATE;
                int GracePeriod = new DocAllocationService().GetGracePeriodDays(doc, command);
                DateTime insdt = Dtinsd.ToDateTime("dd/MM/yyyy").Value;
                bool WithinGracePeriod = false;

                // Without an AlterationDate, WithinGracePeriod stays false and no bill is held
                // back.
                if (!string.IsNullOrEmpty(doc.AlterationDate))
                {
                    DateTime insdt1 = doc.AlterationDate.ToDateTime("dd/MM/yyyy").Value;
                    double diffdt = (insdt1 - insdt).TotalDays;
                    // Days run from the last bill's due date to the alteration date and are
                    // rounded to whole days. Example: 19 days with a 30-day grace period counts as
                    // within. An alteration date before the due date gives a negative count, which
                    // also passes.
                    WithinGracePeriod = (RoundingExtensions.Round(diffdt, 0) <= GracePeriod);
                }

                // A grace period of zero or less never holds a bill back, even when the day count
                // passes.
                if (GracePeriod > 0 & WithinGracePeriod)
                    model.TotalDueContributionWithinGracePeriod = LastUnpaidBill.TOTAL_CONTRIBUTION_MODAL;
            }

            // Waived contribution is read only for unposted documents. Posted ones keep the
            // default, so nothing extra is deducted.
            if (!doc.IsPosted)
                model.TotalWaivedContribution = GetTotalWaivedInstallmentsAmount(doc, command);


            //Total due Contribution - Paid Contribution
            model.TotalDueInstallmentAmount = model.TotalDueContribution - model.TotalPaidORWaivedAmount;

            //Total Pending Contribution
            model.TotalPendingContribution = model.TotalDueInstallmentAmount - model.TotalWaivedContribution - docProc.SuspenseAmountRegular;
            // Worked example: 12,000 due minus 8,000 paid or waived gives 4,000. Subtracting 1,000
            // waived and 500 suspense leaves 2,500 pending. If a 1,000 bill is within the grace
            // period, the new figure is 1,500.
            model.TotalPendingContributionNew = model.TotalPendingContribution - model.TotalDueContributionWithinGracePeriod;

            // Clamping happens after TotalPendingContributionNew has been derived, so that figure
            // was computed from the unclamped pending amount.
            if (model.TotalPendingContribution < 0) model.TotalPendingContribution = 0;
            if (model.TotalPendingContributionNew < 0) model.TotalPendingContributionNew = 0;


            // This floor is applied only after TotalDueInstallmentAmount has fed both pending
            // figures, so it changes just the reported value.
            if (model.TotalDueInstallmentAmount < 0) model.TotalDueInstallmentAmount = 0;
            return model;
        }

        /// <summary>
        /// Requires a cancellation type and both dates, and neither date may fall before CommDate.
        /// The request date and the effective date are not compared with each other.
        /// </summary>
        public static void ValidateCancellationRequestDate(DocumentHeaderModelILAS docHeader)
        {
            if (docHeader.CancellationType == 0)
                throw new CustomException("Please Select Cancellation Type");

            if (string.IsNullOrEmpty(docHeader.CancellationRequestDate))
                throw new CustomException("Please Enter Cancellation Request Date");
            if (string.IsNullOrEmpty(docHeader.AlterationDate))
                throw new CustomException("Please Enter Alteration Effective Date");

            DateTime effectivedate = docHeader.AlterationDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime requestdate = docHeader.CancellationRequestDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime commdt = docHeader.CommDate.ToDateTime("dd/MM/yyyy").Value;
            if (effectivedate < commdt)
                throw new CustomException("Alteration Effective Date (" + effectivedate.ToString("dd-MMM-yyyy") + ") must be greateer than or equals Doc. Comm Date (" + commdt.ToString("dd-MMM-yyyy") + ")");
            if (requestdate < commdt)
                throw new CustomException("Cancellation Request Date (" + requestdate.ToString("dd-MMM-yyyy") + ") must be greateer than or equals Doc. Comm Date (" + commdt.ToString("dd-MMM-yyyy") + ")");

        }

        /// <summary>
        /// Enforces the order commencement ≤ dispatch ≤ receiving ≤ receiving acknowledgement. Only
        /// the dispatch date is mandatory.
        /// </summary>
        public static void ValidateDispatchDates(DocumentHeaderModelILAS docHeader)
        {
            if (string.IsNullOrEmpty(docHeader.DocDispatchDate))
                throw new CustomException("Please Enter PMD Dispatch Date");

            DateTime dispatchdt = docHeader.DocDispatchDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime commdt = docHeader.CommDate.ToDateTime("dd/MM/yyyy").Value;
            if (dispatchdt < commdt)
                throw new CustomException("Dispatch Date (" + dispatchdt.ToString("dd-MMM-yyyy") + ") must be greateer than or equals Doc. Comm Date (" + commdt.ToString("dd-MMM-yyyy") + ")");

            if (!string.IsNullOrEmpty(docHeader.DocReceivingDate))
            {
                DateTime receivingdt = docHeader.DocReceivingDate.ToDateTime("dd/MM/yyyy").Value;
                if (receivingdt < dispatchdt)
                    throw new CustomException("Receiving Date (" + receivingdt.ToString("dd-MMM-yyyy") + ") must be greateer than or equals Dispatch Date (" + dispatchdt.ToString("dd-MMM-yyyy") + ")");

                // The acknowledgement date is checked only when a receiving date exists. Without
                // one, an acknowledgement date is not validated at all.
                if (!string.IsNullOrEmpty(docHeader.DocReceivingAcknowledgementDate))
                {
                    DateTime receivingackdt = docHeader.DocReceivingAcknowledgementDate.ToDateTime("dd/MM/yyyy").Value;
                    if (receivingackdt < receivingdt)
                        throw new CustomException("Receiving Ack. Date (" + receivingackdt.ToString("dd-MMM-yyyy") + ") must be greateer than or equals Receiving Date (" + receivingdt.ToString("dd-MMM-yyyy") + ")");
                }

            }


        }


        #region Direct Mapping Check

        /// <summary>
        /// Looks up the benefit mapped as type "B" for the document's org and product pair. It
        /// throws when none is set up and uses only the first row if several match. TERM_WISE_TAG
        /// falls back to 'N' when null.
        /// </summary>
        public static BenefitDataModel GetBasicBenefitCode(DocumentHeaderModelILAS model, OracleCommand command = null)
        {
            var sqlWhereParam = new OracleParameter[]
            {
               new OracleParameter("ORG_ID", model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
               new OracleParameter("MAPPING_TYPE", "B"),
            };

            StringBuilder sql = new StringBuilder(@" select BENEFIT_CODE,")
                .Append(DBSyntax.NVL).Append("(TERM_WISE_TAG,'N') TERM_WISE_TAG from GLAS_SUB_PROD_BENEFIT_MAP_T  ");
            // Every parameter in the array becomes an equality condition, and the same array is
            // passed to ExecuteQuery so the bind values line up.
            sql.Append(DB.GetWhereFromParam(sqlWhereParam));

            BenefitDataModel benefit = new BenefitDataModel();

            DataTable dt = DB.ExecuteQuery(sql.ToString(), sqlWhereParam, command);
            if (dt.Rows.Count == 0)
                throw new CustomException("Main Plan Benefit (Type=Basic) Not Found in Product Setup > Benefit Mapping");

            benefit.BENEFIT_CODE = Convert.ToInt32(dt.Rows[0][0].ToString());
            benefit.TermWiseTag = dt.Rows[0]["TERM_WISE_TAG"].ToString();

            return benefit;

        }

        /// <summary>
        /// Returns the client code of the document's 'PY' client row, the first one if there are
        /// several, or null when there is none.
        /// </summary>
        public static string GetPayerCode(DocumentHeaderModelILAS model, OracleCommand command = null)
        {
            string code = null;

            StringBuilder sql = new StringBuilder(@" select CLIENT_CODE from IL_DOC_CLIENT_T ")
                .Append(DB.GetWhereFromParam(model.GetWhereParams));

            // This condition is appended after the WHERE text built from the document's
            // parameters, so it narrows that same filter.
            sql.Append(" and ENTRY_TYPE='PY' ");

            DataTable dt = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);

            if (dt.Rows.Count > 0)
                code = dt.Rows[0][0].ToString();

            return code;
        }

        /// <summary>
        /// Reads TOPUP_ALLOCATION from the product setup resolved for this document.
        /// </summary>
        public static double GetTopUpAllocationPercentage(DocumentHeaderModelILAS model, OracleCommand command)
        {
            ProductSetupDataModel doi = ProductSetupService.GetProductInfo(model, command);
            return doi.TOPUP_ALLOCATION;
        }

        #endregion

        /// <summary>
        /// Builds the rider list for a document, with effective and expiry dates computed in SQL.
        /// CurrentRecord reads the rows of the last financial alteration rather than the model's
        /// own issue count and endorsement.
        /// </summary>
        public static List<IllustrationRiderDataModel> GetRiders(DocumentHeaderModelILAS model, OracleCommand transaction = null
            , bool CurrentRecord = false, int MaxEndorsementNo = 0, string EffectiveDate = null)
        {

            // EffectiveDate defaults to today. It is used only to find the last financial
            // alteration, when CurrentRecord is set and no MaxEndorsementNo is given.
            if (string.IsNullOrEmpty(EffectiveDate))
                EffectiveDate = DateTime.Now.ToString("dd/MM/yyyy");

            model.BasicBenefitCode = GetBasicBenefitCode(model, transaction).BENEFIT_CODE;

            // When either date is missing, the header is reloaded into the local variable only;
            // the caller's object is not updated. AlterationDate falls back to CommDate, and the
            // basic code is resolved again from the reloaded product codes.
            if (string.IsNullOrEmpty(model.CommDate) || string.IsNullOrEmpty(model.AlterationDate))
            {
                model = GetDocObjHeaderOnly(model.ReferenceKey, model.RecordType, model.DocType, transaction);

                if (string.IsNullOrEmpty(model.AlterationDate))
                    model.AlterationDate = model.CommDate;

                model.BasicBenefitCode = GetBasicBenefitCode(model, transaction).BENEFIT_CODE;
            }

            List<IllustrationRiderDataModel> list = new List<IllustrationRiderDataModel>();

            StringBuilder query = new StringBuilder(@" select  ");
            query.Append(@" BENEFIT_CODE,SUM_ASSURED, CONTRIBUTION, CONTRIBUTION_MODAL, RIDER_TERM, PAYMENT_TERM ");
            query.Append(@" , SA_PERCENT, MONTHLY_AMOUNT, RIDER_RATE,DECISION_CODE,REMARKS,RIDER_NET_RATE,NET_CONTRIBUTION_MODAL ");
            query.Append(@" , ").Append(DBSyntax.NVL).Append("(TOTAL_CONTRIBUTION,0) TOTAL_CONTRIBUTION ");
            query.Append(@" , ").Append(DBSyntax.NVL).Append("(TOTAL_CONTRIBUTION_MODAL,0) TOTAL_CONTRIBUTION_MODAL ");
            query.Append(@" , ").Append(DBSyntax.NVL).Append("(LOADING_CONTRIBUTION,0) LOADING_CONTRIBUTION ");
            query.Append(@" , ").Append(DBSyntax.NVL).Append("(LOADING_CONTRIBUTION_MODAL,0) LOADING_CONTRIBUTION_MODAL ");
            query.Append(@" , ").Append(DBSyntax.NVL).Append("(DECISION_CODE,0) DECISION_CODE ");
            query.Append(@" , ").Append(DBSyntax.NVL).Append("(ENDORSEMENT_TAG,'N') ENDORSEMENT_TAG ");


            // For endorsement "0", every row is effective from CommDate. Expiry is the day before
            // CommDate plus 12 × RIDER_TERM months. For example, commencement on the 15th with a
            // 10-year term expires on the 14th of the same month 120 months later.
            if (model.EndorsementNo == "0")
            {
                // Dates are embedded as quoted literals, with any single quote doubled so the
                // value stays one SQL string.
                query.Append(@" , '").Append(model.CommDate.Replace("'", "''")).Append(@"' EFFECTIVE_DATE");
                query.Append(@" , to_char(add_months(to_date('");
                query.Append(model.CommDate.ToDateTime("dd/MM/yyyy").Value.AddDays(-1).ToString("dd/MM/yyyy")).Append("', 'dd/mm/yyyy'), 12*RIDER_TERM),'dd/mm/yyyy') EXPIRY_DATE");
            }
            else
            {
                // On later endorsements, only the basic benefit keeps CommDate. Every other row is
                // dated from AlterationDate, and its expiry is computed the same way from the day
                // before that date.
                query.Append(@" , case when BENEFIT_CODE = ").Append(model.BasicBenefitCode).Append(@" then '").Append(model.CommDate.Replace("'", "''")).Append(@"' else '").Append(model.AlterationDate.Replace("'", "''")).Append(@"'  end EFFECTIVE_DATE");
                query.Append(@" , case when BENEFIT_CODE = ").Append(model.BasicBenefitCode).Append(@" then to_char(add_months(to_date('");
                query.Append(model.CommDate.ToDateTime("dd/MM/yyyy").Value.AddDays(-1).ToString("dd/MM/yyyy")).Append("', 'dd/mm/yyyy'), 12*RIDER_TERM),'dd/mm/yyyy') else to_char(add_months(to_date('");
                query.Append(model.AlterationDate.ToDateTime("dd/MM/yyyy").Value.AddDays(-1).ToString("dd/MM/yyyy")).Append("', 'dd/mm/yyyy'), 12*RIDER_TERM),'dd/mm/yyyy') end EXPIRY_DATE");
            }


            query.Append(@" from TK_ILL_DOC_RIDERS ");


            var sqlWhereCond = model.GetWhereParams;

            // MaxEndorsementNo is looked up only when the caller passes 0. The WHERE text and
            // sqlWhereCond are switched together so the bind parameters match the conditions in
            // the query.
            if (CurrentRecord)
            {
                if (MaxEndorsementNo == 0)
                    MaxEndorsementNo = GetLastFinancialAlterationNo(model, EffectiveDate, transaction);

                sqlWhereCond = model.GetWhereParamsWihoutIssueCountAndEndorsement;
                query.Append(model.GetWhereCondWihoutIssueCountAndEndorsement);
                query.Append(" and ENDORSEMENT_NO='").Append(MaxEndorsementNo).Append("' ");
            }
            else
                query.Append(DB.GetWhereFromParam(model.GetWhereParams));

            DataTable dt = DB.ExecuteQuery(query.ToString(), sqlWhereCond, transaction);
            foreach (DataRow dr in dt.Rows)
            {
                IllustrationRiderDataModel obj = new IllustrationRiderDataModel();
                obj.RiderCode = Convert.ToInt32(dr["BENEFIT_CODE"].ToString());
                obj.RiderSA = Convert.ToDouble(dr["SUM_ASSURED"].ToString());
                obj.RiderFaceValue = Convert.ToDouble(dr["SUM_ASSURED"].ToString());
                obj.RiderContribution = Convert.ToDouble(dr["CONTRIBUTION"].ToString());

                obj.LoadingContribution = Convert.ToDouble(dr["LOADING_CONTRIBUTION"].ToString());
                obj.LoadingContributionModal = Convert.ToDouble(dr["LOADING_CONTRIBUTION_MODAL"].ToString());


                obj.DecisionCode = dr["DECISION_CODE"].ToString();
                obj.EndorsementTag = dr["ENDORSEMENT_TAG"].ToString();
                obj.EffectiveDate = dr["EFFECTIVE_DATE"].ToString();
                obj.ExpiryDate = dr["EXPIRY_DATE"].ToString();

                // A null CONTRIBUTION_MODAL is derived from the annual contribution using the
                // document's payment mode.
                if (dr["CONTRIBUTION_MODAL"] == DBNull.Value)
                    obj.RiderContributionModal = GetModeWiseAmount(obj.RiderContribution, model.PaymentMode);
                else
                    obj.RiderContributionModal = Convert.ToDouble(dr["CONTRIBUTION_MODAL"].ToString());




                // These columns are not wrapped in NVL, so each must be non-null. A null becomes
                // an empty string, which Convert rejects.
                obj.RiderTerm = Convert.ToInt32(dr["RIDER_TERM"].ToString());
                obj.PaymentTerm = Convert.ToInt32(dr["PAYMENT_TERM"].ToString());
                obj.SAPercent = Convert.ToDouble(dr["SA_PERCENT"].ToString());
                obj.SAPercent = Convert.ToDouble(dr["SA_PERCENT"].ToString());
                obj.MonthlyAmount = Convert.ToDouble(dr["MONTHLY_AMOUNT"].ToString());
                obj.RiderRate = Convert.ToDouble(dr["RIDER_RATE"].ToString());


                ///Total
                obj.TotalContributionAnnual = Convert.ToDouble(dr["TOTAL_CONTRIBUTION"].ToString());
                obj.TotalContributionModal = Convert.ToDouble(dr["TOTAL_CONTRIBUTION_MODAL"].ToString());

                if (dr["DECISION_CODE"] != DBNull.Value)
                    obj.DecisionCode = dr["DECISION_CODE"].ToString();

                if (dr["REMARKS"] != DBNull.Value)
                    obj.Remarks = dr["REMARKS"].ToString();

                if (dr["RIDER_NET_RATE"] != DBNull.Value)
                    obj.RiderNetRate = Convert.ToDouble(dr["RIDER_NET_RATE"].ToString());

                if (dr["NET_CONTRIBUTION_MODAL"] != DBNull.Value)
                    obj.RiderNetContributionModal = Convert.ToDouble(dr["NET_CONTRIBUTION_MODAL"].ToString());





                // This call runs after the row values are read but before the tag-D zeroing. Any
                // contribution it sets is therefore still cleared for deleted riders.
                SetRiderValuesFromProduct(model, obj, transaction);


                // MappingType follows the basic benefit code resolved above: "B" for the basic
                // benefit and "R" for every other row.
                if (obj.RiderCode == model.BasicBenefitCode)
                    obj.MappingType = "B";
                else
                    obj.MappingType = "R";

                // Rows tagged "D" stay in the list with their contributions zeroed. Loading, net
                // contribution and sum assured are left as read.
                if (obj.EndorsementTag == "D")
                {
                    obj.RiderContribution = 0;
                    obj.RiderContributionModal = 0;

                    obj.TotalContributionModal = 0;
                    obj.TotalContributionAnnual = 0;
                }

                list.Add(obj);
            }


            return list;
        }

        /// <summary>
        /// Forwards the document's org and product codes to the lookup by codes.
        /// </summary>
        public static string GetTermWiseTag(DocumentHeaderModelILAS model, int RiderCode, OracleCommand command)
        {
            return GetTermWiseTag(model.OrgId, model.MainProductCode, model.SubProductCode, RiderCode, command);

        }

        /// <summary>
        /// Same forwarding for an illustration model.
        /// </summary>
        public static string GetTermWiseTag(IllustrationCalculationDataModel model, int RiderCode, OracleCommand command)
        {
            return GetTermWiseTag(model.OrgId, model.MainProductCode, model.SubProductCode, RiderCode, command);

        }

        /// <summary>
        /// Returns the TERM_WISE_TAG of one benefit mapping. It gives "N" both when the tag is null
        /// and when no mapping row exists.
        /// </summary>
        public static string GetTermWiseTag(int OrgId, int MainProductCode, int SubProductCode
            , int RiderCode, OracleCommand command)
        {

            List<OracleParameter> param = new List<OracleParameter>();
            param.Add(new OracleParameter("ORG_ID", OrgId));
            param.Add(new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode));
            param.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
            param.Add(new OracleParameter("BENEFIT_CODE", RiderCode));

            var sqlWhereParam = param.ToArray();

            StringBuilder sql = new StringBuilder(@" select ")
                .Append(DBSyntax.NVL).Append(@"(TERM_WISE_TAG,'N') TERM_WISE_TAG from GLAS_SUB_PROD_BENEFIT_MAP_T  ");
            sql.Append(DB.GetWhereFromParam(sqlWhereParam));

            DataTable dt = DB.ExecuteQuery(sql.ToString(), sqlWhereParam, command);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }

            return "N";
        }


        /// <summary>
        /// Returns the benefit description for the org, benefit and application. It returns an
        /// empty string when no row matches.
        /// </summary>
        public static string GetBenefitDesc(int OrgId, int BenefitCode, int ApplicationId, OracleCommand command)
        {
            List<OracleParameter> param = new List<OracleParameter>();
            param.Add(new OracleParameter("ORG_ID", OrgId));
            param.Add(new OracleParameter("BENEFIT_CODE", BenefitCode));
            param.Add(new OracleParameter("APPLICATION_ID", ApplicationId));



            var sqlWhereParam = param.ToArray();

            StringBuilder sql = new StringBuilder(@" select BENEFIT_DESC from GLAS_BENEFIT_SETUP_T  ");
            sql.Append(DB.GetWhereFromParam(sqlWhereParam));

            DataTable dt = DB.ExecuteQuery(sql.ToString(), sqlWhereParam, command);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }

            return "";
        }

        /// <summary>
        /// Runs only for fund change alterations and throws if another endorsement of the same
        /// document is still waiting for day end. When nothing is found it returns normally.
        /// </summary>
        public static void IsUnProcessedFundChangeAlterationFound(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            if (doc.IsAlterationTypeFundChange)
            {
                StringBuilder sql = new StringBuilder(@"select 'y' from IL_DOC_HEADER_T a ");
                // The parameters exclude the endorsement number, so every endorsement of the
                // document is searched. The current one is removed by the condition added below.
                sql.Append(DB.GetWhereFromParam(doc.GetWhereParamsWihoutEndorsement));
                sql.Append(" and a.ALTERATION_TYPE in ('");
                sql.Append(ProjectGlobalValues.ALTERATION_TYPE_FUND_CHANGE);
                sql.Append("','");
                sql.Append(ProjectGlobalValues.ALTERATION_TYPE_CANCELLATION);
                sql.Append("') ");
                // A null EndorsementNo is treated as an empty string, so all stored endorsements
                // are compared against it.
                sql.Append(" and ENDORSEMENT_NO <> '").Append((doc.EndorsementNo ?? "").Replace("'", "''")).Append("' ");
                sql.Append(" and a.DOC_REFERENCE_KEY IS NOT NULL ");
                sql.Append(" AND a.REVISED_TAG IS NULL  ");
                // Rows whose day-end tag is null count as unprocessed, the same as 'N'.
                sql.Append(" and ").Append(DBSyntax.NVL).Append("(a.DAY_END_PROCESS_TAG,'N')='N' ");
                DataTable dt = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParamsWihoutEndorsement, command);
                if (dt.Rows.Count > 0)
                {
                
                foreach (DataRow dr in dt.Rows)
                {
                    if (doc.IsAlterationTypeFundChange)
                        throw new CustomException("Un-Processed Fund Change Alteration Found, Please run Day End First or Cancel Alteration");
                    else if (doc.IsAlterationTypeCancellation)
                        throw new CustomException("Un-Processed Cancellation Alteration Found, Please run Day End First or Cancel Alteration");
                }
            }
            }

        }



    }
}
