/*
 * Renders a membership transfer letter for one agent transfer, identified by the posted OrgId and
 * TransferId. PrepareReport runs on requests that are not postbacks of this page and builds a
 * single query starting at the transfer record. The query joins the transfer reason and the agent
 * transferred from. It then joins each transferred document with its header, client, personal
 * details, title description, correspondence address, contact and city, plus the receiving agent
 * with that agent's address and partner branch. The result is bound as the AgentTransferLetters
 * dataset of MembershipTransferLetter.rdlc and loaded through ReportHelper.PrepareReport. Any
 * exception is logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Text;

namespace FenleRex.WelneLix.Reports.AgentTransferLetters
{
    public partial class AgentTransferLetters : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only when this request is not a postback of this page, since the ids are read
            // from the posted form.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // Both values are required and are used only after long.Parse. A missing,
                // non-numeric or out-of-range value therefore throws, and the catch block handles
                // it.
                string orgId = Request.Form["OrgId"].ToString();
                string transferId = Request.Form["TransferId"].ToString();

                List<ReportDataSource> dataSourceList = new List<ReportDataSource>();
                RdlcReportModel rptData = new RdlcReportModel();

                // TRANSFEREFFDATE is formatted with the DateFormats.DD_MM_YYYY pattern, so the
                // letter receives the date as text. The column aliases are the field names the
                // report reads.
                StringBuilder sqlTransferDetail = new StringBuilder(@"SELECT 
                                                                            AATRT.CODE AS SUBJECTCODE,
                                                                            AATRT.REASON_SUBJECT AS SUBJECT,
                                                                            IDHT.MASTER_REF_NO AS MEMBERSHIPNUMBER,
                                                                            AGT1.AGENT_CODE AS OLDAGENTCODE,
                                                                            AGT1.AGENT_NAME AS OLDAGENTNAME,
                                                                            TO_CHAR(AATT.TRANSFER_DATE, '" + DateFormats.DD_MM_YYYY + @"') AS TRANSFEREFFDATE,
                                                                            IDCT.CLIENT_DESC AS PARTICIPANTNAME,
                                                                            IDAT.ADDRESS_DESCRIPTION AS ADDRESS,
                                                                            CCT.CITY_NAME AS CITYNAME,
                                                                            IDCNT.MOBILE_PHONE AS PARTICIPANTCONTACT,
                                                                            AGT2.AGENT_CODE AS NEWAGENTCODE,
                                                                            AGT2.AGENT_NAME AS NEWAGENTNAME,
                                                                            AGT2.EMAIL_ID AS NewAgentEmail,
                                                                            AAPBT.PARTNER_BRANCH_NAME NEWAGENTBRANCHNAME,
                                                                            EAT.MOBILE_PHONE AS NewAgentMobileNo,
                                                                            nob3.DESCRIPTION AS GENDER,
                                                                            AATRT.REASON_SUBJECT
                                                                        FROM AM_AGENT_TRANSFER_T AATT");

                // The reason row supplies the subject code and subject line, matched by the
                // transfer's TRANSFER_REASON code.
                sqlTransferDetail.Append(@" LEFT JOIN AM_AGENT_TRANSFER_REASON_T AATRT ON AATT.ORG_ID = AATRT.ORG_ID AND AATT.TRANSFER_REASON = AATRT.CODE ");
                // AGT1 is the agent on the transfer record, shown as the old agent.
                sqlTransferDetail.Append(@" LEFT JOIN AM_AGENT_T AGT1 ON AATT.ORG_ID = AGT1.ORG_ID AND AATT.AGENT_ID = AGT1.AGENT_ID ");
                // The result has one row per document listed on the transfer, and every later join
                // hangs off that document.
                sqlTransferDetail.Append(@" LEFT JOIN AM_TRANSFER_DOC_DETAIL_T ATDD ON AATT.ORG_ID = ATDD.ORG_ID AND AATT.TRANSFER_ID = ATDD.TRANSFER_ID");
                // The document header is matched by master reference number and document type.
                sqlTransferDetail.Append(@" LEFT JOIN IL_DOC_HEADER_T IDHT ON AATT.ORG_ID = IDHT.ORG_ID AND ATDD.DOC_REF_NO = IDHT.MASTER_REF_NO AND ATDD.DOC_TYPE = IDHT.DOCUMENT_TYPE");
                // AGT2 is the agent each document moves to, so different documents in one transfer
                // can name different new agents.
                sqlTransferDetail.Append(@" LEFT JOIN AM_AGENT_T AGT2 ON AATT.ORG_ID = AGT2.ORG_ID AND ATDD.TRANSFER_TO_AGENT = AGT2.AGENT_ID");
                // Only the receiving agent's entity address with SERIAL_NO 1 is joined, and it
                // supplies NewAgentMobileNo.
                sqlTransferDetail.Append(@" LEFT JOIN ENTITY_ADDRESS_T EAT ON AATT.ORG_ID = EAT.ORG_ID AND AGT2.AGENT_ID = EAT.ENTITY_CODE AND EAT.ENTITY_TYPE = 'AGT' AND EAT.SERIAL_NO = 1");
                // The client row is matched on the header's full document key, from branch through
                // client code.
                sqlTransferDetail.Append(@" LEFT JOIN IL_DOC_CLIENT_T IDCT ON AATT.ORG_ID = IDCT.ORG_ID AND IDHT.BRANCH_ID = IDCT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE AND IDHT.DOCUMENT_NO = IDCT.DOCUMENT_NO AND IDHT.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE AND IDHT.RECORD_TYPE = IDCT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDCT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDCT.APPLICATION_ID AND IDHT.CLIENT_CODE = IDCT.CLIENT_CODE");

                // Personal information is joined on the same document key, and its title feeds the
                // nob3 lookup below.
                sqlTransferDetail.Append(@" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON pers_info.ORG_ID = IDHT.ORG_ID 
                                            AND pers_info.BRANCH_ID = IDHT.BRANCH_ID 
                                            AND pers_info.MAIN_PRODUCT_CODE = IDHT.MAIN_PRODUCT_CODE 
                                            AND pers_info.SUB_PRODUCT_CODE = IDHT.SUB_PRODUCT_CODE 
                                            AND pers_info.TAKAFUL_TYPE = IDHT.TAKAFUL_TYPE 
                                            AND pers_info.DOCUMENT_NO = IDHT.DOCUMENT_NO
                                            AND pers_info.DOCUMENT_TYPE = IDHT.DOCUMENT_TYPE 
                                            AND pers_info.RECORD_TYPE = IDHT.RECORD_TYPE 
                                            AND pers_info.DOCUMENT_YEAR = IDHT.DOCUMENT_YEAR 
                                            AND pers_info.ISSUE_COUNT = IDHT.ISSUE_COUNT 
                                            AND pers_info.ENDORSEMENT_NO = IDHT.ENDORSEMENT_NO 
                                            AND pers_info.APPLICATION_ID = IDHT.APPLICATION_ID 
                                            AND pers_info.CLIENT_CODE = IDHT.CLIENT_CODE");


                // nob3 turns the client's title abbreviation into its description from the CLIENT
                // TITLE setup, for the application id in ProjectGlobalValues.GlobalParameterAppId.
                // The result is output as GENDER.
                sqlTransferDetail.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID," +
                    "p.ORG_ID,ABBREVIATION,DESCRIPTION " +
                    " FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f" +
                    " WHERE " +
                    " p.ORG_ID = f.ORG_ID " +
                    " AND p.APPLICATION_ID = f.APPLICATION_ID " +
                    " AND p.SETUP_ID = f.SETUP_ID " +
                    " AND p.SETUP_NAME = 'CLIENT TITLE' ) nob3 ON" +
                    "(nob3.ORG_ID = IDHT.org_id " +
                    " AND nob3.APPLICATION_ID = " +
                    "'" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' " +
                    "AND nob3.ABBREVIATION = pers_info.title)");

                // Only addresses marked CORRESPONDENCE_TAG 'Y' are joined. If a document has
                // several such rows, its letter row repeats once per address.
                sqlTransferDetail.Append(@" LEFT JOIN IL_DOC_ADDRESS_T IDAT ON AATT.ORG_ID = IDAT.ORG_ID AND IDHT.BRANCH_ID = IDAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE AND IDAT.CORRESPONDENCE_TAG = 'Y' AND IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO AND IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE AND IDHT.RECORD_TYPE = IDAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAT.APPLICATION_ID AND IDHT.CLIENT_CODE = IDAT.CLIENT_CODE");

                // Contact details use the same document key and supply PARTICIPANTCONTACT.
                sqlTransferDetail.Append(@" LEFT JOIN IL_DOC_CONTACT_T IDCNT ON AATT.ORG_ID = IDCNT.ORG_ID AND IDHT.BRANCH_ID = IDCNT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDCNT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDCNT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDCNT.TAKAFUL_TYPE AND IDHT.DOCUMENT_NO = IDCNT.DOCUMENT_NO AND IDHT.DOCUMENT_TYPE = IDCNT.DOCUMENT_TYPE AND IDHT.RECORD_TYPE = IDCNT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDCNT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDCNT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDCNT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDCNT.APPLICATION_ID AND IDHT.CLIENT_CODE = IDCNT.CLIENT_CODE ");
                // Cities are matched by CITY_CODE alone, with no organisation condition.
                sqlTransferDetail.Append(@" LEFT JOIN COUNTRY_CITY_T CCT ON IDAT.CITY_CODE = CCT.CITY_CODE");
                sqlTransferDetail.Append(@" LEFT JOIN AM_PARTNER_T APT ON AATT.ORG_ID = APT.ORG_ID AND ATDD.PARTNER_ID = APT.PARTNER_ID");
                // Partner and branch come from the document detail row and give the branch name
                // shown for the new agent.
                sqlTransferDetail.Append(@" LEFT JOIN AM_PARTNER_BRANCHES_T AAPBT ON AATT.ORG_ID = AAPBT.ORG_ID AND APT.PARTNER_ID = AAPBT.PARTNER_ID AND ATDD.PARTNER_BRANCH_ID = AAPBT.PARTNER_BRANCH_ID ");
                // Both ids are written as numeric literals. ENDORSEMENT_NO = 0 is tested in WHERE
                // on the IDHT side of a left join. Documents with no matching header are therefore
                // dropped along with endorsed copies, leaving only base documents. A transfer with
                // none produces an empty dataset.
                sqlTransferDetail.Append(@"  WHERE AATT.ORG_ID = " + long.Parse(orgId) + " AND AATT.TRANSFER_ID = " + long.Parse(transferId) + " AND IDHT.ENDORSEMENT_NO = 0 ");

                //Fetch data from DB
                DataTable dtTransferData = DB.ExecuteQuery(sqlTransferDetail.ToString(), (Oracle.ManagedDataAccess.Client.OracleParameter[])null);

                //data setup
                dataSourceList.Add(ReportHelper.GetDataSet(dtTransferData, "AgentTransferLetters")); //data set is name from rdlc file

                // Only the transfer dataset is bound, and no report parameters are set for this
                // letter.
                rptData.ReportPath = Server.MapPath("../AgentTransferLetters/MembershipTransferLetter.rdlc");
                rptData.DataSources = dataSourceList;

                ReportHelper.PrepareReport(rptData, this.ReportViewer1);
            }
            catch (Exception ex)
            {
                // Errors are logged and written to the response in place of the letter.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
