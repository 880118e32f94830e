/*
 * Builds customer-facing policy view models from ILAS document headers. FillPolicy and
 * FillPolicyForAgent take each header's issue-count-one document, set its offer spread, and run
 * fill methods that add agent, requirement, beneficiary, rider and fund data before copying header
 * fields. Fund filling adds to policy.CashValue across funds, so both callers reset it to zero
 * first. GetCustomerPoliciesForInsured and its V2 variant walk an owner's documents, skipping
 * repeated reference numbers and cancelled ones, and attach insured and owner details. The private
 * helpers return raw DataTables of contact, agent, partner, branch, channel, model and address
 * rows, filtered by organisation and by agent or client.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class CustomerApiService
    {
        /// <summary>
        /// Reads the document's beneficiary rows and joins the RELATION parameter setup twice, once
        /// as nob3 for the beneficiary's relation code and once as nob4 for the guardian's. Because
        /// both joins are LEFT joins, an unknown code gives an empty description and the row is
        /// kept. Each row becomes one beneficiary, with a nested guardian when IS_GUARDIAN is "Y".
        /// policy.Beneficiary is assigned only when at least one row comes back, so with zero rows
        /// it keeps its previous value.
        /// </summary>
        public void FillPolicyBeneficiaryDetails(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense)
        {
            List<CustomerApiPolicyBeneficiaryDataModel> objListBen = new List<CustomerApiPolicyBeneficiaryDataModel>();
            // DOB and GUARDIAN_DOB are formatted in SQL with DateFormats.DD_MM_YYYY, so they
            // arrive as strings. The org id and global application id are written into the
            // subquery text, while the document key filter is appended below as bound parameters.
            string sql = @"select 
                                        BENEFICIARY_NAME,PERCENTAGE,CNIC_NO
                                        , to_char(DOB,'" + DateFormats.DD_MM_YYYY + @"') DOB
                                        , to_char(GUARDIAN_DOB,'" + DateFormats.DD_MM_YYYY + @"') GUARDIAN_DOB
                                        ,AGE,MOBILE_NO,GUARDIAN_NAME,GUARDIAN_RELATION_CODE
                                        , IS_GUARDIAN, RELATION_CODE,GUARDIAN_CNIC_NO,GUARDIAN_MOBILE_NO
                                        , nob3.DESCRIPTION RELATION_DESC , nob4.DESCRIPTION GUARDIAN_RELATION_DESC 
                                        from IL_DOC_BENEFICIARY_T ben 
                                        LEFT OUTER JOIN(          
	                                      SELECT
			                                     p.APPLICATION_ID,
			                                     p.ORG_ID,
			                                     ABBREVIATION,
			                                     DESCRIPTION
	                                      FROM
			                                     GEN_PARAM_SETUPHD_T p,
			                                     GEN_PARAM_SETUP_DTL_T f
                                          WHERE
			                                p.ORG_ID = f.ORG_ID
			                            AND p.APPLICATION_ID = f.APPLICATION_ID
			                            AND p.SETUP_ID = f.SETUP_ID
			                            AND p.SETUP_NAME = 'RELATION' AND p.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' 
                                        and p.Org_id='" + docObjForSuspense.OrgId + @"') nob3 
			                            ON(nob3.ORG_ID = BEN.org_id AND nob3.ABBREVIATION = BEN.RELATION_CODE)
                                        LEFT OUTER JOIN(          
	                                      SELECT
			                                     p.APPLICATION_ID,
			                                     p.ORG_ID,
			                                     ABBREVIATION,
			                                     DESCRIPTION
	                                      FROM
			                                     GEN_PARAM_SETUPHD_T p,
			                                     GEN_PARAM_SETUP_DTL_T f
                                          WHERE
			                                p.ORG_ID = f.ORG_ID
			                            AND p.APPLICATION_ID = f.APPLICATION_ID
			                            AND p.SETUP_ID = f.SETUP_ID
			                            AND p.SETUP_NAME = 'RELATION' AND p.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' 
                                        and p.Org_id='" + docObjForSuspense.OrgId + @"') nob4 
			                            ON(nob4.ORG_ID = BEN.org_id AND nob4.ABBREVIATION = BEN.GUARDIAN_RELATION_CODE)  ";

            // The "ben" alias keeps the document key filter on the beneficiary table, since the
            // nob3 and nob4 subqueries also expose ORG_ID.
            sql += DB.GetWhereFromParamWithAlias(docObjForSuspense.GetWhereParams, "ben");

            // The same parameter collection that built the WHERE clause is passed here, so its
            // placeholders get bound.
            DataTable dtBen = DB.ExecuteQuery(sql, docObjForSuspense.GetWhereParams);

            if (dtBen.Rows.Count > 0)
            {
                foreach (DataRow dr in dtBen.Rows)
                {
                    CustomerApiPolicyBeneficiaryDataModel objben = new CustomerApiPolicyBeneficiaryDataModel();
                    objben.Name = dr["BENEFICIARY_NAME"].ToString();
                    objben.Relation = dr["RELATION_DESC"].ToString();
                    objben.Percentage = dr["PERCENTAGE"].ToString();
                    objben.CNIC = dr["CNIC_NO"].ToString();
                    objben.DOB = dr["DOB"].ToString();
                    objben.Age = dr["AGE"].ToString().ToInt32();
                    objben.Mobile = dr["MOBILE_NO"].ToString();

                    // The DBNull check runs before the "Y" comparison, so a null flag is treated
                    // as no guardian.
                    if (dr["IS_GUARDIAN"] != DBNull.Value && dr["IS_GUARDIAN"].ToString() == "Y")
                    {
                        // The guardian gets the beneficiary's percentage instead of a share of its
                        // own. Its age is not read from AGE but computed from GUARDIAN_DOB below.
                        CustomerApiPolicyBeneficiaryDataModel objGuardian = new CustomerApiPolicyBeneficiaryDataModel()
                        {
                            Name = dr["GUARDIAN_NAME"].ToString(),
                            Relation = dr["GUARDIAN_RELATION_DESC"].ToString(),
                            CNIC = dr["GUARDIAN_CNIC_NO"].ToString(),
                            Mobile = dr["GUARDIAN_MOBILE_NO"].ToString(),
                            DOB = dr["GUARDIAN_DOB"].ToString(),
                            Percentage = objben.Percentage
                        };
                        // The age is computed from the SQL-formatted GUARDIAN_DOB string against
                        // the current time and parsed back to an int. The string must convert back
                        // to a date, because a null from ToDateTime makes .Value throw. When the
                        // column is null, Age keeps the model's default.
                        if (dr["GUARDIAN_DOB"] != DBNull.Value)
                            objGuardian.Age = Int32.Parse(new InsuredCalculationService().GetItemAge(dr["GUARDIAN_DOB"].ToString().ToDateTime().Value, DateTime.Now, "NA", "A").ToString());
                        objben.Guardian = objGuardian;
                    }

                    objListBen.Add(objben);
                }
                policy.Beneficiary = objListBen.ToArray();
            }

        }
        /// <summary>
        /// For each fund on the document, looks up regular and ad-hoc cash values priced as of
        /// today. The lookup uses docObjForSuspense.OfferSpread, so FillPolicy must set that value
        /// first. Both values are added to policy.CashValue. For example, funds with regular/ad-hoc
        /// values of 1000/200 and 500/0 add 1700. CashValueDate is overwritten per fund and ends as
        /// the last fund's LastPriceDate. With no funds, Funds becomes an empty array and CashValue
        /// is unchanged.
        /// </summary>
        public void FillPolicyFundDetails(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense, DocAllocationService ServiceAllocation)
        {
            List<CustomerApiPolicyFundDataModel> objListFund = new List<CustomerApiPolicyFundDataModel>();
            foreach (IllustrationFundsDataModel itemF in docObjForSuspense.Funds)
            {
                CustomerApiPolicyFundDataModel fund = new CustomerApiPolicyFundDataModel();
                fund.FundName = itemF.FundDesc;
                fund.FundCode = itemF.FundCode.ToString();
                fund.Distribution = itemF.FundShare;
                fund.FundProfile = itemF.RiskProfile;

                // Today's date in dd/MM/yyyy is used as the pricing date for both lookups and is
                // also reported as Price.Date.
                string FundPriceDate = DateTime.Now.ToString("dd/MM/yyyy");
                // The two lookups differ only in allocation type, regular here and ad-hoc on the
                // next line.
                var CashValueListRegular = ServiceAllocation.GetTotalCashValueForFund(docObjForSuspense, docObjForSuspense.OfferSpread, fund.FundCode.ToInt32(), null, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, FundPriceDate, "false");
                var CashValueListAdhoc = ServiceAllocation.GetTotalCashValueForFund(docObjForSuspense, docObjForSuspense.OfferSpread, fund.FundCode.ToInt32(), null, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, FundPriceDate, "false");

                fund.CashValueRegular = CashValueListRegular.TotalCashValue;
                fund.CashValueAdhoc = CashValueListAdhoc.TotalCashValue;
                fund.UnitsRegular = CashValueListRegular.TotalNoOfUnits;
                fund.UnitsAdhoc = CashValueListAdhoc.TotalNoOfUnits;

                fund.Price = new CustomerApiPolicyFundPriceDataModel();
                fund.Price.Date = FundPriceDate;
                // Bid and offer prices come from the regular lookup only; the ad-hoc result
                // contributes just its cash value and units.
                fund.Price.BidPrice = CashValueListRegular.BidPrice;
                fund.Price.Offer = CashValueListRegular.OfferPrice;
                // This adds to the running total instead of assigning, which is why the callers
                // zero CashValue first.
                policy.CashValue += fund.CashValueRegular + fund.CashValueAdhoc;
                policy.CashValueDate = CashValueListRegular.LastPriceDate;
                objListFund.Add(fund);
            }
            policy.Funds = objListFund.ToArray();
        }

        /// <summary>
        /// Maps each rider on the document to an API rider. Every rider's maturity date is the
        /// policy commencement date plus the policy term, not a term of the rider's own. For
        /// example, a term of 10 gives the same day and month ten years after commencement.
        /// CommDate must be in dd/MM/yyyy, or ToDateTime(...).Value fails.
        /// </summary>
        public void FillPolicyRiderDetails(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense)
        {
            List<CustomerApiPolicyRiderDataModel> objListRider = new List<CustomerApiPolicyRiderDataModel>();
            foreach (IllustrationRiderDataModel itemR in docObjForSuspense.Riders)
            {
                CustomerApiPolicyRiderDataModel rider = new CustomerApiPolicyRiderDataModel();
                rider.Name = itemR.RiderDesc;
                rider.Code = itemR.RiderCode.ToString();
                rider.Term = itemR.PaymentTerm;
                rider.FaceValue = Convert.ToDouble(itemR.RiderFaceValue);
                rider.Contribution = itemR.RiderContribution;
                rider.LoadingContribution = itemR.LoadingContribution;
                rider.MaturityDate = docObjForSuspense.CommDate.ToDateTime("dd/MM/yyyy").Value.AddYears(docObjForSuspense.PolicyTerm).ToString("dd/MM/yyyy");
                rider.IsBasic = itemR.IsMainPlan;
                objListRider.Add(rider);
            }
            policy.Riders = objListRider.ToArray();
        }

        /// <summary>
        /// Fills one API policy from a document header and returns the same instance it was given,
        /// so callers can cast the result back to the derived type they passed in. The work is done
        /// on the issue-count-one document, but IsPolicy, PolicyTerm for the maturity date, and
        /// DocTypeDesc are read from policyDetail itself.
        /// </summary>
        public CustomerApiPolicyDocDataModelBase FillPolicy(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS policyDetail, DocAllocationService DocAlloc)
        {
            // FillPolicyFundDetails adds to CashValue, so it is zeroed first; otherwise a reused
            // model would carry over its old total.
            policy.CashValue = 0;

            // The fund, due-amount and current-year calculations below all share this instance.
            DocAllocationService ServiceAllocation = new DocAllocationService();
            CommonParamsService ServiceComm = new CommonParamsService();

            var docObjForSuspense = policyDetail.GetDocOnIssueCountOne();
            // The stored spread is 1 minus the service's value, rounded to two places; a returned
            // 0.05 gives 0.95. It must be on the document before FillPolicyFundDetails runs,
            // because that method passes it to every cash value lookup.
            double dblOfferSpread = RoundingExtensions.Round(1 - ServiceAllocation.GetOfferSpread(docObjForSuspense), 2);
            docObjForSuspense.OfferSpread = dblOfferSpread;

            FillPolicyAgentInfo(policy, docObjForSuspense);
            FillPolicyRequirementDetails(policy, docObjForSuspense);
            FillPolicyBeneficiaryDetails(policy, docObjForSuspense);
            FillPolicyRiderDetails(policy, docObjForSuspense);
            FillPolicyFundDetails(policy, docObjForSuspense, ServiceAllocation);

            // Fund statistics and due amounts are filled only for issued policies. For other
            // documents those fields keep whatever the model already holds.
            if (policyDetail.IsPolicy)
            {
                FillPolicyFundStats(policy, docObjForSuspense);
                FillPolicyDueAmounts(policy, docObjForSuspense, ServiceAllocation);
            }

            policy.PolicyNo = docObjForSuspense.RefNo;
            policy.Status = DocHeaderUtilityILAS.GetStatusDescriptionPrintable(docObjForSuspense.OrgId, docObjForSuspense.DocStatus);
            policy.Product = docObjForSuspense.ProductDesc;
            policy.SubProductCode = docObjForSuspense.SubProductCode;
            policy.ProductCategory = ServiceComm.GetGeneralParameterDesc(docObjForSuspense.OrgId, 13, "Product Category", docObjForSuspense.ProductCategory);
            policy.Plan = docObjForSuspense.ProductDesc;
            policy.UWDecision = docObjForSuspense.DecisionDesc;
            policy.IssueDate = docObjForSuspense.IssueDate;
            policy.CommencementDate = docObjForSuspense.CommDate;
            policy.TotalModeContribution = docObjForSuspense.TotalContributionModal;
            policy.RegularModeContribution = docObjForSuspense.BasicContributionModal;
            policy.Mode = docObjForSuspense.PaymentModeDesc;
            policy.FaceValue = Convert.ToDouble(docObjForSuspense.SumCoveredModal);
            policy.PlanTerm = docObjForSuspense.PolicyTerm;
            policy.PayTerm = docObjForSuspense.PaymentTerm;
            policy.CoverMultiple = docObjForSuspense.CoverMultiple;
            policy.RegularSuspense = docObjForSuspense.SuspenseAmountRegular;
            policy.TopupSuspense = docObjForSuspense.SuspenseAmountTopUp;
            policy.PartnerName = DocHeaderUtilityILAS.GetPartnerName(docObjForSuspense.OrgId, docObjForSuspense.PartnerId);
            policy.Channel = DocHeaderUtilityILAS.GetChannelName(docObjForSuspense.OrgId, docObjForSuspense.ChannelId);
            policy.ChannelModel = DocHeaderUtilityILAS.GetModelName(docObjForSuspense.OrgId, docObjForSuspense.ChannelId, docObjForSuspense.ModelId);
            // Unlike PlanTerm above, the years added here come from policyDetail rather than the
            // issue-count-one document.
            policy.MaturityDate = docObjForSuspense.CommDate.ToDateTime("dd/MM/yyyy").Value.AddYears(policyDetail.PolicyTerm).ToString("dd/MM/yyyy");
            policy.TotalRegularPaidContribution = DocHeaderUtilityILAS.GetTotalPaidInstallmentsAmount(docObjForSuspense);
            policy.TotalTopupPaidContribution = DocHeaderUtilityILAS.GetTotalTopUpAllocated(docObjForSuspense);
            // The current policy year is based on regular-contribution allocation. The owner-query
            // methods later pass it to the personal-info fillers, so this assignment must happen
            // before them.
            policy.CurrentPolicyYear = ServiceAllocation.GetCurrentPolicyYear(docObjForSuspense, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION);
            policy.DocumentType = policyDetail.DocTypeDesc;

            return policy;
        }


        /// <summary>
        /// Follows the same flow as FillPolicy but adds the agent's reportees and commission
        /// hierarchy, and skips FillPolicyFundStats even for issued policies. The header mappings
        /// below are the same as in FillPolicy, so a change to one usually belongs in both.
        /// </summary>
        public CustomerApiPolicyDocDataModelBase FillPolicyForAgent(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS policyDetail, DocAllocationService DocAlloc)
        {
            // This total is reset for the same reason as in FillPolicy: fund filling adds to it.
            policy.CashValue = 0;
            DocAllocationService ServiceAllocation = new DocAllocationService();
            CommonParamsService ServiceComm = new CommonParamsService();
            var docObjForSuspense = policyDetail.GetDocOnIssueCountOne();

            // Must be set before FillPolicyFundDetails, as in FillPolicy; a spread of 0.05 becomes
            // 0.95.
            double dblOfferSpread = RoundingExtensions.Round(1 - ServiceAllocation.GetOfferSpread(docObjForSuspense), 2);
            docObjForSuspense.OfferSpread = dblOfferSpread;

            FillPolicyAgentInfo(policy, docObjForSuspense);
            FillPolicyAgentReporteessInfo(policy, docObjForSuspense);
            FillPolicyCommissionHierarchyInfo(policy, docObjForSuspense);
            FillPolicyRequirementDetails(policy, docObjForSuspense);
            FillPolicyBeneficiaryDetails(policy, docObjForSuspense);
            FillPolicyRiderDetails(policy, docObjForSuspense);
            FillPolicyFundDetails(policy, docObjForSuspense, ServiceAllocation);
            if (policyDetail.IsPolicy)
            {
                FillPolicyDueAmounts(policy, docObjForSuspense, ServiceAllocation);
            }

            policy.PolicyNo = docObjForSuspense.RefNo;
            policy.Status = DocHeaderUtilityILAS.GetStatusDescriptionPrintable(docObjForSuspense.OrgId, docObjForSuspense.DocStatus);
            policy.Product = docObjForSuspense.ProductDesc;
            policy.SubProductCode = docObjForSuspense.SubProductCode;
            policy.ProductCategory = ServiceComm.GetGeneralParameterDesc(docObjForSuspense.OrgId, 13, "Product Category", docObjForSuspense.ProductCategory);
            policy.Plan = docObjForSuspense.ProductDesc;
            policy.UWDecision = docObjForSuspense.DecisionDesc;
            policy.IssueDate = docObjForSuspense.IssueDate;
            policy.CommencementDate = docObjForSuspense.CommDate;
            policy.TotalModeContribution = docObjForSuspense.TotalContributionModal;
            policy.RegularModeContribution = docObjForSuspense.BasicContributionModal;
            policy.Mode = docObjForSuspense.PaymentModeDesc;
            policy.FaceValue = Convert.ToDouble(docObjForSuspense.SumCoveredModal);
            policy.PlanTerm = docObjForSuspense.PolicyTerm;
            policy.PayTerm = docObjForSuspense.PaymentTerm;
            policy.CoverMultiple = docObjForSuspense.CoverMultiple;
            policy.RegularSuspense = docObjForSuspense.SuspenseAmountRegular;
            policy.TopupSuspense = docObjForSuspense.SuspenseAmountTopUp;
            policy.PartnerName = DocHeaderUtilityILAS.GetPartnerName(docObjForSuspense.OrgId, docObjForSuspense.PartnerId);
            policy.Channel = DocHeaderUtilityILAS.GetChannelName(docObjForSuspense.OrgId, docObjForSuspense.ChannelId);
            policy.ChannelModel = DocHeaderUtilityILAS.GetModelName(docObjForSuspense.OrgId, docObjForSuspense.ChannelId, docObjForSuspense.ModelId);
            policy.MaturityDate = docObjForSuspense.CommDate.ToDateTime("dd/MM/yyyy").Value.AddYears(policyDetail.PolicyTerm).ToString("dd/MM/yyyy");
            policy.TotalRegularPaidContribution = DocHeaderUtilityILAS.GetTotalPaidInstallmentsAmount(docObjForSuspense);
            policy.TotalTopupPaidContribution = DocHeaderUtilityILAS.GetTotalTopUpAllocated(docObjForSuspense);
            policy.CurrentPolicyYear = ServiceAllocation.GetCurrentPolicyYear(docObjForSuspense, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION);
            policy.DocumentType = policyDetail.DocTypeDesc;

            return policy;
        }

        /// <summary>
        /// Returns mobile and email rows for one client on the document. The document key filter is
        /// bound as parameters. GetWhereFromParam must emit a WHERE clause, because the next line
        /// starts with "and".
        /// </summary>
        private DataTable GetContactDetails(DocumentHeaderModelILAS doc, String ClientCode)
        {
            String sql = @"select MOBILE_PHONE,EMAIL from IL_DOC_CONTACT_T ";

            sql += DB.GetWhereFromParam(doc.GetWhereParams);
            // A null client code becomes an empty string, and any single quote is doubled so the
            // literal stays well formed.
            sql += " and CLIENT_CODE='" + (ClientCode ?? "").Replace("'", "''") + "' ";

            DataTable dtContact = DB.ExecuteQuery(sql,doc.GetWhereParams);
            return dtContact;
        }

        /// <summary>
        /// Returns every column of the agent row matching the document's org and the given agent
        /// id. Both values are written into the SQL text and no parameters are passed.
        /// </summary>
        private DataTable GetAgentInfo(DocumentHeaderModelILAS doc, int AgentId)
        {
            String sql = @"select * from AM_AGENT_T ";
            sql += " WHERE ORG_ID='" + doc.OrgId + "' and AGENT_ID='" + AgentId + "' ";

            DataTable dtAgent = DB.ExecuteQuery(sql);
            return dtAgent;
        }

        /// <summary>
        /// Returns the partners linked to the agent, one row per link. The inner joins give zero
        /// rows for an agent with no partner link or an unknown partner.
        /// </summary>
        private DataTable GetAgentPartnerDetails(DocumentHeaderModelILAS doc, int AgentId)
        {
            String sql = @"SELECT apt.PARTNER_ID , apt.PARTNER_NAME , a.AGENT_ID ";
            sql += " FROM AM_AGENT_T a INNER JOIN AM_AGENT_PARTNER_T ampt ON a.ORG_ID = ampt.ORG_ID  AND a.AGENT_ID = ampt.AGENT_ID ";
            sql += " INNER JOIN AM_PARTNER_T apt ON ampt.ORG_ID = apt.ORG_ID AND ampt.PARTNER_ID = apt.PARTNER_ID ";
            sql += " WHERE a.ORG_ID='" + doc.OrgId + "' and a.AGENT_ID='" + AgentId + "' ";

            DataTable dtAgent = DB.ExecuteQuery(sql);
            return dtAgent;
        }

        /// <summary>
        /// Returns the partner branches assigned to the agent, with the branch's manual code. Only
        /// assignments whose branch exists under the same partner and org survive the inner join.
        /// </summary>
        private DataTable GetAgentPartnerBranchesDetails(DocumentHeaderModelILAS doc, int AgentId)
        {
            String sql = @"SELECT APB.PARTNER_BRANCH_ID,APB.PARTNER_BRANCH_NAME,APB.BRANCH_MANUAL_CODE,AGPB.AGENT_ID ";
            sql += " FROM AM_AGENT_PARTNER_BRANCHES_T AGPB ";
            sql += " INNER JOIN AM_PARTNER_BRANCHES_T APB ON APB.ORG_ID = AGPB.ORG_ID AND APB.PARTNER_ID = AGPB.PARTNER_ID AND APB.PARTNER_BRANCH_ID = AGPB.BRANCH_ID ";
            sql += " WHERE AGPB.ORG_ID='" + doc.OrgId + "' and AGPB.AGENT_ID='" + AgentId + "' ";

            DataTable dtAgent = DB.ExecuteQuery(sql);
            return dtAgent;
        }

        /// <summary>
        /// Returns channels through the agent's channel-model links. Each link row yields one row,
        /// so an agent with two models in one channel gets that channel twice.
        /// </summary>
        private DataTable GetAgentPartnerChannelDetails(DocumentHeaderModelILAS doc, int AgentId)
        {
            String sql = @"SELECT AACM.AGENT_ID,ADC.CHANNEL_ID,ADC.CHANNEL_NAME,ADC.CHANNEL_DESC ";
            sql += " FROM AM_AGENT_CHANNEL_MODEL_T AACM ";
            sql += " INNER JOIN AM_DISTRIBUTION_CHANNEL_T ADC ON AACM.ORG_ID = ADC.ORG_ID AND AACM.CHANNEL_ID = ADC.CHANNEL_ID ";
            sql += " WHERE AACM.ORG_ID='" + doc.OrgId + "' and AACM.AGENT_ID='" + AgentId + "' ";

            DataTable dtAgent = DB.ExecuteQuery(sql);
            return dtAgent;
        }
        /// <summary>
        /// Same link table as the channel lookup, narrowed to one channel and joined to the model
        /// table. The result holds one row per model the agent has in that channel.
        /// </summary>
        private DataTable GetAgentPartnerChannelModelDetails(DocumentHeaderModelILAS doc, int AgentId,int ChannelId)
        {
            String sql = @"SELECT AACM.AGENT_ID,ACM.MODEL_ID,ACM.MODEL_NAME,ACM.MODEL_DESC ";
            sql += " FROM AM_AGENT_CHANNEL_MODEL_T AACM ";
            sql += " INNER JOIN AM_CHANNEL_MODEL_T ACM ON AACM.ORG_ID = ACM.ORG_ID AND AACM.CHANNEL_ID = ACM.CHANNEL_ID AND AACM.MODEL_ID = ACM.MODEL_ID ";
            sql += " WHERE AACM.ORG_ID='" + doc.OrgId + "' and AACM.AGENT_ID='" + AgentId + "' AND AACM.CHANNEL_ID ='"+ ChannelId + "' ";

            DataTable dtAgent = DB.ExecuteQuery(sql);
            return dtAgent;
        }

        /// <summary>
        /// Returns address rows for one client with country, state and city names. The LEFT joins
        /// keep the address when a lookup misses. Because the city join also matches on
        /// cst.STATE_CODE, a missing state leaves the city name null as well.
        /// </summary>
        private DataTable GetAddressDetails(DocumentHeaderModelILAS doc, String ClientCode)
        {
            String sql = @"select idat.ADDRESS_DESCRIPTION ,cct.CITY_NAME,cst.STATE_NAME,c.COUNTRY_DESC,idat.CORRESPONDENCE_TAG from IL_DOC_ADDRESS_T idat LEFT OUTER JOIN COUNTRY c ON IDAT.COUNTRY_CODE =c.COUNTRY_CODE LEFT OUTER JOIN COUNTRY_STATE_T cst ON c.COUNTRY_CODE = cst.COUNTRY_CODE AND CST.STATE_CODE = idat.STATE_CODE LEFT OUTER JOIN COUNTRY_CITY_T cct ON c.COUNTRY_CODE =cct.COUNTRY_CODE AND cst.STATE_CODE =cct.STATE_CODE AND cct.CITY_CODE = idat.CITY_CODE ";

            sql += DB.GetWhereFromParam(doc.GetWhereParams);
            // Client code is quoted the same way as in GetContactDetails: null becomes empty and
            // single quotes are doubled.
            sql += " and idat.CLIENT_CODE='" + (ClientCode ?? "").Replace("'", "''") + "' ";

            DataTable dtAddress = DB.ExecuteQuery(sql,doc.GetWhereParams);
            return dtAddress;
        }

        /// <summary>
        /// Builds one API policy per distinct, non-cancelled owner document, each with insured
        /// details taken from PersonalInfoMember and ClientCode. The first document seen for a
        /// RefNo wins. A cancelled document's RefNo is not recorded, so a later non-cancelled
        /// document with that RefNo is still included. OwnerInfo is reassigned on every included
        /// document, so it ends with the last one's owner or insured. With no documents, Policies
        /// is empty and OwnerInfo is left unset.
        /// </summary>
        public CustomerApiPolicyDataModelForOwner GetCustomerPoliciesForInsured(DocumentHeaderModelILAS model, CustomerApiInputDataModel input)
        {

            DocAllocationService ServiceAllocation = new DocAllocationService();
            List<DocumentHeaderModelILAS> listoftDoc = DocHeaderUtilityILAS.GetOwnerDocuments(model, null, false);
            CustomerApiPolicyDataModelForOwner objOwner = new CustomerApiPolicyDataModelForOwner();
            List<CustomerApiPolicyDocDataModelForInsured> objList = new List<CustomerApiPolicyDocDataModelForInsured>();
            List<String> docs = new List<String>();
            foreach (DocumentHeaderModelILAS itemDb in listoftDoc)
            {
                // Only non-cancelled RefNos are in this list, so this test skips repeats of
                // documents already included.
                if (docs.Contains(itemDb.RefNo))
                {
                    continue;
                }
                if (itemDb.IsCancelled)
                {
                    continue;
                }
                else
                {
                    docs.Add(itemDb.RefNo);
                }
                CustomerApiPolicyDocDataModelForInsured policy = new CustomerApiPolicyDocDataModelForInsured();

                // The cast holds because FillPolicy returns the same instance it received.
                policy = (CustomerApiPolicyDocDataModelForInsured)FillPolicy(policy, itemDb, ServiceAllocation);

                PersonalInfoDataModel ownerInfo = itemDb.PersonalInfoMember;

                CustomerApiPolicyOwnerInfoDataModel objInsured = new CustomerApiPolicyOwnerInfoDataModel();

                // CurrentPolicyYear was set by FillPolicy, so that call must come before this one.
                FillPersonalInfo(policy.CurrentPolicyYear, ownerInfo, objInsured, itemDb);

                // Address and contact lookups for the insured are keyed by the document's
                // ClientCode as an int.
                FillAddressDetails(itemDb.ClientCode.ToInt32(), objInsured, itemDb);

                FillContactDetails(itemDb.ClientCode.ToInt32(), objInsured, itemDb);

                PersonalInfoDataModel payerInfo = itemDb.PersonalInfoOwner;




                // When the document has a separate owner record, the owner details are built from
                // it and keyed by PayerCode. Otherwise the insured object doubles as the owner.
                if (payerInfo != null)
                {
                    CustomerApiPolicyOwnerInfoDataModel objOwnerTemp = new CustomerApiPolicyOwnerInfoDataModel();
                    FillPersonalInfo(policy.CurrentPolicyYear, payerInfo, objOwnerTemp, itemDb);

                    FillAddressDetails(itemDb.PayerCode.ToInt32(), objOwnerTemp, itemDb);

                    FillContactDetails(itemDb.PayerCode.ToInt32(), objOwnerTemp, itemDb);

                    // This is assigned per document, so only the last included document's owner
                    // remains on the result.
                    objOwner.OwnerInfo = objOwnerTemp;
                }
                else
                    objOwner.OwnerInfo = objInsured;

                policy.InsuredInfo = objInsured;


                objList.Add(policy);
            }
            objOwner.Policies = objList.ToArray();
            return objOwner;
        }


        /// <param name="model">Filter according to owner Ref. </param>
        /// <param name="input">Not Used Here</param>
        public CustomerApiPolicyDataModelForOwnerV2 GetCustomerPoliciesForInsuredV2(DocumentHeaderModelILAS model, CustomerApiInputDataModel input)
        {

            // Follows the same flow as GetCustomerPoliciesForInsured but builds V2 models through
            // the V2 fill helpers. It has the same rules: the first RefNo wins, cancelled
            // documents are skipped without recording their RefNo, and OwnerInfo ends as the last
            // included document's.
            DocAllocationService ServiceAllocation = new DocAllocationService();
            List<DocumentHeaderModelILAS> listoftDoc = DocHeaderUtilityILAS.GetOwnerDocuments(model, null, false);
            CustomerApiPolicyDataModelForOwnerV2 objOwner = new CustomerApiPolicyDataModelForOwnerV2();
            List<CustomerApiPolicyDocDataModelForInsuredV2> objList = new List<CustomerApiPolicyDocDataModelForInsuredV2>();
            List<String> docs = new List<String>();
            foreach (DocumentHeaderModelILAS itemDb in listoftDoc)
            {
                if (docs.Contains(itemDb.RefNo))
                {
                    continue;
                }
                if (itemDb.IsCancelled)
                {
                    continue;
                }
                else
                {
                    docs.Add(itemDb.RefNo);
                }
                CustomerApiPolicyDocDataModelForInsuredV2 policy = new CustomerApiPolicyDocDataModelForInsuredV2();

                // The cast holds because FillPolicy returns the instance passed in, here a V2
                // insured model.
                policy = (CustomerApiPolicyDocDataModelForInsuredV2)FillPolicy(policy, itemDb, ServiceAllocation);

                PersonalInfoDataModel ownerInfo = itemDb.PersonalInfoMember;

                CustomerApiPolicyOwnerInfoDataModelV2 objInsured = new CustomerApiPolicyOwnerInfoDataModelV2();

                // Depends on CurrentPolicyYear, which FillPolicy has just computed.
                FillPersonalInfoV2(policy.CurrentPolicyYear, ownerInfo, objInsured, itemDb);

                FillAddressDetailsV2(itemDb.ClientCode.ToInt32(), objInsured, itemDb);

                FillContactDetailsV2(itemDb.ClientCode.ToInt32(), objInsured, itemDb);

                PersonalInfoDataModel payerInfo = itemDb.PersonalInfoOwner;

                // The owner branch is keyed by PayerCode. When there is no owner record, the
                // insured V2 object is reused as the owner.
                if (payerInfo != null)
                {
                    CustomerApiPolicyOwnerInfoDataModelV2 objOwnerTemp = new CustomerApiPolicyOwnerInfoDataModelV2();
                    FillPersonalInfoV2(policy.CurrentPolicyYear, payerInfo, objOwnerTemp, itemDb);

                    FillAddressDetailsV2(itemDb.PayerCode.ToInt32(), objOwnerTemp, itemDb);

                    FillContactDetailsV2(itemDb.PayerCode.ToInt32(), objOwnerTemp, itemDb);

                    // This is overwritten on each included document, just as in the non-V2 method.
                    objOwner.OwnerInfo = objOwnerTemp;
                }
                else
                    objOwner.OwnerInfo = objInsured;

                policy.InsuredInfo = objInsured;


                objList.Add(policy);
            }
            objOwner.Policies = objList.ToArray();
            return objOwner;
        }
           


    }

  
}
