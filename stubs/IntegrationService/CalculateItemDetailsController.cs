// Stand-in for the outside integration service that InsuredCalculationService.CalculationProcessAsync(model)
// (Services/GLAS/InsuredCalculationService.GHCalculation.cs) posts a group life calculation to: ApiUrl +
// "IntegrationService/CalculateItemDetails", served by this host (FenleRex.WelneLix.csproj compiles this file).
// It starts the document's run log (and sets its pending tag), then hands the model to the project's own calculation,
// CalculationProcessAsync(model, command) (InsuredCalculationService.CalculationProcess.cs), in a transaction as CalculationProcess(model)
// does; the calculation closes the log with its outcome (a failure's again after the rollback).
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.IntegrationService
{
    public class CalculateItemDetailsController : ApiController
    {
        [Authorize]
        [HttpPost]
        [Route("api/IntegrationService/CalculateItemDetails")]
        public void CalculateItemDetails(RunCalculationDataModel model)
        {
            var service = new InsuredCalculationService();
            var doc = new InsuredItemsUploadService().GetDocObj(model.Org, model.BranchId, model.RefNo, "O", null, false, model.ApplicationId);
            new TransactionHandler().ExecuteTransaction(command =>
            {
                service.InsertCalculationProcess(doc, command);
                service.UpdateProcessPendingTag("Y", doc, command);
            });
            try
            {
                new TransactionHandler().ExecuteTransaction(command => service.CalculationProcessAsync(model, command).GetAwaiter().GetResult());
            }
            catch (System.Exception e)
            {
                // the calculation's own record of its failure went with its rollback
                new TransactionHandler().ExecuteTransaction(command =>
                {
                    service.UpdateProcessPendingTag("N", doc, command);
                    service.UpdateCalculationProcess(doc, command, e.Message);
                });
                throw;
            }
        }
    }
}
