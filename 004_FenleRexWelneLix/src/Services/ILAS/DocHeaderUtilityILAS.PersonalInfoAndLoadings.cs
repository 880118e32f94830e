/*
 * Reads policy-document data from Oracle tables and maps it into the model objects used by the
 * document-header service. Most queries are built with a StringBuilder, filtered by the model's
 * where text or where parameters, and run through DB.ExecuteQuery on the caller's OracleCommand,
 * so they share its connection and transaction. FillObjectFromRow is the central path. It fills
 * the header first, then calls the lookups here and elsewhere in the class in an order where
 * BasicBenefitCode and PayerCode are set before the loading and personal-info reads that depend on
 * them. Small helpers convert amounts between annual and per-installment values using the payment
 * mode's divisor. Two status checks throw CustomException when a stored document's status does not
 * allow the requested alteration.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {

        /// <summary>
        /// Returns installment rows for the document with the due date as dd/mm/yyyy text plus
        /// basic and total modal contributions, limited to due dates on or after EventDate.
        /// EventDate must be dd/mm/yyyy text. A null EventDate is bound as DBNull, so to_date
        /// yields null and the comparison matches no rows.
        /// </summary>
        public static DataTable GetUnPostedInstallments(DocumentHeaderModelILAS model, string EventDate,OracleCommand command)
        {
            StringBuilder q = new StringBuilder("select TO_CHAR(DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') AS DUE_DATE,BASIC_CONTRIBUTION_MODAL,TOTAL_CONTRIBUTION_MODAL from IL_DOC_INSTALLMENTS_ALLOC_T ")
                                .Append(model.GetWhereCond).Append("   AND  due_date>=to_date(:EVENT_DATE,'dd/mm/yyyy')");
            OracleParameter[] eventParams = new OracleParameter[]
            {
                                    new OracleParameter("EVENT_DATE", (object)EventDate ?? DBNull.Value)
            };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(q.ToString(), eventParams, command);
        }

        /// <summary>
        /// Sums ColumnName over the same rows GetUnPostedInstallments returns, such as two
        /// installments of 500 and 700 giving 1200. ColumnName is placed into the SQL text as both
        /// the summed column and its alias, so it must be a plain column name of
        /// IL_DOC_INSTALLMENTS_ALLOC_T. nvl turns the sum over no rows into 0 instead of null.
        /// </summary>
        public static double GetSumUnPostedInstallments(DocumentHeaderModelILAS model, string ColumnName,string EventDate,OracleCommand command)
        {
            StringBuilder q = new StringBuilder("select nvl(sum(" + ColumnName + "),0) as ")
                .Append(ColumnName).Append(" from IL_DOC_INSTALLMENTS_ALLOC_T ")
                                .Append(model.GetWhereCond).Append("   AND  due_date>=to_date(:EVENT_DATE,'dd/mm/yyyy')");
            OracleParameter[] eventParams = new OracleParameter[]
            {
                                    new OracleParameter("EVENT_DATE", (object)EventDate ?? DBNull.Value)
            };
            var dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(q.ToString(), eventParams, command);
            // An aggregate with no GROUP BY returns one row, so this branch normally runs. The
            // final return 0 only covers an empty table.
            if (dt.Rows.Count > 0)
            {
                return Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return 0;
        }
        /// <summary>
        /// Joins the document header to the illustration header through DOC_REFERENCE_NO =
        /// CONVERTED_DOC_NO, then to that illustration's rider for BENEFIT_CODE. The benefit filter
        /// sits inside the join condition, so a header with no matching rider still returns one
        /// row, with null MONTHLY_AMOUNT and RIDER_TERM. Remaining months are days from EventDate
        /// to COMM_DATE plus RIDER_TERM years, divided by 30.437 and truncated. Example: COMM_DATE
        /// 01/01/2020, term 10, event 01/01/2025 gives 1826 days, and 1826 / 30.437 ≈ 59.99
        /// truncates to 59.
        /// </summary>
        public static DataTable GetFIBMonthlyAmountAndRemainingTerm(DocumentHeaderModelILAS model, string BENEFIT_CODE,string EventDate, OracleCommand command) {
            StringBuilder q = new StringBuilder("SELECT R.MONTHLY_AMOUNT,R.RIDER_TERM,a.COMM_DATE,trunc((ADD_MONTHS(a.COMM_DATE, R.RIDER_TERM * 12) - TO_DATE(:EVENT_DATE, 'DD/MM/YYYY')) / 30.437)REMAINING_POLICY_MONTHS FROM IL_DOC_HEADER_T  A");
            q.Append(" LEFT JOIN TK_ILLUSTRATIONHD_POS B ON (A.ORG_ID=B.ORG_ID AND A.BRANCH_ID=B.BRANCH_ID AND A.MAIN_PRODUCT_CODE=B.MAIN_PRODUCT_CODE AND ");
            q.Append(" A.SUB_PRODUCT_CODE=B.SUB_PRODUCT_CODE AND A.DOCUMENT_YEAR=B.DOCUMENT_YEAR AND A.APPLICATION_ID=B.APPLICATION_ID AND A.DOC_REFERENCE_NO=B.CONVERTED_DOC_NO )");
            q.Append(" LEFT JOIN TK_ILL_POS_RIDERS R ON (B.ORG_ID=R.ORG_ID AND B.BRANCH_ID=R.BRANCH_ID AND B.MAIN_PRODUCT_CODE=R.MAIN_PRODUCT_CODE");
            q.Append(" AND B.SUB_PRODUCT_CODE=R.SUB_PRODUCT_CODE AND B.DOCUMENT_NO=R.DOCUMENT_NO AND B.DOCUMENT_YEAR=R.DOCUMENT_YEAR AND B.APPLICATION_ID=R.APPLICATION_ID");
            q.Append(" AND B.ISSUE_COUNT=R.ISSUE_COUNT  AND R.BENEFIT_CODE=:BENEFIT_CODE")
             .Append(")").Append(model.GetWhereCondWithAlias("a"));
            OracleParameter[] fibParams = new OracleParameter[]
            {
                                    new OracleParameter("EVENT_DATE", (object)EventDate ?? DBNull.Value),
                                    new OracleParameter("BENEFIT_CODE", (object)BENEFIT_CODE ?? DBNull.Value)
            };
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(q.ToString(), fibParams, command);
        }

        /// <summary>
        /// Builds the select list over IL_DOC_CLIENT_PERS_INFO_T with alias a and dates formatted
        /// as DateFormats.DD_MM_YYYY. It returns no WHERE clause, so the caller must append the
        /// filter.
        /// </summary>
        private static StringBuilder GetPersonalInfoQuery()
        {
            StringBuilder q = new StringBuilder("SELECT  ");
            // HEADER_ID is selected as a null literal, so FillPersonalInfo always reads it from a
            // null column.
            q.Append(" null HEADER_ID,a.INFO_ID,FIRST_NAME,MIDDLE_NAME,LAST_NAME,HEIGHT,HEIGHT_INCHES,HEIGHT_SCALE,WEIGHT,WEIGHT_SCALE,BMI,CNIC_NO ");
            q.Append(" ,CNIC_NO_OLD,HEIGHT_OLD,WEIGHT_OLD,WEIGHT_SCALE_OLD,HEIGHT_INCHES_OLD ");
            q.Append(" ,to_char(DOB, '").Append(DateFormats.DD_MM_YYYY).Append("') DOB ");
            q.Append(" ,to_char(CNIC_EXPIRY_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE ");
            q.Append(" ,a.GENDER,a.AGE,a.TITLE from IL_DOC_CLIENT_PERS_INFO_T a ");
            return q;
        }

        /// <summary>
        /// Maps one personal-info row to a model. TitleCode keeps the raw TITLE code and TitleDesc
        /// gets its description. Gender stores only the description looked up for the GENDER code
        /// under the GENERAL_PARAMETER_APP_ID parameter application. String columns use ToString,
        /// which gives an empty string for DBNull.
        /// </summary>
        private static PersonalInfoDataModel FillPersonalInfo(DocumentHeaderModelILAS model, DataRow row)
        {
            CommonParamsService srvcCommonParams = new CommonParamsService();
            int generalParamAppId = Convert.ToInt32(CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID"));


            PersonalInfoDataModel personalInfo = new PersonalInfoDataModel();

            personalInfo.CNICExpiryDate = row["CNIC_EXPIRY_DATE"].ToString();
            personalInfo.CNICNo = row["CNIC_NO"].ToString();
            personalInfo.CNICNoOld = row["CNIC_NO_OLD"].ToString();
            personalInfo.FirstName = row["FIRST_NAME"].ToString();
            personalInfo.MiddleName = row["MIDDLE_NAME"].ToString();
            personalInfo.LastName = row["LAST_NAME"].ToString();
            personalInfo.HeaderId = row["HEADER_ID"].ToString().ToInt32();
            personalInfo.InfoId = row["INFO_ID"].ToString().ToInt32();

            personalInfo.TitleCode = row["TITLE"].ToString();
            personalInfo.TitleDesc = srvcCommonParams.GetGeneralParameterDesc
                (model.OrgId, generalParamAppId, "CLIENT TITLE", row["TITLE"].ToString());
            personalInfo.Gender = srvcCommonParams.GetGeneralParameterDesc
                (model.OrgId, generalParamAppId, "GENDER", row["GENDER"].ToString());


            personalInfo.DOB = row["DOB"].ToString();
            personalInfo.Age = row["AGE"].ToString().ToInt32();
            // Numeric columns are checked for DBNull first because Convert.ToInt32 on the empty
            // string from DBNull.ToString throws FormatException. A skipped column keeps the
            // model's default.
            if (row["HEIGHT"] != DBNull.Value)
                personalInfo.Height = Convert.ToInt32(row["HEIGHT"].ToString());

            if (row["HEIGHT_OLD"] != DBNull.Value)
                personalInfo.HeightOld = Convert.ToInt32(row["HEIGHT_OLD"].ToString());
            if (row["HEIGHT_INCHES"] != DBNull.Value)
                personalInfo.HeightInches = Convert.ToInt32(row["HEIGHT_INCHES"].ToString());
            if (row["HEIGHT_INCHES_OLD"] != DBNull.Value)
                personalInfo.HeightInchesOld = Convert.ToInt32(row["HEIGHT_INCHES_OLD"].ToString());
            personalInfo.HeightScale = row["HEIGHT_SCALE"].ToString();


            // Weight values stay strings, so they need no DBNull guard.
            personalInfo.Weight = row["WEIGHT"].ToString();
            personalInfo.WeightOld = row["WEIGHT_OLD"].ToString();

            personalInfo.WeightScale = row["WEIGHT_SCALE"].ToString();
            personalInfo.WeightScaleOld = row["WEIGHT_SCALE_OLD"].ToString();
            // BMI is parsed only when present. Otherwise it keeps the model's default.
            if (row["BMI"] != DBNull.Value)
                personalInfo.BMI = Convert.ToDouble(row["BMI"].ToString());



            return personalInfo;
        }

        /// <summary>
        /// Loads personal info for the insured member by ClientCode, or for the payer by PayerCode
        /// when IsFromOwner is true. The caller must set PayerCode before the owner call. Rows are
        /// ordered by INFO_ID descending and only the first is mapped, so the highest INFO_ID wins.
        /// Returns null when nothing matches.
        /// </summary>
        public static PersonalInfoDataModel GetPersonalInfo(DocumentHeaderModelILAS model, OracleCommand command = null, bool IsFromOwner = false)
        {
            StringBuilder q = GetPersonalInfoQuery();
            q.Append(FenleRex.DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams));
            object clientCode;
            if (!IsFromOwner)
                clientCode = model.ClientCode;
            else
                clientCode = model.PayerCode;
            q.Append(" and a.CLIENT_CODE=:INFO_CLIENT_CODE ");
            q.Append(" ORDER BY a.INFO_ID desc ");
            // The parameter array follows the text order: the model's where parameters first, then
            // INFO_CLIENT_CODE. A null client code is bound as DBNull, which matches no row.
            OracleParameter[] queryParams = model.GetWhereParams
                .Concat(new OracleParameter[] { new OracleParameter("INFO_CLIENT_CODE", clientCode ?? DBNull.Value) })
                .ToArray();
            DataTable dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(q.ToString(), queryParams, command);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                return FillPersonalInfo(model, row);
            }


            return null;
        }

        /// <summary>
        /// Reads the document's FAP rows (serial number, year, amount) into a list, which is empty
        /// when there are none. Each of the three columns is parsed through ToString, so an empty
        /// value would make Convert throw FormatException.
        /// </summary>
        public static List<IllustrationFAPDataModel> GetFAP
           (DocumentHeaderModelILAS model, OracleCommand transaction)
        {
            List<IllustrationFAPDataModel> FAPs = new List<IllustrationFAPDataModel>();

            StringBuilder q = new StringBuilder(" select SERIAL_NO,FAP_YEAR,FAP_AMOUNT from TK_ILL_DOC_FAP " +
                FenleRex.DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams));
            DataTable dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(q.ToString(), model.GetWhereParams, transaction);
            foreach (DataRow row in dt.Rows)
            {
                IllustrationFAPDataModel fap = new IllustrationFAPDataModel();
                fap.SerialNo = Convert.ToInt32(row["SERIAL_NO"].ToString());
                fap.Year = Convert.ToInt32(row["FAP_YEAR"].ToString());
                fap.Amount = Convert.ToDouble(row["FAP_AMOUNT"].ToString());
                FAPs.Add(fap);
            }

            return FAPs;
        }
        /// <summary>
        /// Reads loading rows and left-joins the rider row with the same relation keys and benefit
        /// code to pick up DECISION_CODE and ENDORSEMENT_TAG. Loadings with no rider keep those
        /// fields empty. When CurrentRecord is false, the model's full where parameters select the
        /// rows.
        /// </summary>
        public static List<IllustrationLoadingDataModel> GetLoadings(DocumentHeaderModelILAS model, OracleCommand transaction, bool CurrentRecord = false, int MaxEndorsementNo = 0)
        {

            List<IllustrationLoadingDataModel> loadings = new List<IllustrationLoadingDataModel>();


            StringBuilder q = new StringBuilder(" select loading.ORG_ID, loading.BRANCH_ID, loading.MAIN_PRODUCT_CODE,loading.SUB_PRODUCT_CODE, loading.TAKAFUL_TYPE, loading.DOCUMENT_TYPE, ");
            q.Append(" loading.DOCUMENT_NO, loading.RECORD_TYPE, loading.DOCUMENT_YEAR, loading.ISSUE_COUNT, loading.ENDORSEMENT_NO, loading.APPLICATION_ID, ");
            q.Append(" loading.BENEFIT_CODE, loading.LOADING_TYPE, loading.LOADING_CODE,loading.LOADING_VALUE, loading.CREATED_BY, loading.CREATION_DATE, ");
            q.Append(" loading.LAST_UPDATED_BY, loading.LAST_UPDATE_DATE, loading.RIDER_TERM, loading.PAYMENT_TERM, loading.SA_PERCENT, loading.MONTHLY_AMOUNT, ");
            q.Append(" loading.RIDER_RATE, loading.LOADING_CONTRIBUTION, loading.LOADING_CONTRIBUTION_MODAL ,riders.DECISION_CODE, loading.LOADING_NET_RATE, loading.LOADING_NET_CONTRIBUTION, loading.NET_CONTRIBUTION_MODAL,riders.ENDORSEMENT_TAG ");
            q.Append(" from TK_ILL_DOC_LOADING loading left outer join TK_ILL_DOC_RIDERS riders ");
            q.Append(" on(").Append(GetRelationWhere("loading", "riders"));
            q.Append(" and loading.BENEFIT_CODE = riders.BENEFIT_CODE )");
            OracleParameter[] whereParams = model.GetWhereParams;
            // For the current record, the filter drops issue count and endorsement and pins
            // ENDORSEMENT_NO to MaxEndorsementNo. A value of 0 means the last alteration number is
            // looked up first through AlterationServiceILAS.
            if (CurrentRecord)
            {
                if (MaxEndorsementNo == 0)
                    MaxEndorsementNo = AlterationServiceILAS.GetLastAlterationDocNo(model, transaction, null, true);
                // whereParams is swapped together with the WHERE text so the bound parameters
                // match the placeholders that text now contains.
                whereParams = model.GetWhereParamsWihoutIssueCountAndEndorsement;
                q.Append(FenleRex.DordaTia.Utils.DB.GetWhereFromParamWithAlias(whereParams, "loading"));
                q.Append(" and loading.ENDORSEMENT_NO='").Append(MaxEndorsementNo).Append("' ");
            }
            else
                q.Append(FenleRex.DordaTia.Utils.DB.GetWhereFromParamWithAlias(model.GetWhereParams, "loading"));
            DataTable dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(q.ToString(), whereParams, transaction);
            foreach (DataRow row in dt.Rows)
            {
                IllustrationLoadingDataModel loading = new IllustrationLoadingDataModel();

                loading.BenefitCode = row["BENEFIT_CODE"].ToString();
                loading.LoadingType = row["LOADING_TYPE"].ToString();
                loading.LoadingCode = row["LOADING_CODE"].ToString();
                // LoadingPercent and LoadingPercentTotal are set only when LOADING_VALUE is
                // present.
                if (row["LOADING_VALUE"] != DBNull.Value)
                {
                    loading.LoadingPercent = Convert.ToDouble(row["LOADING_VALUE"].ToString());
                    // A rating-class loading takes LOADING_VALUE as its total. Any other loading
                    // derives it from the loading code divided by 1000, for example code 2500
                    // giving 2.5.
                    if (loading.IsRatingClass) loading.LoadingPercentTotal = Convert.ToDouble(row["LOADING_VALUE"].ToString()); else loading.LoadingPercentTotal = loading.LoadingCode.ToDouble() / 1000;
                }
                if (row["DECISION_CODE"] != DBNull.Value) loading.DecisionCode = row["DECISION_CODE"].ToString();
                // Loadings on the model's basic benefit are mapped as B and all others as R.
                // FillObjectFromRow sets BasicBenefitCode before calling here.
                if (Convert.ToInt32(loading.BenefitCode) == model.BasicBenefitCode)
                    loading.MappingType = "B";
                else
                    loading.MappingType = "R";
                loading.EndorsementTag = row["ENDORSEMENT_TAG"].ToString();
                loading.LoadingContribution = Convert.ToDouble(row["LOADING_CONTRIBUTION"].ToString());
                if (row["LOADING_CONTRIBUTION_MODAL"] != DBNull.Value) loading.LoadingContributionModal = Convert.ToDouble(row["LOADING_CONTRIBUTION_MODAL"].ToString());

                if (row["LOADING_NET_RATE"] != DBNull.Value) loading.LoadingPercentRI = Convert.ToDouble(row["LOADING_NET_RATE"].ToString());
                if (row["LOADING_NET_CONTRIBUTION"] != DBNull.Value) loading.LoadingNetContribution = Convert.ToDouble(row["LOADING_NET_CONTRIBUTION"].ToString());
                if (row["NET_CONTRIBUTION_MODAL"] != DBNull.Value) loading.LoadingNetContributionModal = Convert.ToDouble(row["NET_CONTRIBUTION_MODAL"].ToString());

                // A missing or zero modal contribution is derived from the annual contribution
                // using the payment mode. For example, 12000 under a mode whose divisor is 12
                // becomes 1000, rounded to 0 decimals.
                if (loading.LoadingContributionModal == 0)
                    loading.LoadingContributionModal = GetModeWiseAmount(loading.LoadingContribution, model.PaymentMode);

                loadings.Add(loading);
            }

            return loadings;
        }

        /// <summary>
        /// Returns DECISION_DESC for the organisation and decision code, or null when no setup row
        /// exists.
        /// </summary>
        public static string GetDecisionDesc(int OrgId, int DecisionCode, OracleCommand command)
        {

            OracleParameter[] whereParam = new OracleParameter[]
            {
                                    new OracleParameter("ORG_ID", OrgId),
                                    new OracleParameter("DECISION_CODE", DecisionCode)
            };
            string DecisionDesc = null;
            string query = "select DECISION_DESC from IL_DECISION_SETUP_T " + DB.GetWhereFromParam(whereParam);
            DataTable dt = DB.ExecuteQuery(query, whereParam, command);

            if (dt.Rows.Count > 0)
            {
                DecisionDesc = dt.Rows[0][0].ToString();
            }
            return DecisionDesc;

        }

        /// <summary>
        /// Rebuilds a full document model from a header row. FillHeader runs first and its returned
        /// instance replaces model. Next come the basic benefit code, payment-mode, decision and
        /// status descriptions, and the payer code. Reporting dimensions are set from agent, branch
        /// and application lookups. Then funds, riders, FAP, loadings, and member and owner
        /// personal and professional info are loaded. For an unendorsed policy with
        /// UpdatedValuesOnly, face value and financial values from the last alteration are applied
        /// as of EffectiveDate, which defaults to today.
        /// </summary>
        public static DocumentHeaderModelILAS FillObjectFromRow
            (DataRow row, DocumentHeaderModelILAS model, OracleCommand transaction, bool UpdatedValuesOnly = true, bool FromCurrentRecord = true, string EffectiveDate = null)
        {
            if (string.IsNullOrEmpty(EffectiveDate)) EffectiveDate = DateTime.Now.ToString("dd/MM/yyyy");
            CommonParamsService srvcCommonParams = new CommonParamsService();
            int generalParamAppId = Convert.ToInt32(CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID"));
            model = FillHeader(row, model, transaction);
            model.BasicBenefitCode = GetBasicBenefitCode(model, transaction).BENEFIT_CODE;
            model.PaymentModeDesc = srvcCommonParams.GetGeneralParameterDesc
                (model.OrgId, generalParamAppId, "PAYMENT MODE", model.PaymentMode);
            model.DecisionDesc = GetDecisionDesc(model.OrgId, model.DecisionCode, transaction);
            model.DecisionDescSystem = GetDecisionDesc(model.OrgId, model.DecisionCodeSystem, transaction);
            // PayerCode must be set here, before the owner GetPersonalInfo call below reads it.
            model.PayerCode = GetPayerCode(model, transaction);
            model.StatusDesc = GetStatusDescription(model.OrgId, model.DocStatus, transaction);
            DimensionDataModel dims = new DimensionDataModel();

            dims.POLICY_NO = model.MasterRefNo;
            dims.POLICY_YEAR = model.IssueCount;
            dims.ENDORSEMENT_NO = model.EndorsementNo;
            dims.LOCATION = model.AgentBranchId??"";

            // Takes the first active primary agent (AGENCY_TYPE P, no END_DATE) for the document.
            // When there is none, the agent and channel stored on the header are used.
            StringBuilder q = new StringBuilder("select distinct AGENT_ID,CHANNEL_ID from IL_DOC_AGENT_T ")
                .Append(FenleRex.DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams))
                .Append(" and AGENCY_TYPE='P'  and END_DATE is null and AGENT_ID is not null");
            DataTable dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(q.ToString(), model.GetWhereParams, transaction);
            if (dt.Rows.Count > 0)
            {
                dims.AGENT = dt.Rows[0][0].ToString();
                dims.CHANNEL = dt.Rows[0][1].ToString();
            }
            else
            {
                dims.AGENT = model.AgentIdOnHeader.ToString();
                dims.CHANNEL = model.ChannelId.ToString();
            }



            // BU is looked up by branch only. It stays unset when the branch has no setup row.
            OracleParameter[] whereParam = new OracleParameter[]
            {
                                    new OracleParameter("BRANCH_ID", model.BranchId)
            };
            string BU = "select BU from TK_BRANCH_SETUP_T " + DB.GetWhereFromParam(whereParam);
            DataTable buDt = DB.ExecuteQuery(BU, whereParam, transaction);
            if (buDt.Rows.Count > 0) dims.BU = buDt.Rows[0][0].ToString();


            // LOB comes from the organisation and application mapping and stays unset when no
            // mapping exists.
            whereParam = new OracleParameter[]
           {
                                    new OracleParameter("ORG_ID", model.OrgId),
                                    new OracleParameter("APPLICATION_ID", model.ApplicationId),
           };
            string lobQuery = "select LOB from SM_APPLICATION_LOB_MAP_T " + DB.GetWhereFromParam(whereParam);
            DataTable lobDt = DB.ExecuteQuery(lobQuery, whereParam, transaction);
            if (lobDt.Rows.Count > 0) dims.LOB = lobDt.Rows[0][0].ToString();

            model.Dimensions = dims;
            model.ProductDesc = GetProductDesc(model.OrgId, model.AppId, model.MainProductCode, model.SubProductCode);
            model.Funds = GetFunds(model, transaction, false, FromCurrentRecord);
            model.Riders = GetRiders(model, transaction);
            model.FAP = GetFAP(model, transaction);
            // FromCurrentRecord is passed as CurrentRecord with MaxEndorsementNo left at 0, so
            // current-record loadings come from the last alteration number.
            model.Loadings = GetLoadings(model, transaction, FromCurrentRecord);

            model.PersonalInfoMember = GetPersonalInfo(model, transaction, false);
            model.PersonalInfoOwner = GetPersonalInfo(model, transaction, true);

            model.ProfessionalInfoMember = GetProfessionalInfo(model, transaction, false);
            model.ProfessionalInfoOwner = GetProfessionalInfo(model, transaction, true);
            // Only the base record ("0" endorsement) of an issued policy is refreshed with the
            // latest face value and alteration financials.
            if (model.EndorsementNo == "0" && model.IsPolicy && UpdatedValuesOnly)
            {
                model.SumCoveredModal = GetFaceValue(model, transaction);
                SetFinancialValuesFromLastAlteration(model, transaction, EffectiveDate);
            }
            return model;
        }





        /// <summary>
        /// Sets the caller's IssueCount to "1" and EndorsementNo to "0" before loading the stored
        /// document, so those changes persist on doc. The document passes if it is cancelled (by
        /// status or IsCancelled), in any of the three lapse statuses, or in either paid-up status.
        /// Otherwise CustomException is thrown.
        /// </summary>
        public static void CheckForValidStatuForReinstatement(DocumentHeaderModelILAS doc, OracleCommand command = null)
        {
            doc.IssueCount = "1";
            doc.EndorsementNo = "0";
            DocumentHeaderModelILAS docDb = GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command, false, true, false, false);
            bool ValidStatusForReinstatement = (docDb.DocStatus == ProjectGlobalValues.DOC_STATUS_CANCELLED
                || docDb.DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED
                || docDb.DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT
                || docDb.DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_CHARGED
                || docDb.DocStatus == ProjectGlobalValues.DOC_STATUS_PAID_UP_AUTO
                || docDb.DocStatus == ProjectGlobalValues.DOC_STATUS_PAID_UP_REQUESTED) || docDb.IsCancelled;
            if (!ValidStatusForReinstatement) throw new CustomException("Not a Valid Status for Seleted Alteration Type");
        }

        /// <summary>
        /// Resets the caller's IssueCount and EndorsementNo like the reinstatement check, loads
        /// only the stored header, and accepts only the PMD hold status. Any other status throws
        /// CustomException.
        /// </summary>
        public static void CheckForValidStatuForPMDRelease(DocumentHeaderModelILAS doc, OracleCommand command = null)
        {
            doc.IssueCount = "1";
            doc.EndorsementNo = "0";
            DocumentHeaderModelILAS docDb = GetDocObjHeaderOnly(doc.ReferenceKey, doc.RecordType, doc.DocType, command, false, true, false);
            bool ValidStatusForPMDRelease = (docDb.DocStatus == ProjectGlobalValues.DOC_STATUS_PMD_HOLD);
            if (!ValidStatusForPMDRelease) throw new CustomException("Not a Valid Status for Seleted Alteration Type");
        }

        /// <summary>
        /// When BasicBenefitCode is 0, the local model is replaced by a freshly loaded header, so
        /// the caller's object does not receive the later changes. An empty AlterationDate defaults
        /// to CommDate. Runs without a command, so it reads outside any caller transaction.
        /// </summary>
        public static DataTable GetSavedRiders(DocumentHeaderModelILAS model)
        {
            if (model.BasicBenefitCode == 0)
            {
                model = GetDocObjHeaderOnly(model.ReferenceKey, model.RecordType, model.DocType);
                model.BasicBenefitCode = GetBasicBenefitCode(model).BENEFIT_CODE;
            }
            if(string.IsNullOrEmpty(model.AlterationDate))
            model.AlterationDate = model.CommDate;
            StringBuilder q = new StringBuilder("select ");
            q.Append(" a.*");
            q.Append(" ,'y' as CALCULATION_TYPE,a.PAYMENT_TERM,c.TERM_WISE_TAG,c.DISPLAY_ORDER,c.CALCULATION_ORDER, b.DECISION_DESC");
            q.Append(" , c.ATTACHMENT,c.CHARGABLE,c.LOADING_FACTOR_TYPE,c.LOADING_FACTOR_VALUE  ");
            List<OracleParameter> dateParams = new List<OracleParameter>();
            // For the base record, the basic benefit starts at CommDate and riders at their
            // creation date. Expiry is the day before CommDate plus 12×RIDER_TERM months. Example:
            // CommDate 15/03/2020 with term 5 gives 14/03/2025. CommDate must parse as dd/MM/yyyy,
            // or .Value throws.
            if (model.EndorsementNo == "0")
            {
                q.Append(" , case when a.BENEFIT_CODE = ").Append(model.BasicBenefitCode).Append(" then :EFF_COMM_DATE else to_char(a.CREATION_DATE, 'dd/mm/yyyy')  end EFFECTIVE_DATE");
                dateParams.Add(new OracleParameter("EFF_COMM_DATE", (object)model.CommDate ?? DBNull.Value));
                q.Append(" , to_char(add_months(to_date('").Append(model.CommDate.ToDateTime("dd/MM/yyyy").Value.AddDays(-1).ToString("dd/MM/yyyy")).Append("', 'dd/mm/yyyy'), 12*RIDER_TERM),'dd/mm/yyyy') EXPIRY_DATE");

            }
            else
            {
                // For an endorsement, riders start at AlterationDate instead. Their expiry counts
                // from the day before it, while the basic benefit still counts from CommDate.
                q.Append(" , case when a.BENEFIT_CODE = ").Append(model.BasicBenefitCode).Append(" then :EFF_COMM_DATE else :EFF_ALTERATION_DATE end EFFECTIVE_DATE");
                dateParams.Add(new OracleParameter("EFF_COMM_DATE", (object)model.CommDate ?? DBNull.Value));
                dateParams.Add(new OracleParameter("EFF_ALTERATION_DATE", (object)model.AlterationDate ?? DBNull.Value));
                q.Append(" , case when a.BENEFIT_CODE = ").Append(model.BasicBenefitCode)
                .Append(" then to_char(add_months(to_date('").Append(model.CommDate.ToDateTime("dd/MM/yyyy").Value.AddDays(-1).ToString("dd/MM/yyyy")).Append("', 'dd/mm/yyyy'), 12*RIDER_TERM),'dd/mm/yyyy')")
                .Append(" else to_char(add_months(to_date('").Append(model.AlterationDate.ToDateTime("dd/MM/yyyy").Value.AddDays(-1).ToString("dd/MM/yyyy")).Append("', 'dd/mm/yyyy'), 12*RIDER_TERM),'dd/mm/yyyy') end EXPIRY_DATE");

            }
            q.Append(" from TK_ILL_DOC_RIDERS a");
            q.Append(" left outer join IL_DECISION_SETUP_T b on (a.ORG_ID = b.ORG_ID and a.DECISION_CODE = b.DECISION_CODE) ");
            q.Append(" left outer join GLAS_SUB_PROD_BENEFIT_MAP_T c on (a.ORG_ID = c.ORG_ID and a.BENEFIT_CODE= c.BENEFIT_CODE AND a.MAIN_PRODUCT_CODE=c.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE=c.SUB_PRODUCT_CODE )  ")
               .Append(FenleRex.DordaTia.Utils.DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            // Date parameters come first because their placeholders appear in the select list,
            // ahead of the WHERE placeholders.
            OracleParameter[] queryParams = dateParams.Concat(model.GetWhereParams).ToArray();
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(q.ToString(), queryParams);
        }
        /// <summary>
        /// Returns all saved loading columns for the document, restricted to one benefit when
        /// model.BenefitCode is non-zero.
        /// </summary>
        public static DataTable GetSavedLoadings(DocumentHeaderModelILAS model)
        {

            string q = "select * from TK_ILL_DOC_LOADING "
                + FenleRex.DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams) + " ";
            if (model.BenefitCode != 0)
                q += " and BENEFIT_CODE='" + model.BenefitCode.ToString() + "' ";
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(q, model.GetWhereParams);

        }

        /// <summary>
        /// Divides an annual amount by the payment mode's divisor. R rounds to RoundDecimals, C
        /// takes the ceiling to a whole number regardless of RoundDecimals, and any other RoundType
        /// returns the unrounded quotient. Example: 1000 with divisor 3 is 333.33, giving 333 for R
        /// and 334 for C.
        /// </summary>
        public static double GetModeWiseAmount(double amt, string mode, int RoundDecimals = 0, string RoundType = "R")
        {

            PaymentModeDataModel obj = new PaymentModeDataModel(mode);
            int divideAmt = obj.GetPaymentModeVal();
            amt = (amt / divideAmt);
            if (RoundType == "R") return RoundingExtensions.Round(amt, RoundDecimals);
            else if (RoundType == "C") return Math.Ceiling(amt);
            else return amt;

        }
        /// <summary>
        /// Reverses GetModeWiseAmount by multiplying by the mode's divisor and rounding to
        /// RoundPrecisions, for example 1000 with divisor 12 giving 12000.
        /// </summary>
        public static double GetModeWiseAmountAnnual(double amt, string mode, int RoundPrecisions = 0)
        {

            PaymentModeDataModel obj = new PaymentModeDataModel(mode);
            int multipleAmt = obj.GetPaymentModeVal();
            double val = amt * multipleAmt;
            return RoundingExtensions.Round(val, RoundPrecisions);
        }

        /// <summary>
        /// Reads DOC_REFERENCE_NO for the document. When no header row matches, Rows[0] throws
        /// instead of returning null.
        /// </summary>
        public static string GetRefNo(DocumentHeaderModelILAS model, OracleCommand command = null)
        {
            string q = "select DOC_REFERENCE_NO from IL_DOC_HEADER_T " + model.GetWhereCond;
            return FenleRex.DordaTia.Utils.DB.ExecuteQuery(q, command).Rows[0][0].ToString();

        }

        /// <summary>
        /// Calls GetDocObj with a fixed set of its boolean options and forwards EffectiveDate
        /// unchanged.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocObjWithIssueCountOne(string RefNo, string RecordType, string DocType, OracleCommand transaction, string EffectiveDate = null)
        {
            return GetDocObj(RefNo, RecordType, DocType, transaction, true, true, false, true, EffectiveDate);
        }

    }
}
