/*
 * After each save or update of an email template, passes the template's ORG_ID, TEMPLATE_ID and
 * TEMPLATE_BODY_OTHER_LANG text to ZealMessageHandler.UpdateUrduMessage.
 */
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEmailTemplateSetup : DBService
    {
        public void UpdateUrduMessage(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string templateId = GetColumnValue(record, "TEMPLATE_ID");
            string message = GetColumnValue(record, "TEMPLATE_BODY_OTHER_LANG");
            // The command is not passed on, so this call does not run through the record's Oracle
            // command.
            ZealMessageHandler.UpdateUrduMessage(orgId, templateId, message);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            UpdateUrduMessage(record, command);
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            UpdateUrduMessage(record, command);

        }

    }
}
