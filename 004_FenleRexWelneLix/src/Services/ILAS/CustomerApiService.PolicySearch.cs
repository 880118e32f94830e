/*
 * Answers customer and agent policy lookups for an API. Each entry point checks the input model,
 * then uses direct SQL queries to resolve the caller's organisation and either the customer's
 * client code and CNIC or the agent's id. It then hands the filled DocumentHeaderModelILAS to a
 * policy-fetching helper. Every method returns an output model that starts as status_code 000 and
 * is changed to 001 when nothing is found or 002 when an exception is caught, so callers always
 * get an object rather than an exception. The V2 methods repeat the same resolution steps and
 * differ only in which helper supplies the policy data.
 */
namespace FenleRex.WelneLix.Services.ILAS
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Web;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using FenleRex.DordaTia;
    using FenleRex.DordaTia.Utils;
    using FenleRex.BelvaVia.Services.NewSecurity;
    using FenleRex.BelvaVia.Utils;
    using FenleRex.WelneLix.Models.ILAS;
    using FenleRex.WelneLix.Services.GLAS;

    public partial class CustomerApiService
    {

      /// <summary>
      /// Returns a CustomerApiOutputDataModel typed as object. Customer identity comes from exactly
      /// one input field, checked in the order CNIC, then CustomerId, then mobile number, even when
      /// several are supplied. The resolved ClientCode and CNICNo reach the helper on
      /// clientInfoModel, and the input model is passed along as well.
      /// </summary>
      public object GetCustomerPolicies(CustomerApiInputDataModel input)
        {
            CustomerApiOutputDataModel output = new CustomerApiOutputDataModel() { message = "success",status_code = "000",status = "success"};
            try
            {
                // Validation failures throw CustomException so that the handler below reports
                // their own text with status_code 002.
                if (input == null) throw new CustomException("Not a valid json Input");
                // A CustomerId of 0 counts as absent, so a request carrying only a zero id fails
                // here.
                if (string.IsNullOrEmpty(input.CustomerCNIC) && string.IsNullOrEmpty(input.CustomerMobileNumber) && input.CustomerId == 0)  throw new CustomException("Please enter either CustomerMobileNumber or CustomerCNIC or CustomerId");
                if (string.IsNullOrEmpty(input.SearchType)) throw new CustomException("SearchType not found");
                // The comparison goes through ToLower, so Owner, OWNER and owner all pass; after
                // this line SearchType holds one of the two accepted values, which the two blocks
                // at the end depend on.
                if (!string.IsNullOrEmpty(input.SearchType) && input.SearchType.ToLower() != "owner" && input.SearchType.ToLower() != "insured") throw new CustomException("Not a valid SearchType, valid values are Owner or Insured only");

                #region "Private Variables"
                var clientInfoModel = new DocumentHeaderModelILAS();
                var policyInfo = new DocumentHeaderModelILAS();
                var docService = new DocAllocationService();
                var cancellationChargesModel = new CancellationChargeableDataModel();
                // The organisation is read from the first column of the first mapping row for the
                // signed-in user; any further rows are ignored.
                DataTable orgiInfo = new UserService().GetOrgMapping(UserGlobals.GetUserName());
                if (orgiInfo.Rows.Count > 0)
                {
                    clientInfoModel.OrgId = orgiInfo.Rows[0][0].ToString().ToInt32();
                }
                if (clientInfoModel.OrgId == 0)
                    clientInfoModel.OrgId = 5; //hardcoded to conventional back test phase
                
                #endregion

                  // In the CNIC branch the client code is looked up in GLAS_CLIENT_PERS_INFO_T
                  // first. IL_DOC_CLIENT_PERS_INFO_T is queried only when that gave no row, an
                  // empty value or 0. Single quotes in the CNIC are doubled so the value stays
                  // inside the SQL string literal, e.g. O'X is sent as O''X.
                  if (!string.IsNullOrEmpty(input.CustomerCNIC))
                  {
                      var sqlA = new StringBuilder("select CLIENT_CODE from GLAS_CLIENT_PERS_INFO_T where CNIC_NO = '" + input.CustomerCNIC.Replace("'", "''") + "'");
                      DataTable dtCCode = DB.ExecuteQuery(sqlA.ToString());
                      if (dtCCode.Rows.Count > 0)
                      {
                          clientInfoModel.ClientCode = dtCCode.Rows[0][0].ToString();
                      }
                      if (string.IsNullOrEmpty(clientInfoModel.ClientCode) || clientInfoModel.ClientCode == "0")
                      {
                          sqlA = new StringBuilder("select CLIENT_CODE from IL_DOC_CLIENT_PERS_INFO_T where CNIC_NO = '" + input.CustomerCNIC.Replace("'", "''") + "'");
                          dtCCode = DB.ExecuteQuery(sqlA.ToString());
                          if (dtCCode.Rows.Count > 0)
                          {
                              clientInfoModel.ClientCode = dtCCode.Rows[0][0].ToString();
                          }
                      }
                      // The CNIC is kept exactly as supplied whether or not a client code was
                      // found; with no match in either table ClientCode stays unset.
                      clientInfoModel.CNICNo = input.CustomerCNIC;
                  }
                  else if (input.CustomerId != 0)
                  {
                      // In the id branch the CNIC first comes from
                      // ClientSetupService.GetClientPersonalInfo for the resolved organisation and
                      // id.
                      var custInfo = Services.GLAS.ClientSetupService.GetClientPersonalInfo(clientInfoModel.OrgId, input.CustomerId, null);
                      if (custInfo != null)
                      {
                          clientInfoModel.CNICNo = custInfo.CNICNo;
                      }
                      // clientInfoModel was just created, so ClientCode is still empty here and
                      // this query runs on every id request. A row from IL_DOC_CLIENT_PERS_INFO_T
                      // replaces the CNIC taken from GetClientPersonalInfo.
                      if (string.IsNullOrEmpty(clientInfoModel.ClientCode) || clientInfoModel.ClientCode == "0")
                      {
                          var sqlA = new StringBuilder("select CNIC_NO from IL_DOC_CLIENT_PERS_INFO_T where CLIENT_CODE = '" + input.CustomerId.ToString() + "'");
                          DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                          if (dtCNIC.Rows.Count > 0)
                          {
                              clientInfoModel.CNICNo = dtCNIC.Rows[0][0].ToString();
                          }
                      }
                      // The client code is the id itself as text, e.g. CustomerId 1042 gives
                      // ClientCode "1042".
                      clientInfoModel.ClientCode = input.CustomerId.ToString();
                  }
                  else if (!string.IsNullOrEmpty(input.CustomerMobileNumber))
                  {
                      // In the mobile branch the first IL_DOC_CONTACT_T row matching the number
                      // supplies the client code, which is written back into input.CustomerId so
                      // the helper sees it too. With no match CustomerId stays 0,
                      // GetClientPersonalInfo is asked for id 0, and ClientCode ends up "0".
                      var sqlA = new StringBuilder("select CLIENT_CODE from IL_DOC_CONTACT_T where MOBILE_PHONE = '" + input.CustomerMobileNumber.Replace("'", "''") + "'");
                      DataTable dtCode = DB.ExecuteQuery(sqlA.ToString());
                      if (dtCode.Rows.Count > 0)
                      {
                          input.CustomerId = dtCode.Rows[0][0].ToString().ToInt32();
                      }
                      var custInfo = Services.GLAS.ClientSetupService.GetClientPersonalInfo(clientInfoModel.OrgId, input.CustomerId, null);
                      if (custInfo != null)
                      {
                          clientInfoModel.CNICNo = custInfo.CNICNo;
                      }
                      // As in the id branch, ClientCode has not been set yet, so this CNIC lookup
                      // always runs and a matching row overrides the CNIC found earlier.
                      if (string.IsNullOrEmpty(clientInfoModel.ClientCode) || clientInfoModel.ClientCode == "0")
                      {
                          sqlA = new StringBuilder("select CNIC_NO from IL_DOC_CLIENT_PERS_INFO_T where CLIENT_CODE = '" + input.CustomerId.ToString() + "'");
                          DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                          if (dtCNIC.Rows.Count > 0)
                          {
                              clientInfoModel.CNICNo = dtCNIC.Rows[0][0].ToString();
                          }
                      }
                      clientInfoModel.ClientCode = input.CustomerId.ToString();
                  }
              // Because validation restricted SearchType to two values, exactly one of these two
              // blocks runs.
              if (input.SearchType.ToLower() == "insured")
            {
                var data = GetCustomerPoliciesForOwner(clientInfoModel, input);
                output.data = data;
                // The null test short-circuits before Policies is read, so a null result is
                // reported as 001 instead of throwing. An empty Policies array also gives 001,
                // while the empty data stays on the output.
                if (output.data == null || data.Policies.Length == 0)
                {
                    output.status_code = "001";
                    output.status = "Records not Found";
                    output.message = "Records not Found";
                }
            }
               // Result handling here matches the block above: null or no policies gives 001.
               if (input.SearchType.ToLower() == "owner")
                {
                    var data = GetCustomerPoliciesForInsured(clientInfoModel, input);
                    output.data = data;
                    if (output.data == null || data.Policies.Length == 0)
                    {
                        output.status_code = "001";
                        output.status = "Records not Found";
                        output.message = "Records not Found";
                    }
                }

            }
            catch (CustomException ex)
            {
                // Validation errors keep their own message, and status is cleared to null on both
                // error paths.
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.status = null;
                output.message = ex.Message;
            }
            catch (Exception ex)
            {
                // Any other exception is logged, and the message returned to the caller comes from
                // PelnoLor.GetGeneralErrorMessage.
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.status = null;
                output.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            // Reached on every path that does not return early, including after caught errors, so
            // callers always receive the status fields.
            return output;
        }
        /// <summary>
        /// Uses the same validation, organisation and customer resolution as GetCustomerPolicies,
        /// including the write-back of a mobile match into input.CustomerId. The only difference is
        /// that policies come from the V2 helpers.
        /// </summary>
        public object GetCustomerPoliciesV2(CustomerApiInputDataModel input)
        {
            CustomerApiOutputDataModel output = new CustomerApiOutputDataModel() { message = "success", status_code = "000", status = "success" };
            try
            {
                if (input == null) throw new CustomException("Not a valid json Input");
                if (string.IsNullOrEmpty(input.CustomerCNIC) && string.IsNullOrEmpty(input.CustomerMobileNumber) && input.CustomerId == 0) throw new CustomException("Please enter either CustomerMobileNumber or CustomerCNIC or CustomerId");
                if (string.IsNullOrEmpty(input.SearchType)) throw new CustomException("SearchType not found");
                if (!string.IsNullOrEmpty(input.SearchType) && input.SearchType.ToLower() != "owner" && input.SearchType.ToLower() != "insured") throw new CustomException("Not a valid SearchType, valid values are Owner or Insured only");

                #region "Private Variables"
                var clientInfoModel = new DocumentHeaderModelILAS();
                var policyInfo = new DocumentHeaderModelILAS();
                var docService = new DocAllocationService();
                var cancellationChargesModel = new CancellationChargeableDataModel();
                DataTable orgiInfo = new UserService().GetOrgMapping(UserGlobals.GetUserName());
                if (orgiInfo.Rows.Count > 0)
                {
                    clientInfoModel.OrgId = orgiInfo.Rows[0][0].ToString().ToInt32();
                }
                if (clientInfoModel.OrgId == 0)
                    clientInfoModel.OrgId = 5; //hardcoded to conventional back test phase

                #endregion

                // The precedence is again CNIC, then CustomerId, then mobile. Keeping this block
                // in step with GetCustomerPolicies makes both versions resolve the same customer
                // from the same input.
                if (!string.IsNullOrEmpty(input.CustomerCNIC))
                {
                    var sqlA = new StringBuilder("select CLIENT_CODE from GLAS_CLIENT_PERS_INFO_T where CNIC_NO = '" + input.CustomerCNIC.Replace("'", "''") + "'");
                    DataTable dtCCode = DB.ExecuteQuery(sqlA.ToString());
                    if (dtCCode.Rows.Count > 0)
                    {
                        clientInfoModel.ClientCode = dtCCode.Rows[0][0].ToString();
                    }
                    if (string.IsNullOrEmpty(clientInfoModel.ClientCode) || clientInfoModel.ClientCode == "0")
                    {
                        sqlA = new StringBuilder("select CLIENT_CODE from IL_DOC_CLIENT_PERS_INFO_T where CNIC_NO = '" + input.CustomerCNIC.Replace("'", "''") + "'");
                        dtCCode = DB.ExecuteQuery(sqlA.ToString());
                        if (dtCCode.Rows.Count > 0)
                        {
                            clientInfoModel.ClientCode = dtCCode.Rows[0][0].ToString();
                        }
                    }
                    clientInfoModel.CNICNo = input.CustomerCNIC;
                }
                else if (input.CustomerId != 0)
                {
                    var custInfo = Services.GLAS.ClientSetupService.GetClientPersonalInfo(clientInfoModel.OrgId, input.CustomerId, null);
                    if (custInfo != null)
                    {
                        clientInfoModel.CNICNo = custInfo.CNICNo;
                    }
                    if (string.IsNullOrEmpty(clientInfoModel.ClientCode) || clientInfoModel.ClientCode == "0")
                    {
                        var sqlA = new StringBuilder("select CNIC_NO from IL_DOC_CLIENT_PERS_INFO_T where CLIENT_CODE = '" + input.CustomerId.ToString() + "'");
                        DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                        if (dtCNIC.Rows.Count > 0)
                        {
                            clientInfoModel.CNICNo = dtCNIC.Rows[0][0].ToString();
                        }
                    }
                    clientInfoModel.ClientCode = input.CustomerId.ToString();
                }
                else if (!string.IsNullOrEmpty(input.CustomerMobileNumber))
                {
                    // A mobile number with no contact row leaves CustomerId at 0, so ClientCode
                    // becomes "0" before the V2 helper is called.
                    var sqlA = new StringBuilder("select CLIENT_CODE from IL_DOC_CONTACT_T where MOBILE_PHONE = '" + input.CustomerMobileNumber.Replace("'", "''") + "'");
                    DataTable dtCode = DB.ExecuteQuery(sqlA.ToString());
                    if (dtCode.Rows.Count > 0)
                    {
                        input.CustomerId = dtCode.Rows[0][0].ToString().ToInt32();
                    }
                    var custInfo = Services.GLAS.ClientSetupService.GetClientPersonalInfo(clientInfoModel.OrgId, input.CustomerId, null);
                    if (custInfo != null)
                    {
                        clientInfoModel.CNICNo = custInfo.CNICNo;
                    }
                    if (string.IsNullOrEmpty(clientInfoModel.ClientCode) || clientInfoModel.ClientCode == "0")
                    {
                        sqlA = new StringBuilder("select CNIC_NO from IL_DOC_CLIENT_PERS_INFO_T where CLIENT_CODE = '" + input.CustomerId.ToString() + "'");
                        DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                        if (dtCNIC.Rows.Count > 0)
                        {
                            clientInfoModel.CNICNo = dtCNIC.Rows[0][0].ToString();
                        }
                    }
                    clientInfoModel.ClientCode = input.CustomerId.ToString();
                }
                // SearchType has already passed validation, so one of these two blocks runs and
                // sets the not-found status when the V2 helper returns null or no policies.
                if (input.SearchType.ToLower() == "insured")
                {
                    var data = GetCustomerPoliciesForOwnerV2(clientInfoModel, input);
                    output.data = data;
                    if (output.data == null || data.Policies.Length == 0)
                    {
                        output.status_code = "001";
                        output.status = "Records not Found";
                        output.message = "Records not Found";
                    }
                }
                if (input.SearchType.ToLower() == "owner")
                {
                    var data = GetCustomerPoliciesForInsuredV2(clientInfoModel, input);
                    output.data = data;
                    if (output.data == null || data.Policies.Length == 0)
                    {
                        output.status_code = "001";
                        output.status = "Records not Found";
                        output.message = "Records not Found";
                    }
                }

            }
            catch (CustomException ex)
            {
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.status = null;
                output.message = ex.Message;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.status = null;
                output.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            return output;
        }

        /// <summary>
        /// Resolves an agent id from mobile, agent code or CNIC, checked in that order with the
        /// first non-empty field winning. It then confirms the agent has a username and fetches the
        /// agent's policies through GetAgentPoliciesData. Not-found cases return early with 001,
        /// before the organisation is looked up.
        /// </summary>
        public object GetAgentDetails(AgentApiDetailsInputDataModel input)
        {
            AgentApiOutputDataModel output = new AgentApiOutputDataModel() { message = "success", status_code = "000", status = "success" };
            try
            {
                
                if (input == null) throw new CustomException("Not a valid json Input");
                // Only one of the three fields is needed; this message reaches the caller
                // unchanged through the CustomException handler.
                if (string.IsNullOrEmpty(input.AgentCNIC) && string.IsNullOrEmpty(input.AgentCode) && string.IsNullOrEmpty(input.AgentMobile)) throw new CustomException("Please enter either AgentCNIC or AgentCode or AgentMobile, both not found");

                #region "Private Variables"
                var clientInfoModel = new DocumentHeaderModelILAS();
                var policyInfo = new DocumentHeaderModelILAS();
                var docService = new DocAllocationService();
                var cancellationChargesModel = new CancellationChargeableDataModel();
                // An agentCode of 0 means no agent was found, and it drives the early return
                // further down.
                int agentCode = 0;
                bool active = true;
                string username = "";
                if (!string.IsNullOrEmpty(input.AgentMobile))
                {
                    // The mobile number is matched against PHONE1, PHONE2 and MOBILE_PHONE of
                    // address rows with entity type AGT. ENTITY_CODE of the first match is taken
                    // as the agent id.
                    var sqlA = new StringBuilder("select ENTITY_CODE AGENT_ID from ENTITY_ADDRESS_T where ENTITY_TYPE='AGT' and ((PHONE1 = '" + input.AgentMobile.Replace("'", "''") + "') or (PHONE2 = '" + input.AgentMobile.Replace("'", "''") + "') or (MOBILE_PHONE = '" + input.AgentMobile.Replace("'", "''") + "'))");
                    DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                    if (dtCNIC.Rows.Count > 0)
                    {
                        // Convert.ToInt32 throws on a non-numeric code, which ends in the general
                        // exception handler with status 002.
                        agentCode = Convert.ToInt32(dtCNIC.Rows[0][0].ToString());
                    }
                    // The address match is then looked up in AM_AGENT_T. If no agent row exists
                    // there, the id from the address table is kept, and only the USERNAME query
                    // below can reject it.
                    if (agentCode != 0)
                    {
                        sqlA = new StringBuilder("select AGENT_ID,ACTIVE from AM_AGENT_T where AGENT_ID = '" + agentCode.ToString() + "'");
                        dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                        if (dtCNIC.Rows.Count > 0)
                        {
                            agentCode = Convert.ToInt32(dtCNIC.Rows[0][0].ToString());
                            // active is true only when ACTIVE is exactly Y; it starts as true when
                            // no row sets it.
                            active = dtCNIC.Rows[0][1].ToString() == "Y";
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(input.AgentCode))
                {
                    var sqlA = new StringBuilder("select AGENT_ID,ACTIVE from AM_AGENT_T where AGENT_CODE = '" + input.AgentCode.Replace("'", "''") + "'");
                    DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                    if (dtCNIC.Rows.Count > 0)
                    {
                        agentCode = Convert.ToInt32(dtCNIC.Rows[0][0].ToString());
                        active = dtCNIC.Rows[0][1].ToString() == "Y";
                    }
                }
                else if (!string.IsNullOrEmpty(input.AgentCNIC))
                {
                    // Dashes are removed from the CNIC before matching, e.g. 12345-6789012-3 is
                    // searched as 1234567890123.
                    var sqlA = new StringBuilder("select AGENT_ID,ACTIVE from AM_AGENT_T where CNIC = '" + input.AgentCNIC.Replace("-","").Replace("'", "''")+ "'");
                    DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                    if (dtCNIC.Rows.Count > 0)
                    {
                        agentCode = Convert.ToInt32(dtCNIC.Rows[0][0]);
                        active = dtCNIC.Rows[0][1].ToString() == "Y";
                    }
                }
                // When no branch found an agent, the request ends with 001 without querying the
                // organisation or policies.
                if (agentCode == 0)
                {
                    output.status_code = "001";
                    output.status = "Records not Found";
                    output.message = "Records not Found";
                    return output;
                }
                else
                {
                    // The agent must also have a non-empty USERNAME; an empty one is reported as
                    // not found.
                    var sqlA = new StringBuilder("select USERNAME,AGENT_ID,ACTIVE from AM_AGENT_T where AGENT_ID = '" + agentCode.ToString() + "'");
                    DataTable dtAgent = DB.ExecuteQuery(sqlA.ToString());
                    if (dtAgent.Rows.Count > 0)
                    {
                        username = dtAgent.Rows[0][0].ToString();
                        if (string.IsNullOrEmpty(username))
                        {
                            output.status_code = "001";
                            output.status = "Records not Found";
                            output.message = "Records not Found";
                            return output;
                        }
                    }
                    else
                    {
                        // When the agent id has no AM_AGENT_T row, the output is returned as first
                        // built, with status_code 000 and no data.
                        return output;
                    }
                }

                // The organisation belongs to the signed-in API user, not to the agent, and is
                // resolved the same way as in the customer lookups.
                DataTable orgiInfo = new UserService().GetOrgMapping(UserGlobals.GetUserName());
                if (orgiInfo.Rows.Count > 0)
                {
                    clientInfoModel.OrgId = orgiInfo.Rows[0][0].ToString().ToInt32();
                }
                if (clientInfoModel.OrgId == 0)
                    clientInfoModel.OrgId = 5; //hardcoded to conventional back test phase
                // The agent id is handed to the helper as text on clientInfoModel.AgentCode, e.g.
                // agent 2207 becomes "2207".
                clientInfoModel.AgentCode = agentCode.ToString();
                #endregion

                //Service call to get policies
                {
                    var data = GetAgentPoliciesData(clientInfoModel, input);
                    output.data = data;
                    // A null result or an empty Policies array gives 001, and the null test guards
                    // the Length read.
                    if (output.data == null || data.Policies.Length == 0)
                    {
                        output.status_code = "001";
                        output.status = "Records not Found";
                        output.message = "Records not Found";
                    }
                }

            }
            catch (CustomException ex)
            {
                // As in the customer methods, validation messages pass through unchanged with
                // status 002.
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.status = null;
                output.message = ex.Message;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged and answered with the general message from
                // PelnoLor.GetGeneralErrorMessage.
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.status = null;
                output.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            return output;
        }
        /// <summary>
        /// Mirrors GetAgentDetails step for step, including the mobile, code and CNIC precedence
        /// and the early returns. The only difference is that policies come from
        /// GetAgentPoliciesDataV2.
        /// </summary>
        public object GetAgentDetailsV2(AgentApiDetailsInputDataModel input)
        {
            AgentApiOutputDataModel output = new AgentApiOutputDataModel() { message = "success", status_code = "000", status = "success" };
            try
            {

                if (input == null) throw new CustomException("Not a valid json Input");
                if (string.IsNullOrEmpty(input.AgentCNIC) && string.IsNullOrEmpty(input.AgentCode) && string.IsNullOrEmpty(input.AgentMobile)) throw new CustomException("Please enter either AgentCNIC or AgentCode or AgentMobile, both not found");

                #region "Private Variables"
                var clientInfoModel = new DocumentHeaderModelILAS();
                var policyInfo = new DocumentHeaderModelILAS();
                var docService = new DocAllocationService();
                var cancellationChargesModel = new CancellationChargeableDataModel();
                int agentCode = 0;
                bool active = true;
                string username = "";
                if (!string.IsNullOrEmpty(input.AgentMobile))
                {
                    // Agent lookup by mobile takes the first matching address row and then checks
                    // it against AM_AGENT_T, as in GetAgentDetails.
                    var sqlA = new StringBuilder("select ENTITY_CODE AGENT_ID from ENTITY_ADDRESS_T where ENTITY_TYPE='AGT' and ((PHONE1 = '" + input.AgentMobile.Replace("'", "''") + "') or (PHONE2 = '" + input.AgentMobile.Replace("'", "''") + "') or (MOBILE_PHONE = '" + input.AgentMobile.Replace("'", "''") + "'))");
                    DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                    if (dtCNIC.Rows.Count > 0)
                    {
                        agentCode = Convert.ToInt32(dtCNIC.Rows[0][0].ToString());
                    }
                    if (agentCode != 0)
                    {
                        sqlA = new StringBuilder("select AGENT_ID,ACTIVE from AM_AGENT_T where AGENT_ID = '" + agentCode.ToString() + "'");
                        dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                        if (dtCNIC.Rows.Count > 0)
                        {
                            agentCode = Convert.ToInt32(dtCNIC.Rows[0][0].ToString());
                            active = dtCNIC.Rows[0][1].ToString() == "Y";
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(input.AgentCode))
                {
                    var sqlA = new StringBuilder("select AGENT_ID,ACTIVE from AM_AGENT_T where AGENT_CODE = '" + input.AgentCode.Replace("'", "''") + "'");
                    DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                    if (dtCNIC.Rows.Count > 0)
                    {
                        agentCode = Convert.ToInt32(dtCNIC.Rows[0][0].ToString());
                        active = dtCNIC.Rows[0][1].ToString() == "Y";
                    }
                }
                else if (!string.IsNullOrEmpty(input.AgentCNIC))
                {
                    // Dashes are stripped from the CNIC here as well before the AM_AGENT_T match.
                    var sqlA = new StringBuilder("select AGENT_ID,ACTIVE from AM_AGENT_T where CNIC = '" + input.AgentCNIC.Replace("-", "").Replace("'", "''") + "'");
                    DataTable dtCNIC = DB.ExecuteQuery(sqlA.ToString());
                    if (dtCNIC.Rows.Count > 0)
                    {
                        agentCode = Convert.ToInt32(dtCNIC.Rows[0][0]);
                        active = dtCNIC.Rows[0][1].ToString() == "Y";
                    }
                }
                if (agentCode == 0)
                {
                    output.status_code = "001";
                    output.status = "Records not Found";
                    output.message = "Records not Found";
                    return output;
                }
                else
                {
                    // Same username check as before; an agent id with no AM_AGENT_T row returns
                    // the initial 000 output with no data.
                    var sqlA = new StringBuilder("select USERNAME,AGENT_ID,ACTIVE from AM_AGENT_T where AGENT_ID = '" + agentCode.ToString() + "'");
                    DataTable dtAgent = DB.ExecuteQuery(sqlA.ToString());
                    if (dtAgent.Rows.Count > 0)
                    {
                        username = dtAgent.Rows[0][0].ToString();
                        if (string.IsNullOrEmpty(username))
                        {
                            output.status_code = "001";
                            output.status = "Records not Found";
                            output.message = "Records not Found";
                            return output;
                        }
                    }
                    else
                    {
                        return output;
                    }
                }

                // Organisation resolution runs only after an agent with a username has been
                // confirmed.
                DataTable orgiInfo = new UserService().GetOrgMapping(UserGlobals.GetUserName());
                if (orgiInfo.Rows.Count > 0)
                {
                    clientInfoModel.OrgId = orgiInfo.Rows[0][0].ToString().ToInt32();
                }
                if (clientInfoModel.OrgId == 0)
                    clientInfoModel.OrgId = 5; //hardcoded to conventional back test phase
                clientInfoModel.AgentCode = agentCode.ToString();
                #endregion

                //Service call to get policies
                {
                    // Only this policy fetch differs from GetAgentDetails; the not-found handling
                    // below is the same.
                    var data = GetAgentPoliciesDataV2(clientInfoModel, input);
                    output.data = data;
                    if (output.data == null || data.Policies.Length == 0)
                    {
                        output.status_code = "001";
                        output.status = "Records not Found";
                        output.message = "Records not Found";
                    }
                }

            }
            catch (CustomException ex)
            {
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.status = null;
                output.message = ex.Message;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.status = null;
                output.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            // Returned after both success and caught errors, with the status fields set by
            // whichever path ran.
            return output;
        }

    }
}
