/*
 * Reverses the insured item values of a cancellation alteration. The public entry point runs the
 * whole process in one transaction. The process loads the operational header ("O"), counts lives,
 * checks that the document is not posted and then runs a single update over the document's insured
 * items. For ALT_INC the update negates each item's stored sum insured and contributions, and for
 * any other type it writes the values held in the local variables.
 */
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        //======================================
        // CANCELLATION FULL VALUES ARE REVERSED EXCEPT STAMP , SCHOOL VALUES, MEDICAL CHARGES
        //======================================

        public void CalculationProcessForCancellationAlteration(RunCalculationDataModel RunCalculationModel)
        {



            TransactionHandler objTransaction = new TransactionHandler();
            // The handler supplies the command, so all reads and the update share one transaction.
            TransactionHandler.TransactionBody objBody = (command) =>
            {

                CalculationCancellationProcess(RunCalculationModel, command);

            };
            objTransaction.ExecuteTransaction(objBody);
        }
        public void CalculationCancellationProcess(RunCalculationDataModel RunCalculationModel, OracleCommand command)
        {
            int ORG_ID = RunCalculationModel.Org;
            int BRANCH_ID = RunCalculationModel.BranchId;
            string REF_NO = RunCalculationModel.RefNo;
            // The mode is stored on the instance before any calculation runs.
            CalcMode = RunCalculationModel.CalcMode;

            DocumentHeaderModel p_doc = new InsuredItemsUploadService().GetDocObj(ORG_ID, BRANCH_ID, REF_NO, "O", command);
            string whereCond = p_doc.GetWhereCond;
            string whereCondWithAlias = p_doc.GetWhereCondWithAlias("ii", false);

            DataTable dtItemPersonData = GetInsuredPersons(p_doc, whereCondWithAlias, command);
            int rows = dtItemPersonData.Rows.Count;
            // Lives are counted before the posted check, so the field is set even when that check
            // raises.
            No_Of_Lives = rows;
            DocHeaderUtility.CheckForPosted(p_doc, command);
            double sum_insured = 0;
            double salary = 0;
            double gross_contribution = 0;
            double basic_contribution = 0;
            double net_contribution = 0;

            #region CALCULATE INSURED ITEMS

            // ALT_PRO_NR leaves all values at 0.
            if (p_doc.AlterationType == "ALT_PRO_NR")
            {

            }
            else if (p_doc.AlterationType == "ALT_INC")
            {
                // Each row overwrites the previous one; the update below negates each insured
                // item's own stored values. With any type other than ALT_INC, zeros are
                // written.
                foreach (DataRow row in dtItemPersonData.Rows)
                {
                    sum_insured = Convert.ToDouble(row["SUM_INSURED"].ToString()) * -1;
                    salary = Convert.ToDouble(row["SALARY"].ToString()) * -1;
                    basic_contribution = Convert.ToDouble(row["BASIC_CONTRIBUTION"].ToString()) * -1;
                    gross_contribution = Convert.ToDouble(row["GROSS_CONTRIBUTION"].ToString()) * -1;
                    net_contribution = Convert.ToDouble(row["net_contribution"].ToString()) * -1;
                }
            }
            #endregion CALCULATE INSURED ITEMS
            // The update is assembled as text, starting with the column list and ending with the
            // document's own filter, which restricts it to this document's items.
            string sql1 = "update GLAS_DOC_INSURED_ITEMS_T  set  ";
            if (p_doc.AlterationType == "ALT_INC")
            {
                sql1 = sql1 + "SUM_INSURED=SUM_INSURED * -1";
                sql1 = sql1 + ",BASIC_CONTRIBUTION =BASIC_CONTRIBUTION * -1";
                sql1 = sql1 + ",GROSS_CONTRIBUTION =GROSS_CONTRIBUTION * -1";
                sql1 = sql1 + ",net_contribution  = net_contribution * -1";
            }
            else
            {
                // Numbers are formatted straight into the SQL text, so the same values are set on
                // every item of the document.
                sql1 = sql1 + "SUM_INSURED=" + sum_insured.ToString();
                sql1 = sql1 + ",BASIC_CONTRIBUTION =" + basic_contribution.ToString();
                sql1 = sql1 + ",GROSS_CONTRIBUTION =" + gross_contribution.ToString();
                sql1 = sql1 + ",net_contribution  = " + net_contribution.ToString();
            }
            sql1 = sql1 + whereCond;
            DB.ExecuteDML(sql1, command);
            


        }
    }
}
