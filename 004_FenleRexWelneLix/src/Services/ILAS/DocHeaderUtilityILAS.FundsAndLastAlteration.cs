/*
 * Reads ILAS document data from Oracle: a document's fund split, display names for sales hierarchy
 * codes, contact details for messaging, professional information, policy-holder rows, and header
 * values taken from the latest financial alteration. The two alteration-aware readers follow one
 * pattern. They look up the latest alteration number for a set of alteration types, then query
 * rows filtered without issue count and endorsement and pinned to that ENDORSEMENT_NO instead.
 * SetFinancialValuesFromLastAlteration overwrites fields on the model it is given; the other
 * readers only return data. Every query goes through DB.ExecuteQuery, and most accept an optional
 * OracleCommand so they can run inside the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using BelvaVia;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Builds one of three fund queries and maps each result row to an
        /// IllustrationFundsDataModel. The row mapping is the same for all three because each query
        /// returns the same column aliases. When no rows match, the method returns an empty list.
        /// </summary>
        public static List<IllustrationFundsDataModel> GetFunds(DocumentHeaderModelILAS model, OracleCommand transaction = null, bool IncludeZero = false, bool FromCurrentRecord = true)
        {
            List<IllustrationFundsDataModel> Funds = new List<IllustrationFundsDataModel>();

            StringBuilder query = new StringBuilder(" select ");
            // The join here is written in the WHERE clause, so it is an inner join: a fund row
            // with no FUND_SETUP_T entry is dropped. RISK_PROFILE 'H' maps to High and 'L' to Low.
            // Any other value, including null, maps to Medium.
            query.Append(" a.FUND_CODE, FUND_SHARE, FUND_DESC")
                .Append(", " + DBSyntax.NVL + "(FUND_SHARE_OLD,0) FUND_SHARE_OLD")
                .Append(",CASE ")
                .Append("WHEN b.RISK_PROFILE  = 'H' THEN 'High' ")
                .Append("WHEN b.RISK_PROFILE  = 'L' THEN 'Low' ")
                .Append("ELSE 'Medium' END AS RiskProfile ")
                .Append("from TK_ILL_DOC_FUNDS a, FUND_SETUP_T b ")
                .Append(" " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"))
                .Append(" and a.ORG_ID=b.ORG_ID and a.FUND_CODE = b.FUND_CODE");
            // For an alteration document, FUND_SHARE_NEW is read under the alias FUND_SHARE. A
            // missing new share becomes 0, so the mapping below still gets a number.
            if (model.IsAlteration) // change of fund 
            {
                query = new StringBuilder(" select ")
                .Append("a.FUND_CODE, nvl(a.FUND_SHARE_NEW,0) FUND_SHARE, FUND_DESC")
                .Append(", " + DBSyntax.NVL + "(FUND_SHARE_OLD,0) FUND_SHARE_OLD")
                .Append(",CASE ")
                .Append("WHEN b.RISK_PROFILE  = 'H' THEN 'High' ")
                .Append("WHEN b.RISK_PROFILE  = 'L' THEN 'Low' ")
                .Append("ELSE 'Medium' END AS RiskProfile ")
                .Append("from TK_ILL_DOC_FUNDS a, FUND_SETUP_T b ")
                .Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a") + " ")
                .Append("and a.ORG_ID=b.ORG_ID and a.FUND_CODE = b.FUND_CODE");
            }

            // These bind parameters must match the WHERE text built from them. They are replaced
            // below whenever the WHERE text is rebuilt from a different parameter set.
            OracleParameter[] whereParams = model.GetWhereParams;

            // Only fund-change alterations are considered here. A result above zero means such an
            // alteration exists for this document.
            int LastEndorsementNo = AlterationServiceILAS.GetLastAlterationDocNo(model, transaction, ProjectGlobalValues.ALTERATION_TYPE_FUND_CHANGE, true);
            // This query replaces either earlier one, whether or not IsAlteration is set. For
            // example, if the last fund change is endorsement 3 and FromCurrentRecord is true,
            // only rows with ENDORSEMENT_NO = 3 are read. The LEFT JOIN keeps fund rows that have
            // no setup entry; those come back with an empty description and Medium risk.
            if (LastEndorsementNo > 0 && FromCurrentRecord)
            {
                query = new StringBuilder(" SELECT ")
                    .Append(" " + DBSyntax.NVL + "(FD.FUND_SHARE_NEW,0) FUND_SHARE")
                    .Append(", FD.FUND_CODE")
                    .Append(", fst.FUND_DESC")
                    .Append(", " + DBSyntax.NVL + "(FD.FUND_SHARE_OLD,0) FUND_SHARE_OLD  ")
                    .Append(",CASE ")
                    .Append("WHEN fst.RISK_PROFILE  = 'H' THEN 'High' ")
                    .Append("WHEN fst.RISK_PROFILE  = 'L' THEN 'Low' ")
                    .Append("ELSE 'Medium' END AS RiskProfile ")
                    .Append(" FROM TK_ILL_DOC_FUNDS FD  ")
                    .Append(" LEFT JOIN FUND_SETUP_T fst ON (FD.ORG_ID = fst.ORG_ID AND FD.FUND_CODE = fst.FUND_CODE )   ")
                    .Append(" ")
                ;
                // The parameter set is switched so its bind variables match a WHERE clause without
                // issue count and endorsement. The endorsement is then added as a literal integer
                // taken from the lookup.
                whereParams = model.GetWhereParamsWihoutIssueCountAndEndorsement;
                query.Append(DB.GetWhereFromParamWithAlias(whereParams, "FD"))
                    .Append(" AND FD.ENDORSEMENT_NO = " + LastEndorsementNo + " ");
            }

            DataTable result = DB.ExecuteQuery(query.ToString(), whereParams, transaction);
            foreach (DataRow dr in result.Rows)
            {
                IllustrationFundsDataModel temp = new IllustrationFundsDataModel();
                // Each value is converted through its string form. A non-numeric FUND_CODE throws
                // FormatException. Both share columns are wrapped in NVL, so they arrive as
                // numbers rather than empty strings.
                temp.FundCode = Convert.ToInt32(dr["FUND_CODE"].ToString());
                temp.FundDesc = dr["FUND_DESC"].ToString();
                temp.RiskProfile = dr["RiskProfile"].ToString();
                temp.FundShare = Convert.ToDouble(dr["FUND_SHARE"].ToString());
                temp.FundShareOld = Convert.ToDouble(dr["FUND_SHARE_OLD"].ToString());

                Funds.Add(temp);
            }
            return Funds;
        }
        /// <summary>
        /// Looks up the channel name by organisation and channel id. If there is no row, it returns
        /// an empty string. If there are several rows, the first is used.
        /// </summary>
        public static string GetChannelName(int OrgId, int ChannelCode, OracleCommand command = null)
        {
            OracleParameter[] WhereCondition = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("CHANNEL_ID", ChannelCode) };
            string ChannelName = "";
            string query = "select CHANNEL_NAME from AM_DISTRIBUTION_CHANNEL_T " + DB.GetWhereFromParam(WhereCondition);
            DataTable dtResult = DB.ExecuteQuery(query.ToString(), WhereCondition, command);
            if (dtResult.Rows.Count > 0)
            {
                ChannelName = dtResult.Rows[0][0].ToString();
            }
            return ChannelName;
        }
        /// <summary>
        /// Same lookup pattern as the channel name, keyed additionally by model id within the
        /// channel.
        /// </summary>
        public static string GetModelName(int OrgId, int ChannelCode, int ModelCode, OracleCommand command = null)
        {
            OracleParameter[] WhereCondition = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("CHANNEL_ID", ChannelCode), new OracleParameter("MODEL_ID", ModelCode) };
            string ModelName = "";
            string query = "select MODEL_NAME from AM_CHANNEL_MODEL_T " + DB.GetWhereFromParam(WhereCondition);
            DataTable dtResult = DB.ExecuteQuery(query.ToString(), WhereCondition, command);
            if (dtResult.Rows.Count > 0)
            {
                ModelName = dtResult.Rows[0][0].ToString();
            }
            return ModelName;
        }
        /// <summary>
        /// The name is formatted in SQL as the agent name followed by the agent code in
        /// parentheses, for example "NAME ( 123 ) ". An empty string is returned when no agent row
        /// exists.
        /// </summary>
        public static string GetAgentName(int OrgId, int AgentCode, OracleCommand command = null)
        {
            OracleParameter[] WhereCondition = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("AGENT_ID", AgentCode) };
            string AgentName = "";
            string query = "select AGENT_NAME || ' ( ' || AGENT_CODE ||' ) ' AGENT_NAME from AM_AGENT_T " + DB.GetWhereFromParam(WhereCondition);
            DataTable dtResult = DB.ExecuteQuery(query.ToString(), WhereCondition, command);
            if (dtResult.Rows.Count > 0)
            {
                AgentName = dtResult.Rows[0][0].ToString();
            }
            return AgentName;
        }
        /// <summary>
        /// Returns the partner name, or an empty string when no row matches organisation and
        /// partner id.
        /// </summary>
        public static string GetPartnerName(int OrgId, int PartnerCode, OracleCommand command = null)
        {
            OracleParameter[] WhereCondition = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("PARTNER_ID", PartnerCode) };
            string PartnerName = "";
            string query = "select PARTNER_NAME from AM_PARTNER_T " + DB.GetWhereFromParam(WhereCondition);
            DataTable dtResult = DB.ExecuteQuery(query.ToString(), WhereCondition, command);
            if (dtResult.Rows.Count > 0)
            {
                PartnerName = dtResult.Rows[0][0].ToString();
            }
            return PartnerName;
        }
        /// <summary>
        /// Both flags default to "N" only when the partner row is missing. If the row exists but a
        /// column is null, ToString yields an empty string rather than "N". The first tuple element
        /// carries SUITE_ANALYSIS_ALLOW, even though the local variable holding it is named
        /// PartnerName.
        /// </summary>
        public static (string suiteAnalysisTag, string showSuiteScore) GetPartnerSuiteAnalysisTag(int OrgId, int PartnerCode, OracleCommand command = null)
        {
            OracleParameter[] WhereCondition = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("PARTNER_ID", PartnerCode) };
            string PartnerName = "N";
            string showSuiteScore = "N";
            string query = "select SUITE_ANALYSIS_ALLOW,SHOW_SUITE_SCORE from AM_PARTNER_T " + DB.GetWhereFromParam(WhereCondition);
            DataTable dtResult = DB.ExecuteQuery(query.ToString(), WhereCondition, command);
            if (dtResult.Rows.Count > 0)
            {
                PartnerName = dtResult.Rows[0][0].ToString();
                showSuiteScore = dtResult.Rows[0][1].ToString();
            }
            return (PartnerName, showSuiteScore);
        }
        /// <summary>
        /// Returns the branch name for an organisation, partner and branch id, or an empty string
        /// when none matches.
        /// </summary>
        public static string GetPartnerBranchName(int OrgId, int PartnerCode, int PartnerBranchCode, OracleCommand command = null)
        {
            OracleParameter[] WhereCondition = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("PARTNER_ID", PartnerCode), new OracleParameter("PARTNER_BRANCH_ID", PartnerBranchCode) };
            string PartnerBranchName = "";
            string query = "select PARTNER_BRANCH_NAME from AM_PARTNER_BRANCHES_T " + DB.GetWhereFromParam(WhereCondition);
            DataTable dtResult = DB.ExecuteQuery(query.ToString(), WhereCondition, command);
            if (dtResult.Rows.Count > 0)
            {
                PartnerBranchName = dtResult.Rows[0][0].ToString();
            }
            return PartnerBranchName;
        }
        /// <summary>
        /// Get last alteration ID which will be used for effected transactions like FMV etc and we can pass all alteraiton id like element of any prd or dynamic alteration 
        /// </summary>
        public static int GetLastFinancialAlterationNo(DocumentHeaderModelILAS model, string EffectiveDate = null, OracleCommand command = null)
        {
            // A missing effective date becomes today's date as a dd/MM/yyyy string. That is the
            // same text format this method passes on to the alteration lookup.
            if (string.IsNullOrEmpty(EffectiveDate)) EffectiveDate = DateTime.Now.ToString("dd/MM/yyyy");
            // The fixed list covers the payment, term, face value, contribution, loading,
            // indexation, reinstatement, renewal top-up and non-financial alteration types. Fund
            // change is not in this list, so fund changes are looked up separately in GetFunds.
            return AlterationServiceILAS.GetLastFinancialAlterationDocNo(model, new[] { ProjectGlobalValues.ALTERATION_TYPE_NON_FINANCIAL, ProjectGlobalValues.ALTERATION_TYPE_PAYMENT_MODE, ProjectGlobalValues.ALTERATION_TYPE_POLICY_TERM_INCREASE, ProjectGlobalValues.ALTERATION_TYPE_POLICY_TERM_DECREASE, ProjectGlobalValues.ALTERATION_TYPE_PAYMENT_TERM_INCREASE, ProjectGlobalValues.ALTERATION_TYPE_PAYMENT_TERM_DECREASE, ProjectGlobalValues.ALTERATION_TYPE_FACE_VALUE_INCREASE, ProjectGlobalValues.ALTERATION_TYPE_FACE_VALUE_DECREASE, ProjectGlobalValues.ALTERATION_TYPE_CONTRIBUTION_INCREASE, ProjectGlobalValues.ALTERATION_TYPE_CONTRIBUTION_DECREASE, ProjectGlobalValues.ALTERATION_TYPE_LOADING_ADD, ProjectGlobalValues.ALTERATION_TYPE_LOADING_DELETE, ProjectGlobalValues.ALTERATION_TYPE_DEC_INDEX, ProjectGlobalValues.ALTERATION_TYPE_INC_INDEX, ProjectGlobalValues.ALTERATION_TYPE_REINSTATEMENT, ProjectGlobalValues.ALTERATION_TYPE_ADD_RNW_TOPUP, ProjectGlobalValues.ALTERATION_TYPE_REM_RNW_TOPUP }, true, EffectiveDate, command);
        }
        /// <summary>
        /// Collects the mobile number, email and communication channel for the document's client
        /// and builds a full mobile number with a country dialing prefix. When no contact row
        /// exists, the method returns a model with none of these set and skips the country lookups.
        /// </summary>
        public static DocMessagingTemplateRowDataModel GetTemplateModel(DocumentHeaderModelILAS model, OracleCommand command)
        {
            // The effective date is left out, so the latest financial alteration as of today
            // decides which endorsement's contact rows are read.
            int EndorsementNo = GetLastFinancialAlterationNo(model);
            var templateModelRow = new DocMessagingTemplateRowDataModel();
            string CountryCode = "";

            string PhoneCode = "";
            string Condition = model.GetWhereCond;
            // With an alteration, the filter drops issue count and endorsement and pins
            // ENDORSEMENT_NO to the alteration number as a quoted literal. Otherwise, the current
            // record's own condition is used.
            if (EndorsementNo > 0) Condition = new StringBuilder(model.GetWhereCondWihoutIssueCountAndEndorsement).Append(" and ENDORSEMENT_NO='").Append(EndorsementNo).Append("' ").ToString();

            var sb = new StringBuilder(@"select MOBILE_PHONE, EMAIL, COMMUNICATION_CHANNEL from il_doc_contact_t ");
            sb.Append(Condition);
            sb.Append(" and CLIENT_CODE=:CLIENT_CODE ");
            DataTable templateData = DB.ExecuteQuery(sb.ToString(), new OracleParameter[] { new OracleParameter("CLIENT_CODE", Convert.ToString(model.ClientCode)) }, command);

            if (templateData.Rows.Count > 0)
            {
                var contactRow = templateData.Rows[0];
                templateModelRow.mobile_no = contactRow["MOBILE_PHONE"].ToString();
                templateModelRow.email = contactRow["EMAIL"].ToString();
                templateModelRow.CommunicationChannel = contactRow["COMMUNICATION_CHANNEL"].ToString();

                // The country comes from the first non-null COUNTRY_CODE in the client's address
                // rows at the same endorsement. If there is none, "001" is used.
                sb = new StringBuilder(@"select COUNTRY_CODE from IL_DOC_ADDRESS_T ");
                sb.Append(Condition);
                sb.Append(" and CLIENT_CODE=:CLIENT_CODE and COUNTRY_CODE is not null ");
                DataTable countryCodeData = DB.ExecuteQuery(sb.ToString(), new OracleParameter[] { new OracleParameter("CLIENT_CODE", Convert.ToString(model.ClientCode)) }, command);

                if (countryCodeData.Rows.Count > 0) CountryCode = countryCodeData.Rows[0][0].ToString();
                if (string.IsNullOrEmpty(CountryCode)) CountryCode = "001";

                // Looks up the dialing code for the chosen country. If the country has no dialing
                // code, the prefix falls back to "92".
                sb = new StringBuilder(@"select DIALING_CODE from country where COUNTRY_CODE=:COUNTRY_CODE ");
                DataTable phoneCodeData = DB.ExecuteQuery(sb.ToString(), new OracleParameter[] { new OracleParameter("COUNTRY_CODE", CountryCode) }, command);


                if (phoneCodeData.Rows.Count > 0) PhoneCode = phoneCodeData.Rows[0][0].ToString();
                if (string.IsNullOrEmpty(PhoneCode)) PhoneCode = "92";

                // Keeps at most the last 10 characters of the stored mobile number and prepends
                // the dialing code. For example, "01234567890" (11 characters) becomes
                // "1234567890" and then "921234567890", while "12345" becomes "9212345". A null
                // MOBILE_PHONE arrives as an empty string, leaving only the prefix.
                templateModelRow.mobile_no = PhoneCode + (templateModelRow.mobile_no.Length > 10 ? templateModelRow.mobile_no.Substring(templateModelRow.mobile_no.Length - 10) : templateModelRow.mobile_no);
            }

            return templateModelRow;
        }
        /// <summary>
        /// Overwrites header, occupation, personal info, riders and loadings on the model with the
        /// values recorded at the latest financial alteration effective on the given date. When
        /// there is no such alteration (a result of zero or less), the model is left untouched.
        /// </summary>
        public static void SetFinancialValuesFromLastAlteration(DocumentHeaderModelILAS model, OracleCommand command, string EffectiveDate = null)
        {
            if (string.IsNullOrEmpty(EffectiveDate)) EffectiveDate = DateTime.Now.ToString("dd/MM/yyyy");
            int LastAlterationNo = GetLastFinancialAlterationNo(model, EffectiveDate);
            if (LastAlterationNo > 0)
            {
                // The payment mode description comes from the general parameter setup named
                // 'PAYMENT MODE'. It is filtered by the application id read from this reserve
                // word.
                string paymentModeAppId = CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");
                var sb = new StringBuilder("SELECT gp.DESCRIPTION, AGE1");
                sb.Append(" ,to_char(DOB1,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB1");
                sb.Append(" ,to_char(ALTERATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_DATE");
                sb.Append(" ,GENDER1, POLICY_TERM, PAYMENT_TERM, PAYMENT_MODE, BASIC_CONTRIBUTION, SUM_COVERED_MODAL");
                sb.Append(" ,SUM_COVERED, TOTAL_CONTRIBUTION_MODAL, COVER_MULTIPLE,BASIC_CONTRIBUTION_MODAL,ILLUSTRATION_REF_NO,ILLUSTRATION_REF_NO_KEY ");
                sb.Append(" ,a.CNIC_NO, a.NAME1, a.MIDDLE_NAME1, a.LAST_NAME1, a.UNDWT_DECISION, a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, a.AUTO_RENEWAL_TOPUP_TAG ");
                // These joins are inner joins. A header row whose PAYMENT_MODE has no matching
                // setup entry returns nothing, so no header field is changed. The occupation,
                // personal info, riders and loadings steps below still run.
                sb.Append(" FROM IL_DOC_HEADER_T a,GEN_PARAM_SETUPHD_T g ,GEN_PARAM_SETUP_DTL_T gp ");
                sb.Append(model.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("a"));

                sb.Append(" and gp.ABBREVIATION = a.PAYMENT_MODE ");
                sb.Append(" AND g.ORG_ID = a.ORG_ID \tAND gp.ORG_ID = g.ORG_ID  AND gp.SETUP_ID = g.SETUP_ID ");
                sb.Append(" and g.SETUP_NAME='PAYMENT MODE' AND g.APPLICATION_ID  = :APPLICATION_ID ");
                // The endorsement filter replaces the issue count and endorsement conditions left
                // out of the aliased WHERE clause above.
                sb.Append(" and ENDORSEMENT_NO='").Append(LastAlterationNo).Append("' ");
                DataTable reqTest = DB.ExecuteQuery(sb.ToString(), new OracleParameter[] { new OracleParameter("APPLICATION_ID", paymentModeAppId) }, command);
                if (reqTest.Rows.Count > 0)
                {
                    DataRow itemRow = reqTest.Rows[0];
                    // AGE1, POLICY_TERM, PAYMENT_TERM, the sum covered columns,
                    // BASIC_CONTRIBUTION_MODAL and UNDWT_DECISION are converted with Convert. A
                    // null in any of them becomes an empty string and raises FormatException.
                    model.Age1 = Convert.ToInt32(itemRow["AGE1"].ToString());
                    model.DOB1 = itemRow["DOB1"].ToString();
                    model.Gender1 = itemRow["GENDER1"].ToString();
                    model.PaymentMode = itemRow["PAYMENT_MODE"].ToString();
                    model.PaymentModeDesc = itemRow["DESCRIPTION"].ToString();
                    model.IllustrationRefNo = itemRow["ILLUSTRATION_REF_NO"].ToString();
                    model.IllustrationRefNoKey = itemRow["ILLUSTRATION_REF_NO_KEY"].ToString();
                    model.PolicyTerm = Convert.ToInt32(itemRow["POLICY_TERM"].ToString());
                    model.PaymentTerm = Convert.ToInt32(itemRow["PAYMENT_TERM"].ToString());
                    model.SumCoveredAnnual = Convert.ToDouble(itemRow["SUM_COVERED"].ToString());
                    model.SumCoveredModal = Convert.ToDouble(itemRow["SUM_COVERED_MODAL"].ToString());
                    model.BasicContributionModal = Convert.ToDouble(itemRow["BASIC_CONTRIBUTION_MODAL"].ToString());
                    model.CNICNo = itemRow["CNIC_NO"].ToString();
                    model.FirstName1 = itemRow["NAME1"].ToString();
                    model.MiddleName1 = itemRow["MIDDLE_NAME1"].ToString();
                    model.LastName1 = itemRow["LAST_NAME1"].ToString();
                    model.AutoRenewalTopupTag = itemRow["AUTO_RENEWAL_TOPUP_TAG"].ToString();
                    // The alteration date of the selected endorsement is stored as the auto
                    // renewal top-up effective date, formatted DD_MM_YYYY in SQL.
                    model.AutoRenewalTopupEffectiveDate = itemRow["ALTERATION_DATE"].ToString();
                    model.DecisionCode = Convert.ToInt32(itemRow["UNDWT_DECISION"].ToString());
                    // The decision description is looked up from the decision code just read,
                    // using the same command.
                    model.DecisionDesc = GetDecisionDesc(model.OrgId, model.DecisionCode, command);

                    // A null BASIC_CONTRIBUTION leaves the model's existing annual contribution in
                    // place instead of setting it to zero.
                    if (itemRow["BASIC_CONTRIBUTION"] != DBNull.Value) model.BasicContributionAnnual = Convert.ToDouble(itemRow["BASIC_CONTRIBUTION"].ToString());

                    model.TotalContributionModal = itemRow["TOTAL_CONTRIBUTION_MODAL"].ToString().ToDouble();
                    model.CoverMultiple = itemRow["COVER_MULTIPLE"].ToString().ToInt32();

                    // Both indexation values change only when the column is neither null nor
                    // empty. Otherwise, the values already on the model are kept.
                    if (itemRow["CONTRIBUTION_INDEX"] != DBNull.Value && !string.IsNullOrEmpty(itemRow["CONTRIBUTION_INDEX"].ToString())) model.ContributionIndexation = Convert.ToDouble(itemRow["CONTRIBUTION_INDEX"].ToString());
                    if (itemRow["SUM_COVERED_INDEX"] != DBNull.Value && !string.IsNullOrEmpty(itemRow["SUM_COVERED_INDEX"].ToString())) model.SumCoveredIndexation = Convert.ToDouble(itemRow["SUM_COVERED_INDEX"].ToString());
                }
                // This occupation query has no CLIENT_CODE filter and takes the first row
                // returned. It replaces ProfessionalInfoMember with a new object in which only
                // Occupation is set.
                sb = new StringBuilder("SELECT OCCUPATION from IL_DOC_CLIENT_PROF_INFO_T a ");
                sb.Append(model.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("a"));
                sb.Append(" and ENDORSEMENT_NO='").Append(LastAlterationNo).Append("' ");
                DataTable dataProf = DB.ExecuteQuery(sb.ToString(), command);

                if (dataProf.Rows.Count > 0)
                {
                    var itemRow = dataProf.Rows[0];
                    var ProfessionalInfoMember = new ProfessionalInfoDataModel
                    {
                        Occupation = itemRow["OCCUPATION"].ToString()
                    };
                    model.ProfessionalInfoMember = ProfessionalInfoMember;
                }
                // Rows are sorted by INFO_ID descending so the first row, the highest INFO_ID for
                // this client at that endorsement, is the one used. The model's personal info is
                // left unchanged when no row exists.
                sb = GetPersonalInfoQuery();
                sb.Append(model.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("a"));
                sb.Append(" and ENDORSEMENT_NO='").Append(LastAlterationNo).Append("' ");
                sb.Append(" and CLIENT_CODE=:CLIENT_CODE ");
                sb.Append(" ORDER BY a.INFO_ID desc ");
                dataProf = DB.ExecuteQuery(sb.ToString(), new OracleParameter[] { new OracleParameter("CLIENT_CODE", Convert.ToString(model.ClientCode)) }, command);

                if (dataProf.Rows.Count > 0)
                {
                    DataRow dr = dataProf.Rows[0];
                    model.PersonalInfoMember = FillPersonalInfo(model, dr);
                }
                // Riders and loadings are always reloaded for the alteration endorsement once an
                // alteration exists. They are assigned whatever the two readers return.
                model.Riders = GetRiders(model, command, true, LastAlterationNo);
                model.Loadings = GetLoadings(model, command, true, LastAlterationNo);
            }
        }
        /// <summary>
        /// Reads current and _OLD values of the client's professional information from the current
        /// record. isFromOwner switches the client code from ClientCode to PayerCode. With no
        /// matching row, an object with default values is returned.
        /// </summary>
        public static ProfessionalInfoDataModel GetProfessionalInfo(DocumentHeaderModelILAS model, OracleCommand command, bool isFromOwner = false)
        {
            ProfessionalInfoDataModel data = new ProfessionalInfoDataModel();
            var sb = new StringBuilder("SELECT OCCUPATION,OCCUPATION_OLD ,LENGTH_OF_SERVICE,LENGTH_OF_SERVICE_OLD,RETIREMENT_AGE,RETIREMENT_AGE_OLD,COVERED_IN_PENSION_SCHEME,COVERED_IN_PENSION_SCHEME_OLD,EMPLOYMENT_CLASS,EMPLOYMENT_CLASS_OLD,TYPE_OF_EMPLOYMENT,TYPE_OF_EMPLOYMENT_OLD,NATURE_OF_BUSINESS,NATURE_OF_BUSINESS_OLD,ANNUAL_SALARY,ANNUAL_SALARY_OLD,AVERAGE_MONTHLY_INCOME,AVERAGE_MONTHLY_INCOME_OLD,WORKING_TAG,WORKING_TAG_OLD,CLIENT_CATEGORY,CLIENT_CATEGORY_OLD,EMPLOYER_DETAIL,EMPLOYER_DETAIL_OLD,COMMENTS,COMMENTS_OLD,DAILY_DUTIES,DAILY_DUTIES_OLD  from IL_DOC_CLIENT_PROF_INFO_T a ");
            // The model's parameters are copied into a new list so the client code parameter can
            // be appended without changing the array used to build the WHERE text.
            List<OracleParameter> queryParams = new List<OracleParameter>(model.GetWhereParams);
            sb.Append(DB.GetWhereFromParam(model.GetWhereParams));
            if (isFromOwner)
            {
                sb.Append(" and CLIENT_CODE=:CLIENT_CODE ");
                queryParams.Add(new OracleParameter("CLIENT_CODE", Convert.ToString(model.PayerCode)));
            }
            else
            {
                sb.Append(" and CLIENT_CODE=:CLIENT_CODE ");
                queryParams.Add(new OracleParameter("CLIENT_CODE", Convert.ToString(model.ClientCode)));
            }

            DataTable dt = DB.ExecuteQuery(sb.ToString(), queryParams.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                data.Occupation = dt.Rows[0]["OCCUPATION"].ToString();
                data.OccupationOld = dt.Rows[0]["OCCUPATION_OLD"].ToString();

                data.lengthOfService = dt.Rows[0]["LENGTH_OF_SERVICE"].ToString().ToDouble();
                data.lengthOfServiceOld = dt.Rows[0]["LENGTH_OF_SERVICE_OLD"].ToString().ToDouble();

                data.retirementAge = dt.Rows[0]["RETIREMENT_AGE"].ToString().ToInt32();
                data.retirementAgeOld = dt.Rows[0]["RETIREMENT_AGE_OLD"].ToString().ToInt32();

                data.coveredInPensionScheme = dt.Rows[0]["COVERED_IN_PENSION_SCHEME"].ToString();
                data.coveredInPensionSchemeOld = dt.Rows[0]["COVERED_IN_PENSION_SCHEME_OLD"].ToString();

                data.employmentClass = dt.Rows[0]["EMPLOYMENT_CLASS"].ToString();
                data.employmentClassOld = dt.Rows[0]["EMPLOYMENT_CLASS_OLD"].ToString();

                data.typeOfEmployment = dt.Rows[0]["TYPE_OF_EMPLOYMENT"].ToString();
                data.typeOfEmploymentOld = dt.Rows[0]["TYPE_OF_EMPLOYMENT_OLD"].ToString();

                data.natureOfBusiness = dt.Rows[0]["NATURE_OF_BUSINESS"].ToString();
                data.natureOfBusinessOld = dt.Rows[0]["NATURE_OF_BUSINESS_OLD"].ToString();

                data.annualSalary = dt.Rows[0]["ANNUAL_SALARY"].ToString().ToDouble();
                data.annualSalaryOld = dt.Rows[0]["ANNUAL_SALARY_OLD"].ToString().ToDouble();

                data.averageMonthlySalary = dt.Rows[0]["AVERAGE_MONTHLY_INCOME"].ToString().ToDouble();
                data.averageMonthlySalaryOld = dt.Rows[0]["AVERAGE_MONTHLY_INCOME_OLD"].ToString().ToDouble();
                
                data.workingTag = dt.Rows[0]["WORKING_TAG"].ToString();
                data.workingTagOld = dt.Rows[0]["WORKING_TAG_OLD"].ToString();

                data.clientCategory = dt.Rows[0]["CLIENT_CATEGORY"].ToString();
                data.clientCategoryOld = dt.Rows[0]["CLIENT_CATEGORY_OLD"].ToString();

                data.employerDetail = dt.Rows[0]["EMPLOYER_DETAIL"].ToString();
                data.employerDetailOld = dt.Rows[0]["EMPLOYER_DETAIL_OLD"].ToString();

                data.comments = dt.Rows[0]["COMMENTS"].ToString();
                data.commentsOld = dt.Rows[0]["COMMENTS_OLD"].ToString();
                
                data.dailyDuties = dt.Rows[0]["DAILY_DUTIES"].ToString();
                data.dailyDutiesOld = dt.Rows[0]["DAILY_DUTIES_OLD"].ToString();
            }
            return data;
        }
        /// <summary>
        /// Returns the document's client rows whose ENTRY_TYPE is 'PY', each with its relation code
        /// and relation description. The query runs without a command, so it uses no caller
        /// transaction.
        /// </summary>
        public static DataTable GetPolicyHolderForDocument(DocumentHeaderModelILAS model)
        {
            var sb = new StringBuilder("select A.CLIENT_CODE,B.RELATION_CODE,D.DESCRIPTION AS RELATION_DESC from IL_DOC_CLIENT_T a ");
            // The personal info join matches the full document key, including ISSUE_COUNT,
            // ENDORSEMENT_NO and CLIENT_CODE. Being a left join, a client without personal info
            // still appears, with a null relation code.
            sb.Append(" left join IL_DOC_CLIENT_PERS_INFO_T b on (A.ORG_ID=B.ORG_ID AND A.BRANCH_ID=B.BRANCH_ID AND A.MAIN_PRODUCT_CODE=B.MAIN_PRODUCT_CODE AND A.TAKAFUL_TYPE=b.takaful_type");
            sb.Append(" AND A.DOCUMENT_TYPE=B.DOCUMENT_TYPE AND A.DOCUMENT_NO=B.DOCUMENT_NO AND A.RECORD_TYPE=B.RECORD_TYPE AND A.DOCUMENT_YEAR=B.DOCUMENT_YEAR AND A.ISSUE_COUNT=B.ISSUE_COUNT AND A.ENDORSEMENT_NO=B.ENDORSEMENT_NO AND A.APPLICATION_ID=B.APPLICATION_ID AND A.CLIENT_CODE=B.CLIENT_CODE)");
            // The relation setup is found by SETUP_NAME 'RELATION' under the global parameter
            // application id, which is written directly into the SQL text.
            sb.Append(" LEFT OUTER JOIN gen_param_setuphd_t C ON (A.ORG_ID=C.ORG_ID AND C.SETUP_NAME='RELATION' AND C.APPLICATION_ID=").Append(ProjectGlobalValues.GlobalParameterAppId).Append(")");
            sb.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T D ON (C.ORG_ID=D.ORG_ID AND C.APPLICATION_ID=D.APPLICATION_ID AND C.SETUP_ID=D.SETUP_ID AND D.ABBREVIATION=B.RELATION_CODE)");
            // The current record's aliased WHERE clause is appended after all joins, so it filters
            // the client table rows.
            sb.Append(model.GetWhereCondWithAlias("a"));
            sb.Append(" AND a.ENTRY_TYPE='PY'");
            return DB.ExecuteQuery(sb.ToString());
        }
    }
}
