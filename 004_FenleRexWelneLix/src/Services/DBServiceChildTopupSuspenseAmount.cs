/*
 * Checks and applies a top-up against the suspense top-up amount of the document that the record
 * belongs to. Before a save or update it loads the document header from the record and reads its
 * current top-up amount. It rejects the record when that amount is zero or when the entered
 * TOPUP_AMOUNT is larger. After a save it passes the suspense amount minus the entered amount to
 * UpdateTopUpSuspenseAmount, then runs top-up allocation with the record's TOPUP_DATE. Every step
 * uses the caller's OracleCommand.
 */
using System;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTopupSuspenseAmount : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateEnteredTopupAmount(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateEnteredTopupAmount(record, command);
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // The flag is fixed to true on this path. RunAllocationProcess is public, so other
            // callers can pass false.
            bool fromSeparateTopupAllocation = true;
            // The suspense amount is updated before allocation runs, and both use the same
            // command.
            UpdateDocHeaderTopupAmount(record, command);
            RunAllocationProcess(record, fromSeparateTopupAllocation, command);
        }

        public void RunAllocationProcess(SaveDataModel record, bool fromSeparateTopupAllocation, OracleCommand command)
        {
            DocumentHeaderModelILAS objDocument = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            DocAllocationService svc = new DocAllocationService();
            svc.RunAllocationProcessForTopUp(objDocument, fromSeparateTopupAllocation, GetColumnValue(record, "TOPUP_DATE"), command);

        }
        public void UpdateDocHeaderTopupAmount(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS objDocument = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            double documentTopupAmount = DocAllocationService.GetTopUpAmount(objDocument, command);
            // This is the suspense amount left after the entry. For example, a suspense amount of
            // 500 with 200 entered passes 300. Validation has already kept the result from going
            // below zero.
            double deductAmount = documentTopupAmount - Convert.ToDouble(GetColumnValue(record, "TOPUP_AMOUNT"));
            DocAllocationService svc = new DocAllocationService();
            svc.UpdateTopUpSuspenseAmount(objDocument, deductAmount, command, false);

        }

        public void ValidateEnteredTopupAmount(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS objDocument = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            double documentTopupAmount = DocAllocationService.GetTopUpAmount(objDocument, command);
            // A top-up amount of zero counts as no top-up, so no entry can be saved against such a
            // document.
            if (documentTopupAmount == 0)
                throw new CustomException("Topup Amount not found.");

            double enteredTopupAmount = Convert.ToDouble(GetColumnValue(record, "TOPUP_AMOUNT"));

            // An entry equal to the suspense amount is allowed. For example, 500 against 500
            // passes and 500.01 is rejected.
            if (enteredTopupAmount > documentTopupAmount)
            {
                throw new CustomException("The entered topup amount must be less or equal to the Suspense Topup amount " + documentTopupAmount.ToString());
            }
        }
    }
}
