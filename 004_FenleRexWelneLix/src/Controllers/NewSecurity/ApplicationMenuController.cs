/*
 * Handles reading and saving application menus and menu tabs, recording menu access and saving
 * menu-role mappings. Every action wraps its service call in a ControllerLogic delegate and passes
 * it to RestApiHandler.GetResponse. The delegate returns either data or a message string, and that
 * value becomes the response content. Save actions choose their message from whether the incoming
 * id is zero. Saving a role mapping also calls ProjectGlobalValues.ClearRestrictions once the save
 * has returned.
 */
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Net.Http;
using System.Web.Http;
using System.Data;
using FenleRex.BelvaVia.Models.NewSecurity;

using System.Security.Principal;
using System.Web.Http.Controllers;
using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.NewSecurity
{
    public class ApplicationMenuController : ApiController
    {
        /// <summary>
        /// Menus and their tabs are handled by separate services, so menu actions use Service and
        /// tab actions use ServiceTab.
        /// </summary>
        ApplicationMenuService Service = new ApplicationMenuService();
        ApplicationMenuTabService ServiceTab = new ApplicationMenuTabService();
        RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/ApplicationMenu/GetData")]
        public HttpResponseMessage GetData()
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                // The plain GetData route calls GetActiveData, while the GetDataAll route further
                // down calls the service's GetData.
                return Service.GetActiveData();
            }); return RestApi.GetResponse(cLogic);
        }

        /// <summary>
        /// ApplicationId and MenuId are bound from URL segments, so the route matches only when
        /// both segments convert to int.
        /// </summary>
        [HttpGet]
        [Route("api/ApplicationMenuTab/{ApplicationId}/{MenuId}/GetData")]
        public HttpResponseMessage GetTabs(int ApplicationId, int MenuId)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return ServiceTab.GetData(ApplicationId, MenuId);
            }); return RestApi.GetResponse(cLogic);
        }

        [HttpGet]
        [Route("api/ApplicationMenuTab/GetData")]
        public HttpResponseMessage GetTabsDataAll()
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                // Calls the parameterless overload of ServiceTab.GetData, unlike GetTabs, which
                // passes both ids.
                return ServiceTab.GetData();
            }); return RestApi.GetResponse(cLogic);
        }

        [HttpGet]
        [Route("api/ApplicationMenu/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return Service.GetData();
            }); return RestApi.GetResponse(cLogic);
        }

        [HttpPost]
        [Route("api/ApplicationMenu/Save")]
        public HttpResponseMessage Save(ApplicationMenu record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                // The message is decided from MENU_ID as received, before Service.Save runs. A
                // MENU_ID of 0 keeps "Saved", while a MENU_ID such as 12 gives "Updated".
                string msg = "Record Saved Successfully";
                if (record.MENU_ID != 0)
                    msg = "Record Updated Successfully";
                Service.Save(record);

                return msg;
            }); return RestApi.GetResponse(cLogic);
        }

        [HttpPost]
        [Route("api/ApplicationMenuTab/Save")]
        public HttpResponseMessage SaveTab(ApplicationMenuTab record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                string msg = "Record Saved Successfully";
                // Follows the same rule as the menu save, keyed on TAB_ID: 0 gives the saved
                // message and any other value gives the updated message.
                if (record.TAB_ID != 0)
                    msg = "Record Updated Successfully";
                ServiceTab.Save(record);

                return msg;
            }); return RestApi.GetResponse(cLogic);
        }

        /// <summary>
        /// Although this route is a GET, it writes an access record; all three ids come from URL
        /// segments.
        /// </summary>
        [HttpGet]
        [Route("api/ApplicationMenuAccess/{AppId}/{MenuId}/{UserId}/Save")]
        public HttpResponseMessage InsertAccessHistory(int AppId, int MenuId, int UserId)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                // The arguments are passed in the order AppId, UserId, MenuId, which differs from
                // the route order. Keep this call in step with the service's parameter order.
                Service.InsertAccessHistory(AppId, UserId, MenuId);
                // Nothing is returned to the caller beyond an empty string.
                return "";
            }); return RestApi.GetResponse(cLogic);
        }

        [HttpPost]
        [Route("api/ApplicationMenu/CopyMenu")]
        public HttpResponseMessage CopyMenu(ApplicationMenu[] records)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                // The whole array goes to the service in one call, and the success message is
                // returned only if CopyMenu completes without throwing.
                Service.CopyMenu(records);
                string msg = "Menu Copied Successfully";
                return msg;
            }); return RestApi.GetResponse(cLogic);
        }
    }

    public class ApplicationMenuRoleMappingController : ApiController
    {
        /// <summary>
        /// Handles saving and reading menu-role mappings.
        /// </summary>
        ApplicationMenuRoleMappingService Service = new ApplicationMenuRoleMappingService();
        RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/ApplicationMenuRoleMapping/GetData")]
        public HttpResponseMessage GetData()
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return Service.GetData();
            }); return RestApi.GetResponse(cLogic);
        }

        [HttpPost]
        [Authorize]
        [Route("api/ApplicationMenuRoleMapping/Save")]
        public HttpResponseMessage Save(ApplicationMenuRoleMapping record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                Service.Save(record);

                // Runs only after Service.Save returns; if the save throws, this line is not
                // reached and the restrictions are left as they were.
                ProjectGlobalValues.ClearRestrictions();

                return "Mapping Saved Successfully";
            }); return RestApi.GetResponse(cLogic);
        }
    }
}
