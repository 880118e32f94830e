/*
 * Before a course team member is saved, builds an LMSDataModel from the record's ORG_ID, COURSE_ID
 * and PERSON_ID and, only when CommonParamsLMSService reports the course as published, calls its
 * SendEmail with the save's command. Nothing is validated and the record itself is left unchanged.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.WelneLix.Models.LMS;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildCourseTeam : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)

        {
            LMSDataModel dataModel = new LMSDataModel();
            dataModel.ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            dataModel.COURSE_ID = Convert.ToInt32(GetColumnValue(record, "COURSE_ID"));
            dataModel.PERSON_ID = Convert.ToInt32(GetColumnValue(record, "PERSON_ID"));


            CommonParamsLMSService commService = new CommonParamsLMSService();
            if (commService.IsCoursePublished(dataModel.ORG_ID, dataModel.COURSE_ID))
                commService.SendEmail(dataModel, command);
        }
    }
}
