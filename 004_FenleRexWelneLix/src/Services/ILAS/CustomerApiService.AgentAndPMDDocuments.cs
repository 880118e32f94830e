/*
 * Handles the customer API's agent creation and document attachments. CreateAgent checks the
 * request and, inside one TransactionHandler body, inserts an agent under the next AGENT_ID and
 * then its education, bank, employment and address rows, each numbered from its table's highest id
 * plus one. The three document methods share one path: find the document header for the PMD
 * number, load its saved attachments through ProposalEntryService, resolve each file's path with
 * UploadService, and return per-attachment data that differs only in which fields are filled. Each
 * method returns an output model whose status_code is "000" on success; errors are logged and
 * turned into a code and message instead of being thrown.
 */
namespace FenleRex.WelneLix.Services.ILAS
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using Oracle.ManagedDataAccess.Client;
    using FenleRex.DordaTia.Utils;
    using FenleRex.BelvaVia.Utils;
    using System.IO;
    using Models;
    using FenleRex.DordaTia;
    using FenleRex.WelneLix.Models.ILAS;

    public partial class CustomerApiService
    {
        #region Agent Services
        /// <summary>
        /// Reports the outcome in a CustomerApiAgentOutputDataModel returned as Object; every
        /// exception is caught inside, so none leaves the method.
        /// </summary>
        public Object CreateAgent(CustomerApiAgentInputDataModel input)
        {
            // The output starts with the success message and code "000". The catches below
            // overwrite code and message, and status is set to "success" only after the
            // transaction returns.
            CustomerApiAgentOutputDataModel outputData = new CustomerApiAgentOutputDataModel();
            outputData.message = "Agent Created Successfully";
            outputData.status_code = "000";
            try
            {
                List<OracleParameter> query_params = new List<OracleParameter>();
                TransactionHandler ZealTranObj = new TransactionHandler();
                // All inserts use the command passed into this delegate; nothing runs until
                // ExecuteTransaction is called below.
                TransactionHandler.TransactionBody TranBody = new TransactionHandler.TransactionBody(delegate(OracleCommand command)
                {
                    #region Validations
                    // These checks run inside the body but before any query, so a missing
                    // FirstName, DateOfBirth or Cnic stops the work before any row is written. The
                    // caller gets code "002" and the check's own message.
                    if (string.IsNullOrEmpty(input.FirstName))
                        throw new CustomException("FirstName is required");
                    if (string.IsNullOrEmpty(input.DateOfBirth))
                        throw new CustomException("DateOfBirth is required");
                    if (string.IsNullOrEmpty(input.Cnic))
                        throw new CustomException("Cnic is required");
                    #endregion

                    #region Agent Id

                    // Every row of this agent, address rows included, is written under ORG_ID 5;
                    // no organisation is taken from the request.
                    int Org_id = 5;
                    int AGENT_ID = 0;

                    //Agent ID
                    string Nextserialcode = "SELECT " + DBSyntax.NVL + "(MAX(AGENT_ID),0)+1 FROM AM_AGENT_T ";
                    // AGENT_ID is the highest in AM_AGENT_T plus one, read on the transaction's
                    // command, so an empty table gives 1. The same id keys all child rows below.
                    AGENT_ID = Convert.ToInt32(DB.ExecuteQuery(Nextserialcode, command).Rows[0][0].ToString());
                    query_params = new List<OracleParameter>();
                    query_params.Add(new OracleParameter("ORG_ID", Org_id));
                    query_params.Add(new OracleParameter("AGENT_ID", AGENT_ID));
                    query_params.Add(new OracleParameter("PREFIX", input.SalutationId));
                    query_params.Add(new OracleParameter("AGENT_NAME", input.FirstName));
                    query_params.Add(new OracleParameter("FATHER_HUSBAND_NAME", input.FatherOrHusbandName));
                    query_params.Add(new OracleParameter("MOTHER_NAME", input.MotherName));
                    // Dates arrive as dd/MM/yyyy text and are parsed with ToDateTime. DateOfBirth
                    // was checked above for presence only, not for format.
                    query_params.Add(new OracleParameter("DOB", input.DateOfBirth.ToDateTime("dd/MM/yyyy")));
                    query_params.Add(new OracleParameter("CNIC", input.Cnic));
                    // When no CnicExpiryDate is given, the expiry parameter is left out entirely
                    // rather than sent as null.
                    if (!string.IsNullOrEmpty(input.CnicExpiryDate))
                        query_params.Add(new OracleParameter("NIC_EXPIRY_DATE", input.CnicExpiryDate.ToDateTime("dd/MM/yyyy")));
                    query_params.Add(new OracleParameter("MARITAL_STATUS", input.MaritalStatus));
                    query_params.Add(new OracleParameter("RELIGION", input.Religion));
                    query_params.Add(new OracleParameter("NATIONALITY", input.Nationality));
                    query_params.Add(new OracleParameter("EMAIL_ID", input.Email));
                    query_params.Add(new OracleParameter("GENDER", input.Gender));
                    query_params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    // CREATION_DATE here, as in every child row, comes from the application
                    // server's clock (DateTime.Now).
                    query_params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    DB.InsertRecord("AM_AGENT_T", query_params.ToArray(), command);
                    #endregion

                    //Education Details
                    string NextSerialNumber = "SELECT " + DBSyntax.NVL + "(MAX(EDUCATION_ID),0)+1 FROM AM_AGENT_EDU_HISTORY_T ";
                    // Each child table's id is allocated like AGENT_ID, once per table, then
                    // incremented per row. Example: if the highest EDUCATION_ID is 40, three
                    // education details get 41, 42 and 43.
                    int EDUCATION_ID = Convert.ToInt32(DB.ExecuteQuery(NextSerialNumber, command).Rows[0][0].ToString());
                    // Each detail is checked just before its own insert, so a bad third entry
                    // fails after the agent and the first two entries are already inserted on this
                    // command. A null list makes the foreach throw NullReferenceException, which
                    // reaches the general catch; an empty list inserts nothing. The same holds for
                    // the bank, employment and address lists.
                    foreach (CustomerApiAgentEducationDetailDataModel dr in input.EducationDetails)
                    {
                        // Only null is rejected here, so an empty DegreeName passes.
                        if (dr.DegreeName == null)
                            throw new CustomException("DegreeName is required in EducationDetails");
                        // TypeId 0 gets the 'required' message, and any other value outside 1 to 5
                        // gets the message listing the valid values. Example: 6 fails the second
                        // check, while 3 passes both.
                        if (dr.TypeId == 0)
                            throw new CustomException("TypeId is required in EducationDetails");
                        if (dr.TypeId != 1 && dr.TypeId != 2 && dr.TypeId != 3 && dr.TypeId != 4 && dr.TypeId != 5)
                            throw new CustomException("Not a valid value for TypeId, valid values are only (1,2,3,4,5) in EducationDetails");
                        query_params = new List<OracleParameter>();
                        query_params.Add(new OracleParameter("ORG_ID", Org_id));
                        query_params.Add(new OracleParameter("AGENT_ID", AGENT_ID));
                        query_params.Add(new OracleParameter("EDUCATION_ID", EDUCATION_ID));
                        query_params.Add(new OracleParameter("EDUCATION_TYPE", dr.TypeId));
                        query_params.Add(new OracleParameter("DEGREE_NAME", dr.DegreeName));
                        query_params.Add(new OracleParameter("INSTITUTION_CODE", dr.Institute));
                        query_params.Add(new OracleParameter("PASSING_YEAR", dr.PassingYear));
                        query_params.Add(new OracleParameter("PASSING_GPA",  dr.GPA));
                        query_params.Add(new OracleParameter("PASSING_GRADE", dr.Grade));
                        query_params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        query_params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        DB.InsertRecord("AM_AGENT_EDU_HISTORY_T", query_params.ToArray(), command);
                        EDUCATION_ID++;
                    }

                    //Bank Details
                    string NextSerialNumber2 = "SELECT " + DBSyntax.NVL + "(MAX(SERIAL_NO),0)+1 FROM AM_AGENT_BANK_T ";
                    // Bank rows are numbered by SERIAL_NO of AM_AGENT_BANK_T, across the whole
                    // table, starting one past its highest value.
                    int SERIAL_NO = Convert.ToInt32(DB.ExecuteQuery(NextSerialNumber2, command).Rows[0][0].ToString());
                    foreach (CustomerApiAgentBankDetailDataModel dr in input.BankDetails)
                    {
                        // Only BankCode and AccountNumber are required; branch, IBAN and Active
                        // are written as given.
                        if (string.IsNullOrEmpty(dr.BankCode))
                            throw new CustomException("BankCode is required in BankDetails");
                        if (string.IsNullOrEmpty(dr.AccountNumber))
                            throw new CustomException("AccountNumber is required in BankDetails");
                        query_params = new List<OracleParameter>();
                        query_params.Add(new OracleParameter("ORG_ID", Org_id));
                        query_params.Add(new OracleParameter("AGENT_ID", AGENT_ID));
                        query_params.Add(new OracleParameter("SERIAL_NO", SERIAL_NO));
                        query_params.Add(new OracleParameter("BANK_CODE", dr.BankCode));
                        query_params.Add(new OracleParameter("BRANCH_CODE", dr.BankBranchCode));
                        query_params.Add(new OracleParameter("ACCOUNT_NO", dr.AccountNumber));
                        query_params.Add(new OracleParameter("IBAN", dr.IBAN));
                        query_params.Add(new OracleParameter("ACTIVE", dr.Active));
                        query_params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        query_params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        DB.InsertRecord("AM_AGENT_BANK_T", query_params.ToArray(), command);
                        SERIAL_NO++;
                    }

                    //Employee Detail
                    string NextSerialNumber3 = "SELECT " + DBSyntax.NVL + "(MAX(EMPLOYMENT_ID),0)+1 FROM AM_AGENT_EMP_HISTORY_T ";
                    int EMPLOYMENT_ID = Convert.ToInt32(DB.ExecuteQuery(NextSerialNumber3, command).Rows[0][0].ToString());
                    foreach (CustomerApiAgentEmploymentDetailDataModel dr in input.EmploymentDetails)
                    {
                        if (string.IsNullOrEmpty(dr.EmployerName))
                            throw new CustomException("EmployerName is required in EmploymentDetails");
                        if (string.IsNullOrEmpty(dr.Designation))
                            throw new CustomException("Designation is required in EmploymentDetails");
                        // FromDate is required for each employment. ToDate is optional and, like
                        // the CNIC expiry, its parameter is omitted when empty.
                        if (string.IsNullOrEmpty(dr.FromDate))
                            throw new CustomException("FromDate is required (valid format is dd/mm/yyyy) in EmploymentDetails");
                        query_params = new List<OracleParameter>();
                        query_params.Add(new OracleParameter("ORG_ID", Org_id));
                        query_params.Add(new OracleParameter("AGENT_ID", AGENT_ID));
                        query_params.Add(new OracleParameter("EMPLOYMENT_ID", EMPLOYMENT_ID));
                        query_params.Add(new OracleParameter("EMPLOYER_NAME", dr.EmployerName));
                        query_params.Add(new OracleParameter("DESIGNATION", dr.Designation));
                        if (!string.IsNullOrEmpty(dr.FromDate))
                            query_params.Add(new OracleParameter("FROM_DATE", dr.FromDate.ToDateTime("dd/MM/yyyy")));
                        if (!string.IsNullOrEmpty(dr.ToDate))
                            query_params.Add(new OracleParameter("TO_DATE", dr.ToDate.ToDateTime("dd/MM/yyyy")));
                        query_params.Add(new OracleParameter("REASON_OF_LEAVING", dr.ReasonOfLeaving));
                        query_params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        query_params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        DB.InsertRecord("AM_AGENT_EMP_HISTORY_T", query_params.ToArray(), command);
                        EMPLOYMENT_ID++;
                    }

                    //Address Detail
                    string NextSerialNumber4 = "SELECT " + DBSyntax.NVL + "(MAX(SERIAL_NO),0)+1 FROM ENTITY_ADDRESS_T ";
                    // Address rows take SERIAL_NO from ENTITY_ADDRESS_T, a table keyed by entity
                    // type and code, so numbering runs across all its rows, not only this agent's.
                    int srno = Convert.ToInt32(DB.ExecuteQuery(NextSerialNumber4, command).Rows[0][0].ToString());
                    foreach (CustomerApiAgentAddressDetailDataModel dr in input.AddressDetails)
                    {
                        // AddressType 0 counts as missing, and the other five fields must be
                        // non-empty strings.
                        if (dr.AddressType == 0)
                            throw new CustomException("AddressType is required in AddressDetails");
                        if (string.IsNullOrEmpty(dr.Address1))
                            throw new CustomException("Address1 is required in AddressDetails");
                        if (string.IsNullOrEmpty(dr.CountryCode))
                            throw new CustomException("CountryCode is required in AddressDetails");
                        if (string.IsNullOrEmpty(dr.StateCode))
                            throw new CustomException("StateCode is required in AddressDetails");
                        if (string.IsNullOrEmpty(dr.CityCode))
                            throw new CustomException("CityCode is required in AddressDetails");
                        if (string.IsNullOrEmpty(dr.PhoneMobile))
                            throw new CustomException("PhoneMobile is required in AddressDetails");
                        // Any EntityCode sent by the caller is replaced by the new AGENT_ID, which
                        // links the address to this agent. ENTITY_TYPE is still taken from the
                        // request as sent.
                        dr.EntityCode = AGENT_ID.ToString();
                        query_params = new List<OracleParameter>();
                        query_params.Add(new OracleParameter("ORG_ID", Org_id));
                        query_params.Add(new OracleParameter("SERIAL_NO", srno));
                        query_params.Add(new OracleParameter("ENTITY_TYPE", dr.EntityType));
                        query_params.Add(new OracleParameter("ENTITY_CODE", dr.EntityCode));
                        query_params.Add(new OracleParameter("ADDRESS_TYPE", dr.AddressType));
                        query_params.Add(new OracleParameter("ADDRESS1", dr.Address1));
                        query_params.Add(new OracleParameter("ADDRESS2", dr.Address2));
                        query_params.Add(new OracleParameter("CITY_CODE", dr.CityCode));
                        query_params.Add(new OracleParameter("STATE_CODE", dr.StateCode));
                        query_params.Add(new OracleParameter("COUNTRY_CODE", dr.CountryCode));
                        query_params.Add(new OracleParameter("ZIP_CODE", dr.PostalCode));
                        query_params.Add(new OracleParameter("PHONE1", dr.Phone1));
                        query_params.Add(new OracleParameter("PHONE2", dr.Phone2));
                        query_params.Add(new OracleParameter("FAX1", dr.Fax1));
                        query_params.Add(new OracleParameter("FAX2", dr.Fax2));
                        query_params.Add(new OracleParameter("WEBSITE", dr.Website));
                        query_params.Add(new OracleParameter("MOBILE_PHONE", dr.PhoneMobile));
                        query_params.Add(new OracleParameter("HOME_PHONE", dr.PhoneHome));
                        query_params.Add(new OracleParameter("OFFICE_PHONE", dr.PhoneOffice));
                        query_params.Add(new OracleParameter("HOUSE_NO", dr.HouseNo));
                        query_params.Add(new OracleParameter("UNIT_NO", dr.UnitNo));
                        query_params.Add(new OracleParameter("BUILDING", dr.Building));
                        query_params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        query_params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        DB.InsertRecord("ENTITY_ADDRESS_T", query_params.ToArray(), command);
                        srno++;
                    }
                });
                // The body runs here; status is marked "success" only if this call returns without
                // throwing.
                ZealTranObj.ExecuteTransaction(TranBody);
                outputData.status = "success";
            }
            catch (CustomException ex)
            {
                // Validation failures reach the caller with their own message.
                LogHelper.WriteError(ex);
                outputData.status_code = "002";
                outputData.message = ex.Message;
            }
            catch (Exception ex)
            {
                // Other failures, such as a null detail list, also get code "002", but the message
                // comes from PelnoLor.GetGeneralErrorMessage rather than from the raw exception
                // text.
                LogHelper.WriteError(ex);
                outputData.status_code = "002";
                outputData.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            return outputData;
        }
        #endregion

        #region Attachment Service
        /// <summary>
        /// Returns every saved attachment of the document found for input.PMDNo with its
        /// descriptions and, when the file is on disk, its name, extension and full contents.
        /// </summary>
        public Object GetPMDDocuments(CustomerApiAttachmentInputDataModel input)
        {
            CustomerApiAttachmentOutputDataModel outputData = new CustomerApiAttachmentOutputDataModel();
            List<CustomerApiAttachmentDataModel> lstData = new List<CustomerApiAttachmentDataModel>();
            try
            {
                // Checked first, so a missing body is reported as invalid JSON before PMDNo is
                // read.
                if (input == null)
                    throw new CustomException("Not a valid json Input");
                if (string.IsNullOrEmpty(input.PMDNo))
                    throw new CustomException("PMDNo parameter not found");
                // Each single quote is doubled, so the number stays inside the quoted literals of
                // the query text.
                string pmdNo = input.PMDNo.Replace("'", "''");
                StringBuilder query = new StringBuilder("select * from IL_DOC_HEADER_T ");
                // The number may match either DOC_REFERENCE_NO or MASTER_REF_NO.
                query.Append(" where ((DOC_REFERENCE_NO='").Append(pmdNo).Append("') or (MASTER_REF_NO='").Append(pmdNo).Append("')) ");
                // A null REVISED_TAG counts as 'N', so only documents not marked revised pass.
                query.Append(" and ").Append(DBSyntax.NVL).Append("(REVISED_TAG,'N') ='N' ");
                // Type 'P' always qualifies. Type 'Q' qualifies only when CONVERT_TAG is null or
                // 'N' and SUBMIT_TAG is 'Y'. In both cases ENDORSEMENT_NO must be 0.
                query.Append(" and ((DOCUMENT_TYPE='P') or (DOCUMENT_TYPE='Q' and ").Append(DBSyntax.NVL).Append("(CONVERT_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUBMIT_TAG,'N')='Y')) and ENDORSEMENT_NO=0 ");
                DataTable dt = DB.ExecuteQuery(query.ToString());
                if (dt.Rows.Count > 0)
                {
                    // Only the first matching row is used. The query sets no order, so which of
                    // several matches comes first is left to the database.
                    DataRow dr = dt.Rows[0];
                    DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS();
                    // Only key fields are copied from the row. The header is then replaced by the
                    // object GetDocObj returns for its ReferenceKey, RecordType and DocType, and
                    // that object is what the attachment and path lookups receive.
                    docHeader = DocHeaderUtilityILAS.FillPKOnlyFromRow(dr, docHeader);
                    docHeader = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey, docHeader.RecordType, docHeader.DocType);
                    DataTable dtAttachments = new ProposalEntryService().GetSavedAttachments(docHeader, true);
                    if (dtAttachments.Rows.Count > 0)
                    {
                        foreach (DataRow data in dtAttachments.Rows)
                        {
                            // FILE_PATH holds the stored file name. UploadService first gives the
                            // main upload path for that name and header, and GetOriginalPath then
                            // resolves the file's full path from it.
                            string fileName = data["FILE_PATH"].ToString();
                            string path = UploadService.GetOriginalPath(UploadService.GetMainUploadPath(docHeader, fileName), fileName, docHeader);
                            CustomerApiAttachmentDataModel temp = new CustomerApiAttachmentDataModel();
                            // Convert.ToInt32 throws on a DBNull ATTACHMENT_CODE, which ends the
                            // whole call with code "003".
                            temp.SerialNo = Convert.ToInt32(data["ATTACHMENT_CODE"]);
                            temp.AttachmentType = data["Attachment_Description"].ToString();
                            temp.Description = data["ATTACHMENT_DESC"].ToString();
                            temp.DocumentFor = data["DocForDescription"].ToString();
                            // A file missing from disk does not drop the entry; it is still
                            // returned with its descriptions but without a file name, extension or
                            // bytes.
                            if (File.Exists(path))
                            {
                                temp.FIleName = Path.GetFileName(path);
                                temp.FileExtension = Path.GetExtension(path);
                                // The whole file is read into memory, so the response carries the
                                // contents of every attachment at once.
                                temp.FileBytes = File.ReadAllBytes(path);
                            }
                            lstData.Add(temp);
                        }
                        if (lstData.Count == 0)
                            throw new CustomException("No Attachments Found with Customer Access Yes");
                        // On success the output object is replaced. On failure the initial empty
                        // object receives the code and message, so its data stays unset.
                        outputData = new CustomerApiAttachmentOutputDataModel()
                        {
                            message = "Documents generated successfully",
                            status_code = "000",
                            status = "success",
                            data = lstData.ToArray()
                        };
                    }
                    else
                        throw new CustomException("No Attachments Found with Customer Access Yes");
                }
                else
                    throw new CustomException("Document Not Found");
            }
            catch (CustomException ex)
            {
                // Not-found and input errors return code "002" with their own message, and any
                // other exception returns "003".
                LogHelper.WriteError(ex);
                outputData.status_code = "002";
                outputData.message = ex.Message;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                outputData.status_code = "003";
                outputData.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            return outputData;
        }
        /// <summary>
        /// Uses the same lookup and checks as GetPMDDocuments but the V2 models: it returns
        /// attachment details with file name and extension and never reads file contents.
        /// </summary>
        public Object GetPMDDocumentsV2(CustomerApiAttachmentInputDataModel input)
        {
            CustomerApiAttachmentOutputDataModelV2 outputData = new CustomerApiAttachmentOutputDataModelV2();
            List<CustomerApiAttachmentDataModelV2> lstData = new List<CustomerApiAttachmentDataModelV2>();
            try
            {
                if (input == null)
                    throw new CustomException("Not a valid json Input");
                if (string.IsNullOrEmpty(input.PMDNo))
                    throw new CustomException("PMDNo parameter not found");
                string pmdNo = input.PMDNo.Replace("'", "''");
                StringBuilder query = new StringBuilder("select * from IL_DOC_HEADER_T ");
                query.Append(" where ((DOC_REFERENCE_NO='").Append(pmdNo).Append("') or (MASTER_REF_NO='").Append(pmdNo).Append("')) ");
                query.Append(" and ").Append(DBSyntax.NVL).Append("(REVISED_TAG,'N') ='N' ");
                query.Append(" and ((DOCUMENT_TYPE='P') or (DOCUMENT_TYPE='Q' and ").Append(DBSyntax.NVL).Append("(CONVERT_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUBMIT_TAG,'N')='Y')) and ENDORSEMENT_NO=0 ");
                DataTable dt = DB.ExecuteQuery(query.ToString());
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS();
                    docHeader = DocHeaderUtilityILAS.FillPKOnlyFromRow(dr, docHeader);
                    docHeader = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey, docHeader.RecordType, docHeader.DocType);
                    DataTable dtAttachments = new ProposalEntryService().GetSavedAttachments(docHeader, true);
                    if (dtAttachments.Rows.Count > 0)
                    {
                        foreach (DataRow data in dtAttachments.Rows)
                        {
                            string fileName = data["FILE_PATH"].ToString();
                            string path = UploadService.GetOriginalPath(UploadService.GetMainUploadPath(docHeader, fileName), fileName, docHeader);
                            CustomerApiAttachmentDataModelV2 temp = new CustomerApiAttachmentDataModelV2();
                            temp.SerialNo = Convert.ToInt32(data["ATTACHMENT_CODE"]);
                            temp.AttachmentType = data["Attachment_Description"].ToString();
                            temp.Description = data["ATTACHMENT_DESC"].ToString();
                            temp.DocumentFor = data["DocForDescription"].ToString();
                            // Existence is still checked, so a missing file leaves name and
                            // extension unset while the entry stays in the list.
                            if (File.Exists(path))
                            {
                                temp.FIleName = Path.GetFileName(path);
                                temp.FileExtension = Path.GetExtension(path);
                            }
                            lstData.Add(temp);
                        }
                        if (lstData.Count == 0)
                            throw new CustomException("No Attachments Found with Customer Access Yes");
                        outputData = new CustomerApiAttachmentOutputDataModelV2()
                        {
                            message = "Documents generated successfully",
                            status_code = "000",
                            status = "success",
                            data = lstData.ToArray()
                        };
                    }
                    else
                        throw new CustomException("No Attachments Found with Customer Access Yes");
                }
                else
                    throw new CustomException("Document Not Found");
            }
            catch (CustomException ex)
            {
                LogHelper.WriteError(ex);
                outputData.status_code = "002";
                outputData.message = ex.Message;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                outputData.status_code = "003";
                outputData.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            return outputData;
        }
        /// <summary>
        /// Uses the same document lookup but returns only file contents, one entry per attachment
        /// row, with no descriptions or serial numbers.
        /// </summary>
        public Object DownloadPMDDocuments(CustomerApiAttachmentInputDataModel input)
        {
            CustomerApiAttachmentDownloadOutputDataModel outputData = new CustomerApiAttachmentDownloadOutputDataModel();
            List<CustomerApiAttachmentDownloadDataModel> lstData = new List<CustomerApiAttachmentDownloadDataModel>();
            try
            {
                if (input == null)
                    throw new CustomException("Not a valid json Input");
                if (string.IsNullOrEmpty(input.PMDNo))
                    throw new CustomException("PMDNo parameter not found");
                string pmdNo = input.PMDNo.Replace("'", "''");
                StringBuilder query = new StringBuilder("select * from IL_DOC_HEADER_T ");
                query.Append(" where ((DOC_REFERENCE_NO='").Append(pmdNo).Append("') or (MASTER_REF_NO='").Append(pmdNo).Append("')) ");
                query.Append(" and ").Append(DBSyntax.NVL).Append("(REVISED_TAG,'N') ='N' ");
                query.Append(" and ((DOCUMENT_TYPE='P') or (DOCUMENT_TYPE='Q' and ").Append(DBSyntax.NVL).Append("(CONVERT_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUBMIT_TAG,'N')='Y')) and ENDORSEMENT_NO=0 ");
                DataTable dt = DB.ExecuteQuery(query.ToString());
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS();
                    docHeader = DocHeaderUtilityILAS.FillPKOnlyFromRow(dr, docHeader);
                    docHeader = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey, docHeader.RecordType, docHeader.DocType);
                    // The caller's SerialNo is set on the header before GetSavedAttachments is
                    // called. This is the only difference from the listing methods in how
                    // attachments are fetched.
                    docHeader.SerialNo = input.SerialNo;
                    DataTable dtAttachments = new ProposalEntryService().GetSavedAttachments(docHeader, true);
                    if (dtAttachments.Rows.Count > 0)
                    {
                        foreach (DataRow data in dtAttachments.Rows)
                        {
                            string fileName = data["FILE_PATH"].ToString();
                            string path = UploadService.GetOriginalPath(UploadService.GetMainUploadPath(docHeader, fileName), fileName, docHeader);
                            CustomerApiAttachmentDownloadDataModel temp = new CustomerApiAttachmentDownloadDataModel();
                            // An attachment whose file is missing still yields an entry, with
                            // FileBytes left unset, so entries stay one-to-one and in order with
                            // the attachment rows.
                            if (File.Exists(path))
                            {
                                temp.FileBytes = File.ReadAllBytes(path);
                            }
                            lstData.Add(temp);
                        }
                        if (lstData.Count == 0)
                            throw new CustomException("No Attachments Found with Customer Access Yes");
                        outputData = new CustomerApiAttachmentDownloadOutputDataModel()
                        {
                            message = "Documents generated successfully",
                            status_code = "000",
                            status = "success",
                            data = lstData.ToArray()
                        };
                    }
                    else
                        throw new CustomException("No Attachments Found with Customer Access Yes");
                }
                else
                    throw new CustomException("Document Not Found");
            }
            catch (CustomException ex)
            {
                LogHelper.WriteError(ex);
                outputData.status_code = "002";
                outputData.message = ex.Message;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                outputData.status_code = "003";
                outputData.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            return outputData;
        }
        #endregion
    }
}
