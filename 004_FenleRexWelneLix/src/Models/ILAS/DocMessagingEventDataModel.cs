/*
 * Messaging event settings: event, group and category codes, template id, report and temp paths,
 * FileNameExtra, and an ExtraParams dictionary that stays null until assigned.
 */
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class DocMessagingEventDataModel
    {
        public int EventCode { get; set; }
        public int GroupCode { get; set; }
        public int CategoryCode { get; set; }
        public int TemplateId { get; set; }
        public string ReportPath { get; set; }
        public string TempPath { get; set; }
        public string FileNameExtra { get; set; }
        public Dictionary<string, string> ExtraParams { get; set; }
    }
}
