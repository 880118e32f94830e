/*
 * Sends the notification email for a leave request. It looks up both employees' official
 * addresses, loads the template given by EmailTemplateId, fills the template's tags from the
 * model, and passes the result to ZealMessageUtility.SendEmail on the caller's command.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.LeaveManagement
{
    public class LeaveRequestCommonService
    {
        private readonly CommonService commonService = new CommonService();

        public void SendEmail(LeaveRequestModel model, OracleCommand command)
        {
            // The sender is the TO_EMPLOYEE_ID employee and the recipient is the EMPLOYEE_ID
            // employee. Only the recipient address is checked for being empty.
            string fromEMailId = this.commonService.GetEmployeeOfficialEmailByEmployeeId(ConversionExtensions.ToInt32(model.ORG_ID), model.TO_EMPLOYEE_ID, command);
            string toEMailId = this.commonService.GetEmployeeOfficialEmailByEmployeeId(ConversionExtensions.ToInt32(model.ORG_ID), ConversionExtensions.ToInt32(model.EMPLOYEE_ID), command);
            // This silent return comes before the template lookup, so a missing template goes
            // unreported when the recipient has no address.
            if (string.IsNullOrEmpty(toEMailId))
                return;

            DataTable emailTemplates = this.commonService.GetEmailTemplate(model.EmailTemplateId, command);
            string mailSubject = string.Empty;
            string messageBody = string.Empty;

            // The names are stored on the model so GetPlaceHolders can read them; unlike the
            // address lookups, these calls are not given the command.
            model.SubOrdinateName = commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.EMPLOYEE_ID);
            model.SupervisorName = commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.TO_EMPLOYEE_ID.ToString());
            Dictionary<string, string> placeHolders = GetPlaceHolders(model);

            if (emailTemplates.Rows.Count == 0)
                throw new CustomException("Email Template Not Found for Leave Request with Template Id: " + model.EmailTemplateId.ToString());

            mailSubject = emailTemplates.Rows[0]["TEMPLATE_SUBJECT"].ToString();
            messageBody = "<div style=\"font-size: 13px; font-family:Arial,Helvetica,sans-serif\">";
            messageBody += emailTemplates.Rows[0]["TEMPLATE_BODY"].ToString();

            // Values are HTML-encoded in the body but inserted into the subject as they are. Each
            // tag is replaced wherever it appears, case-sensitively.
            foreach (var item in placeHolders)
            {
                messageBody = messageBody.Replace(item.Key, HttpUtility.HtmlEncode(item.Value));
                mailSubject = mailSubject.Replace(item.Key, item.Value);
            }

            // The newline swap runs after the substitutions, so line breaks inside inserted values
            // also become <br />.
            messageBody = messageBody.Replace("\n", "<br />");
            messageBody += "</div>";

            ZealMessageUtility.SendEmail(fromEMailId, toEMailId, mailSubject, messageBody, ZealEmailTypesEnum.Notification, command);
        }

        public Dictionary<string, string> GetPlaceHolders(LeaveRequestModel model)
        {
            Dictionary<string, string> placeHolders = new Dictionary<string, string>();
            placeHolders.Add("<supervisor_name>", model.SupervisorName);
            // This key starts with a space, so only a tag preceded by a space matches, and that
            // space is replaced along with it.
            placeHolders.Add(" <subordinate>", model.SubOrdinateName);
            placeHolders.Add("<from_date>", model.START_DATE);
            placeHolders.Add("<to_date>", model.END_DATE);
            placeHolders.Add("<request_id>", model.LEAV_REQ_ID);

            return placeHolders;
        }
    }
}
