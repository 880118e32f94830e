/*
 * Builds a client-facing termination letter for one agent termination and hands it to the page's
 * ReportViewer. On the first request it reads the termination and organisation ids from the posted
 * form and runs two queries. The first joins the termination to the old and new agents, the linked
 * membership document, its participant, contact, address, city and title, and the new agent's
 * branch and phone. The second reads the document title and illustration reference from the
 * document filters in the request. Both tables become named data sources for one RDLC file, and
 * any failure is logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.TerminationLetter
{
    public partial class TerminationLetterClient : System.Web.UI.Page
    {
        /// <summary>
        /// Builds the report only when the request is not a postback, so later postbacks of this
        /// page leave the viewer as it is and do not run the queries again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Reads the posted ids and request filters, runs both queries and binds the results to
        /// ReportViewer1. The Obsolete attribute makes the compiler warn at any other call site;
        /// this page's own call still compiles.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // If a form field is absent the indexer returns null and ToString throws, which
                // the catch below turns into a logged error response rather than a report.
                string TransferId = Request.Form["TerminationId"].ToString();
                string OrgId = (Request.Form["OrgId"]).ToString();
                List<ReportDataSource> reportDataSources = new List<ReportDataSource>();
                RdlcReportModel rptParams = new RdlcReportModel();
                // The document filters built from the request are used only by the second query;
                // the first is keyed solely on the two posted ids.
                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                
                // All joins are LEFT joins from the termination row, so a termination with no
                // document, client or new agent still returns a row with null columns. Only
                // issue-count-1 client and contact rows and the address tagged 'Y' for
                // correspondence match. The new agent's phone comes from that agent's address row
                // with serial 1 and type 'AGT'. Agent_Title is the CLIENT TITLE setup description
                // whose abbreviation equals the client's title. Quotes in both ids are doubled, so
                // O'Neil is written as 'O''Neil' and stays inside its SQL literal.
                string queryHeader = @"SELECT
	                                    ATDDT.DOC_REF_NO MembershipNumber,
	                                    AGT1.AGENT_CODE OldAgentCode,
	                                    AGT1.AGENT_NAME OldAgentName,
	                                    to_char(AATT.TERMINATION_DATE,'"+DateFormats.DD_MM_YYYY+ @"') TerminationDate,
	                                    AGT2.AGENT_CODE NewAgentCode,
	                                    AGT2.AGENT_NAME NewAgentName,
										AGT2.EMAIL_ID AS NewAgentEmail,
	                                    IDCT.CLIENT_DESC AS ParticipantName,
	                                    GPSDT.DESCRIPTION AS GENDER,
	                                    IDCNT.MOBILE_PHONE ParticipantContact,
	                                    AATRT.REASON_SUBJECT AS Subject,
	                                    AAPBT.PARTNER_BRANCH_NAME NewAgentBranchName,
										EAT.MOBILE_PHONE AS NewAgentMobileNo,
										IDAT.ADDRESS_DESCRIPTION AS ADDRESS,
										CCT.CITY_NAME AS CITYNAME,
										nob6.description Agent_Title,
										IDHT.ILLUSTRATION_REF_NO 
                                    FROM
                                       AM_AGENT_TERMINATION_T AATT
                                    LEFT JOIN AM_AGENT_TRANSFER_REASON_T AATRT ON
	                                    AATT.ORG_ID = AATRT.ORG_ID
	                                    AND AATT.TERMINATION_ID = AATRT.CODE
                                    LEFT JOIN AM_TERMINATION_DOC_DETAIL_T ATDDT
                                                                          ON
	                                    AATT.ORG_ID = ATDDT.ORG_ID
	                                    AND AATT.TERMINATION_ID = ATDDT.TERMINATION_ID
                                    LEFT JOIN AM_AGENT_T AGT1
                                                                          ON
	                                    AATT.ORG_ID = AGT1.ORG_ID
	                                    AND AATT.AGENT_ID = AGT1.AGENT_ID
                                    LEFT JOIN AM_AGENT_T AGT2
                                                                          ON
	                                    ATDDT.ORG_ID = AGT2.ORG_ID
	                                    AND ATDDT.TRANSFER_TO_AGENT = AGT2.AGENT_ID
                                    LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT ON
	                                    AATT.ORG_ID = GPSDT.ORG_ID
	                                    AND AGT1.PREFIX = GPSDT.ABBREVIATION
	                                    AND GPSDT.SETUP_ID = 137
                                    LEFT JOIN IL_DOC_HEADER_T IDHT
                                                                          ON
	                                    AATT.ORG_ID = IDHT.ORG_ID
	                                    AND ATDDT.DOC_REF_NO = IDHT.MASTER_REF_NO
	                                    AND ATDDT.DOC_TYPE = IDHT.DOCUMENT_TYPE
                                    LEFT JOIN IL_DOC_CLIENT_T IDCT
                                                                          ON
	                                    AATT.ORG_ID = IDCT.ORG_ID
	                                    AND IDHT.BRANCH_ID = IDCT.BRANCH_ID
	                                    AND IDHT.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE
	                                    AND IDHT.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE
	                                    AND IDHT.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE
	                                    AND IDHT.DOCUMENT_NO = IDCT.DOCUMENT_NO
	                                    AND IDHT.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE
	                                    AND IDHT.RECORD_TYPE = IDCT.RECORD_TYPE
	                                    AND IDHT.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR
	                                    AND IDHT.ISSUE_COUNT = IDCT.ISSUE_COUNT
	                                    AND IDHT.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO
	                                    AND IDHT.APPLICATION_ID = IDCT.APPLICATION_ID
	                                    AND IDHT.CLIENT_CODE = IDCT.CLIENT_CODE
	                                    AND IDHT.ISSUE_COUNT = 1
                                    LEFT JOIN IL_DOC_CONTACT_T IDCNT ON
	                                    AATT.ORG_ID = IDCNT.ORG_ID
	                                    AND IDHT.BRANCH_ID = IDCNT.BRANCH_ID
	                                    AND IDHT.MAIN_PRODUCT_CODE = IDCNT.MAIN_PRODUCT_CODE
	                                    AND IDHT.SUB_PRODUCT_CODE = IDCNT.SUB_PRODUCT_CODE
	                                    AND IDHT.TAKAFUL_TYPE = IDCNT.TAKAFUL_TYPE
	                                    AND IDHT.DOCUMENT_NO = IDCNT.DOCUMENT_NO
	                                    AND IDHT.DOCUMENT_TYPE = IDCNT.DOCUMENT_TYPE
	                                    AND IDHT.RECORD_TYPE = IDCNT.RECORD_TYPE
	                                    AND IDHT.DOCUMENT_YEAR = IDCNT.DOCUMENT_YEAR
	                                    AND IDHT.ISSUE_COUNT = IDCNT.ISSUE_COUNT
	                                    AND IDHT.ENDORSEMENT_NO = IDCNT.ENDORSEMENT_NO
	                                    AND IDHT.APPLICATION_ID = IDCNT.APPLICATION_ID
	                                    AND IDHT.CLIENT_CODE = IDCNT.CLIENT_CODE
	                                    AND IDHT.ISSUE_COUNT = 1
									LEFT JOIN IL_DOC_ADDRESS_T IDAT ON 
										IDHT.ORG_ID = IDAT.ORG_ID 
										AND IDHT.BRANCH_ID = IDAT.BRANCH_ID 
										AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE 
										AND IDAT.CORRESPONDENCE_TAG = 'Y' 
										AND IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE 
										AND IDHT.TAKAFUL_TYPE = IDAT.TAKAFUL_TYPE 
										AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO 
										AND IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE 
										AND IDHT.RECORD_TYPE = IDAT.RECORD_TYPE 
										AND IDHT.DOCUMENT_YEAR = IDAT.DOCUMENT_YEAR 
										AND IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT 
										AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO 
										AND IDHT.APPLICATION_ID = IDAT.APPLICATION_ID 
										AND IDHT.CLIENT_CODE = IDAT.CLIENT_CODE
									LEFT JOIN COUNTRY_CITY_T CCT ON 
										IDAT.CITY_CODE = CCT.CITY_CODE
                                    LEFT JOIN AM_TRANSFER_DOC_DETAIL_T ATDD ON
	                                    AATT.ORG_ID = ATDD.ORG_ID
	                                    AND AATT.TERMINATION_ID = ATDD.TRANSFER_ID
                                        LEFT JOIN AM_PARTNER_T APT ON
                                            AATT.ORG_ID = APT.ORG_ID
	                                    AND ATDD.PARTNER_ID = APT.PARTNER_ID
                                    LEFT JOIN AM_PARTNER_BRANCHES_T AAPBT ON
	                                    AATT.ORG_ID = AAPBT.ORG_ID
	                                    AND APT.PARTNER_ID = AAPBT.PARTNER_ID
	                                    AND ATDD.PARTNER_BRANCH_ID = AAPBT.PARTNER_BRANCH_ID 
                           
									LEFT JOIN ENTITY_ADDRESS_T EAT ON 
										AATT.ORG_ID = EAT.ORG_ID 
										AND AGT2.AGENT_ID = EAT.ENTITY_CODE 
										AND EAT.ENTITY_TYPE = 'AGT' 
										AND EAT.SERIAL_NO = 1
									LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C 
                                    ON ("+DocHeaderUtilityILAS.GetRelationWhere("IDHT","c")+ @" AND IDHT.CLIENT_CODE=C.CLIENT_CODE)
                                    LEFT OUTER JOIN 
                                    (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f 
                                    where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob6 
                                    ON (nob6.ORG_ID = IDHT.org_id AND nob6.APPLICATION_ID = '"+ProjectGlobalValues.GlobalParameterAppId+ @"' AND nob6.ABBREVIATION = c.title)
                                    WHERE AATT.TERMINATION_ID='" + TransferId.Replace("'", "''") + "' AND AATT.ORG_ID='" + OrgId.Replace("'", "''") + "'";



                // Each extra match in a one-to-many join adds a row. For example, two
                // correspondence addresses on the same document give two rows for one termination,
                // and the report receives both.
                DataTable headerTable = DB.ExecuteQuery(queryHeader);

                // The name passed here is the dataset name the report definition binds to, so
                // renaming it on either side leaves that part of the letter empty.
                reportDataSources.Add(ReportHelper.GetDataSet(headerTable, "AgentTransferLetters"));

                // Uses the same title lookup as the header query, but starts from the document
                // header alone. The WHERE text is built from the request's document filters with
                // alias "a", so the rows follow whichever document the request identifies rather
                // than the termination id.
                string queryHeader1 = @"SELECT 
                                    nob6.description Agent_Title,
                                    a.ILLUSTRATION_REF_NO 

                                    from IL_DOC_HEADER_T A

                                    LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C 
                                    ON ("+DocHeaderUtilityILAS.GetRelationWhere("a", "c")+ @" AND A.CLIENT_CODE=C.CLIENT_CODE)

                                    LEFT OUTER JOIN 
                                    (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f 
                                    where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob6 
                                    ON (nob6.ORG_ID = a.org_id AND nob6.APPLICATION_ID = '"+ProjectGlobalValues.GlobalParameterAppId+ @"' AND nob6.ABBREVIATION = c.title)" + DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "a");
                // The same parameter collection that produced the WHERE text is passed with the
                // query, so the text and its values must come from one docObj.
                DataTable headerTable1 = DB.ExecuteQuery(queryHeader1, docObj.GetWhereParams);
                

                reportDataSources.Add(ReportHelper.GetDataSet(headerTable1, "TerminationLetterReport1"));
                // MapPath resolves the path against this page's folder. Moving the page or the
                // RDLC file changes where the definition is looked for.
                rptParams.ReportPath = Server.MapPath("../TerminationLetter/TerminationLetterClientNew.rdlc");
                rptParams.DataSources = reportDataSources;
                // Both data sources must already be in the list here, because the report
                // definition is given all of its data at once.
                ReportHelper.PrepareReport(rptParams, this.ReportViewer1);
            }
            catch (Exception ex)
            {
                // Logging happens before the response is written, so the error is recorded even if
                // writing to the response fails.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
