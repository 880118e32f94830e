/*
 * Serves checklist endpoints for reading a saved checklist, saving one, and assembling
 * questionnaire data. The GetChecklist route builds a DataSet of three tables: active risk profile
 * factors, the questions for the posted parameters, and the answer options of each distinct value
 * set those questions reference. Each action keeps its work inside a delegate handed to
 * RestApiHandler.
 */
namespace FenleRex.WelneLix.Controllers.RiskManagement
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Http;
    using System.Net.Http;
    using Newtonsoft.Json;
    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix.Models;
    using FenleRex.WelneLix.Services;
    using System.Data;
    using System.Data.Common;
    using static FenleRex.DordaTia.Utils.RestApiHandler;
    using FenleRex.WelneLix.Services.RiskManagement;
    using FenleRex.WelneLix.Models.RiskManagement;
    /// <summary>
    /// Checklist endpoints. Each action wraps its work in a ControllerLogic delegate so that
    /// RestApiHandler builds the HTTP response from what the delegate returns.
    /// </summary>
    [RoutePrefix("api/CheckListNew")]
    public class CheckListNewController : ApiController
    {
        private QuestionnaireService Service = new QuestionnaireService();
        private RestApiHandler RestApi = new RestApiHandler();

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetSavedChecklist")]
        public HttpResponseMessage GetSavedChecklist(ChecklistDataModel model)
        {
            var obj = new ControllerLogic(delegate ()
            {
                return Service.GetSavedChecklist(model);
            });
            return RestApi.GetResponse(obj);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("SaveChecklist")]
        public HttpResponseMessage SaveChecklist(ChecklistDataModel record)
        {
            var obj = new ControllerLogic(delegate ()
            {
                Service.SaveChecklist(record);
                // This fixed message is the payload only if SaveChecklist returns without
                // throwing.
                return "Checklist Saved Successfully";
            });
            return RestApi.GetResponse(obj);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetChecklist")]
        public HttpResponseMessage GetFinalReviewQuestions(CommonParamsDataModelForPost record)
        {
            var obj = new ControllerLogic(delegate ()
            {
                 // Both helper services are created inside the delegate, so they exist only for
                 // the request that invokes it.
                 var pfService = new FenleRex.WelneLix.Services.RiskManagement.RiskProfileFactorService();
                var qsvService = new PFValueSetValueService(); 
                DataSet dataSet = new DataSet();
                DataTable dtProfileFactors = pfService.GetActiveData();
                // The table names set here and below label the three tables in the returned
                // DataSet.
                dtProfileFactors.TableName = "RiskProfileFactor";
                DataTable dtQuestions = new DataTable();
                // The three posted values go to GetProcessTypeQuestions in this order; p2 and p3
                // are converted to integers first.
                string p1 = record.p1;
                int p2 = record.p2.ToInt32();
                int p3 = record.p3.ToInt32();
                dtQuestions = Service.GetProcessTypeQuestions(p1, p2, p3);
                DataTable dtAnswers = new DataTable();
                dtAnswers.TableName = "Answer";
                // These four columns take positions 0 to 3 of each value set row in the copy
                // below, so each fetched value set table needs at least four columns in this
                // order.
                dtAnswers.Columns.Add("VALUE_ID");
                dtAnswers.Columns.Add("VALUE_DESC");
                dtAnswers.Columns.Add("VALUE_SCORE");
                dtAnswers.Columns.Add("VALUESET_ID");
                // Named only after the service call, because the returned table replaces the empty
                // one created above.
                dtQuestions.TableName = "Question";
                Dictionary<int, DataTable> dictValueSet = new Dictionary<int, DataTable>();
                dataSet.Tables.Add(dtProfileFactors);
                dataSet.Tables.Add(dtQuestions);
                for (int i = 0; i < dtQuestions.Rows.Count; i++)
                {
                    DataRow row = dtQuestions.Rows[i];
                    // Column 5 of a question row holds its value set ID; a DBNull there means the
                    // question adds no answer options.
                    if (!Convert.IsDBNull(row[5]))
                    {
                        int ValueSetID = Convert.ToInt32(row[5]);
                        DataTable dtVS;
                        // Each value set is fetched once per request and cached, so questions
                        // sharing a set cost one service call and its options are appended once.
                        if (dictValueSet.ContainsKey(ValueSetID))
                            continue;
                        else
                        {
                            dtVS = qsvService.GetActiveData(ValueSetID);
                            dictValueSet.Add(ValueSetID, dtVS);
                        }
                        // Only the first question with a given set reaches this copy. For example,
                        // questions with set IDs 7, 7 and 9 cause two fetches, and the Answer
                        // table holds set 7's options followed by set 9's.
                        foreach (DataRow r in dtVS.Rows)
                        {
                            DataRow nrow = dtAnswers.NewRow();
                            nrow[0] = r[0];
                            nrow[1] = r[1];
                            nrow[2] = r[2];
                            nrow[3] = r[3];
                            dtAnswers.Rows.Add(nrow);
                        }
                    }
                }
                // Answer is added after the loop fills it, making it the third table after
                // RiskProfileFactor and Question.
                dataSet.Tables.Add(dtAnswers);
                return (dataSet);
            });
            return RestApi.GetResponse(obj);
        }
    }
}
