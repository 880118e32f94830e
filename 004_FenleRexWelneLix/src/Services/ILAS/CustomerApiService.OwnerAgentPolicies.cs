/*
 * Builds the policy responses for customers and agents in the ILAS service by copying policy
 * header data and database lookups into API data models. The four entry methods walk a list of
 * policy headers and drop repeated reference numbers and cancelled policies. Each remaining policy
 * goes through FillPolicy or FillPolicyForAgent, and then the FillPersonalInfo, FillAddressDetails
 * and FillContactDetails helpers fill the insured and owner details. The agent entry methods also
 * call FillAgentDetails, which builds a nested tree of agent, partners, branches, channels and
 * channel models from several queries. The V2 helpers target the V2 owner model, and for addresses
 * they keep every row instead of only the first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class CustomerApiService
    {
        #region Agent

        /// <summary>
        /// Fills AgentInfo in place from the agent of policyDetail, reading only the first row of
        /// the agent lookup. If that lookup returns no rows, nothing is set, including the mobile
        /// number and partners, so callers get the model as they passed it in.
        /// </summary>
        public void FillAgentDetails(CustomerApiAgentInfoDataModel AgentInfo, DocumentHeaderModelILAS policyDetail)
        {
            DataTable dtAgent = GetAgentInfo(policyDetail, policyDetail.AgentId);

            if (dtAgent.Rows.Count > 0)
            {
                DataRow agentRow = dtAgent.Rows[0];

                AgentInfo.AgentCode = agentRow["AGENT_CODE"].ToString();
                AgentInfo.FullName = agentRow["AGENT_NAME"].ToString();
                AgentInfo.CNIC = agentRow["CNIC"].ToString();
                AgentInfo.DateOfJoining = agentRow["DOJ"].ToString();
                AgentInfo.Email = agentRow["EMAIL_ID"].ToString();

                // Reads the agent's mobile number directly from the address table, filtered to
                // agent entities. Each single quote in the agent id is doubled so that the id
                // stays inside the SQL string literal.
                var sb1 = new StringBuilder("select MOBILE_PHONE from ENTITY_ADDRESS_T where ENTITY_TYPE='AGT' and ENTITY_CODE='" + Convert.ToString(policyDetail.AgentId).Replace("'", "''") + "' ");

                DataTable dtContacts = DordaTia.Utils.DB.ExecuteQuery(sb1.ToString());
                // Only the first column of the first row is used. With no rows, Mobile keeps
                // whatever value it already had.
                if (dtContacts.Rows.Count > 0)
                {
                    AgentInfo.Mobile = dtContacts.Rows[0][0].ToString();
                }

                // Fill the Partner Details
                {
                    // Partner details are loaded only after an agent row was found. With no
                    // partner rows, AgentPartners is left as it was.
                    DataTable dtAgentPartners = GetAgentPartnerDetails(policyDetail, policyDetail.AgentId);

                    if (dtAgentPartners.Rows.Count > 0)
                    {
                        // The array is sized to the partner row count, so slot i in the loop below
                        // lines up with row i of the partner table.
                        AgentInfo.AgentPartners = new CustomerApiAgentPartnerInfoDataModel[dtAgentPartners.Rows.Count];

                        for (int i = 0; i < dtAgentPartners.Rows.Count; i++)
                        {
                            DataRow partnerRow = dtAgentPartners.Rows[i];

                            // Empty branch and channel arrays are assigned first. A partner whose
                            // branch or channel queries return no rows then still carries empty
                            // arrays rather than null.
                            AgentInfo.AgentPartners[i] = new CustomerApiAgentPartnerInfoDataModel
                            {
                                PartnerName = partnerRow["PARTNER_NAME"].ToString(),
                                PartnerBranches = new CustomerApiAgentPartnerBranchInfoDataModel[0],
                                PartnerChannel = new CustomerApiAgentPartnerChannelInfoDataModel[0]
                            };

                            // Fill the Partner Branches Details
                            {
                                // This lookup runs once per partner row with the same policy and
                                // agent arguments, so the number of branch queries grows with the
                                // number of partners.
                                DataTable dtAgentPartnerBranches = GetAgentPartnerBranchesDetails(policyDetail, policyDetail.AgentId);

                                if (dtAgentPartnerBranches.Rows.Count > 0)
                                {
                                    AgentInfo.AgentPartners[i].PartnerBranches = new CustomerApiAgentPartnerBranchInfoDataModel[dtAgentPartnerBranches.Rows.Count];

                                    for (int j = 0; j < dtAgentPartnerBranches.Rows.Count; j++)
                                    {
                                        DataRow branchpartnerRow = dtAgentPartnerBranches.Rows[j];

                                        // Convert.ToInt32 throws InvalidCastException when
                                        // PARTNER_BRANCH_ID is DBNull, which aborts the whole
                                        // agent fill. The string columns become empty text for
                                        // DBNull through ToString.
                                        AgentInfo.AgentPartners[i].PartnerBranches[j] = new CustomerApiAgentPartnerBranchInfoDataModel
                                        {
                                            BranchId = Convert.ToInt32(branchpartnerRow["PARTNER_BRANCH_ID"]),
                                            BranchName = branchpartnerRow["PARTNER_BRANCH_NAME"].ToString(),
                                            BranchCode = branchpartnerRow["BRANCH_MANUAL_CODE"].ToString()
                                        };
                                    }
                                }
                            }

                            // Fill the Partner Channel and Channel Model Details
                            {
                                // Channels are fetched per partner in the same way as branches,
                                // keyed by the policy and agent id. Each returned row becomes one
                                // channel entry at the matching index.
                                DataTable dtAgentPartnerChannel = GetAgentPartnerChannelDetails(policyDetail, policyDetail.AgentId);

                                if (dtAgentPartnerChannel.Rows.Count > 0)
                                {
                                    AgentInfo.AgentPartners[i].PartnerChannel = new CustomerApiAgentPartnerChannelInfoDataModel[dtAgentPartnerChannel.Rows.Count];

                                    for (int j = 0; j < dtAgentPartnerChannel.Rows.Count; j++)
                                    {
                                        DataRow channelPartnerRow = dtAgentPartnerChannel.Rows[j];

                                        // ChannelModel starts as an empty array and is replaced
                                        // below only when the model query returns rows. A DBNull
                                        // CHANNEL_ID makes Convert.ToInt32 throw.
                                        AgentInfo.AgentPartners[i].PartnerChannel[j] = new CustomerApiAgentPartnerChannelInfoDataModel
                                        {
                                            ChannelId = Convert.ToInt32(channelPartnerRow["CHANNEL_ID"]),
                                            ChannelName = channelPartnerRow["CHANNEL_NAME"].ToString(),
                                            ChannelModel = new CustomerApiAgentChannelModelInfoDataModel[0]
                                        };

                                        // The model lookup is keyed by the ChannelId just parsed
                                        // into entry j, so it has to run after that entry is
                                        // created. Moving it earlier would read a null slot and
                                        // throw NullReferenceException.
                                        DataTable dtAgentChannelModel = GetAgentPartnerChannelModelDetails(policyDetail, policyDetail.AgentId, AgentInfo.AgentPartners[i].PartnerChannel[j].ChannelId);

                                        if (dtAgentChannelModel.Rows.Count > 0)
                                        {
                                            AgentInfo.AgentPartners[i].PartnerChannel[j].ChannelModel = new CustomerApiAgentChannelModelInfoDataModel[dtAgentChannelModel.Rows.Count];
                                            // Each model row becomes one entry in order. For
                                            // example, three rows give ChannelModel[0..2], with
                                            // ModelId parsed from MODEL_ID.
                                            for (int k = 0; k < dtAgentChannelModel.Rows.Count; k++)
                                            {
                                                DataRow channelmodelPartnerRow = dtAgentChannelModel.Rows[k];

                                                // Hierarchy is set to a new default object, so
                                                // callers always see a non-null hierarchy; nothing
                                                // in this method fills its contents.
                                                AgentInfo.AgentPartners[i].PartnerChannel[j].ChannelModel[k] = new CustomerApiAgentChannelModelInfoDataModel
                                                {
                                                    ModelId = Convert.ToInt32(channelmodelPartnerRow["MODEL_ID"]),
                                                    ModelName = channelmodelPartnerRow["MODEL_NAME"].ToString(),
                                                    Hierarchy = new CustomerApiAgentChannelModelHierarchyInfoDataModel()
                                                };
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Personal Info

        /// <summary>
        /// Copies identity fields from the personal-info record into the response model and derives
        /// the attained age. The policyDetail argument is not read here.
        /// </summary>
        public void FillPersonalInfo(int CurrentPolicyYear, PersonalInfoDataModel PersonalInfoMember, CustomerApiPolicyOwnerInfoDataModel MemberInfo, DocumentHeaderModelILAS policyDetail)
        {
            MemberInfo.Salutation = PersonalInfoMember.TitleDesc;
            MemberInfo.FullName = PersonalInfoMember.FullName;
            MemberInfo.CNIC = PersonalInfoMember.CNICNo;
            MemberInfo.DOB = PersonalInfoMember.DOB;
            MemberInfo.Gender = PersonalInfoMember.Gender;
            MemberInfo.AgeAtCommencement = PersonalInfoMember.Age;
            // Attained age adds the policy years completed since commencement. Age 30 at
            // commencement in policy year 3 gives 30 + (3 - 1) = 32, year 1 gives the commencement
            // age itself, and a year of 0 would give one less.
            MemberInfo.AttainedAge = MemberInfo.AgeAtCommencement + (CurrentPolicyYear - 1);
        }

        /// <summary>
        /// Uses the same mapping and the same attained-age rule as FillPersonalInfo, written for
        /// the V2 owner model.
        /// </summary>
        public void FillPersonalInfoV2(int CurrentPolicyYear, PersonalInfoDataModel PersonalInfoMember, CustomerApiPolicyOwnerInfoDataModelV2 MemberInfo, DocumentHeaderModelILAS policyDetail)
        {
            MemberInfo.Salutation = PersonalInfoMember.TitleDesc;
            MemberInfo.FullName = PersonalInfoMember.FullName;
            MemberInfo.CNIC = PersonalInfoMember.CNICNo;
            MemberInfo.DOB = PersonalInfoMember.DOB;
            MemberInfo.Gender = PersonalInfoMember.Gender;
            MemberInfo.AgeAtCommencement = PersonalInfoMember.Age;
            MemberInfo.AttainedAge = MemberInfo.AgeAtCommencement + (CurrentPolicyYear - 1);
        }

        #endregion

        #region Contact Details

        /// <summary>
        /// Looks up contact rows for the client code, passed as text, and copies mobile and email
        /// from the first row only. With no rows, both fields stay unchanged.
        /// </summary>
        public void FillContactDetails(int ClientCode, CustomerApiPolicyOwnerInfoDataModel MemberInfo, DocumentHeaderModelILAS policyDetail)
        {
            DataTable dtContacts = GetContactDetails(policyDetail, ClientCode.ToString());

            if (dtContacts.Rows.Count > 0)
            {
                DataRow contactRow = dtContacts.Rows[0];

                // DBNull column values come out as empty strings through ToString, so a missing
                // phone or email gives "" rather than null.
                MemberInfo.Mobile = contactRow["MOBILE_PHONE"].ToString();
                MemberInfo.Email = contactRow["EMAIL"].ToString();
            }
        }

        /// <summary>
        /// V2 counterpart of FillContactDetails, with the same first-row rule and unchanged fields
        /// when no row is found.
        /// </summary>
        public void FillContactDetailsV2(int ClientCode, CustomerApiPolicyOwnerInfoDataModelV2 MemberInfo, DocumentHeaderModelILAS policyDetail)
        {
            DataTable dtContacts = GetContactDetails(policyDetail, ClientCode.ToString());

            if (dtContacts.Rows.Count > 0)
            {
                DataRow contactRow = dtContacts.Rows[0];

                MemberInfo.Mobile = contactRow["MOBILE_PHONE"].ToString();
                MemberInfo.Email = contactRow["EMAIL"].ToString();
            }
        }

        #endregion

        #region Address Details

        /// <summary>
        /// Only the first address row is copied into the flat address fields. FillAddressDetailsV2
        /// keeps all rows instead.
        /// </summary>
        public void FillAddressDetails(int ClientCode, CustomerApiPolicyOwnerInfoDataModel MemberInfo, DocumentHeaderModelILAS policyDetail)
        {
            DataTable dtAddress = GetAddressDetails(policyDetail, ClientCode.ToString());

            if (dtAddress.Rows.Count > 0)
            {
                DataRow addressRow = dtAddress.Rows[0];

                MemberInfo.FullAddress = addressRow["ADDRESS_DESCRIPTION"].ToString();
                MemberInfo.Country = addressRow["COUNTRY_DESC"].ToString();
                MemberInfo.Province = addressRow["STATE_NAME"].ToString();
                MemberInfo.City = addressRow["CITY_NAME"].ToString();
            }
        }



        /// <summary>
        /// Builds one address entry per returned row, in row order, and replaces AddressDetails
        /// with the new array. With no rows, AddressDetails is left as it was rather than set to an
        /// empty array.
        /// </summary>
        public void FillAddressDetailsV2(int ClientCode, CustomerApiPolicyOwnerInfoDataModelV2 MemberInfo, DocumentHeaderModelILAS policyDetail)
        {
            DataTable dtAddress = GetAddressDetails(policyDetail, ClientCode.ToString());

            if (dtAddress.Rows.Count > 0)
            {
                var mainAddressList = new List<CustomerApiPolicyAddressInfoDataModelV2>();
                foreach (DataRow addressRow in dtAddress.Rows)
                {
                    // The ?. guards only a null reference; a DBNull column still yields an empty
                    // string. CorresspondenceTag maps exactly "Y" to "Yes", and anything else,
                    // including "y", empty or DBNull, to "No".
                    CustomerApiPolicyAddressInfoDataModelV2 addressInfo = new CustomerApiPolicyAddressInfoDataModelV2
                    {
                        FullAddress = addressRow["ADDRESS_DESCRIPTION"]?.ToString(),
                        Country = addressRow["COUNTRY_DESC"]?.ToString(),
                        Province = addressRow["STATE_NAME"]?.ToString(),
                        City = addressRow["CITY_NAME"]?.ToString(),
                        CorresspondenceTag = addressRow["CORRESPONDENCE_TAG"]?.ToString() == "Y" ? "Yes" : "No",
                    };
                    mainAddressList.Add(addressInfo);
                }
                MemberInfo.AddressDetails = mainAddressList.ToArray();
                
            }
        }
        #endregion

        /// <summary>
        /// Get the Customer's Policies for which the Customer is the 'Owner'
        /// </summary>
        public CustomerApiPolicyDataModelForInsured GetCustomerPoliciesForOwner(DocumentHeaderModelILAS model, CustomerApiInputDataModel input)
        {
            // A single allocation service instance is shared by every FillPolicy call in the loop
            // below.
            DocAllocationService allocSvc = new DocAllocationService();
            List<DocumentHeaderModelILAS> userPolicyList = DocHeaderUtilityILAS.GetCustomerDocuments(model, null, false);

            CustomerApiPolicyDataModelForInsured output = new CustomerApiPolicyDataModelForInsured();
            List<CustomerApiPolicyDocDataModelForOwner> policies = new List<CustomerApiPolicyDocDataModelForOwner>();
            // Records the reference numbers already output, so the first header for each RefNo
            // wins and later headers with the same RefNo are dropped. List.Contains makes this a
            // linear scan for each document.
            List<string> alreadyMarkedPolicyRefNos = new List<string>();
            foreach (DocumentHeaderModelILAS doc in userPolicyList)
            {
                if(alreadyMarkedPolicyRefNos.Contains(doc.RefNo))
                {
                    continue;
                }
                // The cancelled check follows the duplicate check, and cancelled headers are never
                // recorded. So if a cancelled header comes before an active one with the same
                // RefNo, the active one is still kept.
                if (doc.IsCancelled)
                {
                    continue;
                }
                alreadyMarkedPolicyRefNos.Add(doc.RefNo);
                CustomerApiPolicyDocDataModelForOwner po = new CustomerApiPolicyDocDataModelForOwner();
                // The result of FillPolicy is cast back to the owner model. The cast throws
                // InvalidCastException if FillPolicy returns an object of another type.
                po = (CustomerApiPolicyDocDataModelForOwner)FillPolicy(po, doc, allocSvc);

                CustomerApiPolicyOwnerInfoDataModel insured = new CustomerApiPolicyOwnerInfoDataModel();
                // insured
                {
                    PersonalInfoDataModel member = doc.PersonalInfoMember;
                    // CurrentPolicyYear comes from FillPolicy, so the policy has to be filled
                    // before the personal info to get the right attained age.
                    FillPersonalInfo(po.CurrentPolicyYear, member, insured, doc);
                    // The insured's address and contact are keyed by ClientCode, while the owner's
                    // below are keyed by PayerCode.
                    FillAddressDetails(doc.ClientCode.ToInt32(), insured, doc);
                    FillContactDetails(doc.ClientCode.ToInt32(), insured, doc);
                }

                // owner
                {
                    PersonalInfoDataModel member = doc.PersonalInfoOwner;
                    // When the header has no separate owner record, the insured becomes the owner.
                    // po.OwnerInfo then refers to the same object as insured, so a change to one
                    // shows in both.
                    if (member != null)
                    {
                        CustomerApiPolicyOwnerInfoDataModel owner = new CustomerApiPolicyOwnerInfoDataModel();
                        FillPersonalInfo(po.CurrentPolicyYear, member, owner, doc);
                        FillAddressDetails(doc.PayerCode.ToInt32(), owner, doc);
                        FillContactDetails(doc.PayerCode.ToInt32(), owner, doc);
                        po.OwnerInfo = owner;
                    }
                    else { po.OwnerInfo = insured; }
                }

                // InsuredInfo is overwritten for every kept policy, so the response ends up
                // holding the insured of the last kept policy. If every header is skipped, it
                // keeps its constructed default.
                output.InsuredInfo = insured;
                policies.Add(po);
            }
            // Policies keeps the order of the header list, minus duplicates and cancelled entries.
            // An empty header list gives an empty array.
            output.Policies = policies.ToArray();
            return output;
        }

        /// <summary>
        /// Follows the same flow and skip rules as GetCustomerPoliciesForOwner but uses the V2
        /// models, so each person carries every address row.
        /// </summary>
        public CustomerApiPolicyDataModelForInsuredV2 GetCustomerPoliciesForOwnerV2(DocumentHeaderModelILAS model, CustomerApiInputDataModel input)
        {
            DocAllocationService allocSvc = new DocAllocationService();
            List<DocumentHeaderModelILAS> userPolicyList = DocHeaderUtilityILAS.GetCustomerDocuments(model, null, false);

            CustomerApiPolicyDataModelForInsuredV2 output = new CustomerApiPolicyDataModelForInsuredV2();
            List<CustomerApiPolicyDocDataModelForOwnerV2> policies = new List<CustomerApiPolicyDocDataModelForOwnerV2>();
            List<string> alreadyMarkedPolicyRefNos = new List<string>();
            foreach (DocumentHeaderModelILAS doc in userPolicyList)
            {
                if (alreadyMarkedPolicyRefNos.Contains(doc.RefNo))
                {
                    continue;
                }
                if (doc.IsCancelled)
                {
                    continue;
                }
                alreadyMarkedPolicyRefNos.Add(doc.RefNo);
                CustomerApiPolicyDocDataModelForOwnerV2 po = new CustomerApiPolicyDocDataModelForOwnerV2();
                // Cast back to the V2 owner model, which throws if FillPolicy returns another
                // type.
                po = (CustomerApiPolicyDocDataModelForOwnerV2)FillPolicy(po, doc, allocSvc);
                PersonalInfoDataModel member = doc.PersonalInfoMember;
                CustomerApiPolicyOwnerInfoDataModelV2 insured = new CustomerApiPolicyOwnerInfoDataModelV2();
                FillPersonalInfoV2(po.CurrentPolicyYear, member, insured, doc);
                FillAddressDetailsV2(doc.ClientCode.ToInt32(), insured, doc);
                FillContactDetailsV2(doc.ClientCode.ToInt32(), insured, doc);

                PersonalInfoDataModel ownerMember = doc.PersonalInfoOwner;
                // Without an owner record, OwnerInfo shares the insured object, as in the non-V2
                // method.
                if (ownerMember != null)
                {
                    CustomerApiPolicyOwnerInfoDataModelV2 owner = new CustomerApiPolicyOwnerInfoDataModelV2();
                    FillPersonalInfoV2(po.CurrentPolicyYear, ownerMember, owner, doc);
                    FillAddressDetailsV2(doc.PayerCode.ToInt32(), owner, doc);
                    FillContactDetailsV2(doc.PayerCode.ToInt32(), owner, doc);
                    po.OwnerInfo = owner;
                }
                else { po.OwnerInfo = insured; }

                // Holds the insured of the last kept policy once the loop ends.
                output.InsuredInfo = insured;
                policies.Add(po);
            }
            output.Policies = policies.ToArray();
            return output;
        }


        /// <summary>
        /// Get the Agent's Policies together with the Agent's details
        /// </summary>
        public CustomerApiPolicyDataModelForInsured GetAgentPoliciesData(DocumentHeaderModelILAS model, AgentApiDetailsInputDataModel input)
        {
            // One allocation service is reused for every policy filled in this call.
            DocAllocationService allocSvc = new DocAllocationService();
            // Headers come from the agent document lookup rather than the customer one. The
            // duplicate and cancellation rules below are the same as in the customer methods.
            List<DocumentHeaderModelILAS> userPolicyList = DocHeaderUtilityILAS.GetAgentDocuments(model, null);
            CustomerApiPolicyDataModelForInsured output = new CustomerApiPolicyDataModelForInsured();
            List<CustomerApiPolicyDocDataModelForOwner> policies = new List<CustomerApiPolicyDocDataModelForOwner>();
            List<string> alreadyMarkedPolicyRefNos = new List<string>();
            foreach (DocumentHeaderModelILAS doc in userPolicyList)
            {
                if (alreadyMarkedPolicyRefNos.Contains(doc.RefNo))
                {
                    continue;
                }
                if (doc.IsCancelled)
                {
                    continue;
                }
                alreadyMarkedPolicyRefNos.Add(doc.RefNo);
                CustomerApiPolicyDocDataModelForOwner po = new CustomerApiPolicyDocDataModelForOwner();
                // Cast back from FillPolicy's result, which throws InvalidCastException on a
                // different returned type.
                po = (CustomerApiPolicyDocDataModelForOwner)FillPolicy(po, doc, allocSvc);
                CustomerApiPolicyOwnerInfoDataModel insured = new CustomerApiPolicyOwnerInfoDataModel();
                // insured
                {
                    PersonalInfoDataModel member = doc.PersonalInfoMember;
                    FillPersonalInfo(po.CurrentPolicyYear, member, insured, doc);
                    FillAddressDetails(doc.ClientCode.ToInt32(), insured, doc);
                    FillContactDetails(doc.ClientCode.ToInt32(), insured, doc);
                }


                PersonalInfoDataModel ownerMember = doc.PersonalInfoOwner;
                // Falls back to the insured as owner, sharing the same object, when the header has
                // no owner record.
                if (ownerMember != null)
                {
                    CustomerApiPolicyOwnerInfoDataModel owner = new CustomerApiPolicyOwnerInfoDataModel();
                    FillPersonalInfo(po.CurrentPolicyYear, ownerMember, owner, doc);
                    FillAddressDetails(doc.PayerCode.ToInt32(), owner, doc);
                    FillContactDetails(doc.PayerCode.ToInt32(), owner, doc);
                    po.OwnerInfo = owner;
                }
                else { po.OwnerInfo = insured; }


                CustomerApiAgentInfoDataModel agent = new CustomerApiAgentInfoDataModel();
                // Agent details are queried again for every kept policy using that policy's
                // AgentId, so several policies with the same agent repeat every agent, partner,
                // branch, channel and model query.
                FillAgentDetails(agent, doc);

                output.InsuredInfo = insured;
                // Like InsuredInfo, AgentInfo ends up holding the agent built for the last kept
                // policy.
                output.AgentInfo = agent;
                policies.Add(po);
            }
            output.Policies = policies.ToArray();
            return output;
        }

        /// <summary>
        /// Differs from GetAgentPoliciesData only in filling each policy through
        /// FillPolicyForAgent. It still returns the non-V2 models, with one address per person.
        /// </summary>
        public CustomerApiPolicyDataModelForInsured GetAgentPoliciesDataV2(DocumentHeaderModelILAS model, AgentApiDetailsInputDataModel input)
        {
            DocAllocationService allocSvc = new DocAllocationService();
            List<DocumentHeaderModelILAS> userPolicyList = DocHeaderUtilityILAS.GetAgentDocuments(model, null);
            CustomerApiPolicyDataModelForInsured output = new CustomerApiPolicyDataModelForInsured();
            List<CustomerApiPolicyDocDataModelForOwner> policies = new List<CustomerApiPolicyDocDataModelForOwner>();
            List<string> alreadyMarkedPolicyRefNos = new List<string>();
            foreach (DocumentHeaderModelILAS doc in userPolicyList)
            {
                if (alreadyMarkedPolicyRefNos.Contains(doc.RefNo))
                {
                    continue;
                }
                if (doc.IsCancelled)
                {
                    continue;
                }
                alreadyMarkedPolicyRefNos.Add(doc.RefNo);
                CustomerApiPolicyDocDataModelForOwner po = new CustomerApiPolicyDocDataModelForOwner();
                // The cast throws InvalidCastException if FillPolicyForAgent returns an object
                // that is not the owner model.
                po = (CustomerApiPolicyDocDataModelForOwner)FillPolicyForAgent(po, doc, allocSvc);
                CustomerApiPolicyOwnerInfoDataModel insured = new CustomerApiPolicyOwnerInfoDataModel();
                // insured
                {
                    PersonalInfoDataModel member = doc.PersonalInfoMember;
                    FillPersonalInfo(po.CurrentPolicyYear, member, insured, doc);
                    FillAddressDetails(doc.ClientCode.ToInt32(), insured, doc);
                    FillContactDetails(doc.ClientCode.ToInt32(), insured, doc);
                }


                PersonalInfoDataModel ownerMember = doc.PersonalInfoOwner;
                if (ownerMember != null)
                {
                    CustomerApiPolicyOwnerInfoDataModel owner = new CustomerApiPolicyOwnerInfoDataModel();
                    FillPersonalInfo(po.CurrentPolicyYear, ownerMember, owner, doc);
                    FillAddressDetails(doc.PayerCode.ToInt32(), owner, doc);
                    FillContactDetails(doc.PayerCode.ToInt32(), owner, doc);
                    po.OwnerInfo = owner;
                }
                else { po.OwnerInfo = insured; }


                CustomerApiAgentInfoDataModel agent = new CustomerApiAgentInfoDataModel();
                // Builds a fresh agent tree per kept policy; only the last one survives in
                // output.AgentInfo.
                FillAgentDetails(agent, doc);

                output.InsuredInfo = insured;
                output.AgentInfo = agent;
                policies.Add(po);
            }
            output.Policies = policies.ToArray();
            return output;
        }

    }
}
