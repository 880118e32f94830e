/*
 * Requires REQUEST_DATE to be on or before PROCESS_DATE, running the same CheckDate rule before
 * both insert and update; both dates are parsed as dd/MM/yyyy.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPolicyHoldRelease : DBService
    {
        public void CheckDate(SaveDataModel record, OracleCommand command)
        {
            string ProcessDate = GetColumnValue(record, "PROCESS_DATE");
            string RequestDate = GetColumnValue(record, "REQUEST_DATE");
            DateTime PDate = ProcessDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime RDate = RequestDate.ToDateTime("dd/MM/yyyy").Value;
            // Equal dates pass. Only a process date earlier than the request date throws, for
            // example a request on 10/05 with processing on 09/05.
            if (PDate < RDate)
            {
                throw new CustomException("Request Date must be Less than or equal to Process Date");
            }
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckDate(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckDate(record, command);
        }
    }
}
