/*
 * Blocks a save when RATE_TYPE_ID is null or empty by throwing CustomException. Only the save hook
 * is overridden here.
 */
namespace FenleRex.WelneLix.Services
{
    using System;
    using FenleRex.DordaTia.Models;
    using FenleRex.DordaTia.Services;
    using FenleRex.DordaTia.Utils;
    using System.ComponentModel.Design;
    using System.Data.SqlClient;
    using Oracle.ManagedDataAccess.Client;

    public class DBServiceChildProductWiseRate : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string RATE_TYPE_ID = GetColumnValue(record, "RATE_TYPE_ID");
            if (RATE_TYPE_ID == null || RATE_TYPE_ID.Length == 0)
            {
                throw new CustomException("Please Select Rate Type");
            }
        }
    }
}
