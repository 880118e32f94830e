/*
 * Before insert or update, checks that a job's DATEFROM is not later than its DATETO, with both
 * read as dd/MM/yyyy text.
 */
using System;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildJobSetup : DBService
    {
        public void ValidateDates(SaveDataModel record, OracleCommand command)
        {
            string dateFrom = GetColumnValue(record, "DATEFROM");
            string dateTo = GetColumnValue(record, "DATETO");

            // If either date is null or empty the comparison is skipped, so an open-ended range
            // passes.
            if (!string.IsNullOrEmpty(dateFrom)  && !string.IsNullOrEmpty(dateTo))
            {
                // .Value expects the text to parse in dd/MM/yyyy form.
                DateTime dtfrom = dateFrom.ToDateTime("dd/MM/yyyy").Value;
                DateTime dtTo = dateTo.ToDateTime("dd/MM/yyyy").Value;

                // Equal dates pass; a from day of 15 with a to day of 1 in the same month throws.
                if (dtfrom > dtTo)
                {
                    throw new CustomException("Date From cannot be greater than Date To");
                }
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
		{
            ValidateDates(record, command);
		}
		public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
		{
            ValidateDates(record, command);
        }
	}
}
