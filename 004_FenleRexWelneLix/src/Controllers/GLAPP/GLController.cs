/*
 * Exposes general-ledger operations as authorized Web API endpoints. These cover voucher headers
 * and details, advice copies and reversals, fiscal periods and year-end closing. Most actions
 * first pass the bound request model to Sanitizer.SanitizeObject. Each then wraps a single
 * GLService call in a RestApiHandler.ControllerLogic delegate that returns a message string, and
 * hands that delegate to RestApi.GetResponse, whose HttpResponseMessage becomes the action's
 * result. The controller keeps no state of its own beyond the service and handler instances held
 * in its fields, so all persistence and business rules sit behind GLService.
 */
using Microsoft.AspNet.Identity;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Controllers.GLAPP
{
    /// <summary>
    /// Attribute routing joins this prefix with each action's Route, so SaveHeader is reached at
    /// api/GLApp/SaveHeader, and the C# method names play no part in the URLs.
    /// </summary>
    [RoutePrefix("api/GLApp")]
    public class GLController : ApiController
    {
        /// <summary>
        /// Both fields are created with each controller instance; every action calls GLService
        /// through this one field.
        /// </summary>
        GLService Service = new GLService();
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Reached through the SaveHeader route; the method name UpdateLockVerify is not what
        /// callers address.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveHeader")]
        public HttpResponseMessage UpdateLockVerify(VoucherHeaderModel record)
        {
            // The model is sanitized before the delegate is built, so the service only ever
            // receives the sanitized record.
            Sanitizer.SanitizeObject(record);
            // The service call sits inside the delegate rather than in the action body, so it runs
            // under RestApi.GetResponse, and the string the delegate returns is the text handed to
            // that handler.
            RestApiHandler.ControllerLogic debit = () =>
            {
                Service.SaveVouhcerHeader(record);
                return $"Voucher Header Saved Successfully";
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("VerifySumDebitAndCreditOfAdvice")]
        public HttpResponseMessage VerifySumDebitAndCreditOfAdvice(AdviceHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // Unlike the save and update actions, the text sent back here is whatever the
                // service's check returns rather than a fixed message.
                return Service.VerifySumDebitAndCreditOfAdvice(record);
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateHeaderVerify")]
        public HttpResponseMessage UpdateHeaderVerify(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                Service.UpdateVoucherVerifyStatus(record);
                return "Voucher Header Verified Successfully";
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("BulkUpdateHeaderVerify")]
        public HttpResponseMessage BulkUpdateHeaderVerify(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // Takes a single VoucherHeaderModel rather than an array, so the bulk set travels
                // inside that one record.
                Service.BulkUpdateHeaderVerify(record);
                return "Voucher Header Verified Successfully";
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("CopyAndInsertAdviceDetail")]
        public HttpResponseMessage CopyAndInsertAdviceDetail(AdviceDetailModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                Service.CopyAndInsertAdviceDetail(record);
                return "Copy And Inserted Successfully";
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("CopyAndInsertAdviceSubLedger")]
        public HttpResponseMessage CopyAndInsertAdviceSubLedger(AdviceDetailModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                Service.CopyAndInsertAdviceSubLedger(record);
                return "Copy And Inserted Successfully";
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("GeneratePeriods")]
        public HttpResponseMessage GeneratePeriods(PeriodSetupDataModel record)
        {
            RestApiHandler.ControllerLogic debit = () =>
            {
                // The message is fixed before the service call but returned only after it, so it
                // is reported only when GeneratePeriods returns normally.
                string message = "Periods for fiscal year generated";
                Service.GeneratePeriods(record);
                return message;
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("DeletePeriods")]
        public HttpResponseMessage DeletePeriods(PeriodSetupDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // Same pattern as GeneratePeriods: the text is returned only once DeletePeriods
                // has finished without throwing.
                string message = "Periods for fiscal year deleted";
                Service.DeletePeriods(record);
                return message;
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("ReverseVoucher")]
        public HttpResponseMessage ReverseVoucher(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // The service returns a header describing the reversal; its ReverseVoucher flag
                // and VOUCHER_REF_NO decide the reply.
                var revHeader = Service.ReverseVouhcerHeader(record);
                // A false ReverseVoucher flag is reported as an already-reversed record, and no
                // reference number is included in that case.
                if (revHeader.ReverseVoucher == false)
                {
                    return "Record Already Reversed !";
                }
                else
                {
                    // The reference comes from the returned header, not the request; a returned
                    // VOUCHER_REF_NO of 1045 gives "Reverse Voucher 1045 Created Successfully".
                    return $"Reverse Voucher " + revHeader.VOUCHER_REF_NO + " Created Successfully";
                }
            };
            return RestApi.GetResponse(debit);
        }



        [Authorize]
        [HttpPost]
        [Route("ReverseReceiptBulk")]
        public HttpResponseMessage ReverseReceiptBulk(VoucherHeaderModel[] record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // The whole array goes to the service in one call and a single header comes back,
                // so only that one header's flag and reference shape the reply for the batch.
                var revHeader = Service.ReverseReceiptBulk(record);
                if (revHeader.ReverseVoucher == false)
                {
                    return "Record Already Reversed !";
                }
                else
                {
                    return $"Reverse Voucher " + revHeader.VOUCHER_REF_NO + " Created Successfully";
                }
            };
            return RestApi.GetResponse(debit);
        }


        [Authorize]    // [[**GL-Approval(Voucher)**]]
        [HttpPost]
        [Route("UpdateHeaderApproval")]
        public HttpResponseMessage UpdateHeaderApproval(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                string msg = "Voucher Approved successfully";
                // Only a VOUCHER_STATUS of exactly "D" selects the rejection text, and any other
                // value keeps the approval text. The choice is made from the request before the
                // service runs, so it reflects what was asked rather than what the service did.
                if (record.VOUCHER_STATUS == "D")
                {
                    msg = "Voucher Rejected successfully";
                }
                Service.UpdateVoucherApproveStatus(record);

                return msg;
            };
            return RestApi.GetResponse(debit);
        }

        // [[**GL-Approval(Voucher)**]]
        [Authorize]
        [HttpPost]
        [Route("BulksUpdateHeaderApproval")]
        public HttpResponseMessage BulksUpdateHeaderApproval(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                string msg = "Advice Approved successfully";
                // Only the first entry in Details decides the message, so Details must hold at
                // least one element or the indexer throws inside the delegate before
                // BulksUpdateHeaderApproval is called.
                if (record.Details[0].VOUCHER_STATUS == "D")
                {
                    msg = "Voucher Rejected successfully";
                }
                Service.BulksUpdateHeaderApproval(record);

                return msg;
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateHeaderCancel")]
        public HttpResponseMessage UpdateHeaderCancel(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // Cancellation is delegated entirely to the service; the reply is the same fixed
                // text whenever the call returns normally.
                Service.UpdateVoucherCancelSatus(record);
                return "Voucher Header Cancelled Successfully";
            };
            return RestApi.GetResponse(debit);
        }


        [Authorize]
        [HttpPost]
        [Route("UpdateVoucherHeader")]
        public HttpResponseMessage UpdateHeader(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // Shares its success text with the SaveHeader action, so callers cannot tell a
                // save from an update by the message alone.
                Service.UpdateVouhcerHeader(record);
                return $"Voucher Header Saved Successfully";
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteeVoucherHeader")]
        public HttpResponseMessage DeleteeVoucherHeader(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // Deletes the header through the service; any effect on the header's details is
                // decided there, not in this action.
                Service.DeleteVoucherHeader(record);
                return $"Voucher Header deleted Successfully";
            };
            return RestApi.GetResponse(debit);
        }



        [Authorize]
        [HttpPost]
        [Route("UpdateVoucherDetail")]
        public HttpResponseMessage UpdateVoucherDetail(VoucherDetailModel record)
        {
            Sanitizer.SanitizeObject(record);

            RestApiHandler.ControllerLogic debit = () =>
            {
                // Works at the detail-line level with VoucherDetailModel, separate from the header
                // endpoints above.
                Service.UpdateVoucherDetail(record);
                return $"Voucher Detail Saved Successfuly";
            };
            return RestApi.GetResponse(debit);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteVoucherDetail")]
        public HttpResponseMessage DeleteVoucherDetail(VoucherDetailModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                Service.DeleteVoucheretail(record);
                return $"Voucher Detail deleted Successfuly";
            };
            return RestApi.GetResponse(debit);
        }

        /// <summary>
        /// A GET whose organisation and fiscal year come from the URL path segments, for example
        /// api/GLApp/{org}/{FiscalYear}/RunYearEndProcess. They are passed to the service as plain
        /// strings with no model binding or sanitizing step.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("{org}/{FiscalYear}/RunYearEndProcess")]
        public HttpResponseMessage RunYearEndProcess(string org, string FiscalYear)
        {
            RestApiHandler.ControllerLogic debit = () =>
            {
                Service.RunYearEndProcess(org, FiscalYear);
                return $"Year End Process Run Successfully";
            };
            return RestApi.GetResponse(debit);
        }

        /// <summary>
        /// Takes the same two route values as RunYearEndProcess. Any required ordering between
        /// running the year-end process and closing the year is enforced, if at all, inside
        /// GLService.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("{org}/{FiscalYear}/CloseFiscalYear")]
        public HttpResponseMessage CloseFiscalYear(string org, string FiscalYear)
        {
            RestApiHandler.ControllerLogic debit = () =>
            {
                Service.CloseFiscalYear(org, FiscalYear);
                return $"Year Closed Successfully";
            };
            return RestApi.GetResponse(debit);
        }


        [Authorize]
        [HttpPost]
        [Route("CheckAdvicesInDetail")]
        public HttpResponseMessage CheckAdvicesInDetail(AdviceHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // The service returns a header whose VOUCHER_REF_NO is inserted into a
                // reverse-voucher message, the same wording the reversal actions use.
                var revHeader = Service.CheckAdvicesInDetail(record);
                return $"Reverse Voucher " + revHeader.VOUCHER_REF_NO + " Created Successfully";
            };
            return RestApi.GetResponse(debit);
        }



        [Authorize]
        [HttpPost]
        [Route("ReverseReceiptAdviceBulk")]
        public HttpResponseMessage ReverseReceiptAdviceBulk(AdviceHeaderModel[] record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                // The whole advice array is processed in one service call, and the single returned
                // header supplies the one reference number in the reply.
                var revHeader = Service.ReverseReceiptAdviceBulk(record);
                return $"Reverse Voucher " + revHeader.VOUCHER_REF_NO + " Created Successfully";
            };
            return RestApi.GetResponse(debit);

        }

        [Authorize]
        [HttpPost]
        [Route("CheckSelectedAdvice")]
        public HttpResponseMessage CheckSelectedAdvice(AdviceHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic debit = () =>
            {
                Service.CheckSelectedAdvice(record);
                // Success yields an empty message string, so whatever CheckSelectedAdvice
                // concludes is not carried in the returned text.
                return "";
            };
            return RestApi.GetResponse(debit);
        }

    }


}
