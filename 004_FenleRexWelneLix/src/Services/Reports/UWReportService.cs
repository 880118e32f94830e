/*
 * Turns one report-parameter model into a map from report code to the SQL text and .rdlc layout
 * path for that report. GetReportObject first copies the filter values out of the model. It then
 * turns each usable one into an " AND ..." clause, passing user values through EscapeSqlLiteral.
 * Those clause strings, or in some cases the raw values, go to per-report query builders. Every
 * entry in the map is built on each call, whichever report the caller asks for. GetBillDetailQuery
 * is one such builder and assembles a complete Oracle-style SELECT of member-level bill rows for
 * one master reference within a posting-date window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;


namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {


        /// <summary>
        /// Returns a new dictionary on every call, and callers pick the entry whose key matches the
        /// requested report. Keys must stay unique because Dictionary.Add throws ArgumentException
        /// on a repeated key. Several codes (DBR(UND), EM, ISSUENCEREPORT, NPR, SD, DD, PR, PR
        /// Report) get identical GetDBR_UNDQuery text and differ only in layout path.
        /// </summary>
        public Dictionary<string,ReportQueryModel> GetReportObject(UWReportParamDataModel ParamsModel)
        {
            // Stays null unless the model's CRSF property is non-empty, so GetCRSFatcaQuery
            // receives null rather than an empty string when that filter is absent.
            string CSRF = null;
            // Same rule as above; this value reaches only GetCashValueQuery.
            string CV = null;

            // Raw values are read once here. Some builders receive these raw values and others
            // only the clause strings derived below, so changing how a filter behaves may need
            // edits in both places.
            string ReportParam = ParamsModel.ReportParam;
            string Policies = ParamsModel.Policies;
            string Status = ParamsModel.Status;
            string Channal = ParamsModel.Channal;
            string Agent = ParamsModel.Agent;
            string Partner = ParamsModel.Partner;
            string Region = ParamsModel.Region;
            string PartnerBranch = ParamsModel.PartnerBranch;

            if (!string.IsNullOrEmpty(ParamsModel.CRSF))
            {
                CSRF = ParamsModel.CRSF;
            }
            if (!string.IsNullOrEmpty(ParamsModel.CV))
            {
                CV = ParamsModel.CV;
            }

            string Department = ParamsModel.Departmentname;
            string Country = ParamsModel.CountryCode;
            string State = ParamsModel.State;
            string City = ParamsModel.City;
            // DateFrom and DateTo keep the caller's text. The clauses below lower-case them, but
            // BillDetail, DEWR, PA, CRSF, SR and PW receive them unchanged.
            string DateFrom = ParamsModel.DateFrom;
            string DateTo = ParamsModel.DateTo;
            string IC = ParamsModel.IC;
            string OrgId = ParamsModel.OrgId;
            string MasterRefNo = ParamsModel.MasterRefNo;
            string AppId = ParamsModel.AppId;
            string Branch = ParamsModel.Branch;
            string BranchName = ParamsModel.BranchName;
            string EndorsementNo = ParamsModel.EndorsementNo;
            string CID = ParamsModel.CID;

            // Every clause defaults to a single space rather than being left empty. A builder that
            // concatenates a clause into its SQL then only gains whitespace when the filter is
            // off. Set clauses carry their own leading " AND", so they must follow an existing
            // WHERE condition.
            string Channal_UAL = " ";
            string Agent_UAL = " ";
            string Department_UAL = " ";
            string Country_UAL = " ";
            string State_UAL = " ";
            string City_UAL = " ";
            string Region_UAL = " ";
            string Partner_UAL = " ";
            string policy_UAL = " ";
            string DateFrom_UAL = " ";
            string RenewalDate_UAL = " ";
            string EmployeeNo_UAL = " ";
            string DocRefNo_UAL = " ";
            string StatusDate_UAL = " ";
            string ProposalDate_UAL = " ";

            // Doubling quotes keeps a value such as O'Neil inside the literal as 'O''Neil'.
            if (!string.IsNullOrEmpty(Policies))
            {
                policy_UAL = " AND a.DOC_REFERENCE_KEY = '" + EscapeSqlLiteral(Policies) + "'";
            }

            //Date From and Date To For DBR(UND)
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                // A date window is applied only when both ends are given; a single bound adds no
                // date filter at all. The lower-cased values are compared as quoted strings
                // without to_date, so the database's implicit conversion and session date format
                // decide how they are read.
                DateFrom_UAL = " AND TRUNC(a.ISSUE_DATE) BETWEEN '" + EscapeSqlLiteral(DateFrom.ToLower()) + "' AND '" + EscapeSqlLiteral(DateTo.ToLower()) + "'";
            }
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                // Same window, applied to the status date of the idht alias; among the builders
                // here, only the LD entry receives it.
                StatusDate_UAL = " AND TRUNC(idht.STATUS_DATE) BETWEEN '" + EscapeSqlLiteral(DateFrom.ToLower()) + "' AND '" + EscapeSqlLiteral(DateTo.ToLower()) + "'";
            }

            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                // Same window, applied to proposal date; only the GetDBR_UNDQuery entries receive
                // it.
                ProposalDate_UAL = " AND TRUNC(a.PROPOSAL_DATE) BETWEEN '" + EscapeSqlLiteral(DateFrom.ToLower()) + "' AND '" + EscapeSqlLiteral(DateTo.ToLower()) + "'";
            }
            if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
            {
                // Unlike the other windows, both ends are wrapped in to_date with
                // DateFormats.DD_MON_YYYY_DASH. The input must therefore follow that pattern
                // whatever the session settings are.
                RenewalDate_UAL = " AND TRUNC(S.SETT_DATE) BETWEEN to_date('" + EscapeSqlLiteral(DateFrom.ToLower()) + "','" + DateFormats.DD_MON_YYYY_DASH + "') AND to_date('" + EscapeSqlLiteral(DateTo.ToLower()) + "','" + DateFormats.DD_MON_YYYY_DASH + "')";
            }

            // "All" is the no-filter sentinel for channel. The comparison is case-sensitive, so
            // "all" would become a literal filter CHANNEL_ID = 'all'.
            if (!string.IsNullOrEmpty(Channal) && Channal != "All")
            {
                Channal_UAL = " AND a.CHANNEL_ID = '" + EscapeSqlLiteral(Channal) + "'";
            }

            // Same sentinel rule for agent. MMD additionally receives the raw Agent value.
            if (!string.IsNullOrEmpty(Agent) && Agent != "All")
            {
                Agent_UAL = " AND a.AGENT_ID = '" + EscapeSqlLiteral(Agent) + "'";
            }

            if (!string.IsNullOrEmpty(PartnerBranch) && PartnerBranch != "All")
            {
                PartnerBranch = " AND a.DOCUMENT_NO = '" + EscapeSqlLiteral(PartnerBranch) + "'";
            }

            // Department, Country, State and City have no "All" sentinel: any non-empty value,
            // including "All", enters its branch.
            if (!string.IsNullOrEmpty(Department))
            {
                Department_UAL = " AND a.DOCUMENT_NO = '" + EscapeSqlLiteral(Department) + "'";
            }


            if (!string.IsNullOrEmpty(Country))
            {
                Country_UAL = " AND CTY.COUNTRY_CODE = '" + EscapeSqlLiteral(Country) + "'";
                Country_UAL = " ";
            }

            if (!string.IsNullOrEmpty(Partner) && Partner != "All")
            {
                Partner_UAL = " AND a.partner_branch_id = '" + EscapeSqlLiteral(Partner) + "'";
                Partner_UAL = " ";
            }

            if (!string.IsNullOrEmpty(State))
            {
                State_UAL = " AND CTY.STATE_CODE = '" + EscapeSqlLiteral(State) + "'";
                State_UAL = " ";
            }


            if (!string.IsNullOrEmpty(City))
            {
                City_UAL = " AND CTY.CITY_CODE = '" + EscapeSqlLiteral(City) + "'";
                City_UAL = " ";
            }

            // Region_UAL refers to the rn alias, so it only fits SQL that joins rn. It is passed
            // only to GetDBR_UNDQuery and GetSubmittedBusinessReportQuery.
            if (!string.IsNullOrEmpty(Region) && Region != "All")
            {
                Region_UAL = " AND rn.PARTNER_REGION_ID = '" + EscapeSqlLiteral(Region) + "'";
            }

            // Each entry pairs a builder's SQL with an .rdlc path relative to the calling page.
            // BillDetail receives raw dates and identifiers because its builder writes its own
            // WHERE clauses.
            Dictionary<string, ReportQueryModel> list = new Dictionary<string, ReportQueryModel>();
            // Passed as the first argument to every clause-based builder and always empty.
            string oQuery_UAL = "";

             //For Smart
            list.Add("BillDetail", new ReportQueryModel { query = GetBillDetailQuery(oQuery_UAL, DateFrom,DateTo,IC, OrgId, MasterRefNo,AppId, Branch, BranchName, EndorsementNo,CID ), ReportPath = "../BillDetailStatement/GroupLifeBillSupport.rdlc" });
            list.Add("AMLR", new ReportQueryModel { query = GetAMLReportQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, DateFrom_UAL), ReportPath = "../UWReports/AMLLL.rdlc" });
            list.Add("LD", new ReportQueryModel { query = GetLapsedDataQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, StatusDate_UAL), ReportPath = "../UWReports/LapsedANFPaidUpReport.rdlc" });
            list.Add("OFLP", new ReportQueryModel { query = GetOFLPQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, DateFrom_UAL), ReportPath = "../UWReports/OFLP.rdlc" });
            // Identical arguments to the neighbouring entries, plus CV, which is null when the
            // model has none.
            list.Add("CV", new ReportQueryModel { query = GetCashValueQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, DateFrom_UAL, CV), ReportPath = "../UWReports/CashValue.rdlc" }); //CV
            // Note the argument order: DateTo comes before DateFrom.
            list.Add("DEWR", new ReportQueryModel { query = GLDataExtractwithReTakaful(DateTo, DateFrom), ReportPath = "../GLDataExtractwithReTakaful/GLDataExtractwithReTakaful.rdlc" });
            // Delegates to a new ReportsService instance. DateTo is mapped onto that model's
            // ToDate property.
            list.Add("PA", new ReportQueryModel { query = new ReportsService().GetPaymentApprovalQuery(new ReportParamDataModel { OrgId = OrgId, DateFrom = DateFrom, ToDate = DateTo }), ReportPath = "../PaymentApproval/PaymentApproval.rdlc" });
            // GetDBR_UNDQuery takes ProposalDate_UAL and DateFrom_UAL before policy_UAL and
            // Status, and ReportParam last. The same argument list is repeated for EM,
            // ISSUENCEREPORT, NPR, SD, DD, PR and PR Report.
            list.Add("DBR(UND)", new ReportQueryModel { query = GetDBR_UNDQuery(oQuery_UAL, ProposalDate_UAL, DateFrom_UAL, policy_UAL, Status, Channal_UAL, Agent_UAL, DocRefNo_UAL, City_UAL, State_UAL, Country_UAL, Region_UAL, ReportParam), ReportPath = "../DailyBusinessReportILUND/DailyBusinessReportILUNDRe.rdlc" });
            list.Add("DL", new ReportQueryModel { query = GetDepositListingQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, DateFrom_UAL), ReportPath = "../UWReports/DepositListing.rdlc" });
            list.Add("EM", new ReportQueryModel { query = GetDBR_UNDQuery(oQuery_UAL, ProposalDate_UAL, DateFrom_UAL, policy_UAL, Status, Channal_UAL, Agent_UAL, DocRefNo_UAL, City_UAL, State_UAL, Country_UAL, Region_UAL, ReportParam), ReportPath = "../UWReports/ExtraMortality.rdlc" });
            list.Add("ISSUENCEREPORT", new ReportQueryModel { query = GetDBR_UNDQuery(oQuery_UAL, ProposalDate_UAL, DateFrom_UAL, policy_UAL, Status, Channal_UAL, Agent_UAL, DocRefNo_UAL, City_UAL, State_UAL, Country_UAL, Region_UAL, ReportParam), ReportPath = "../UWReports/IssuanceReport.rdlc" });
            list.Add("NPR", new ReportQueryModel { query = GetDBR_UNDQuery(oQuery_UAL, ProposalDate_UAL, DateFrom_UAL, policy_UAL, Status, Channal_UAL, Agent_UAL, DocRefNo_UAL, City_UAL, State_UAL, Country_UAL, Region_UAL, ReportParam), ReportPath = "../UWReports/NonProductive.rdlc" });
            // WC and RDR pass identical arguments, so they receive the same query text and differ
            // only in layout path. ReportParam comes first for this builder.
            list.Add("WC", new ReportQueryModel { query = GetWelcomeCallRenewalReportQuery(ReportParam, oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, policy_UAL, EmployeeNo_UAL, DateFrom_UAL), ReportPath = "../UWReports/WelcomeCall.rdlc" });
            list.Add("RDR", new ReportQueryModel { query = GetWelcomeCallRenewalReportQuery(ReportParam, oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, policy_UAL, EmployeeNo_UAL, DateFrom_UAL), ReportPath = "../UWReports/RenewalDueReport.rdlc" });
            list.Add("SD", new ReportQueryModel { query = GetDBR_UNDQuery(oQuery_UAL, ProposalDate_UAL, DateFrom_UAL, policy_UAL, Status, Channal_UAL, Agent_UAL, DocRefNo_UAL, City_UAL, State_UAL, Country_UAL, Region_UAL, ReportParam), ReportPath = "../UWReports/StampDutyReport.rdlc" });
            list.Add("DD", new ReportQueryModel { query = GetDBR_UNDQuery(oQuery_UAL, ProposalDate_UAL, DateFrom_UAL, policy_UAL, Status, Channal_UAL, Agent_UAL, DocRefNo_UAL, City_UAL, State_UAL, Country_UAL, Region_UAL, ReportParam), ReportPath = "../UWReports/DocumentDeliveryReport.rdlc" });
            list.Add("MB", new ReportQueryModel { query = GetMedicalBillingQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, policy_UAL, DateFrom_UAL), ReportPath = "../UWReports/MedicalBillingReport.rdlc" });
            list.Add("PR", new ReportQueryModel { query = GetDBR_UNDQuery(oQuery_UAL, ProposalDate_UAL, DateFrom_UAL, policy_UAL, Status, Channal_UAL, Agent_UAL, DocRefNo_UAL, City_UAL, State_UAL, Country_UAL, Region_UAL, ReportParam), ReportPath = "../UWReports/PendingReport.rdlc" });
            // Receives raw DateFrom and DateTo instead of DateFrom_UAL, and CSRF is null when not
            // supplied.
            list.Add("CRSF", new ReportQueryModel { query = GetCRSFatcaQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, policy_UAL, DateFrom, DateTo, CSRF), ReportPath = "../UWReports/CRS_FATCA.rdlc" });
            list.Add("RR", new ReportQueryModel { query = GetReInstatementReportQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, policy_UAL, EmployeeNo_UAL, DateFrom_UAL), ReportPath = "../UWReports/ReinstatementReport.rdlc" });
            // SR and PW also take raw dates, so their builders form their own date conditions.
            list.Add("SR", new ReportQueryModel { query = GetSurrenderReportQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, policy_UAL, EmployeeNo_UAL, DateFrom, DateTo), ReportPath = "../UWReports/SurrenderReport.rdlc" });
            list.Add("PW", new ReportQueryModel { query = GetPartialWithdrawlReportQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, policy_UAL, EmployeeNo_UAL, DateFrom, DateTo), ReportPath = "../UWReports/PartialWithdrawal.rdlc" });
            list.Add("SBR", new ReportQueryModel { query = GetSubmittedBusinessReportQuery(oQuery_UAL, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, policy_UAL, EmployeeNo_UAL, Region_UAL, DateFrom_UAL), ReportPath = "../UWReports/SubmittedBusinessRe.rdlc" });
            list.Add("PR Report", new ReportQueryModel { query = GetDBR_UNDQuery(oQuery_UAL, ProposalDate_UAL, DateFrom_UAL, policy_UAL, Status, Channal_UAL, Agent_UAL, DocRefNo_UAL, City_UAL, State_UAL, Country_UAL, Region_UAL, ReportParam), ReportPath = "../UWReports/PremiumRegisterIL.rdlc" });
            // MMD receives both the raw Agent and Agent_UAL, along with OrgId.
            list.Add("MMD", new ReportQueryModel { query = GetMMDQuery(oQuery_UAL, Agent, Status, Channal_UAL, Agent_UAL, City_UAL, State_UAL, Country_UAL, DocRefNo_UAL, DateFrom_UAL, OrgId), ReportPath = "../UWReports/MMD.rdlc" });

            // The dictionary always holds every code above, each with its query already built.
            return list;
        }

        /// <summary>
        /// Doubles every single quote so that a value cannot end the quoted literal it is placed
        /// in. It only suits values inserted between quotes, which is how every caller here uses
        /// it. Null input returns null, and string concatenation turns that null into nothing, so a
        /// null filter ends up as ''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }


        #region Investement Link

        #region SmartReport

        /// <summary>
        /// Produces one row per member installment of the given master reference. OrgId,
        /// MasterRefNo, IC, AppId and the posting window are always applied. Branch and CID are
        /// skipped on "0" or empty, and EndorsementNo is skipped on "All".
        /// </summary>
        public string GetBillDetailQuery(string query_UAL, string DateFrom, string DateTo, string IC, string OrgId, string MasterRefNo, string AppId,string Branch,string BranchName,string EndorsementNo, string CID)
        {
            // InstallemntNo numbers rows by ascending ins1 due date across the whole result,
            // independently of the final ORDER BY. ENDORSEMENTNO is 1 for endorsement 0 and 2 for
            // any later endorsement.
            StringBuilder sb = new StringBuilder(" Select ins.serial_no, a.endorsement_no, initcap(nvl(nob3.description, '-')) Mode_of_Payment, b.CLIENT_DESC ParticipantName, CASE WHEN i.endorsement_no > 0 THEN 2 ELSE 1 END AS ENDORSEMENTNO, nvl(a.ALTERATION_TYPE, 'Commencement') alterationtype, ins1.due_date, ROW_NUMBER() OVER(ORDER BY ins1.due_date ASC) AS InstallemntNo, initcap(nvl(alt.DESCRIPTION, 'Commencement')) ALTERATION_TYPE, ");
            sb.Append(" i.endorsement_no, initcap(i.FIRST_NAME) MemberName,\ti.item_no CertificateNo, to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + "') DOB, i.age Age, to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') PolicyEndDate, i.RELATION_CODE Relation,\ta.MASTER_REF_NO BillNo,\tto_char(ins.due_date, '" + DateFormats.DD_MON_YYYY_DASH + "') QuarterStartDate, to_char(ins.period_end_date, '" + DateFormats.DD_MON_YYYY_DASH + "') QuarterEndDate, ");
            // TakafulSumApprove is 0 for ALT_NF and approved_uw_sa for ALT_UNDWT. Otherwise it
            // takes whichever of SUM_INSURED and FCL has the smaller absolute value. For example,
            // SUM_INSURED 500000 with FCL 300000 gives 300000, while SUM_INSURED 200000 gives
            // 200000.
            sb.Append(" to_char(i.EFFECTIVE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EffectiveDate, CASE WHEN a.alteration_type = 'ALT_NF' THEN 0 WHEN a.alteration_type = 'ALT_UNDWT' THEN i.approved_uw_sa WHEN abs(nvl(i.SUM_INSURED, 0)) > abs(nvl(i.FCL, 0)) THEN i.FCL ELSE i.SUM_INSURED\tEND AS TakafulSumApprove, i.PERSONAL_ID EmpID, ins1.GROSS_CONT_AFTER_DISC * 1 Contribution, CASE WHEN a.alteration_type = 'ALT_UNDWT' THEN i.approved_uw_sa WHEN a.alteration_type = 'ALT_NF' THEN 0 ELSE nvl(i.SUM_INSURED, 0) END AS TakafulSumRequested,\tnvl(to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') || ' to ' || nvl(to_char(a.gdh_expiry_date, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') SchemePeriodFrom, nvl(trim(bu.bus_unit_desc), '-') BranchName, nvl(i.CNIC_NO , 0) CNIC_NO,\t'-' BillFrom, 'All' BenefitDesc ");
            // ia is the record_type 'O' copy of the same item. Although the header a is joined as
            // an outer join, the WHERE conditions on a's columns drop any item without a matching
            // header.
            sb.Append(" FROM GLAS_DOC_INSURED_ITEMS_T i LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T ia ON (ia.ORG_ID = i.ORG_ID AND ia.BRANCH_ID = i.BRANCH_ID AND ia.product_code = i.product_code AND ia.sub_product_code = i.sub_product_code AND ia.takaful_type = i.takaful_type AND ia.document_type = i.document_type AND ia.record_type = 'O' AND ia.document_no = i.document_no AND ia.document_year = i.document_year AND ia.issue_count = i.issue_count AND ia.endorsement_no = i.endorsement_no AND ia.application_id = i.application_id AND ia.ITEM_NO = i.item_no) ");
            sb.Append(" LEFT OUTER JOIN TK_DOC_HEADER_T a ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = 'O' AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)  ");
            sb.Append(" LEFT OUTER JOIN GLAS_ALTERATION_TYPE_SETUP_T alt ON\t(alt.ORG_ID = a.ORG_ID AND alt.application_id = a.application_id AND alt.ALTERATION_TYPE = a.ALTERATION_TYPE) LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE) ");
            // nob3 supplies the payment-mode description from parameter rows of the setup named
            // 'PAYMENT MODE', matched on the header's payment_mode.
            sb.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob3 ON\t(nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '12' AND nob3.ABBREVIATION = a.payment_mode) ");
            // ins lists the item's installments. ins1 rejoins the same table on the same serial_no
            // to supply the due date and contribution shown per row.
            sb.Append(" LEFT OUTER JOIN GLAS_DOC_ITEM_INSTALLMENTS_T ins ON (I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code AND i.sub_product_code = ins.sub_product_code AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND ins.record_type  = 'O' AND i.document_no = ins.document_no AND i.document_year = ins.document_year AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no AND i.application_id = ins.application_id AND ins.ITEM_NO = i.ITEM_NO) ");
            sb.Append(" LEFT OUTER JOIN GLAS_DOC_ITEM_INSTALLMENTS_T ins1 ON (ins.ORG_ID = ins1.ORG_ID AND ins.BRANCH_ID = ins1.BRANCH_ID AND ins.product_code = ins1.product_code AND ins.sub_product_code = ins1.sub_product_code AND ins.takaful_type = ins1.takaful_type AND ins.document_type = ins1.document_type AND i.RECORD_TYPE = ins1.record_type AND ins.document_no = ins1.document_no AND ins.document_year = ins1.document_year AND ins.issue_count = ins1.issue_count AND ins.endorsement_no = iNS1.endorsement_no AND ins.application_id = ins1.application_id AND ins.ITEM_NO  = ins1.ITEM_NO and ins.serial_no=ins1.serial_no) ");
            sb.Append(" LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ");
            // IC is compared as a quoted string, and only document type 'P' headers are kept.
            sb.Append(" WHERE a.ORG_ID='" + EscapeSqlLiteral(OrgId) + "' AND a.MASTER_REF_NO ='" + EscapeSqlLiteral(MasterRefNo) + "' and a.Document_type = 'P' and a.ISSUE_COUNT = '"+EscapeSqlLiteral(IC)+"' ");
            // When the alteration type is FINANCIAL, only items with RECORD_TYPE A or D are kept.
            // Any other or missing alteration type keeps only RECORD_TYPE O items.
            sb.Append(" AND a.APPLICATION_ID ='" + EscapeSqlLiteral(AppId) + "' AND 'Y'  = CASE WHEN  " + DBSyntax.NVL + "(a.alteration_type,'N') = 'FINANCIAL' AND i.RECORD_TYPE IN ('A','D') THEN 'Y' WHEN " + DBSyntax.NVL + "(a.alteration_type,'N') <> 'FINANCIAL' AND i.RECORD_TYPE = 'O' THEN 'Y' ELSE 'N' END ");
            // The posting window parses dates with DateFormats.DD_MM_YYYY, so the caller's
            // DateFrom and DateTo must follow that pattern rather than the DD_MON_YYYY_DASH used
            // for output columns. Item status must be U for ALT_NF and ALT_UNDWT, and D for
            // ALT_MODIFY. For other types, status is compared with itself and always passes. The
            // header's posting tag must also be Y.
            sb.Append(" AND ins.POSTING_TAG = 'Y' AND ins.POST_DATE BETWEEN TO_DATE('" + EscapeSqlLiteral(DateFrom) + "','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + EscapeSqlLiteral(DateTo) + "', '" + DateFormats.DD_MM_YYYY + "') AND " + DBSyntax.NVL + "(i.item_status,'N') = CASE WHEN a.alteration_type IN ('ALT_NF','ALT_UNDWT') THEN 'U' WHEN a.alteration_type IN ('ALT_MODIFY') THEN 'D' ELSE " + DBSyntax.NVL + "(i.item_status,'N') end " +
          " and " + DBSyntax.NVL + "(a.posting_tag,'N') = 'Y'");
            // "0" and empty both mean all branches. A null Branch passes both tests and produces
            // BUS_UNIT_CODE = ''.
            if (Branch != "0" && Branch != "")
            {
                sb.Append("and bu.BUS_UNIT_CODE='" + EscapeSqlLiteral(Branch) + "'");
            }
            // Same sentinels as Branch; a non-empty CID restricts the result to one insured item
            // number.
            if (CID != "0" && CID != "")
            {
                sb.Append("  and i.item_No='" + EscapeSqlLiteral(CID) + "'");
            }

            // Only "All" skips this filter, so an empty EndorsementNo produces Endorsement_No =
            // ''.
            if (EndorsementNo != "All")
            {
                sb.Append(" and a.Endorsement_No='"+ EscapeSqlLiteral(EndorsementNo) + "'");
            }
            // Sorts by the computed ENDORSEMENTNO alias, so endorsement-0 rows (value 1) come
            // before later endorsements (value 2). Order within each group is not fixed by this
            // clause.
            sb.Append(" order by ENDORSEMENTNO ");
            return sb.ToString();
        }



        #endregion


        #endregion





    }
}
