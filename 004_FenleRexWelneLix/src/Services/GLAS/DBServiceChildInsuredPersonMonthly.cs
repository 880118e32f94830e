/*
 * Hooks for monthly insured-person rows. Before a save, the row is placed in the document's open
 * policy month (STATUS 'O') and its CNIC is validated for that month. If the CNIC was already
 * entered for the month, the record takes that item number so the existing row is overwritten.
 * Before an update, the same CNIC check runs with the row's own month and item number.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix.Models.CyveNo;


namespace FenleRex.WelneLix.Services.GLAS
{
    public class DBServiceChildInsuredPersonMonthly : DBService
    {
        /// <summary>
        /// A single calculation service per instance, used by BeforeSave to look up an existing
        /// item.
        /// </summary>
        InsuredCalculationService service = new InsuredCalculationService();

        #region BeforeUpdate Event
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModel docheadermodel = DocHeaderUtility.GetDocObjForDBService(record);
            // The month, CNIC and item number are copied onto the header model before
            // ValidateInsuredMonthlyCNIC receives it.
            docheadermodel.MonthId = GetColumnValue(record, "MONTH_ID");
            docheadermodel.CNIC_NO = GetColumnValue(record, "CNIC_NO");
            docheadermodel.InsuredId = GetColumnValue(record, "ITEM_NO").ToInt32();
            DocHeaderUtility.ValidateInsuredMonthlyCNIC(docheadermodel, command);
        }
        #endregion


        #region BeforeSave Event
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // A null result means no open month row exists for the document.
            int? monthOpened = GetOpenPolicyMonth(record, command);

            if (!monthOpened.IsValidNumber())
            {
                throw new CustomException("No Open Policy Month found. Please open Policy Month.");
            }

            // MONTH_ID on the record is set from the open month, replacing any value the client
            // sent.
            SetColumnValue(record, "MONTH_ID", monthOpened.ToString());
            DocumentHeaderModel docheadermodel = DocHeaderUtility.GetDocObjForDBService(record);
            docheadermodel.CNIC_NO = GetColumnValue(record, "CNIC_NO");
            docheadermodel.MonthId = monthOpened.ToString();
            DocHeaderUtility.ValidateInsuredMonthlyCNIC(docheadermodel, command);

            // Check For Reinstate, if Already entered, will overwrite record in DB.

            string entereditemno = service.getAlreadyEnteredItemMonthly(docheadermodel.CNIC_NO, docheadermodel,command);

            // "NA" is the value that means no item was found for this CNIC in the month.
            if (entereditemno != "NA")
            {
                // Reset Max Field No, as existing Item No will be overwritten..
                record.snofield = "";

                SetColumnValue(record, "ITEM_NO", entereditemno);

            }
        }

        /// <summary>
        /// Returns the first MONTH_ID with STATUS 'O' under the header's key; no row gives null, a
        /// null MONTH_ID throws, and with several open rows the first one returned is used.
        /// </summary>
        public int? GetOpenPolicyMonth(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModel docheadermodel = DocHeaderUtility.GetDocObjForDBService(record);
            
            StringBuilder query = new StringBuilder("select MONTH_ID from TK_DOC_HEADER_MONTH_T ");
            query.Append(docheadermodel.GetWhereCond);
            query.Append(" and STATUS='O' ");

            DataTable dt = DB.ExecuteQuery(query.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] == DBNull.Value)
                    throw new CustomException("No Open Policy Month found. Please open Policy Month.");
                return dt.Rows[0][0].ToString().ToInt32();
            }           
           
            return null;
        }

        #endregion
    }
}
