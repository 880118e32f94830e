/*
 * Records and updates underwriting medical requirements for an insurance document in Oracle: one
 * parent row per item and requirement code in GLAS_DOC_MED_DTL_T, and child rows per detail code
 * in GLAS_DOC_MED_DTL_CHLD_T. Every public method builds its SQL text by string concatenation and
 * places it in a delegate handed to TransactionHandler.ExecuteTransaction. All statements in that
 * delegate run on the OracleCommand it receives. Every method except GenerateCounterOffer first
 * calls DocHeaderUtility.CheckForPosted on the header before writing. Rows are located by the
 * header's where condition plus item number and codes, and text values pass through SqlText before
 * being placed between quotes. Adding a requirement or changing a detail also sets the insured
 * item's ITEM_STATUS to 'U'.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;


namespace FenleRex.WelneLix.Services.GLAS
{
    public class UnderWritngService
    {

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. Convert.ToString turns null into an empty string, so a null
        /// value yields ''.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Sets UW_STATUS on one parent requirement row, matched by the header's where condition,
        /// ITEM_NO and UW_CODE, and stamps the current user and the database time.
        /// </summary>
        public void UpdateParentStatus(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new
               TransactionHandler.TransactionBody(
               delegate (OracleCommand command)
               {
                   string strSql = "";
                   //First Check whether the Doc is posted.If so do not allow to insert
                   DocHeaderUtility.CheckForPosted(model.Header, command); 

                    // Only status "N" stamps COMPLETION_DATE with the database time. Any other
                    // status, including null, takes the else branch, which writes an empty literal
                    // into COMPLETION_DATE.
                    if (model.Status == "N")
                   {
                       strSql = "Update  GLAS_DOC_MED_DTL_T ";
                       strSql = strSql + " set UW_STATUS ='" + SqlText(model.Status) + "'";
                       strSql = strSql + ", COMPLETION_DATE =" + DBSyntax.GetSysdateSyntax();
                       strSql = strSql + ", LAST_UPDATED_BY ='" + UserGlobals.GetUserName() + "'";
                       strSql = strSql + ", LAST_UPDATE_DATE =" + DBSyntax.GetSysdateSyntax();
                       // GetWhereCond is appended straight after the SET list, so it supplies the
                       // WHERE part that the following AND conditions extend.
                       strSql = strSql + model.Header.GetWhereCond;
                       strSql = strSql + " ANd ITEM_NO= '" + SqlText(model.ItemNo) + "'";
                       strSql = strSql + " ANd UW_CODE= '" + SqlText(model.Code) + "'";
                   }
                   else
                   {
                       strSql = "Update  GLAS_DOC_MED_DTL_T ";
                       strSql = strSql + " set UW_STATUS ='" + SqlText(model.Status) + "'";
                       strSql = strSql + ", COMPLETION_DATE =''";
                       strSql = strSql + ", LAST_UPDATED_BY ='" + UserGlobals.GetUserName() + "'";
                       strSql = strSql + ", LAST_UPDATE_DATE =" + DBSyntax.GetSysdateSyntax();
                       strSql = strSql + model.Header.GetWhereCond;
                       strSql = strSql + " ANd ITEM_NO= '" + SqlText(model.ItemNo) + "'";
                       strSql = strSql + " ANd UW_CODE= '" + SqlText(model.Code) + "'";
                   }


                   // Runs on the same command the posted check used, so both happen within the one
                   // call to ExecuteTransaction.
                   DB.ExecuteDML(strSql, command);

               });
            //This will call ExecuteTransaction method of TransactionHandler.
            transactionHandler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Updates one child detail row, matched down to UW_DTL_CODE, with remarks, status, user
        /// and time, and then flags the insured item.
        /// </summary>
        public void UpdateUnerWritingStatus(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new
               TransactionHandler.TransactionBody(
               delegate (OracleCommand command)
               {
                   string strSql = "";
                   //First Check whether the Doc is posted.If so do not allow to insert
                   DocHeaderUtility.CheckForPosted(model.Header, command);


                   // FILE_ATTACHED is written only when a path is given. An empty or null FilePath
                   // leaves whatever the column already holds unchanged.
                   if (!string.IsNullOrEmpty(model.FilePath))
                   {
                       strSql = "Update  GLAS_DOC_MED_DTL_CHLD_T ";
                       strSql = strSql + "Set REMARKS ='" + SqlText(model.Remarks) + "'";
                       strSql = strSql + ", FILE_ATTACHED ='" + SqlText(model.FilePath) + "'";
                       strSql = strSql + ", UW_STATUS ='" + SqlText(model.Status) + "'";
                       strSql = strSql + ", LAST_UPDATED_BY ='" + UserGlobals.GetUserName() + "'";
                       strSql = strSql + ", LAST_UPDATE_DATE =" + DBSyntax.GetSysdateSyntax();
                       strSql = strSql + model.Header.GetWhereCond;
                       strSql = strSql + " ANd ITEM_NO= '" + SqlText(model.ItemNo) + "'";
                       strSql = strSql + " ANd UW_CODE= '" + SqlText(model.Code) + "'";
                       strSql = strSql + " AND UW_DTL_CODE ='" + SqlText(model.DetailCode) + "'";
                   }
                   else
                   {
                       strSql = "Update  GLAS_DOC_MED_DTL_CHLD_T ";
                       strSql = strSql + "Set REMARKS ='" + SqlText(model.Remarks) + "'";                       
                       strSql = strSql + ", UW_STATUS ='" + SqlText(model.Status) + "'";
                       strSql = strSql + ", LAST_UPDATED_BY ='" + UserGlobals.GetUserName() + "'";
                       strSql = strSql + ", LAST_UPDATE_DATE =" + DBSyntax.GetSysdateSyntax();
                       strSql = strSql + model.Header.GetWhereCond;
                       strSql = strSql + " ANd ITEM_NO= '" + SqlText(model.ItemNo) + "'";
                       strSql = strSql + " ANd UW_CODE= '" + SqlText(model.Code) + "'";
                       strSql = strSql + " AND UW_DTL_CODE ='" + SqlText(model.DetailCode) + "'";
                   }

                   DB.ExecuteDML(strSql, command);

                   // Runs after the detail update, on the same command. It sets ITEM_STATUS to 'U'
                   // on the insured-item rows for this document and item, whatever status the
                   // detail received.
                   string str1 = "UPDATE GLAS_DOC_INSURED_ITEMS_T SET ITEM_STATUS ='U' " + model.Header.GetWhereCond+ " and ITEM_NO='" + SqlText(model.ItemNo) + "'";
                   DB.ExecuteDML(str1, command);


               });
            //This will call ExecuteTransaction method of TransactionHandler.
            transactionHandler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Sets Counter_offer_tag to 'Y' on the insured item for this document and item number.
        /// Unlike the other methods, it makes no posted check before writing.
        /// </summary>
        public void GenerateCounterOffer(DocumentHeaderModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new
               TransactionHandler.TransactionBody(
               delegate (OracleCommand command)
               {
                   string strSql = "";
                 
                   strSql = "Update  GLAS_DOC_INSURED_ITEMS_T ";
                   strSql = strSql + "Set Counter_offer_tag ='Y'";
                   strSql = strSql + model.GetWhereCond;                   
                   strSql = strSql + " ANd ITEM_NO='" + SqlText(model.ItemNo) + "'";

                   DB.ExecuteDML(strSql, command);

               });
            //This will call ExecuteTransaction method of TransactionHandler.
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Adds a requirement code to an item, or, when is_update is set, only changes its
        /// SERVICE_PROVIDER. Either way, it then marks the item 'U'.
        /// </summary>
        public void InsertUWRequirment(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new
               TransactionHandler.TransactionBody(
               delegate (OracleCommand command)
               {
                   string strSql = "";

                   //First Check whether the Doc is posted.If so do not allow to insert
                   DocHeaderUtility.CheckForPosted(model.Header, command);

                       DocumentHeaderModel model_header = model.Header;
                       // The primary-key column list and value list both come from the header and
                       // are placed in front of the item columns, so the two lists stay aligned
                       // position by position.
                       string pkColumnsForInsert = DocHeaderUtility.GetPKColsForInsert();
                       string pkValuesForInsert = DocHeaderUtility.GetPKValsForInsert(model_header);
                       if (!model.is_update)
                       {
                           // The next DISPLAY_ORDER is the highest existing order for this
                           // document and item plus one. With orders 1, 2 and 3 present it gives
                           // 4; with none, the NVL fallback gives 0+1 = 1.
                           string strvalue = "select " + DBSyntax.NVL + "(max(DISPLAY_ORDER),0)+1 from GLAS_DOC_MED_DTL_T ";
                           strvalue = strvalue + model.Header.GetWhereCond;
                           strvalue = strvalue + " and ITEM_NO='" + SqlText(model.ItemNo) + "'";
                           // An aggregate without GROUP BY always returns exactly one row, so
                           // Rows[0][0] exists even when the item has no requirements yet.
                           int interNo = Convert.ToInt32(DB.ExecuteQuery(strvalue, command).Rows[0][0].ToString());

                           strSql = "Insert into   GLAS_DOC_MED_DTL_T  (" + pkColumnsForInsert + ",ITEM_NO,UW_CODE,DISPLAY_ORDER, UW_STATUS, CREATED_BY,CREATION_DATE,SERVICE_PROVIDER) ";
                           strSql = strSql + " values( " + pkValuesForInsert + ",'";
                           // New requirements start with UW_STATUS 'P', and the computed order
                           // number is inserted as a quoted literal.
                           strSql = strSql + SqlText(model.ItemNo) + "','" + SqlText(model.Code) + "','" + interNo.ToString() + "','P','";
                           strSql = strSql + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ",'" + SqlText(model.ServiceProvider) + "')";
                       }
                       else
                       {
                           // The update path changes only SERVICE_PROVIDER and leaves status,
                           // order and creation fields as they were. If no row matches, nothing is
                           // changed.
                           strSql = "Update GLAS_DOC_MED_DTL_T set SERVICE_PROVIDER='" + SqlText(model.ServiceProvider)  + "' ";
                           strSql = strSql + model.Header.GetWhereCond + "and ITEM_NO='" + SqlText(model.ItemNo) + "' and UW_CODE='" + SqlText(model.Code) + "' ";
                       }
                   
                   DB.ExecuteDML(strSql, command);

                   // Runs in both the insert and the update case, after the requirement statement,
                   // so the item is marked 'U' whenever this method completes.
                   string str = "UPDATE GLAS_DOC_INSURED_ITEMS_T SET ITEM_STATUS ='U' " + model.Header.GetWhereCond + " and ITEM_NO='" + SqlText(model.ItemNo) + "'";
                   DB.ExecuteDML(str, command);

               });
            //This will call ExecuteTransaction method of TransactionHandler.
            transactionHandler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Copies each detail row from GLAS_UNDWT_REQ_DTL_SETUP_T for the document's organisation
        /// and requirement code into GLAS_DOC_MED_DTL_CHLD_T under this document and item. Each
        /// copied row gets status 'P'.
        /// </summary>
        public void InsertChildRecords(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new
                TransactionHandler.TransactionBody(
                delegate (OracleCommand command)
                {
                    string str;
                    //First Check whether the Doc is posted.If so do not allow to insert
                    DocHeaderUtility.CheckForPosted(model.Header, command);

                    DataTable dataTable = new DataTable();
                    str = "select * from GLAS_UNDWT_REQ_DTL_SETUP_T ";
                    str = str + " where ORG_ID= '" + model.Header.OrgId.ToString() + "'";
                    str = str + " AND REQ_CODE ='" + SqlText(model.Code) + "'";
                    // If the setup has no rows for this code, the loop below inserts nothing, and
                    // only the posted check will have run.
                    dataTable = DB.ExecuteQuery(str, command);

                    DocumentHeaderModel model_header = model.Header;
                    string pkColumnsForInsert = DocHeaderUtility.GetPKColsForInsert();
                    string pkValuesForInsert = DocHeaderUtility.GetPKValsForInsert(model_header);

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        DataRow row = dataTable.Rows[i];
                        str = " Insert into GLAS_DOC_MED_DTL_CHLD_T(";
                        str = str + "" + pkColumnsForInsert + ", ITEM_NO, UW_CODE, UW_DTL_CODE, UW_STATUS, CREATED_BY, CREATION_DATE)";
                        // UW_CODE takes the setup row's REQ_CODE, which the query filtered to
                        // equal model.Code. The loop does not look for existing child rows, so
                        // each call inserts the full set of details.
                        str = str + "Values (" + pkValuesForInsert + ",'" + SqlText(model.ItemNo) + "','" + SqlText(row["REQ_CODE"]) + "','" + SqlText(row["REQ_DTL_CODE"]) + "','P','" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";

                        DB.ExecuteDML(str, command);

                    }

                });
            //This will call ExecuteTransaction method of TransactionHandler.
            transactionHandler.ExecuteTransaction(transactionBody);
        }
    }
}
