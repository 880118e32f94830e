/*
 * Backs three customer API operations: downloading the files attached to an underwriting
 * requirement, producing a unit account statement PDF, and returning group life data for a
 * customer. The first two look up a policy header in IL_DOC_HEADER_T by PMD number, matching
 * either the document reference or the master reference. They rebuild the header object from that
 * row's keys and then use it either to query requirement history or to drive the report renderer.
 * Each public method catches its own failures, logs them and reports the outcome through
 * status_code, with "000" meaning success and "002" meaning a CustomException.
 */
using System.Data;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using System.IO;
using System.Text;
using FenleRex.DordaTia;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class CustomerApiService
    {
        /// <summary>
        /// Returns the requirement history rows for one requirement serial of the given header. The
        /// history table is joined to the requirement setup table on org, requirement code and
        /// detail code to add DESCRIPTION, and the rows are limited to ITEM_NO '1'. DISTINCT
        /// collapses rows that the join repeats.
        /// </summary>
        public DataTable GetPolicyRequirementAttchment(DocumentHeaderModelILAS docObj, int RequirementNumber)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT DISTINCT a.BRANCH_ID, ");
            sb.Append("a.REQUIREMENT_NUMBER, ");
            sb.Append("a.UW_DTL_CODE, ");
            sb.Append("a.MAIN_PRODUCT_CODE, ");
            sb.Append("a.SUB_PRODUCT_CODE, ");
            sb.Append("a.TAKAFUL_TYPE, ");
            sb.Append("a.DOCUMENT_TYPE, ");
            sb.Append("a.DOCUMENT_NO, ");
            sb.Append("a.RECORD_TYPE, ");
            sb.Append("a.DOCUMENT_YEAR, ");
            sb.Append("a.ISSUE_COUNT, ");
            sb.Append("a.ENDORSEMENT_NO, ");
            sb.Append("a.APPLICATION_ID, ");
            sb.Append("a.ITEM_NO, ");
            sb.Append("a.ORG_ID, ");
            sb.Append("a.UW_CODE, ");
            sb.Append("a.UW_STATUS, ");
            sb.Append("a.SERIAL_NO, ");
            sb.Append("a.UW_DETAIL_SRNO, ");
            // 'P' and 'Y' both map to Pending, and 'N' and 'C' both map to Completed. Any status
            // not listed yields an empty SATUSDESC.
            sb.Append("CASE a.UW_STATUS ");
            sb.Append("WHEN 'PC' THEN 'Patially Completed' ");
            sb.Append("WHEN 'W' THEN 'Waive' ");
            sb.Append("WHEN 'P' THEN 'Pending' ");
            sb.Append("WHEN 'Y' THEN 'Pending' ");
            sb.Append("WHEN 'N' THEN 'Completed' ");
            sb.Append("WHEN 'S' THEN 'Submitted' ");
            sb.Append("WHEN 'C' THEN 'Completed' ");
            sb.Append("ELSE '' END AS SATUSDESC, ");
            // Dates come back as dd/mm/yyyy text, while CREATION_DATE also carries the hour and
            // minute with AM/PM.
            sb.Append("to_char(a.TEST_DATE, 'dd/mm/yyyy') AS TEST_DATE, ");
            sb.Append("to_char(a.RECIEVED_DATE, 'dd/mm/yyyy') AS RECIEVED_DATE, ");
            sb.Append("to_char(a.COMPLETE_DATE, 'dd/mm/yyyy') AS COMPLETE_DATE, ");
            sb.Append("NVL(a.FILE_ATTACHED, '') AS FILE_ATTACHED, ");
            sb.Append("NVL(a.REMARKS, '') AS REMARKS, ");
            sb.Append("b.DESCRIPTION, ");
            sb.Append("UW_DTL_CODE, ");
            sb.Append("HISTORY_REMARKS, ");
            sb.Append("a.SERIAL_NO, ");
            sb.Append("a.CREATED_BY, ");
            sb.Append("to_char(a.CREATION_DATE, 'DD-MON-YY HH:MI AM') AS CREATION_DATE ");
            sb.Append("FROM IL_DOC_MED_DTL_HIST_T a, GLAS_UNDWT_REQ_DTL_SETUP_T b ");
            // The WHERE clause is generated from the header's where parameters with the "a" alias,
            // so the AND conditions that follow depend on it starting a WHERE clause. The same
            // parameter collection is passed to ExecuteQuery with the finished text.
            sb.Append(DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "a"));
            sb.Append(" AND a.ORG_ID = b.ORG_ID ");
            sb.Append(" AND a.UW_CODE = b.REQ_CODE ");
            sb.Append(" AND a.UW_DTL_CODE = b.REQ_DTL_CODE ");
            sb.Append(" AND a.ITEM_NO = '1' ");
            // RequirementNumber is an int, so it is appended as a bare number rather than a quoted
            // literal.
            sb.Append(" AND a.SERIAL_NO = ").Append(RequirementNumber);
            sb.Append(" ORDER BY a.SERIAL_NO DESC");
            DataTable dtMedHist = DB.ExecuteQuery(sb.ToString(), docObj.GetWhereParams);
            return dtMedHist;
        }

        /// <summary>
        /// Resolves the policy header from the PMD number and selects the requirement given by
        /// input.SerialNo. It then reads from disk each attached file listed for that requirement
        /// and returns the file contents as byte arrays.
        /// </summary>
        public object DownloadRequirementsDocuments(CustomerApiAttachmentInputDataModel input)
        {
           
            CustomerApiRequirementsAttachmentDownloadOutputDataModel data = new CustomerApiRequirementsAttachmentDownloadOutputDataModel();
            List<CustomerApiRequirementsAttachmentDownloadDataModel> items = new List<CustomerApiRequirementsAttachmentDownloadDataModel>();
            try
            {
                if (input == null) throw new CustomException("Not a valid json Input");
                if (String.IsNullOrEmpty(input.PMDNo)) throw new CustomException("PMDNo parameter not found");
                // Doubles single quotes so the PMD number stays inside the quoted literals below;
                // for example, AB'1 becomes AB''1.
                string pmdNo = input.PMDNo.Replace("'", "''");
                StringBuilder sv = new StringBuilder("select * from IL_DOC_HEADER_T ");
                sv.Append(" where ((DOC_REFERENCE_NO='" + pmdNo + "') or (MASTER_REF_NO='" + pmdNo + "')) ");
                // Unrevised rows only, with a null REVISED_TAG counted as 'N'. Rows must be either
                // policies, or quotations that are submitted but not converted, and must be on
                // endorsement 0.
                sv.Append(" and " + DBSyntax.NVL + "(REVISED_TAG,'N') ='N' ");
                sv.Append(" and ((DOCUMENT_TYPE='P') or " + "(DOCUMENT_TYPE='Q' and " + DBSyntax.NVL + "(CONVERT_TAG,'N')='N' and " + DBSyntax.NVL + "(SUBMIT_TAG,'N')='Y')) and ENDORSEMENT_NO=0 ");
                DataTable dtv = DB.ExecuteQuery(sv.ToString());
                if (dtv.Rows.Count > 0)
                {
                    // Only the first matching row is used, and the query has no ORDER BY, so the
                    // row chosen among several matches is not fixed.
                    DataRow rowv = dtv.Rows[0];
                    DocumentHeaderModelILAS docObjv = new DocumentHeaderModelILAS();
                    // The row supplies only the key fields; GetDocObj then builds the full header
                    // from the reference key, record type and document type.
                    docObjv = DocHeaderUtilityILAS.FillPKOnlyFromRow(rowv, docObjv);
                    docObjv = DocHeaderUtilityILAS.GetDocObj(docObjv.ReferenceKey, docObjv.RecordType, docObjv.DocType);
                    // SerialNo is set after GetDocObj returns a new object, so it is not lost. It
                    // chooses both the history rows and the upload folder used below.
                    docObjv.SerialNo = input.SerialNo;
                    DataTable dt = GetPolicyRequirementAttchment(docObjv, docObjv.SerialNo);
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            var fileName = row["FILE_ATTACHED"].ToString();
                            // The disk location is built from the header, the requirement serial
                            // as text and the stored file name. A row with an empty FILE_ATTACHED
                            // still produces a path, and File.Exists then decides whether it is
                            // used.
                            var mailUploadPath = UploadService.GetUnderwritingUploadPath(docObjv, docObjv.SerialNo.ToString(), fileName);
                            var filebytes = new CustomerApiRequirementsAttachmentDownloadDataModel();
                            // Rows whose file is missing on disk are skipped without error. Each
                            // returned item carries only the bytes, not the file name.
                            if (File.Exists(mailUploadPath))
                            {
                                filebytes.FileBytes = File.ReadAllBytes(mailUploadPath);
                                items.Add(filebytes);
                            }
                        }
                        // Rows that exist but have no file on disk give the same message as having
                        // no rows at all.
                        if (items.Count == 0)
                            throw new CustomException("No Attachments Found with Customer Access Yes");
                        // The output object is replaced only on success. On failure the initial
                        // empty object receives the status code and message, and its status field
                        // stays unset.
                        data = new CustomerApiRequirementsAttachmentDownloadOutputDataModel
                        {
                            message = "Documents generated successfully",
                            status_code = "000",
                            status = "success",
                            data = items.ToArray()
                        };
                    }
                    else throw new CustomException("No Attachments Found with Customer Access Yes");
                }
                else throw new CustomException("Document Not Found");
            }
            catch (CustomException ax)
            {
                LogHelper.WriteError(ax);
                data.status_code = "002";
                data.message = ax.Message;
            }
            catch (Exception ae)
            {
                LogHelper.WriteError(ae);
                data.status_code = "003";
                data.message = PelnoLor.GetGeneralErrorMessage(ae);
            }
            return data;
        }
        /// <summary>
        /// Renders the UnitAccountStatement report for the original issue of a policy, meaning
        /// endorsement 0, issue count 1 and document type 'P'. The PDF is returned as base64.
        /// AllocationType, DateFrom and DateTo are checked only for presence and are passed to the
        /// report as given.
        /// </summary>
        public object GetAccountStatement(CustomerApiAccountStatementInputModel input)
        {
            CustomerApiAccountStatementOutputModel data = new CustomerApiAccountStatementOutputModel();
            try
            {
                if (input == null) throw new CustomException("Not a valid json Input");
                if (String.IsNullOrEmpty(input.AllocationType)) throw new CustomException("AllocationType parameter not found, valid values are 1 (Regular) and 2 (Adhoc)");
                if (String.IsNullOrEmpty(input.DateFrom)) throw new CustomException("DateFrom parameter not found, valid date format is dd/mm/yyyy ");
                if (String.IsNullOrEmpty(input.DateTo)) throw new CustomException("DateTo parameter not found, valid date format is dd/mm/yyyy ");
                if (String.IsNullOrEmpty(input.PMDNo)) throw new CustomException("PMDNo parameter not found");
                string pmdNo = input.PMDNo.Replace("'", "''");
                StringBuilder sv = new StringBuilder("select * from IL_DOC_HEADER_T ");
                sv.Append(" where ((DOC_REFERENCE_NO='" + pmdNo + "') or (MASTER_REF_NO='" + pmdNo + "')) ");
                sv.Append(" and ENDORSEMENT_NO=0 and ISSUE_COUNT=1 and DOCUMENT_TYPE='P' ");
                DataTable dtv = DB.ExecuteQuery(sv.ToString());
                if (dtv.Rows.Count > 0)
                {
                    DataRow rowv = dtv.Rows[0];
                    DocumentHeaderModelILAS docObjv = new DocumentHeaderModelILAS();
                    docObjv = DocHeaderUtilityILAS.FillPKOnlyFromRow(rowv, docObjv);
                    docObjv = DocHeaderUtilityILAS.GetDocObj(docObjv.ReferenceKey, docObjv.RecordType, docObjv.DocType);
                    // Starts from the parameter set the messaging service builds for this header's
                    // PDFs. The indexer assignments below overwrite any existing keys, and the
                    // date range is stored under both DateFrom and FromDate.
                    Dictionary<string, string> extraParams = DocMessagingService.GetExtraParamsForPdf(docObjv);

                    extraParams["DateFrom"] = input.DateFrom;
                    extraParams["FromDate"] = input.DateFrom;
                    extraParams["ToDate"] = input.DateTo;
                    // SendSms is turned into "Y" or "N" and used for both SMS flags.
                    extraParams["SendSMSIssuingUnitStatement"] = input.SendSms ? "Y" : "N";
                    extraParams["SendSMSUnitStatement"] = input.SendSms ? "Y" : "N";
                    // Add, unlike the indexer, throws ArgumentException if the base parameters
                    // already hold AllocType, and that lands in the general catch with status
                    // "003".
                    extraParams.Add("AllocType", input.AllocationType);
                    var path = "Reports/UnitAccountStatement/UnitAccountStatement.aspx";
                    // A GUID keeps concurrent requests from sharing a name, for example
                    // Statement_<guid>, which is returned with ".pdf" appended.
                    string file = "Statement_" + Guid.NewGuid().ToString();
                    ReportPDFFile pdfFile = ReportZipService.GetPDFFromRDLC(docObjv, file, path, extraParams);
                    // A null FileByte is reported as a business failure ("002") rather than as a
                    // general error.
                    if (pdfFile.FileByte!=null)
                    {
                        data = new CustomerApiAccountStatementOutputModel
                        {
                            message = "Account statement generated successfully",
                            status_code = "000",
                            status = "success",
                            data = new ClientAccountStatementResponseModel()
                            {
                                file = Convert.ToBase64String(pdfFile.FileByte),
                                Filetype = "Statement",
                                FileName = file + ".pdf"
                            }
                        };
                    }
                    else throw new CustomException("Problem in Generating PDF");
                }
                else throw new CustomException("Document Not Found");
            }
            catch (CustomException ax)
            {
                LogHelper.WriteError(ax);
                data.status_code = "002";
                data.message = ax.Message;
            }
            catch (Exception ae)
            {
                LogHelper.WriteError(ae);
                data.status_code = "003";
                data.message = PelnoLor.GetGeneralErrorMessage(ae);
            }
            return data;
        }
        /// <summary>
        /// Starts from a success response and downgrades it. The org comes from the first column of
        /// the current user's first org mapping row, and the customer id becomes the party code.
        /// GroupLifeData then supplies the payload, and "001" is set when the payload is null or
        /// reports zero policies.
        /// </summary>
        public object GetGroupLifeData(CustomerApiInputDataModel input)
        {
            CustomerApiOutputDataModel data = new CustomerApiOutputDataModel
            {
                message = "success",
                status_code = "000",
                status = "success"
            };
            try
            {
                if (input == null) throw new CustomException("Not a valid json Input");
                if (String.IsNullOrEmpty(input.CustomerId.ToString())) throw new CustomException("Please Enter  Client  Code , not found");
                DocumentHeaderModel docObj = new DocumentHeaderModel();
                var dt = new UserService().GetOrgMapping(UserGlobals.GetUserName());
                if (dt.Rows.Count > 0)
                {
                    docObj.OrgId = Convert.ToString(dt.Rows[0][0]).ToInt32();
                }
                // When there is no mapping row, or the mapped value converts to 0, the org falls
                // back to 5.
                if (docObj.OrgId == 0) docObj.OrgId = 5;
                docObj.PartyCode = Convert.ToString(input.CustomerId);
                if(!String.IsNullOrEmpty(docObj.PartyCode))
                {
                    var result = GroupLifeData(docObj, input);
                    data.data = result;
                    // The null check comes first, so TotalNoOfPolicies is read only when result is
                    // not null.
                    if (data.data == null || result.TotalNoOfPolicies == 0)
                    {
                        data.status_code = "001";
                        data.status = "Records not Found";
                        data.message = "Records not Found";
                    }
                }
                else
                {
                    data.status_code = "001";
                    data.status = "Records not Found";
                    data.message = "Records not Found";
                }
                
                
            }
            catch (CustomException ax)
            {
                LogHelper.WriteError(ax);
                data.status_code = "002";
                // Both catch blocks here use "002" and set status to null, while the other two
                // methods use "003" for unexpected errors.
                data.status = null;
                data.message = ax.Message;
            }
            catch (Exception ae)
            {
                LogHelper.WriteError(ae);
                data.status_code = "002";
                data.status = null;
                data.message = PelnoLor.GetGeneralErrorMessage(ae);
            }
            return data;
        }
    }
}
