/*
 * Exposes four authorized GET endpoints that read announcement data, announcement mappings, and
 * the data behind the announcement and event tiles. Each action wraps a single call on the
 * AnnouncementAndMappingService in a ControllerLogic delegate. It then hands that delegate to
 * RestApiHandler.GetResponse, which builds the HttpResponseMessage. Query-string and route values
 * reach the service exactly as bound.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.HCM;
using System.Net.Http;
using System.Web.Http;

namespace FenleRex.WelneLix.Controllers.HCM
{
  public class AnnouncementAndMappingController : ApiController
  {

    /// <summary>
    /// Created along with the controller. Web API builds a controller per request, so each request
    /// works with its own service and handler instances.
    /// </summary>
    private AnnouncementAndMappingService Service = new AnnouncementAndMappingService();
    private RestApiHandler RestApi = new RestApiHandler();


    /// <summary>
    /// Method for getting GetAnnouncement
    /// </summary>
    /// <param name="o"></param>
    /// <param name="a"></param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpGet]
    [Route("api/AnnouncementAndMapping/GetAnnouncement")]
    public HttpResponseMessage GetAnnouncement(string o, string a)
    {
      // The service call sits inside a delegate, so it runs only when GetResponse invokes it. The
      // query values o and a are forwarded without checks.
      RestApiHandler.ControllerLogic process = delegate ()
      {
        return Service.GetAnnouncement(o, a);
      };

      return RestApi.GetResponse(process);
    }



    /// <summary>
    /// Method for getting GetAnnouncementMappingData
    /// </summary>
    /// <param name="OrgId"></param>
    /// <param name="AppId"></param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpGet]
    [Route("api/AnnouncementAndMapping/{OrgId}/GetAnnouncementMappingData/{AppId}")]
    public HttpResponseMessage GetAnnouncementMappingData(string OrgId, string AppId)
    {
      // OrgId and AppId are bound from route segments rather than the query string. For example,
      // api/AnnouncementAndMapping/5/GetAnnouncementMappingData/7 gives the strings "5" and "7".
      RestApiHandler.ControllerLogic process = delegate ()
      {
        return Service.GetAnnouncementMappingData(OrgId, AppId);
      };

      return RestApi.GetResponse(process);
    }

    /// <summary>
    /// Method for getting GetDataForAnnouncementTile
    /// </summary>
    /// <param name="o"></param>
    /// <param name="appId"></param>
    /// <param name="EmployeeID"></param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpGet]
    [Route("api/AnnouncementAndMapping/GetDataForAnnouncementTile")]
    public HttpResponseMessage GetDataForAnnouncementTile(string o, string appId, string EmployeeID)
    {
      RestApiHandler.ControllerLogic process = delegate ()
      {
        return Service.GetDataForAnnouncementTile(o, appId, EmployeeID);
      };

      return RestApi.GetResponse(process);
    }


    /// <summary>
    /// Method for getting GetDataForEventTile
    /// </summary>
    /// <param name="o"></param>
    /// <param name="EmployeeID"></param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpGet]
    [Route("api/AnnouncementAndMapping/GetDataForEventTile")]
    public HttpResponseMessage GetDataForEventTile(string o, string EmployeeID)
    {
      RestApiHandler.ControllerLogic process = delegate ()
      {
        return Service.GetDataForEventTile(o, EmployeeID);
      };

      return RestApi.GetResponse(process);
    }




  }
}
