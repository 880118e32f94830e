/*
 * Serves the detail tables of one EU list entry, with one route for each related table: header,
 * dates of birth, aliases, addresses, citizenship, contact info, identification, regulation and
 * subject type. Each action writes the header ID, a table name and an ordering into the instance
 * fields and passes them to service.getDataTable. It then gives the resulting DataTable to
 * Message, which wraps it for RestApi.GetResponse. Every action sets all three fields before
 * reading them, so no value carries over from one route to another.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class EntityDetails_EUController : ApiController
    {
        private EntityDetails_EU_Service service = new EntityDetails_EU_Service();
        private RestApiHandler RestApi = new RestApiHandler();


        /// <summary>
        /// Scratch values that each action overwrites before the service call; the initial values
        /// are never read by the shown actions.
        /// </summary>
        private int entityHeaderID = 0;
        private string tableName ="";
        private string orderBy ="";


        [HttpGet]
        [Route("api/GetEntityDetails_EU")]
        public HttpResponseMessage GetEntityDetails_EU(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "entityHeader";
            orderBy = "";
            // The table is fetched before Message is called, so the query runs outside the
            // ControllerLogic delegate, and any exception it throws is raised here before
            // RestApiHandler is involved.
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetDOB_EU")]
        public HttpResponseMessage GetDOB_EU(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "dateOfBirth";
            orderBy = "";
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetAlias")]
        public HttpResponseMessage GetAlias(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "nameAlias";
            // Aliases is the only table that passes a non-empty ordering, naming wholeName as the
            // column to order by.
            orderBy = "wholeName";
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetAddress_EU")]
        public HttpResponseMessage GetAddress_EU(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "address";
            orderBy = "";
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetCitizenship")]
        public HttpResponseMessage GetCitizenship(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "citizenship";
            orderBy = "";
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetContactInfo")]
        public HttpResponseMessage GetContactInfo(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "contactInfo";
            orderBy = "";
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetIdentification")]
        public HttpResponseMessage GetIdentification(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "identification";
            orderBy = "";
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetRegulation")]
        public HttpResponseMessage GetRegulation(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "regulation";
            orderBy = "";
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetSubjectType")]
        public HttpResponseMessage GetSubjectType(int headerId)
        {
            entityHeaderID = headerId;
            tableName = "subjectType";
            orderBy = "";
            var dt = service.getDataTable(entityHeaderID, tableName, orderBy);
            return Message(dt);
        }

        /// <summary>
        /// Wraps a table that has already been fetched in a delegate that only returns it, so these
        /// routes reach RestApi.GetResponse the same way as routes that query inside the delegate.
        /// </summary>
        public HttpResponseMessage Message(System.Data.DataTable dt){
            var controller = new RestApiHandler.ControllerLogic(() => {
                return dt;
            });
            return RestApi.GetResponse(controller);
        }
    }
}
