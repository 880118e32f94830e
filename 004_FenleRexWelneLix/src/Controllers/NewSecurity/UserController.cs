/*
 * Exposes the user-setup HTTP API: profile and account maintenance, sign-in and password recovery,
 * profile and bulk-user file uploads, and lookup lists for the client. Almost every action follows
 * one pattern. It wraps its work in a ControllerLogic delegate and passes that delegate to
 * RestApi.GetResponse, which produces the HttpResponseMessage. Data work goes to the shared
 * UserService field and to CommonParamsService, except Save, which uses its own UserServiceChild.
 * The upload and view actions share the OB_UPLOAD_PATH reserve word and the IsInsideFolder check,
 * so profile files are always written and read under the same Profiles tree.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using SecurityException = FenleRex.DordaTia.Utils.CustomException;
using Ex = FenleRex.DordaTia.Utils.CustomException;
using System.IO;
using System.Data.OleDb;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Labels.NewSecurity;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Controllers.NewSecurity
{
    [RoutePrefix("api/UserSetup")]
    public class UserController : ApiController
    {
        /// <summary>
        /// Both services and the handler are per-instance fields, and Web API builds a controller
        /// per request. Every action in one request therefore shares these instances.
        /// </summary>
        UserService Service = new UserService();
        RestApiHandler RestApi = new RestApiHandler();
        CommonParamsService CommonParamsService = new CommonParamsService();

        [Authorize]
        [HttpGet, Route("{OrgId}/GetData")]

        public HttpResponseMessage GetData(int OrgId)
        {
            // The work sits in a delegate and is not run here. RestApi.GetResponse receives it and
            // produces the response, so an exception thrown inside surfaces wherever GetResponse
            // invokes it.
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                return Service.GetData(OrgId);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpGet, Route("GetDataForDisplay")]
        public HttpResponseMessage GetDataForDisplay()
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                return Service.GetDataForDisplay();
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpGet, Route("GetDataForDisplayAll")]
        public HttpResponseMessage GetDataForDisplayAll()
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                return Service.GetDataForDisplayAll();
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpGet, Route("GetUserInfo")]
        public HttpResponseMessage GetUserInfo(string UserId)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // UserId comes from the query string because the route has no placeholder for it.
                // Convert.ToInt32 turns a missing (null) value into 0 and throws FormatException
                // on non-numeric text such as "abc". The second argument is always true from this
                // endpoint.
                return Service.GetUserInfo(Convert.ToInt32(UserId), true);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpGet, Route("GetUserRoles/{UserId}")]
        public HttpResponseMessage GetUserRoles(string UserId)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // Unlike GetUserInfo, the id is passed on as the raw route string, with no numeric
                // conversion here.
                return Service.GetUserRoles(UserId);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpGet, Route("GetUserFormGroups/{UserId}")]
        public HttpResponseMessage GetUserFormGroups(string UserId)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                return Service.GetUserFormGroups(UserId);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpGet, Route("GetUserMenu")]
        public HttpResponseMessage GetUserMenu(string AppId, string UserId)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // Both values are read from the query string and passed on unconverted.
                return Service.GetUserMenu(AppId, UserId);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost]
        [Route("Save")]

        public HttpResponseMessage Save([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // Uses a fresh UserServiceChild instance, typed as the BelvaVia UserService,
                // rather than the shared Service field. The save goes through that object, not
                // through the field used by the other actions.
                BelvaVia.Services.NewSecurity.UserService _dynamicService = new Services.NewSecurity.UserServiceChild();

                _dynamicService.Save(record);
                string message = "Record Saved Successfully";
                // The message depends only on the UPDATE flag being exactly "Y" (case-sensitive).
                // "y", null or any other value yields the "Saved" text, although the same Save
                // call ran.
                if (record.UPDATE == "Y")
                    message = "Record Updated Successfully";
                    return message;
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost]
        [Route("EditProfile")]

        public HttpResponseMessage EditProfile([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // The reply is a fixed text. Any failure to save the profile can only reach the
                // client as an exception from EditProfile.
                Service.EditProfile(record);
                string message = "User Profile Saved Successfully";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }

        [HttpPost]
        [Route("Login")]

        public HttpResponseMessage Login([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // The value returned by Service.Login does not reach the response, which is always
                // the same fixed text. Failed credentials can change the outcome only by
                // Service.Login throwing. The action has no [Authorize], so it is callable before
                // sign-in.
                var res = Service.Login(record.USERNAME, record.PASSWORD);
                string message = "Logged in Successfully";
                return message;
            }
            );
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost]
        [Route("ChangePassword")]

        public HttpResponseMessage ChangePassword([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // Requires authentication, unlike ResetPassword and ForgetPassword below. The
                // success text is returned only when ChangePassword returns normally.
                Service.ChangePassword(record);
                string message = "Password Changed Successfully";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }


        [HttpPost]
        [Route("ResetPassword")]
        public HttpResponseMessage ResetPassword([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // No [Authorize] attribute, so this is reachable without a signed-in user. The
                // whole User body is handed to ResetPassword, and the reply is a fixed text.
                Service.ResetPassword(record);
                string message = "Password Reset Successfull";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }


        [HttpPost]
        [Route("ForgetPassword")]
        public HttpResponseMessage ForgetPassword([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // The two log lines bracket the service call. The second, "Successfull" line is
                // written only when ForgetPassword returns without throwing, so a lone first line
                // in the log marks a failed request.
                LogHelper.WriteToLog(" ***************** I Forget My Password Request ********* User: " + record.USERNAME, false);
                Service.ForgetPassword(record);
                LogHelper.WriteToLog(" ***************** I Forget My Password Request Successfull ********* User: " + record.USERNAME, false);
                string message = "Email Sent Successfully on your Email Address.";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }



        [HttpPost]
        [Route("SendOTP")]
        public HttpResponseMessage SendOTP([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // Same bracketing as ForgetPassword: the success log line and the email message
                // appear only if SendOTP returns normally.
                LogHelper.WriteToLog(" ***************** Application OTP Request ********* User: " + record.USERNAME, false);
                Service.SendOTP(record);
                LogHelper.WriteToLog(" ***************** Application OTP Successfull ********* User: " + record.USERNAME, false);
                string message = "Email Sent Successfully on your Email Address.";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }

        [HttpPost]
        [Route("VerifyOTP")]
        public HttpResponseMessage VerifyOTP([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate()
            {
                // The outcome of verification reaches the client only through whether VerifyOTP
                // throws. On a normal return the reply is always the fixed success text.
                Service.VerifyOTP(record);
                string message = "OTP Verified Successfully";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }


        [HttpPost]
        [Route("ForgetUser")]
        public HttpResponseMessage ForgetUser([FromBody] BelvaVia.Models.NewSecurity.User record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // Logged in the same before-and-after way as the other recovery endpoints. The
                // reply text here omits the "on your Email Address" wording.
                LogHelper.WriteToLog(" ***************** I Forget My User Request ********* User: " + record.USERNAME, false);
                Service.ForgetUser(record);
                LogHelper.WriteToLog(" ***************** I Forget My User Request Successfull ********* User: " + record.USERNAME, false);
                string message = "Email Sent Successfully";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost]
        [Route("{UserId}/Upload")]
        public HttpResponseMessage UploadFiles(string UserId)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {

                // The base upload folder comes from the OB_UPLOAD_PATH reserve word.
                // ViewUploadFile reads the same key, so uploads and views resolve to the same
                // tree.
                string TargetLocation = CacheManager.GetReserveWord("OB_UPLOAD_PATH");


                var httpRequest = HttpContext.Current.Request;
                // A request with no multipart files is rejected before any folder is created. Ex
                // is an alias for CustomException.
                if (httpRequest.Files.Count < 1)
                {
                    throw new Ex(GeneralMessages.no_file_selected);
                }

                // Iterating Files yields the form keys, not the file objects, so each key is
                // looked up again on the next line.
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    string FolderPath = TargetLocation;
                    // Each folder level is checked and created inside the loop. Repeating this for
                    // a second file finds the directories already present and skips creation.
                    bool exists = System.IO.Directory.Exists(FolderPath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(FolderPath);

                    FolderPath = FolderPath + "/Profiles";
                    exists = System.IO.Directory.Exists(FolderPath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(FolderPath);


                    string ProfilesPath = FolderPath;
                    FolderPath = FolderPath + "/" + UserId;
                    // UserId comes from the URL, so a value such as "../x" would resolve outside
                    // Profiles. The check runs before the user folder is created, and a path that
                    // is not strictly below Profiles throws UnauthorizedAccessException without
                    // creating anything.
                    if (!IsInsideFolder(ProfilesPath, FolderPath))
                        throw new UnauthorizedAccessException();
                    exists = System.IO.Directory.Exists(FolderPath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(FolderPath);




                    // Path.GetFileName drops any directory part the client put in the file name,
                    // so "a/b/photo.png" becomes "photo.png" inside the user's folder.
                    var filePath = FolderPath + '/' + Path.GetFileName(postedFile.FileName);
                    // Validation runs before SaveAs, so a file that fails ValidateFile is never
                    // written. Files already saved earlier in the same loop stay on disk.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(filePath);



                }
                string message = "Uploaded Successfully";

                return message;
            });
            return RestApi.GetResponse(Logic);
        }


        [HttpGet]
        [Route("{UserId}/SendActivationEmail")]
        public HttpResponseMessage SendActivationEmail(string UserId)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // This uses the string overload of GetData, keyed by user id, unlike the org-id
                // overload used by the GetData action.
                var dt = Service.GetData(UserId);

                // Only the first row is read. An id with no rows makes Rows[0] throw before any
                // token is made or email sent.
                string username = dt.Rows[0]["USERNAME"].ToString();
                string first_name = dt.Rows[0]["FIRST_NAME"].ToString();
                string email = dt.Rows[0]["EMAIL"].ToString();
                // An existing token for the username is reused. A new one is generated only when
                // GetOldToken returns null, so repeated requests keep sending the same token while
                // it exists.
                var token = Service.GetOldToken(username);
                if (token == null)
                    token = PasswordUtility.GetNewToken(username);
                try
                {
                    Service.SendActivationEmail(token, username, first_name, email);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    throw new SecurityException(UserSetup.unable_to_send_act_email);
                }

                string message = "Email Sent Successfully";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }



        [Authorize]
        [HttpPost]
        [Route("UploadBulkUsers")]
        public HttpResponseMessage UploadBulkUsers()
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // The bulk upload goes to the admin upload path from ApplicationSetupService, not
                // to OB_UPLOAD_PATH, and files land in its Temp subfolder.
                string TargetLocation = new ApplicationSetupService().GetAdminUploadPath();
                var httpRequest = HttpContext.Current.Request;
                if (httpRequest.Files.Count < 1)
                {
                    throw new Ex(GeneralMessages.no_file_selected);
                }

                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    string FolderPath = TargetLocation;


                    bool exists = System.IO.Directory.Exists(FolderPath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(FolderPath);


                    FolderPath = FolderPath + "/Temp";
                    exists = System.IO.Directory.Exists(FolderPath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(FolderPath);


                    // Only the client file name is kept, so two uploads with the same name go to
                    // the same Temp path.
                    var filePath = FolderPath + '/' + Path.GetFileName(postedFile.FileName);
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(filePath);

                    // Only the worksheet named "Sheet1" is read. SaveBulkUsers runs once per
                    // uploaded file, so with several files the earlier ones are saved before a
                    // later one is processed or fails.
                    string sheetname = "Sheet1";
                    Service.SaveBulkUsers(ExcelSheetReader.ReadSheet(filePath, sheetname));

                }

                string message = "Users Uploaded Successfully";
                return message;
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpGet, Route("View")]
        public HttpResponseMessage ViewUploadFile(string UserId, string f)
        {
            // FileDownload returns the path to serve, and RestApi.GetFile turns it into the file
            // response. The lambda only builds and checks the path.
            FileDownload IndexFile = new FileDownload(delegate ()
            {
                string ImagePath = CacheManager.GetReserveWord("OB_UPLOAD_PATH");
                // Both UserId and f come from the query string, and either could contain ".."
                // segments.
                var filePath = ImagePath + "/Profiles/" + UserId + "/" + f;
                // The combined path must resolve strictly below the Profiles folder. Examples:
                // UserId "5" and f "a.png" pass, while f "../../x" resolves above Profiles and
                // throws UnauthorizedAccessException before any file is read.
                if (!IsInsideFolder(ImagePath + "/Profiles", filePath))
                    throw new UnauthorizedAccessException();
                return filePath;
            });
            return RestApi.GetFile(IndexFile);
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

    

        [Authorize]
        [HttpGet, Route("Favourtes/{AppId}/GetFavouriteLinks")]
        public HttpResponseMessage GetFavouriteLinks(int AppId)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // AppId is an int route segment, so a non-numeric segment does not bind to this
                // route.
                return Service.GetFavouriteLinks(AppId);
            });
            return RestApi.GetResponse(Logic);
        }



        [Authorize]
        [HttpGet, Route("AppSelection/GetData")]
        public HttpResponseMessage GetAppSelectionData(string u)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // The client receives a DataSet whose four tables are found by the names set
                // below: Applications, DataForAppCombo, UserMappedOrg and UserMappedBranch.
                DataSet ds = new DataSet();
                ApplicationSetupHDService applicationService = new ApplicationSetupHDService();
                ApplicationUserMappingService applicationUserMappingService = new ApplicationUserMappingService();


                DataTable dtApp = applicationService.GetActiveData();
                // The name is assigned before Add. A DataSet cannot hold two tables with the same
                // name, so each table gets a distinct name first.
                dtApp.TableName = "Applications";
                ds.Tables.Add(dtApp);


                DataTable dtAppsCombos = applicationUserMappingService.GetDataForAppCombo();
                dtAppsCombos.TableName = "DataForAppCombo";
                ds.Tables.Add(dtAppsCombos);

                
                DataTable dtUserMappedOrg = Service.GetUserMappedOrg(u);
                dtUserMappedOrg.TableName = "UserMappedOrg";
                ds.Tables.Add(dtUserMappedOrg);

                // Starts as an empty table, so UserMappedBranch is added even when the user has no
                // mapped organisation. Clients can always expect all four tables.
                DataTable dtUserMappedBranch = new DataTable();
                if(dtUserMappedOrg.Rows.Count > 0)
                    dtUserMappedBranch = Service.GetUserMappedBranches(Convert.ToInt32(dtUserMappedOrg.Rows[0]["ORG_ID"].ToString()), u);
                dtUserMappedBranch.TableName = "UserMappedBranch";
                ds.Tables.Add(dtUserMappedBranch);


                return ds;
            });
            return RestApi.GetResponse(Logic);
        }


        #region CallingCommonParamsService

        [Authorize]
        [HttpPost, Route("GetUserCountryMapping")]
        public HttpResponseMessage GetUserCountryMapping([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // Each action in this region copies the generic post fields (o, p1, p2) into a
                // CommonParamsDataModel. Which field lands where differs per action, for example o
                // goes to LoggedUserId here.
                var QParam = new CommonParamsDataModel();
                QParam.LoggedUserId = record.o;
                return CommonParamsService.GetUserCountryMapping(QParam);
            });
            return RestApi.GetResponse(Logic);
        }




        [Authorize]
        [HttpPost, Route("GetUserIndexMapping")]
        public HttpResponseMessage GetUserIndexMapping([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // Here o is placed in User rather than LoggedUserId. Callers must send the id in o
                // for this action.
                QParam.User = record.o;
                return CommonParamsService.GetUserIndexMapping(QParam);
            });
            return RestApi.GetResponse(Logic);
        }




        [Authorize]
        [HttpPost, Route("GetUserOrgMapping")]
        public HttpResponseMessage GetUserOrgMapping([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                QParam.LoggedUserId = record.o;
                return CommonParamsService.GetUserOrgMapping(QParam);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost, Route("GetUserBranchMapping")]
        public HttpResponseMessage GetUserBranchMapping([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // o carries the organisation id and must be numeric. Convert.ToInt32 throws
                // FormatException on text like "abc" and gives 0 for null. p1 carries the user.
                QParam.OrgId = Convert.ToInt32(record.o);
                QParam.LoggedUserId = record.p1;
                return CommonParamsService.GetUserBranchMapping(QParam);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [HttpPost, Route("GetUserTickerMapping")]
        public HttpResponseMessage GetUserTickerMapping([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // Same shape as GetUserCountryMapping: o holds the logged user id.
                QParam.LoggedUserId = record.o;
                return CommonParamsService.GetUserTickerMapping(QParam);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost, Route("GetUserReportingStructureMapping")]
        public HttpResponseMessage GetUserReportingStructureMapping([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // o holds the user in the User property, as in GetUserIndexMapping.
                QParam.User = record.o;
                return CommonParamsService.GetUserReportingStructureMapping(QParam);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [HttpPost, Route("GetUserPrimaryRoleMapping")]
        public HttpResponseMessage GetUserPrimaryRoleMapping([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // Same as GetUserReportingStructureMapping: o goes to User.
                QParam.User = record.o;
                return CommonParamsService.GetUserPrimaryRoleMapping(QParam);
            });
            return RestApi.GetResponse(Logic);
        }




        [Authorize]
        [HttpPost, Route("GetMappedTickers")]
        public HttpResponseMessage GetMappedTickers([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // Unlike the mapping actions above, the user is read from p1, not o.
                QParam.User = record.p1;
                return CommonParamsService.GetMappedTickers(QParam);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost, Route("GetStandards")]
        public HttpResponseMessage GetStandards([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // The user again comes from p1.
                QParam.User = record.p1;
                return CommonParamsService.GetStandards(QParam);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost, Route("GetCountries")]
        public HttpResponseMessage GetCountries()
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // Declared as POST although it takes no body. The list does not depend on any
                // request value.
                return CommonParamsService.GetCountries();
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [HttpPost, Route("GetIndex")]public HttpResponseMessage GetIndex()
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                // No parameters reach the service; every caller receives the same index list.
                return CommonParamsService.GetIndex();
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost, Route("GetReportingStructure")]
        public HttpResponseMessage GetReportingStructure([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // p1 is treated as a country code here, not as a user.
                QParam.CountryCode = record.p1;
                return CommonParamsService.GetReportingStructure(QParam);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [HttpPost, Route("GetAttendance")]
        public HttpResponseMessage GetAttendance([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // Two inputs: p1 is the user and p2 the date format. Both are passed to the
                // service unconverted.
                QParam.User = record.p1;
                QParam.DateFormat = record.p2;
                return CommonParamsService.GetAttendance(QParam);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [HttpPost, Route("GetBranch")]
        public HttpResponseMessage GetBranch([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // o is converted with the ToInt32 extension rather than Convert.ToInt32 as in
                // GetUserBranchMapping.
                QParam.OrgId = record.o.ToInt32();
                return CommonParamsService.GetBranch(QParam);
            });
            return RestApi.GetResponse(Logic);
        }


        [Authorize]
        [HttpPost, Route("GetSavedCountries")]
        public HttpResponseMessage GetSavedCountries([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // The user is taken from p1, as in GetMappedTickers and GetStandards.
                QParam.User = record.p1;
                return CommonParamsService.GetSavedCountries(QParam);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [HttpPost, Route("GetPrimaryRole")]
        public HttpResponseMessage GetPrimaryRole([FromBody] CommonParamsDataModelForPost record)
        {
            ControllerLogic Logic = new ControllerLogic(delegate ()
            {
                var QParam = new CommonParamsDataModel();
                // Same org-id handling as GetBranch: o is converted with ToInt32 and stored in
                // OrgId.
                QParam.OrgId = record.o.ToInt32();
                return CommonParamsService.GetPrimaryRole(QParam);
            });
            return RestApi.GetResponse(Logic);
        }

        #endregion

    }
}
