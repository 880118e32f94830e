/*
 * Runs top-up request checks around inserts and updates through TopUpRequestService. Every insert
 * and update validates the request by org, branch and top-up id. When an update carries
 * SUBMIT_FLAG "Y", the request's document header is loaded and checked and the freeze-period date
 * is applied. An underwriting header is then created, its id is stored in UNDWT_ID, and the return
 * tag is reset.
 */
using System;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildILTopUpRequest : DBService
    {
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            var model = new ILTopUpRequestModel
            {
                ORG_ID = GetColumnValue(record, "ORG_ID"),
                BRANCH_ID = GetColumnValue(record, "BRANCH_ID"),
                TOP_UP_ID = GetColumnValue(record, "TOP_UP_ID")
            };
            // Validation comes before the submission steps, so an invalid request throws before
            // anything is inserted.
            TopUpRequestService.ValidateTopUpRequest(model.ORG_ID, model.BRANCH_ID, model.TOP_UP_ID, command);

            if (GetColumnValue(record, "SUBMIT_FLAG") == "Y")
            {
                // GetDocObj returns a filled model; its doc supplies the header that the later
                // checks and the insert use, and its REQUEST_DATE feeds the freeze-period lookup.
                model = TopUpRequestService.GetDocObj(model, command);
                DocumentHeaderModelILAS documentHeaderModel = model.doc;
                DocHeaderUtilityILAS.CheckValidStatusForTopUpRequest(documentHeaderModel, command);

                // ApplicationId is converted to int, so non-numeric text throws FormatException
                // here.
                string freezedDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(documentHeaderModel.OrgId, documentHeaderModel.BranchId, Convert.ToInt32(documentHeaderModel.ApplicationId), model.REQUEST_DATE, command);

                TopUpRequestService.CheckValidStatusAfterTopUpAllocation(model, freezedDate, null);

                // The underwriting header is inserted only after every status check has passed, so
                // a failed check leaves no new header behind.
                int undwtId = UnderwritingEntryNewService.InsertHeader(documentHeaderModel, Convert.ToInt32(model.TOP_UP_ID), ProjectGlobalValues.PROCESS_TOP_UP_REQUEST, command);
                // UNDWT_ID is set on the record inside BeforeUpdate, before the update itself
                // runs.
                SetColumnValue(record, "UNDWT_ID", undwtId.ToString());

                //Reset Return flag
                TopUpRequestService.ResetReturnTag(model, command);
            }
        }

        /// <summary>
        /// After the update, the request is validated again under the same key.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            var model = new ILTopUpRequestModel
            {
                ORG_ID = GetColumnValue(record, "ORG_ID"),
                BRANCH_ID = GetColumnValue(record, "BRANCH_ID"),
                TOP_UP_ID = GetColumnValue(record, "TOP_UP_ID")
            };
            TopUpRequestService.ValidateTopUpRequest(model.ORG_ID, model.BRANCH_ID, model.TOP_UP_ID, command);
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // On insert the top-up id comes from record.MaxValue rather than from the record's
            // TOP_UP_ID column.
            var model = new ILTopUpRequestModel
            {
                ORG_ID = GetColumnValue(record, "ORG_ID"),
                BRANCH_ID = GetColumnValue(record, "BRANCH_ID"),
                TOP_UP_ID = record.MaxValue.ToString()
            };
            TopUpRequestService.ValidateTopUpRequest(model.ORG_ID, model.BRANCH_ID, model.TOP_UP_ID, command);
        }
    }
}
