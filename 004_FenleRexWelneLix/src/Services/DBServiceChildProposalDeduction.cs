/*
 * Checks a deduction row of a child proposal after insert or update, then stores the recalculated
 * chargeable amount on the document header. The header is reloaded from the database and the
 * cancellation totals are fetched for it. A deduction beyond what was paid, or beyond the basic
 * modal contribution, raises an error that stops the save.
 */
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProposalDeduction : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            DeductionValidation(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            DeductionValidation(record, command);
        }

        public void DeductionValidation(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            // The record supplies only the keys; the header is reread through the command so the
            // checks see the stored values.
            docObj = DocHeaderUtilityILAS.GetDocObj(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, command);
            double deductionAmount = 0;
          
            // An empty or missing amount counts as 0, so only the totals check below can fail.
            if (!String.IsNullOrEmpty(GetColumnValue(record, "DEDUCTION_AMOUNT")))
                deductionAmount = Convert.ToDouble(GetColumnValue(record, "DEDUCTION_AMOUNT"));
           
            CancellationChargeableDataModel cancellationChargableInfo = DocHeaderUtilityILAS.GetCancellationChargableInfo(docObj, command);
            // This fails if the net refund would go negative or if either chargeable total exceeds
            // the paid contribution; for example, paid 1000 with total chargeable 1200 throws and
            // names 1000.
            if (cancellationChargableInfo.NetRefundableAmount < 0 || cancellationChargableInfo.TotalChargable > cancellationChargableInfo.TotalPaidContribution || cancellationChargableInfo.TotalChargableToOwner > cancellationChargableInfo.TotalPaidContribution)
            {
                throw new CustomException("Total Deduction Amount Is Greater Than Paid Amount " + cancellationChargableInfo.TotalPaidContribution.ToString());
            }
            if (deductionAmount > docObj.BasicContributionModal)
            {
                throw new CustomException("Entered Deduction Amount Is Greater Than Basic Contribution Modal " + docObj.BasicContributionModal.ToString());
            }
            // This runs only after both checks pass and writes the total chargeable amount to the
            // header row matched by the document's key parameters.
            string sql = "update IL_DOC_HEADER_T set CHARGEABLE_AMOUNT=" + cancellationChargableInfo.TotalChargable.ToString() + " " + DB.GetWhereFromParam(docObj.GetWhereParams);
            DB.ExecuteDML(sql, docObj.GetWhereParams, command);
        }
    }
}
