/*
 * Adds validation, numbering and child-record upkeep to the generic DBService hooks for an
 * illustration (proposal) header. Before a save, it validates contribution, terms and CNIC gender,
 * then works out the issue date, document year, document number and reference number and writes
 * them back into the record. After a save or update, it rebuilds the rider, FAP, fund and
 * medical-requirement data through IllustrationHeaderUtility and IllustrationService. It also
 * inserts or updates the ad hoc client row for the CNIC. The injected helpers (illustration
 * utility, site master flags, period and agent services) must be set, either by the constructor or
 * by InitializeOtherServices, before any hook runs.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.AgencyManagement;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPOSCreate : DBService
    {
        /// <summary>
        /// Builds the document object from the record and supplies document numbers, reference
        /// numbers and country defaults.
        /// </summary>
        public IllustrationHeaderUtility IllustrationUtil;
        /// <summary>
        /// Site-level flags: BackLogEntry decides whether document numbers come from the screen,
        /// and OccupationOnIllustration turns on occupational loading.
        /// </summary>
        public SiteMasterDataModel SiteMaster;
        private PeriodSetupService PeriodService;
        private AgentSetupService AgentService;
        /// <summary>
        /// The parameterless constructor leaves every helper null, so InitializeOtherServices must
        /// run before the hooks that use them.
        /// </summary>
        public DBServiceChildPOSCreate() { }
        public DBServiceChildPOSCreate(IllustrationHeaderUtility _IllustrationUtil, SiteMasterDataModel _SiteMaster, PeriodSetupService _PeriodService, AgentSetupService _AgentService)
        {
            IllustrationUtil = _IllustrationUtil;
            SiteMaster = _SiteMaster;
            PeriodService = _PeriodService;
            AgentService = _AgentService;
        }
        /// <summary>
        /// Replaces every helper with a fresh default instance, discarding any that were passed to
        /// the constructor.
        /// </summary>
        public override void InitializeOtherServices()
        {
            IllustrationUtil = new IllustrationHeaderUtility();
            SiteMaster = new SiteMasterDataModel();
            PeriodService = new PeriodSetupService();
            AgentService = new AgentSetupService();
        }

        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #region Before Save
        /// <summary>
        /// Validation runs first, so a bad record throws before a document number or reference
        /// number is used up. The order after that matters: the issue date sets the year, the
        /// freeze date may override both, and backlog mode may override the year again. The
        /// period-open check then uses that final year.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckMinMaxContribution(record, command);
            CheckPolicyAndPaymentTerm(record, command);
            CheckGenderAccordingToCNIC(record, command);

            IllustrationHeaderDataModel objDoc = IllustrationUtil.GetDocObjForDBService(record);

            objDoc.IssueCount = "1";
            objDoc.IssueDate = GetColumnValue(record, "GDH_ISSUE_DATE");
            // GDH_ISSUE_DATE takes priority; ISSUE_DATE is only the fallback when it is empty.
            if (string.IsNullOrEmpty(objDoc.IssueDate))
                objDoc.IssueDate = GetColumnValue(record, "ISSUE_DATE");

            objDoc.DocYear = DateTime.Now.Year.ToString();
            if (!string.IsNullOrEmpty(objDoc.IssueDate))
            {
                // The issue date must be in dd/MM/yyyy form; only its year is kept, and it is also
                // written to DOCUMENT_YEAR.
                objDoc.DocYear = objDoc.IssueDate.ToDateTime("dd/MM/yyyy").Value.Year.ToString();
                SetColumnValue(record, "DOCUMENT_YEAR", objDoc.DocYear);
            }

            // The frozen-period lookup uses today's date, not the issue date. When it returns a
            // date, that date replaces the issue date and the document year.
            string freexedPeriodDate = PeriodSetupService.GetFreezedPeriodDateUnderwriting(objDoc.OrgId, objDoc.BranchId, objDoc.ApplicationId.ToInt32(), DateTime.Now.ToString("dd/MM/yyyy"), command);

            if (!string.IsNullOrEmpty(freexedPeriodDate))
            {
                objDoc.IssueDate = freexedPeriodDate;
                objDoc.DocYear = objDoc.IssueDate.ToDateTime("dd/MM/yyyy").Value.Year.ToString();
                SetColumnValue(record, "DOCUMENT_YEAR", objDoc.DocYear);
            }


            #region get doc no
            // In backlog mode, the screen's DOCUMENT_NO and DOCUMENT_YEAR are kept as entered,
            // overriding the year worked out above; otherwise a new number is generated.
            if (SiteMaster.BackLogEntry == "Y")
            {
                objDoc.DocNo = GetColumnValue(record, "DOCUMENT_NO");
                objDoc.DocYear = GetColumnValue(record, "DOCUMENT_YEAR");
            }
            else
                objDoc.DocNo = IllustrationUtil.GetNewDocNo(objDoc, command);
            #endregion

            #region Period Open Check
            PeriodService.CheckForPeriodOpenForYearTakaful(objDoc.OrgId, objDoc.BranchId, objDoc.ApplicationId.ToInt32(),
            objDoc.DocYear.ToInt32(), command);
            #endregion

            #region Get RefNo
            // The reference number is requested only after DocNo and DocYear are final on objDoc,
            // which is passed in.
            objDoc.RefNo = IllustrationUtil.GetRefNo(objDoc, IllustrationHeaderUtility.RefNoKey, command);
            #endregion
            SetColumnValue(record, "ISSUE_COUNT", objDoc.IssueCount);
            SetColumnValue(record, "DOC_REFERENCE_NO", objDoc.RefNo);
            SetColumnValue(record, "DOCUMENT_NO", objDoc.DocNo);
            SetAgentBranch(record, command);
            record.Message = "Ref No. " + objDoc.RefNo + " Created Successfully";
        }

        /// <summary>
        /// Unlike a save, an update keeps its existing document and reference numbers; it only
        /// repeats the validations and refreshes the agent branch.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckMinMaxContribution(record, command);
            CheckPolicyAndPaymentTerm(record, command);
            CheckGenderAccordingToCNIC(record, command);
            SetAgentBranch(record, command);
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            IllustrationHeaderDataModel objDoc = IllustrationUtil.GetDocObjForDBService(record);

            objDoc.IllustrationEntryDate = GetColumnValue(record, "PROPOSAL_ENTRY_DATE");
            if (string.IsNullOrEmpty(objDoc.IllustrationEntryDate))
                objDoc.IllustrationEntryDate = DateTime.Now.ToString("dd/MM/yyyy");

            objDoc.PaymentMode = GetColumnValue(record, "PAYMENT_MODE");
            objDoc.Age1 = Convert.ToInt32(GetColumnValue(record, "AGE1"));
            objDoc.Gender1 = GetColumnValue(record, "GENDER1");
            objDoc.PolicyTerm = Convert.ToInt32(GetColumnValue(record, "POLICY_TERM"));
            objDoc.SumCoveredModal = Convert.ToDouble(GetColumnValue(record, "SUM_COVERED_MODAL"));
            objDoc.CNICNo = GetColumnValue(record, "CNIC_NO");
            objDoc.Gender1 = GetColumnValue(record, "GENDER1");

            objDoc.Occupation = GetColumnValue(record, "OCCUPATION");
            objDoc.OccupationalIndustry = GetColumnValue(record, "OCCUPATIONAL_INDUSTRY");

            objDoc.BasicBenefitCode = IllustrationHeaderUtility.GetBasicBenefitCode(objDoc, command);
            objDoc.Riders = IllustrationHeaderUtility.GetRiders(objDoc, command);
            ProductSetupDataModel productDataModel = ProductSetupService.GetProductInfo(objDoc, command);
            if (objDoc.Riders == null || objDoc.Riders.Count == 0)
            {
                objDoc.Riders = new List<IllustrationRiderDataModel>();
                objDoc.Riders.Add(IllustrationHeaderUtility.GetBasicBenefit(objDoc, command, productDataModel.IsProductFaceValueBased));//default rider
            }

            CheckAndInsertAdhocClient(record, command);
            IllustrationHeaderUtility.DeleteRiders(objDoc, command);
            IllustrationHeaderUtility.DeleteFAP(objDoc, command);
            IllustrationHeaderUtility.DeleteFunds(objDoc, command);
            IllustrationService.DeleteAndInsertMedicalRequirements(objDoc, command);

            
            // Occupational loading, and the header total that depends on it, are recalculated only
            // when the site flag is "Y".
            if (SiteMaster.OccupationOnIllustration == "Y")
            {
                IllustrationService.CheckAndSaveOccupationalLoading(objDoc, command);
                IllustrationHeaderUtility.UpdateTotalContributionOnHeader(objDoc, command);
            }
        }

        /// <summary>
        /// Reloads the stored header through its ReferenceKey, so fields that are not on the screen
        /// come from the database. Only age, sum covered, CNIC and gender are taken from the
        /// record. The ad hoc client is only updated here, never inserted, and this happens after
        /// the child rows are rebuilt.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            IllustrationHeaderDataModel objDoc = IllustrationUtil.GetDocObjForDBService(record);

            objDoc = IllustrationHeaderUtility.GetDocObj(objDoc.ReferenceKey, command);
            objDoc.Age1 = Convert.ToInt32(GetColumnValue(record, "AGE1"));
            objDoc.SumCoveredModal = Convert.ToDouble(GetColumnValue(record, "SUM_COVERED_MODAL"));
            objDoc.CNICNo = GetColumnValue(record, "CNIC_NO");
            objDoc.Gender1 = GetColumnValue(record, "GENDER1");
            objDoc.BasicBenefitCode = IllustrationHeaderUtility.GetBasicBenefitCode(objDoc, command);
            objDoc.Riders = IllustrationHeaderUtility.GetRiders(objDoc, command);
            if (objDoc.Riders == null || objDoc.Riders.Count == 0)
            {
                objDoc.Riders = new List<IllustrationRiderDataModel>();
                objDoc.Riders.Add(IllustrationHeaderUtility.GetBasicBenefit(objDoc, command, ProductSetupService.GetProductInfo(objDoc, command).IsProductFaceValueBased));//default rider
            }
            IllustrationHeaderUtility.DeleteRiders(objDoc, command);
            IllustrationHeaderUtility.DeleteFAP(objDoc, command);
            IllustrationHeaderUtility.DeleteFunds(objDoc, command);
            IllustrationService.DeleteAndInsertMedicalRequirements(objDoc, command);

            if (SiteMaster.OccupationOnIllustration == "Y")
            {
                IllustrationService.CheckAndSaveOccupationalLoading(objDoc, command);
                IllustrationHeaderUtility.UpdateTotalContributionOnHeader(objDoc, command);
            }
            UpdateAdhocClient(record, command);
        }

        /// <summary>
        /// Looks up the agent branch from the partner and partner-branch ids and stores it in
        /// AGENT_BRANCH_ID. Both save and update call this, so the value follows any change of
        /// partner.
        /// </summary>
        public void SetAgentBranch(SaveDataModel record, OracleCommand command)
        {
            string OrgId = GetColumnValue(record, "ORG_ID");
            string PartnerId = GetColumnValue(record, "PARTNER_ID");
            string PartnerBranchId = GetColumnValue(record, "PARTNER_BRANCH_ID");
            var AgentBranchId = AgentService.GetAgentBranchId(OrgId.ToInt32(), PartnerId, PartnerBranchId, command);

            SetColumnValue(record, "AGENT_BRANCH_ID", AgentBranchId);
        }

        /// <summary>
        /// Field labels come from CommonLabelsDataModel, so the messages use the configured names.
        /// Null converts to 0 and is rejected; negative values pass this check.
        /// </summary>
        public void CheckPolicyAndPaymentTerm(SaveDataModel record, OracleCommand command)
        {
            CommonLabelsDataModel cmnls = new CommonLabelsDataModel();
            string paymentTerm = cmnls.PaymentTerm;
            string policyTerm = cmnls.PolicyTerm;
            int polTerm = Convert.ToInt32(GetColumnValue(record, "POLICY_TERM"));
            int payTerm = Convert.ToInt32(GetColumnValue(record, "PAYMENT_TERM"));
            if (polTerm == 0)
            {
                throw new CustomException(policyTerm + " must not be 0.");
            }
            if (payTerm == 0)
            {
                throw new CustomException(paymentTerm + " must not be 0.");
            }
        }

        /// <summary>
        /// A maximum of 0 means there is no upper limit, while the minimum is always enforced. For
        /// example, with max 5000 and min 1000, a contribution of 6000 or 500 throws; with max 0,
        /// 6000 passes.
        /// </summary>
        public void CheckMinMaxContribution(double BasicContributionModal, ProductSetupPaymentModeDataModel ModeWiseModel)
        {
            double maxCont = ModeWiseModel.MAX_CONTRIBUTION;
            double minCont = ModeWiseModel.MIN_CONTRIBUTION;
            if (maxCont != 0 && BasicContributionModal > maxCont)
                throw new CustomException(string.Format("Basic Contribution cannot be Greater Than Payment Mode wise Max Contribution ({0}) ", maxCont));
            if (BasicContributionModal < minCont)
                throw new CustomException(string.Format("Basic Contribution cannot be Less Than Payment Mode wise Min Contribution ({0}) ", minCont));
        }
        /// <summary>
        /// Skipped entirely when CALCULATION_TYPE is "A". Otherwise, the limits for the record's
        /// sub-product and payment mode are loaded and checked against BASIC_CONTRIBUTION_MODAL.
        /// </summary>
        public void CheckMinMaxContribution(SaveDataModel record, OracleCommand command)
        {
            string CALCULATION_TYPE = GetColumnValue(record, "CALCULATION_TYPE");
            if (CALCULATION_TYPE == "A")//Annualize Premium
                return;
            string orgId = GetColumnValue(record, "ORG_ID");
            string paymentmode = GetColumnValue(record, "PAYMENT_MODE");
            double BASIC_CONTRIBUTION_MODAL = Convert.ToDouble(GetColumnValue(record, "BASIC_CONTRIBUTION_MODAL"));
            ProductSetupPaymentModeDataModel ModeWiseModel = ProductSetupService.GetPaymentModeInfo(orgId.ToInt32(),0,GetColumnValue(record, "SUB_PRODUCT_CODE").ToInt32(), paymentmode, command);
            CheckMinMaxContribution(BASIC_CONTRIBUTION_MODAL, ModeWiseModel);
        }

        

        /// <summary>
        /// A client is identified by org and CNIC. The screen's first-insured columns (NAME1, DOB1,
        /// GENDER1 and so on) map to the client table's plain column names.
        /// </summary>
        public void CheckAndInsertAdhocClient(SaveDataModel recordFromScreen, OracleCommand command)
        {
            string title = GetColumnValue(recordFromScreen, "TITLE");
            string gender = GetColumnValue(recordFromScreen, "GENDER1");
            string mobileno = GetColumnValue(recordFromScreen, "MOBILE_NO");
            string orgId = GetColumnValue(recordFromScreen, "ORG_ID");
            string cnicNo = GetColumnValue(recordFromScreen, "CNIC_NO");
            string cnicIssueDate = GetColumnValue(recordFromScreen, "CNIC_ISSUE_DATE");
            string cnicExpiryDate = GetColumnValue(recordFromScreen, "CNIC_EXPIRY_DATE");
            string name = GetColumnValue(recordFromScreen, "NAME1");
            string MiddleName = GetColumnValue(recordFromScreen, "MIDDLE_NAME1");
            string LastName = GetColumnValue(recordFromScreen, "LAST_NAME1");
            string dob = GetColumnValue(recordFromScreen, "DOB1");
            string query = "select 'y' from TK_ILL_ADHOC_CLIENT_T where ORG_ID='" + SqlText(orgId) + "' and CNIC_NO='" + SqlText(cnicNo) + "' ";
            DataTable dtRes = DB.ExecuteQuery(query, command);
            if (dtRes.Rows.Count == 0)
            {

                // The new row goes through a generic DBService: CLIENT_CODE is left blank and
                // named as the serial field, GetMaxValue supplies the next number, and the listed
                // date fields are treated as dates in the generated insert.
                DBService dbs = new DBService();
                SaveDataModel sdm = new SaveDataModel();
                sdm.Columns = new string[]
                    { 
                    "ORG_ID","CLIENT_CODE","CNIC_NO","CNIC_ISSUE_DATE","CNIC_EXPIRY_DATE",
                    "NAME","MIDDLE_NAME","LAST_NAME","DOB","TITLE","GENDER","MOBILE_NO"
                    };
                sdm.Values = new string[] { orgId, "",cnicNo,cnicIssueDate,cnicExpiryDate,
                    name,MiddleName,LastName,dob,title,gender,mobileno};
                sdm.TableName = "TK_ILL_ADHOC_CLIENT_T";
                sdm.snofield = "CLIENT_CODE";
                sdm.datefields = "CNIC_ISSUE_DATE,CNIC_EXPIRY_DATE,DOB";
                sdm.MaxValue = dbs.GetMaxValue(sdm, command);
                query = dbs.PrepareInsertQuery(sdm);
                DB.ExecuteDML(query, command);
            }
            else
            {
                UpdateAdhocClient(recordFromScreen, command);
            }
        }

        /// <summary>
        /// Overwrites every client field for the matching org and CNIC. Only DOB is converted with
        /// to_date in dd/mm/yyyy form; the CNIC issue and expiry dates are assigned as quoted text.
        /// </summary>
        public void UpdateAdhocClient(SaveDataModel recordFromScreen, OracleCommand command)
        {
            string title = GetColumnValue(recordFromScreen, "TITLE");
            string gender = GetColumnValue(recordFromScreen, "GENDER1");
            string mobileno = GetColumnValue(recordFromScreen, "MOBILE_NO");
            string orgId = GetColumnValue(recordFromScreen, "ORG_ID");
            string cnicNo = GetColumnValue(recordFromScreen, "CNIC_NO");
            string cnicIssueDate = GetColumnValue(recordFromScreen, "CNIC_ISSUE_DATE");
            string cnicExpiryDate = GetColumnValue(recordFromScreen, "CNIC_EXPIRY_DATE");
            string name = GetColumnValue(recordFromScreen, "NAME1");
            string MiddleName = GetColumnValue(recordFromScreen, "MIDDLE_NAME1");
            string LastName = GetColumnValue(recordFromScreen, "LAST_NAME1");
            string dob = GetColumnValue(recordFromScreen, "DOB1");
            StringBuilder query = new StringBuilder("update TK_ILL_ADHOC_CLIENT_T ");
            query.Append("set TITLE='" + SqlText(title) + "',GENDER='" + SqlText(gender) + "', MOBILE_NO='" + SqlText(mobileno) + "',CNIC_ISSUE_DATE='" + SqlText(cnicIssueDate) + "',");
            query.Append("CNIC_EXPIRY_DATE='" + SqlText(cnicExpiryDate) + "',NAME='" + SqlText(name) + "', MIDDLE_NAME='" + SqlText(MiddleName) + "',LAST_NAME='" + SqlText(LastName) + "',DOB=to_date('" + SqlText(dob) + "','dd/mm/yyyy') ");
            query.Append("where CNIC_NO='" + SqlText(cnicNo) + "' AND ORG_ID='" + SqlText(orgId) + "'");
            DB.ExecuteDML(query.ToString(), command);
        }
        /// <summary>
        /// Runs only when the branch's default country code is "001". An even last CNIC digit
        /// expects "F" and an odd one expects "M"; for example, a CNIC ending in 7 must have gender
        /// "M". An empty CNIC, or one whose last character is not a digit, skips the check.
        /// </summary>
        public void CheckGenderAccordingToCNIC(SaveDataModel recordFromScreen, OracleCommand command)
        {
            string OrgId = GetColumnValue(recordFromScreen, "ORG_ID");
            string BranchId = GetColumnValue(recordFromScreen, "BRANCH_ID");
            string Gender = GetColumnValue(recordFromScreen, "GENDER1");
            string DefaultCountry = IllustrationUtil.GetDefaultCountry(OrgId, BranchId, command);
            if (!string.IsNullOrEmpty(DefaultCountry) && DefaultCountry.ToString() == "001")
            {
                string cnicNo = GetColumnValue(recordFromScreen, "CNIC_NO");
                if (!string.IsNullOrEmpty(cnicNo) && Char.IsDigit(cnicNo[cnicNo.Length - 1]))
                {
                    var LastDigit = cnicNo[cnicNo.Length - 1] - '0';
                    string GenderAccToCNICValidation = LastDigit % 2 == 0 ? "F" : "M";
                    if (GenderAccToCNICValidation != Gender.ToString())
                    {
                        throw new CustomException("CNIC definition mismatch with Selected Gender. Please correct Gender and Title according to CNIC definition");
                    }
                }
            }
        }
        #endregion
    }
}
