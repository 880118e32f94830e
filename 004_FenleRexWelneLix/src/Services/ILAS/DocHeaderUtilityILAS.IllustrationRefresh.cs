/*
 * Revises, refreshes and rolls back illustration documents tied to ILAS document headers, and
 * copies illustration data back into proposals. Overloads that take no OracleCommand open a
 * TransactionHandler transaction and call their command-taking counterparts inside it. The
 * alteration wrappers and the POS update also call IllustrationService outside that transaction.
 * Command-taking methods reload the header from the main table through GetDocObj before building a
 * PostingDataModel for IllustrationHeaderUtility. Small lookup methods query related tables with
 * the header's GetWhereParams. The personal-info methods write illustration fields into the client
 * tables and the header, all under one command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FenleRex.WelneLix.CalvoVio;
using System.Data.OleDb;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Reloads the header, builds posting data that carries both the reloaded header and its
        /// current illustration with ReviseQuotation set, creates a new illustration document from
        /// it, and hands that new illustration to ReviseIllustrationFromAlterationAfter under the
        /// same command.
        /// </summary>
        public static IllustrationHeaderDataModel ReviseIllustrationFromAlteration(DocumentHeaderModelILAS model,OracleCommand command)
        {
            // The check comes before the reload because DocType is one of the keys GetDocObj uses;
            // a missing value throws a plain Exception, not a CustomException.
            if (String.IsNullOrEmpty(model.DocType)) throw new Exception("DOC_TYPE not set");

            // Reassigning model drops the caller's in-memory values, so only ReferenceKey and
            // DocType from the argument matter and every later step uses the stored record with
            // type "O".
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command, false, true); //load from main table
            IllustrationHeaderDataModel IllustrationObject = model.GetIllustration(command);
          

            PostingDataModel postingDataObj = new PostingDataModel();
            postingDataObj.ORG_ID = model.OrgId;
            postingDataObj.BRANCH_ID = model.BranchId;
            // REF_NO here comes from BaseDocNo of the reloaded header, while RollbackIllustration
            // takes it from RefNo.
            postingDataObj.REF_NO = model.BaseDocNo;
            postingDataObj.DOC_TYPE = model.DocType;

            postingDataObj.ReviseQuotation = true;
            postingDataObj.PostingDocILAS = model;
            postingDataObj.PostingDocIllustration = IllustrationObject;

            // CreateDocument gets the existing illustration and the header together through
            // postingDataObj, so the new document is built from both under the caller's command.
            IllustrationHeaderDataModel NewIllustraion = (new IllustrationHeaderUtility()).CreateDocument(postingDataObj, command);

            return ReviseIllustrationFromAlterationAfter(model, NewIllustraion, command);

        }
        /// <summary>
        /// Same reload as the revise path, but with no DocType check and no new document: the
        /// illustration already stored for the header goes straight to
        /// ReviseIllustrationFromAlterationAfter.
        /// </summary>
        public static IllustrationHeaderDataModel RefreshIllustrationFromAlteration(DocumentHeaderModelILAS model, OracleCommand command)
        {
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command, false, true); //load from main table
            IllustrationHeaderDataModel IllustrationObject = model.GetIllustration(command);

            return ReviseIllustrationFromAlterationAfter(model, IllustrationObject, command);

        }
        /// <summary>
        /// Opens a transaction and delegates to the command-taking overload, forwarding
        /// NewSubProductCode unchanged (0 by default); doc is set inside the lambda, so it stays
        /// null if the lambda never assigns it.
        /// </summary>
        public static IllustrationHeaderDataModel ReviseIllustrationFromProposal(DocumentHeaderModelILAS model,int NewSubProductCode=0)
        {
            IllustrationHeaderDataModel doc = null;
            (new TransactionHandler()).ExecuteTransaction((OracleCommand command) =>
            {
                doc = ReviseIllustrationFromProposal(model, command, NewSubProductCode); 

            });
            return doc;
        }
        /// <summary>
        /// GenerateIllustrationDataForAlteration runs only after ExecuteTransaction returns, so
        /// generating the illustration data is not part of the transaction that created the revised
        /// document.
        /// </summary>
        public static IllustrationHeaderDataModel ReviseIllustrationFromAlteration(DocumentHeaderModelILAS model)
        {
            IllustrationHeaderDataModel doc = null;
            (new TransactionHandler()).ExecuteTransaction((OracleCommand command) =>
            {
                doc = ReviseIllustrationFromAlteration(model, command);

            });

            new IllustrationService().GenerateIllustrationDataForAlteration(doc);


            return doc;
        }

        /// <summary>
        /// Mirrors the alteration wrapper above, but with the refresh path, so no new illustration
        /// document is created before the data generation step.
        /// </summary>
        public static IllustrationHeaderDataModel RefreshIllustrationFromAlteration(DocumentHeaderModelILAS model)
        {
            IllustrationHeaderDataModel doc = null;
            (new TransactionHandler()).ExecuteTransaction((OracleCommand command) =>
            {
                doc = RefreshIllustrationFromAlteration(model, command);

            });

            new IllustrationService().GenerateIllustrationDataForAlteration(doc);


            return doc;
        }

        /// <summary>
        /// Sends the document SMS and email inside a transaction; OtherLangTag is passed through
        /// and defaults to "N".
        /// </summary>
        public static void SendMessage(DocumentHeaderModelILAS model,string message, string OtherLangTag = "N")
        {
            (new TransactionHandler()).ExecuteTransaction((OracleCommand command) =>
            {
                DocMessagingService.SendDocSMSAndEmailGeneral(model, message, OtherLangTag, command);

            });
           
        }
        /// <summary>
        /// Fetches the header's illustration with the document type forced to "Q", fills posting
        /// data with its org, branch and RefNo, and returns what RollbackIllustrationDocument
        /// produces, all within one transaction.
        /// </summary>
        public static IllustrationHeaderDataModel RollbackIllustration(DocumentHeaderModelILAS model)
        {
            IllustrationHeaderDataModel IllustrationObject = null; ;
            (new TransactionHandler()).ExecuteTransaction((OracleCommand command) =>
            {
                PostingDataModel postingDataObj = new PostingDataModel();
                PostingDataModel postingDataObjOld = new PostingDataModel();
       
                // This assignment changes the caller's object and stays after the method returns;
                // GetIllustration on the next line runs with DocType "Q".
                model.DocType = "Q";
               

                IllustrationHeaderDataModel illustrationObjectOld = model.GetIllustration(command);
             
                postingDataObjOld.PostingDocIllustration = illustrationObjectOld;
                postingDataObjOld.ORG_ID = model.OrgId;
                postingDataObjOld.BRANCH_ID = model.BranchId;
              
                postingDataObjOld.REF_NO = model.RefNo;

                IllustrationObject = IllustrationHeaderUtility.RollbackIllustrationDocument(postingDataObjOld, command);
               
                


            });
            return IllustrationObject;
        }

        /// <summary>
        /// Finds the proposal-type header row for the org, branch and reference number, takes its
        /// key fields, and reloads the full header through GetDocObj under the same command.
        /// </summary>
        public static DocumentHeaderModelILAS GetProposalFromIllustration(int OrgId, int BranchId, string RefNo, OracleCommand command)
        {
            OracleParameter[] aParams = new OracleParameter[] {
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("BRANCH_ID",BranchId),
                new OracleParameter("DOCUMENT_TYPE",ProjectGlobalValues.DOC_TYPE_PROPOSAL),
                new OracleParameter("DOC_REFERENCE_NO",RefNo)
            };

            // The WHERE clause is built from the same parameter array that is bound below, so the
            // clause and the bind values cannot drift apart.
            string selectQuery = "select * from IL_DOC_HEADER_T " + DB.GetWhereFromParam(aParams);
            DataRow dr;
            DataTable dtResult;
            DocumentHeaderModelILAS modelResult = new DocumentHeaderModelILAS();

            dtResult = DB.ExecuteQuery(selectQuery, aParams, command);
            if (dtResult.Rows.Count > 0)
            {
                // Only the first row is used when several match.
                dr = dtResult.Rows[0];
                modelResult = FillPKOnlyFromRow(dr, modelResult, command);
            }
            // When no row matched, GetDocObj is still called, with the key fields of the freshly
            // constructed DocumentHeaderModelILAS.
            modelResult = GetDocObj(modelResult.ReferenceKey, modelResult.RecordType, modelResult.DocType, command, false, true); //load from main table

            return modelResult;
        }

        /// <summary>
        /// True when at least one GLAS_DOC_EXPENSE_MARGIN_T row matches the header's key
        /// parameters; only row existence is checked, not the values.
        /// </summary>
        public static bool IsWakalaFeesFound(DocumentHeaderModelILAS docHeader,OracleCommand command)
        {
            string Query = "select 'y' from GLAS_DOC_EXPENSE_MARGIN_T " + DB.GetWhereFromParam(docHeader.GetWhereParams);

            return DB.ExecuteQuery(Query, docHeader.GetWhereParams, command).Rows.Count > 0;

        }
        /// <summary>
        /// Same existence test against IL_DOC_AGENT, keyed by the header's where parameters.
        /// </summary>
        public static bool IsAgentFound(DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            string Query = "select 'y' from IL_DOC_AGENT " + DB.GetWhereFromParam(docHeader.GetWhereParams);

            return DB.ExecuteQuery(Query, docHeader.GetWhereParams, command).Rows.Count > 0;

        }
        /// <summary>
        /// NVL is applied to each amount and again to the sum, so a document with no charge rows
        /// yields 0 rather than null. The result is true only when the total is non-zero, for
        /// example amounts 50 and -50 sum to 0 and give false.
        /// </summary>
        public static bool IsChargesFound(DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            string Query = "select " + DBSyntax.NVL + "(sum(" + DBSyntax.NVL + "(CHARGES_AMOUNT,0)),0) from GLAS_DOC_CHARGES_T " + DB.GetWhereFromParam(docHeader.GetWhereParams);

            DataTable dt = DB.ExecuteQuery(Query, docHeader.GetWhereParams, command);
            // The DBNull test covers a null first cell before the value is converted to double.
            return dt.Rows.Count>0 && dt.Rows[0][0] != DBNull.Value && Convert.ToDouble(dt.Rows[0][0].ToString()) != 0;

        }
        /// <summary>
        /// Throws when the header row for this document is marked CONVERT_PROPOSAL='Y' and also has
        /// a CONVERTED_POLICY_NO, and returns quietly otherwise. A row with 'Y' but no policy
        /// number passes.
        /// </summary>
        public static void CheckForAlreadyConverted(DocumentHeaderModelILAS OldDocObj, OracleCommand command)
        {
           
                // The extra conditions are appended with " and ", which relies on
                // GetWhereFromParam having already emitted the WHERE clause for the key
                // parameters.
                string QueryChk = "select 'y' from IL_DOC_HEADER_T " + DB.GetWhereFromParam(OldDocObj.GetWhereParams) + " and CONVERT_PROPOSAL='Y' and CONVERTED_POLICY_NO is not null ";

                DataTable dtChk = DB.ExecuteQuery(QueryChk, OldDocObj.GetWhereParams, command);
                if (dtChk.Rows.Count > 0)
                    throw new CustomException(" Quotation Already Converted to Policy ");
            
        }
        /// <summary>
        /// Builds an illustration key from the record, turning DOCUMENT_YEAR, APPLICATION_ID and
        /// ISSUE_COUNT into strings. It then runs POS illustration generation and afterwards
        /// updates the proposal inside a new transaction through the command-taking overload.
        /// </summary>
        public static void UpdateProposalFromIllustration(IllustrationDataModel record)
        {
            UnderwritingEntryService UWService = new UnderwritingEntryService();
            IllustrationService IlustrationService = new IllustrationService();

            IllustrationHeaderDataModel  Illustration = new IllustrationHeaderDataModel()
            {
                OrgId = record.ORG_ID,
                BranchId = record.BRANCH_ID,
                MainProductCode = record.MAIN_PRODUCT_CODE,
                SubProductCode = record.SUB_PRODUCT_CODE,
                DocNo = record.DOCUMENT_NO,
                DocYear = record.DOCUMENT_YEAR.ToString(),
                ApplicationId = record.APPLICATION_ID.ToString(),
                IssueCount = record.ISSUE_COUNT.ToString()
            };

            // This runs before the transaction opens and outside it, so the proposal update below
            // is committed separately from the generation step.
            IlustrationService.GenerateIllustrationDataForPOS(record);

            (new TransactionHandler()).ExecuteTransaction((OracleCommand command) =>
            {
                UpdateProposalFromIllustration(Illustration, command);

            });


        }
        public static void RefreshRidersAndFunds(DocumentHeaderModelILAS FromDoc, DocumentHeaderModelILAS ToDoc,OracleCommand command)
        {

            DB.DeleteRecord("TK_ILL_DOC_FUNDS", ToDoc.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_DOC_LOADING", ToDoc.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_DOC_RIDERS", ToDoc.GetWhereParams, command);

            // The same ignored-column list is reused for all three table copies.
            PostingDataModel postingDataObj = new PostingDataModel(); //alot of unnecessary stuff but only to get list of columns ignored that we properties automatically

            List<string> IgnoredColumns = GetIgnoredColumns(postingDataObj);

            // All three copies run under the caller's command, so they share whatever transaction
            // the caller holds.
            CopyRecordInternal("TK_ILL_DOC_FUNDS", postingDataObj, IgnoredColumns, FromDoc, ToDoc, command);
            CopyRecordInternal("TK_ILL_DOC_RIDERS", postingDataObj, IgnoredColumns, FromDoc, ToDoc, command);
            CopyRecordInternal("TK_ILL_DOC_LOADING", postingDataObj, IgnoredColumns, FromDoc, ToDoc, command);

            StringBuilder SQL = new StringBuilder(" delete from TK_ILL_DOC_RIDERS ").Append(DB.GetWhereFromParam(ToDoc.GetWhereParams))
                .Append(" and ENDORSEMENT_TAG='D' ");
            DB.ExecuteDML(SQL.ToString(), ToDoc.GetWhereParams, command);





            return;
        }

        /// <summary>
        /// Updates the proposal's IL_DOC_CLIENT_T row for its ClientCode. Name, gender, title and
        /// age are always written, even when null or empty. The other fields are written only when
        /// present (non-empty strings, non-zero height), so absent values leave existing column
        /// data unchanged.
        /// </summary>
        static void UpdateMemberPersonalInfoInDocClient(PersonalInfoDataModel PersonalInfo, DocumentHeaderModelILAS proposal, OracleCommand command)
        {
            List<OracleParameter> columns = new List<OracleParameter>();
            // FullName is not set by UpdateMemberPersonalInfoFromIllustration, so what reaches
            // CLIENT_DESC depends on how PersonalInfoDataModel supplies it.
            columns.Add(new OracleParameter("CLIENT_DESC", PersonalInfo.FullName));
            columns.Add(new OracleParameter("FIRST_NAME", PersonalInfo.FirstName));
            columns.Add(new OracleParameter("GENDER", PersonalInfo.Gender));
            columns.Add(new OracleParameter("TITLE", PersonalInfo.TitleCode));
            columns.Add(new OracleParameter("AGE", PersonalInfo.Age));
            if (!string.IsNullOrEmpty(PersonalInfo.MiddleName))
                columns.Add(new OracleParameter("MIDDLE_NAME", PersonalInfo.MiddleName));
            if (!string.IsNullOrEmpty(PersonalInfo.LastName))
                columns.Add(new OracleParameter("LAST_NAME", PersonalInfo.LastName));
            if (PersonalInfo.Height != 0)
                columns.Add(new OracleParameter("HEIGHT", PersonalInfo.Height));
            if (!string.IsNullOrEmpty(PersonalInfo.HeightScale))
                columns.Add(new OracleParameter("HEIGHT_SCALE", PersonalInfo.HeightScale));
            if (!string.IsNullOrEmpty(PersonalInfo.Weight))
                columns.Add(new OracleParameter("WEIGHT", PersonalInfo.Weight));
            if (!string.IsNullOrEmpty(PersonalInfo.WeightScale))
                columns.Add(new OracleParameter("WEIGHT_SCALE", PersonalInfo.WeightScale));
            if (!string.IsNullOrEmpty(PersonalInfo.FatherName))
                columns.Add(new OracleParameter("FATHER_NAME", PersonalInfo.FatherName));
            // Dates are parsed with the dd/MM/yyyy pattern, so "05/03/1990" is stored as 5 March
            // 1990.
            if (!string.IsNullOrEmpty(PersonalInfo.DOB))
                columns.Add(new OracleParameter("DOB",  PersonalInfo.DOB.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.CNICNo))
                columns.Add(new OracleParameter("CNIC_NO", PersonalInfo.CNICNo));
            if (!string.IsNullOrEmpty(PersonalInfo.CNICIssueDate))
                columns.Add(new OracleParameter("CNIC_ISSUE_DATE", PersonalInfo.CNICIssueDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.CNICExpiryDate))
                columns.Add(new OracleParameter("CNIC_EXPIRY_DATE", PersonalInfo.CNICExpiryDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICIssueDate))
                columns.Add(new OracleParameter("FATHER_CNIC_ISSUE_DATE", PersonalInfo.FatherCNICIssueDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICExpiryDate))
                columns.Add(new OracleParameter("FATHER_CNIC_EXPIRY_DATE", PersonalInfo.FatherCNICExpiryDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICIssueDate))
                columns.Add(new OracleParameter("SPOUSE_CNIC_ISSUE_DATE", PersonalInfo.SpouseCNICIssueDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICExpiryDate))
                columns.Add(new OracleParameter("SPOUSE_CNIC_EXPIRY_DATE", PersonalInfo.SpouseCNICExpiryDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICNo))
                columns.Add(new OracleParameter("FATHER_CNIC_NO", PersonalInfo.FatherCNICNo));
            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICNo))
                columns.Add(new OracleParameter("SPOUSE_CNIC_NO", PersonalInfo.SpouseCNICNo));
            if (!string.IsNullOrEmpty(PersonalInfo.MaidenName))
                columns.Add(new OracleParameter("MAIDEN_NAME", PersonalInfo.MaidenName));

            if (!string.IsNullOrEmpty(PersonalInfo.PassportNo))
                columns.Add(new OracleParameter("PASSPORT_NO", PersonalInfo.PassportNo));

            if (!string.IsNullOrEmpty(PersonalInfo.NRPTag))
                columns.Add(new OracleParameter("NRP_TAG", PersonalInfo.NRPTag));

            // ToList copies the header's parameters into a new list, so adding CLIENT_CODE narrows
            // this update to one client without altering the header's own array.
            List<OracleParameter> wheres = proposal.GetWhereParams.ToList();
            wheres.Add(new OracleParameter("CLIENT_CODE", proposal.ClientCode));



            DB.UpdateRecord("IL_DOC_CLIENT_T", columns.ToArray(), wheres.ToArray(), command);
        }

        /// <summary>
        /// Updates IL_DOC_CLIENT_PERS_INFO_T with a wider field set than the client-table update.
        /// DOB is written unconditionally here, and numeric codes (nationality, dependents,
        /// religion) are skipped when 0, so zero counts as not supplied.
        /// </summary>
        static void UpdateMemberPersonalInfoInDocClientPersonalInfo(PersonalInfoDataModel PersonalInfo, DocumentHeaderModelILAS proposal, OracleCommand command)
        {
            List<OracleParameter> columns = new List<OracleParameter>();
            columns.Add(new OracleParameter("FIRST_NAME", PersonalInfo.FirstName));
            columns.Add(new OracleParameter("GENDER", PersonalInfo.Gender));
            columns.Add(new OracleParameter("TITLE", PersonalInfo.TitleCode));
            columns.Add(new OracleParameter("AGE", PersonalInfo.Age));
            // Unlike UpdateMemberPersonalInfoInDocClient, DOB is parsed and written even when
            // empty, so the caller must supply a dd/MM/yyyy value.
            columns.Add(new OracleParameter("DOB", PersonalInfo.DOB.ToDateTime("dd/MM/yyyy")));

            if (!string.IsNullOrEmpty(PersonalInfo.MiddleName))
                columns.Add(new OracleParameter("MIDDLE_NAME", PersonalInfo.MiddleName));
            if (!string.IsNullOrEmpty(PersonalInfo.LastName))
                columns.Add(new OracleParameter("LAST_NAME", PersonalInfo.LastName));

            if (!string.IsNullOrEmpty(PersonalInfo.CNICNo))
                columns.Add(new OracleParameter("CNIC_NO", PersonalInfo.CNICNo));
            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICNo))
                columns.Add(new OracleParameter("FATHER_CNIC_NO", PersonalInfo.FatherCNICNo));
            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICNo))
                columns.Add(new OracleParameter("SPOUSE_CNIC_NO", PersonalInfo.SpouseCNICNo));

            if (!string.IsNullOrEmpty(PersonalInfo.CNICIssueDate))
                columns.Add(new OracleParameter("CNIC_ISSUE_DATE", PersonalInfo.CNICIssueDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.CNICExpiryDate))
                columns.Add(new OracleParameter("CNIC_EXPIRY_DATE", PersonalInfo.CNICExpiryDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICIssueDate))
                columns.Add(new OracleParameter("FATHER_CNIC_ISSUE_DATE", PersonalInfo.FatherCNICIssueDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICExpiryDate))
                columns.Add(new OracleParameter("FATHER_CNIC_EXPIRY_DATE", PersonalInfo.FatherCNICExpiryDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICIssueDate))
                columns.Add(new OracleParameter("SPOUSE_CNIC_ISSUE_DATE", PersonalInfo.SpouseCNICIssueDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICExpiryDate))
                columns.Add(new OracleParameter("SPOUSE_CNIC_EXPIRY_DATE", PersonalInfo.SpouseCNICExpiryDate.ToDateTime("dd/MM/yyyy")));

            if (!string.IsNullOrEmpty(PersonalInfo.CountryOfBirth))
                columns.Add(new OracleParameter("COUNTRY_OF_BIRTH", PersonalInfo.CountryOfBirth));

            // A height of 0 is treated as missing and leaves the stored height as it is.
            if (PersonalInfo.Height != 0)
                columns.Add(new OracleParameter("HEIGHT", PersonalInfo.Height));
            if (!string.IsNullOrEmpty(PersonalInfo.HeightScale))
                columns.Add(new OracleParameter("HEIGHT_SCALE", PersonalInfo.HeightScale));
            if (!string.IsNullOrEmpty(PersonalInfo.Weight))
                columns.Add(new OracleParameter("WEIGHT", PersonalInfo.Weight));
            if (!string.IsNullOrEmpty(PersonalInfo.WeightScale))
                columns.Add(new OracleParameter("WEIGHT_SCALE", PersonalInfo.WeightScale));

            if (!string.IsNullOrEmpty(PersonalInfo.FatherName))
                columns.Add(new OracleParameter("FATHER_NAME", PersonalInfo.FatherName));

            if (!string.IsNullOrEmpty(PersonalInfo.MaidenName))
                columns.Add(new OracleParameter("MAIDEN_NAME", PersonalInfo.MaidenName));
            if (!string.IsNullOrEmpty(PersonalInfo.MotherName))
                columns.Add(new OracleParameter("MOTHER_NAME", PersonalInfo.MotherName));
            if (!string.IsNullOrEmpty(PersonalInfo.SpouseName))
                columns.Add(new OracleParameter("SPOUSE_NAME", PersonalInfo.SpouseName));

            if (!string.IsNullOrEmpty(PersonalInfo.MaritalStatus))
                columns.Add(new OracleParameter("MARITAL_STATUS", PersonalInfo.MaritalStatus));

            if (PersonalInfo.NationalityCode != 0)
                columns.Add(new OracleParameter("NATIONALITY_CODE", PersonalInfo.NationalityCode));

            if (PersonalInfo.NoOfDependents != 0)
                columns.Add(new OracleParameter("NO_OF_DEPENDENTS", PersonalInfo.NoOfDependents));

            if (!string.IsNullOrEmpty(PersonalInfo.PassportNo))
                columns.Add(new OracleParameter("PASSPORT_NO", PersonalInfo.PassportNo));

            if (!string.IsNullOrEmpty(PersonalInfo.PlaceOfBirth))
                columns.Add(new OracleParameter("PLACE_OF_BIRTH", PersonalInfo.PlaceOfBirth));

            if (PersonalInfo.ReligionCode != 0)
                columns.Add(new OracleParameter("RELIGION_CODE", PersonalInfo.ReligionCode));

           


            // The key is the proposal header's parameters plus CLIENT_CODE, the same key used for
            // the IL_DOC_CLIENT_T update.
            List<OracleParameter> wheres = proposal.GetWhereParams.ToList();
            wheres.Add(new OracleParameter("CLIENT_CODE", proposal.ClientCode));



            DB.UpdateRecord("IL_DOC_CLIENT_PERS_INFO_T", columns.ToArray(), wheres.ToArray(), command);
        }

        /// <summary>
        /// Copies eight main-member fields from the illustration into the proposal. It updates the
        /// personal-info table, then the client table, then the header, all under one command.
        /// Fields not set here keep their defaults and so are skipped by the conditional checks in
        /// the update methods.
        /// </summary>
        public static void UpdateMemberPersonalInfoFromIllustration(IllustrationHeaderDataModel illustration, DocumentHeaderModelILAS proposal, OracleCommand command)
        {
            var personalInfo = new PersonalInfoDataModel()
            {
                FirstName = illustration.Name1,
                MiddleName = illustration.MiddleName1,
                LastName = illustration.LastName1,
                CNICNo = illustration.CNICNo,
                Gender = illustration.Gender1,
                TitleCode = illustration.TitleCode,
                Age = illustration.Age1,
                DOB= illustration.DOB,
            };
            UpdateMemberPersonalInfoInDocClientPersonalInfo(personalInfo, proposal, command);
            UpdateMemberPersonalInfoInDocClient(personalInfo, proposal, command);
            // The argument order here is proposal first, then personal info, the reverse of the
            // two calls above.
            UpdateMemberPersonalInfoInDocHeader(proposal, personalInfo, command);
        }
    }
}
