/*
 * Starts the web application and runs once per application start, before any request is served. It
 * copies Web.config appSettings into PelnoLor and loads interface labels from
 * App_Data/Labels.json. It also configures Web API routing, message handling and JSON output, and
 * sets the OAuth token endpoint options that OwinHttpModule uses.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.Http;
using Microsoft.Owin.Host.SystemWeb;
using Microsoft.Owin.Security.OAuth;
using Newtonsoft.Json;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.CalvoVio.OAuth;

namespace FenleRex.WelneLix
{
    public class Global : HttpApplication
    {
        /// <summary>
        /// Client id handed to AppOAuthProvider.
        /// </summary>
        public const string PublicClientId = "self";

        protected void Application_Start(object sender, EventArgs e)
        {
            // Settings: Web.config appSettings into PelnoLor.
            var settings = ConfigurationManager.AppSettings;
            // A key that is absent from appSettings comes through as null.
            PelnoLor.SetConnectionString(settings["constr"]);
            PelnoLor.SetDBType(settings["db_type"]);
            PelnoLor.SetLogFilePath(settings["log_file_path"]);
            PelnoLor.SetLogFileName(settings["log_file_name"]);
            PelnoLor.SetEnvironment(settings["environment"]);
            // These flags are true only for the exact value "Y"; a missing key, or "y", leaves
            // them false.
            PelnoLor.SetTestingMode(settings["testing_mode"] == "Y");
            PelnoLor.SetDebugMode(settings["debug_mode"] == "Y");
            PelnoLor.SetFileSession(settings["file_session"] == "Y");
            // Logs stay enabled unless the value is exactly "N", so a missing key turns them on.
            PelnoLor.SetEnableLogs(settings["enable_logs"] != "N");
            PelnoLor.SetPublicApiKey(settings["public_api_key"]);
            PelnoLor.SetEmailTag(settings["email_tag"]);
            PelnoLor.SetSMSTag(settings["sms_tag"]);
            PelnoLor.SetLiveIp(settings["live_ip"]);
            PelnoLor.SetBaseURLForPDF(settings["base_url_for_pdf"]);
            // reserved_records is optional. When present, it must be JSON mapping string keys to
            // ZealReservedTableRecord, or deserialization throws and start-up fails.
            if (!String.IsNullOrEmpty(settings["reserved_records"]))
                PelnoLor.SetReservedRecords(JsonConvert.DeserializeObject<Dictionary<string, ZealReservedTableRecord>>(settings["reserved_records"]));

            // Interface labels that ZealLabels looks up (App_Data/Labels.json).
            ZealLabels.LabelsCollection = JsonConvert.DeserializeObject<Dictionary<string, string>>(
                System.IO.File.ReadAllText(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "Labels.json")));

            // Web API: attribute routes, the public API handler, JSON answers.
            GlobalConfiguration.Configure(config =>
            {
                config.MapHttpAttributeRoutes();
                config.MessageHandlers.Add(new SolletixPublicApiHandler());
                // Removing the XML formatter leaves JSON as the only response format.
                config.Formatters.Remove(config.Formatters.XmlFormatter);
                // Models marked [Serializable] (User) bind by their properties, not by their backing fields.
                config.Formatters.JsonFormatter.SerializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver();
            });

            // Token endpoint and bearer/cookie sign-in, through OwinHttpModule (registered in Web.config).
            OwinHttpModule.OAuthOptions = new OAuthAuthorizationServerOptions
            {
                TokenEndpointPath = "/token",
                Provider = new AppOAuthProvider(PublicClientId),
            };
        }
    }
}
