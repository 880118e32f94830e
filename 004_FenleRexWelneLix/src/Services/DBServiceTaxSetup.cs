/*
 * Validates tax setup rows in CUST_TAX_SETUP_T. Saves and updates both require FromDate to be no
 * later than ToDate. A save also fails when the organisation already has a tax with the same YEAR
 * or the same TAX_NAME, ignoring case. A delete is refused while CUST_TAX_SLABS_T or
 * CUST_TAX_RATE_FOR_SP still hold rows for the same ORG_ID and TAX_ID.
 */
using System;
using System.Data;
using System.Text;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceTaxSetup : DBService
    {
        public void ValidateDates(SaveDataModel record, OracleCommand command)
        {

            var dateFrom = GetColumnValue(record, "FromDate");
            var dateTo = GetColumnValue(record, "ToDate");

            // If either date is empty the check is skipped; otherwise both are read as dd/MM/yyyy.
            // Equal dates pass, and a FromDate one day after ToDate throws.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = ((string)dateFrom).ToDateTime("dd/MM/yyyy").Value;
                DateTime dtTo = ((string)dateTo).ToDateTime("dd/MM/yyyy").Value;

                if (dtFrom > dtTo)
                {
                    throw new CustomException("Date From cannot be greater than Date To");

                }
            }
        }

        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            var ORG_ID = GetColumnValue(record, "ORG_ID");
            var TAX_ID = GetColumnValue(record, "TAX_ID");

            OracleParameter[] parameters = { new OracleParameter("ORG_ID", ORG_ID), new OracleParameter("TAX_ID", TAX_ID) };

            StringBuilder sqlString;
            // Slabs are checked before service-provider rates, so only the first blocking kind is
            // reported.
            sqlString = new StringBuilder("SELECT count(*) FROM CUST_TAX_SLABS_T").Append(DB.GetWhereFromParam(parameters));
            DataTable dt = DB.ExecuteQuery(sqlString.ToString(), parameters, command);
            if (dt.Rows.Count > 0)
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    throw new CustomException("Please delete tax slabs before deletion.");

            sqlString = new StringBuilder("SELECT count(*) FROM CUST_TAX_RATE_FOR_SP").Append(DB.GetWhereFromParam(parameters));
            dt = DB.ExecuteQuery(sqlString.ToString(), parameters, command);
            if (dt.Rows.Count > 0)
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    throw new CustomException("Please delete tax rate for service provider before deletion.");
        }

        public void CheckForAlreadyOnYear(SaveDataModel record, OracleCommand command)
        {
            string sql;

            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TAX_YEAR", GetColumnValue(record, "YEAR")), new OracleParameter("TAX_NAME", GetColumnValue(record, "TAX_NAME")) };
            // The OR makes either match enough, so a new row with a fresh name but an existing
            // YEAR is still rejected. This runs only from BeforeSave, so updates skip it.
            sql = "select * from CUST_TAX_SETUP_T where ORG_ID=:ORG_ID and (YEAR=:TAX_YEAR or upper(TAX_NAME) = upper(:TAX_NAME) )";
            DataTable dt2 = DB.ExecuteQuery(sql, parameters, command);

            if (dt2.Rows.Count > 0)
            {
                throw new CustomException("YEAR or TAX Name already Exits in DataBase...");
            }


        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateDates(record, command);
            CheckForAlreadyOnYear(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateDates(record, command);
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
        }


        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {

        }
    }
}
