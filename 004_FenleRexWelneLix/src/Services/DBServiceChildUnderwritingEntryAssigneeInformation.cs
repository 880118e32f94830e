/*
 * Checks assignee entries of an underwriting document and keeps the ASSIGNEE_TAG on its
 * IL_DOC_HEADER_T row in step. An insert or update needs an ASSIGNEE_CODE and an ASSIGNMENT_DATE
 * that falls within the policy term read from the document header. After both checks pass, the
 * header tag is set to Y. Deleting an assignee sets the tag to N. Each header update also records
 * the current user name and the value from GetSysdateObject on the same command.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildUnderwritingEntryAssigneeInformation : DBService
    {

        /// <summary>
        /// The order matters: the assignee check, then the date check, then the header update. A
        /// failed check throws before the header is touched.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var assignee = GetColumnValue(record, "ASSIGNEE_CODE");
            if (string.IsNullOrEmpty(assignee))
            {
                throw new CustomException("Please Select Assignee");
            }

            CheckDate(record, command);
            UpdateAssigneeTagOnHeader(record, command);
        }


        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var assignee = GetColumnValue(record, "ASSIGNEE_CODE");

            if (string.IsNullOrEmpty(assignee))
            {
                throw new CustomException("Please Select Assignee");
            }

            CheckDate(record, command);
            UpdateAssigneeTagOnHeader(record, command);
        }

        /// <summary>
        /// Runs after the row is removed and sets the header tag back to N.
        /// </summary>
        public override void AfterDelete(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            UpdateAssigneeTagNOnHeader(record, command);
        }


        /// <summary>
        /// The document key comes from the record through DocHeaderUtilityILAS. The header is
        /// matched with prm.GetWhereParamsWihoutIssueCountAndEndorsement.
        /// </summary>
        public void UpdateAssigneeTagOnHeader(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {

            DocumentHeaderModelILAS prm = DocHeaderUtilityILAS.GetDocObjForDBService(record);


            Oracle.ManagedDataAccess.Client.OracleParameter[] parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[]
                {
                new Oracle.ManagedDataAccess.Client.OracleParameter("ASSIGNEE_TAG", "Y"),
                new Oracle.ManagedDataAccess.Client.OracleParameter("LAST_UPDATED_BY",FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()),
                new Oracle.ManagedDataAccess.Client.OracleParameter("LAST_UPDATE_DATE",GetSysdateObject(command))

                };

            DB.UpdateRecord("IL_DOC_HEADER_T", parameters, prm.GetWhereParamsWihoutIssueCountAndEndorsement, command);


        }

        /// <summary>
        /// Mirrors UpdateAssigneeTagOnHeader, but writes N instead of Y.
        /// </summary>
        public void UpdateAssigneeTagNOnHeader(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {

            DocumentHeaderModelILAS prm = DocHeaderUtilityILAS.GetDocObjForDBService(record);


            Oracle.ManagedDataAccess.Client.OracleParameter[] parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[]
                {
                new Oracle.ManagedDataAccess.Client.OracleParameter("ASSIGNEE_TAG", "N"),
                new Oracle.ManagedDataAccess.Client.OracleParameter("LAST_UPDATED_BY",FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()),
                new Oracle.ManagedDataAccess.Client.OracleParameter("LAST_UPDATE_DATE",GetSysdateObject(command))

                };

            DB.UpdateRecord("IL_DOC_HEADER_T", parameters, prm.GetWhereParamsWihoutIssueCountAndEndorsement, command);


        }

        /// <summary>
        /// Loads the header from the document's ReferenceKey, RecordType and DocType to get
        /// CommDate and PolicyTerm. ASSIGNMENT_DATE must lie between CommDate and CommDate plus
        /// PolicyTerm years.
        /// </summary>
        public void CheckDate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);

            DocumentHeaderModelILAS DocMaster = new DocumentHeaderModelILAS();
            DocMaster = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType,docObj.DocType,null,false,true,false);

            var SysDate = GetColumnValue(record, "ASSIGNMENT_DATE");

            if (string.IsNullOrEmpty(SysDate))
            {
                throw new CustomException("Please Select Assignee Date");
            }

            // Both dates are parsed as dd/MM/yyyy. If a conversion yields no value, .Value throws
            // InvalidOperationException.
            DateTime date = ConversionExtensions.ToDateTime(SysDate, "dd/MM/yyyy").Value;
            DateTime CommDate = ConversionExtensions.ToDateTime(DocMaster.CommDate, "dd/MM/yyyy").Value;
            DateTime ExpiryDate = CommDate.AddYears(DocMaster.PolicyTerm);

            // Both end dates are accepted. For example, with CommDate 15/03/2020 and a term of 10,
            // the allowed range runs from 15/03/2020 to 15/03/2030, and 16/03/2030 is rejected.
            if (date < CommDate || date > ExpiryDate)
            {
                throw new CustomException("Assignee Date must be in between Expiry and Commencement Date");
            }


        }




    }
}
