/*
 * Validates and stores the income sources of a client's professional information on a child
 * proposal. When the cached reserve word VALIDATE_INCOME_SOURCE is "Y", inserts and updates first
 * require certain employment fields, chosen by employment class and type, and at least one
 * selected source in MappingValues1. After a save, the selected source IDs replace the stored rows
 * in IL_PROF_INCOME_SOURCE_T: matching rows are deleted, then one row is inserted per ID with a
 * fresh serial number. After an update the change is also logged as non-financial when the
 * endorsement number is above zero. SQL text is built by concatenating quoted values passed
 * through EscapeSql.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using FenleRex.BelvaVia.Utils;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProposalIncomeSource : DBService
    {
       /// <summary>
       /// Required fields are checked in a fixed order and the first empty one throws, so the
       /// message names only that field. Employment types outside the two lists below are not
       /// checked at all.
       /// </summary>
       public void ValidateIncomeSource(SaveDataModel record, OracleCommand command)
        {
            int typeOfEmployment = ConversionExtensions.ToInt32(GetColumnValue(record, "TYPE_OF_EMPLOYMENT"));
            string natureOfBusiness = GetColumnValue(record, "NATURE_OF_BUSINESS");
            string clientCategory = GetColumnValue(record, "CLIENT_CATEGORY");
            string occupation = GetColumnValue(record, "OCCUPATION");
            string designation = GetColumnValue(record, "DESIGNATION");
            string dailyDuties = GetColumnValue(record, "DAILY_DUTIES");
            string annualSalary = GetColumnValue(record, "ANNUAL_SALARY");
            string lengthOfService = GetColumnValue(record, "LENGTH_OF_SERVICE");
            string emloyerDetail = GetColumnValue(record, "EMPLOYER_DETAIL");
            int employmentClass = ConversionExtensions.ToInt32(GetColumnValue(record, "EMPLOYMENT_CLASS"));
            // The non-finance class uses its own list of employment types and also requires length
            // of service; every other class uses the second list without that field.
            if (employmentClass == (int)CalvoVio.enumOccupationClass.NonFinance)
            {
                // Types 26 to 32 and 35 need all eight fields below.
                if (typeOfEmployment == 26 || typeOfEmployment == 27 || typeOfEmployment == 28 || typeOfEmployment == 29 || typeOfEmployment == 30 || typeOfEmployment == 31 || typeOfEmployment == 32 || typeOfEmployment == 35)
                {
                    if (string.IsNullOrEmpty(natureOfBusiness))
                    {
                        throw new CustomException("Employer's Business cannot be Empty");
                    }
                    if (string.IsNullOrEmpty(clientCategory))
                    {
                        throw new CustomException("Occupational Industry cannot be Empty");
                    }
                    if (string.IsNullOrEmpty(occupation))
                    {
                        throw new CustomException("Occupation cannot be Empty");
                    }
                    if (string.IsNullOrEmpty(designation))
                    {
                        throw new CustomException("Designation cannot be Empty");
                    }
                    if (string.IsNullOrEmpty(dailyDuties))
                    {
                        throw new CustomException("Daily Duties cannot be Empty");
                    }
                    if (string.IsNullOrEmpty(annualSalary))
                    {
                        throw new CustomException("Annual Salary cannot be Empty");
                    }
                    if (string.IsNullOrEmpty(emloyerDetail))
                    {
                        throw new CustomException("Employer / Business Name cannot be Empty");
                    }
                    if (string.IsNullOrEmpty(lengthOfService))
                    {
                        throw new CustomException("Lenght of Service cannot be Empty");
                    }
                }
            }
            else
            {
               // These ten types need seven fields; LENGTH_OF_SERVICE is not checked here.
               if(typeOfEmployment == 15|| typeOfEmployment == 19|| typeOfEmployment == 21|| typeOfEmployment == 25|| typeOfEmployment == 16|| typeOfEmployment == 14|| typeOfEmployment == 18|| typeOfEmployment == 20|| typeOfEmployment == 22 || typeOfEmployment == 37)
               {
                   if (string.IsNullOrEmpty(natureOfBusiness))
                   {
                       throw new CustomException("Employer's Business cannot be Empty");
                   }
                   if (string.IsNullOrEmpty(clientCategory))
                   {
                       throw new CustomException("Occupational Industry cannot be Empty");
                   }
                   if (string.IsNullOrEmpty(occupation))
                   {
                       throw new CustomException("Occupation cannot be Empty");
                   }
                   if (string.IsNullOrEmpty(designation))
                   {
                       throw new CustomException("Designation cannot be Empty");
                   }
                   if (string.IsNullOrEmpty(dailyDuties))
                   {
                       throw new CustomException("Daily Duties cannot be Empty");
                   }
                   if (string.IsNullOrEmpty(annualSalary))
                   {
                       throw new CustomException("Annual Salary cannot be Empty");
                   }
                    if (string.IsNullOrEmpty(emloyerDetail))
                    {
                        throw new CustomException("Employer / Business Name cannot be Empty");
                    }
                }
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // If the reserve word is anything other than "Y", no checks run and the insert goes
            // ahead with any selection, including none.
            string result = CacheManager.GetReserveWord("VALIDATE_INCOME_SOURCE");
            if (result == "Y")
            {
                // Field checks run before the selection check, so a missing field is reported
                // first.
                ValidateIncomeSource(record, command);
                // A null MappingValues1 is treated as no selection, as in SaveNAFinancialPriorities.
                if (record.MappingValues1 == null || record.MappingValues1.Length == 0)
                {
                    throw new CustomException("Please select Source of Income.");
                }
            }

        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // These are the same checks as in BeforeSave, so inserts and updates are held to the
            // same rules.
            string result = CacheManager.GetReserveWord("VALIDATE_INCOME_SOURCE");
            if (result == "Y")
            {
                ValidateIncomeSource(record, command);
                if (record.MappingValues1 == null || record.MappingValues1.Length == 0)
                {
                    throw new CustomException("Please select Source of Income.");
                }
            }

        }


        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            SaveNAFinancialPriorities(record, command);
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {

            // The rows are replaced before the change is logged; only updates log, inserts do not.
            SaveNAFinancialPriorities(record, command);
            LogNonFinancialChange(record, command);
        }
        /// <summary>
        /// Replaces all income source rows for this document, endorsement, client and INFO_ID: it deletes them
        /// all, then inserts one row per selected ID. With no selection, every row is removed.
        /// </summary>
        public void SaveNAFinancialPriorities(SaveDataModel record, OracleCommand command)
        {
            // The expression is taken once, so both date columns of every inserted row use the
            // same database date syntax.
            string sysDate = DBSyntax.GetSysdateSyntax();
            // The delete must come before the inserts; otherwise the old rows for this endorsement
            // would remain beside the new ones.
            DeleteProfessionIncomeSource(record, command);
            if (record.MappingValues1 != null && record.MappingValues1.Length != 0)
            {
                string[] items = record.MappingValues1;

                foreach (var item in items)
                {
                    // Queried once per item, so serial numbers continue after the rows already
                    // inserted in this loop and any rows that remain after the delete.
                    int maxSerialNo = GetMaximumIncomeSourceSrNo(record, command);

                    // The column order here must match the value order of GetPkVals, followed by
                    // the key and audit values added below in the same order.
                    string sql = "insert into IL_PROF_INCOME_SOURCE_T( ";
                    sql += GetPkCols();
                    sql += ",CLIENT_CODE ";
                    sql += ",INFO_ID ";
                    sql += ",SERIAL_NO ";
                    sql += ",INCOME_SOURCE_ID ";
                    sql += ",CREATED_BY ";
                    sql += ",CREATION_DATE ";
                    sql += ",LAST_UPDATED_BY ";
                    sql += ",LAST_UPDATE_DATE ";
                    sql += ") ";
                    sql += " values ( ";

                    // This returns the twelve quoted key values in the same order as GetPkCols.
                    sql += GetPkVals(record);

                    sql += ",'" + EscapeSql(GetColumnValue(record, "CLIENT_CODE")) + "' ";
                    sql += ",'" + EscapeSql(GetColumnValue(record, "INFO_ID")) + "' ";
                    // For example, if rows left under another endorsement hold serials 1 to 3, two
                    // selected IDs get serials 4 and 5; the number is written as a quoted string.
                    sql += ",'" + maxSerialNo.ToString() + "' ";
                    // Each selected ID is stored as its own row.
                    sql += ",'" + EscapeSql(item) + "' ";
                    // The current user is written as both creator and last updater, and each date
                    // column gets the database date.
                    sql += ", '" + EscapeSql(UserGlobals.GetUserName()) + "'";
                    sql += ", " + sysDate;
                    sql += ", '" + EscapeSql(UserGlobals.GetUserName()) + "'";
                    sql += ", " + sysDate;
                    sql += ")";
                    DB.ExecuteDML(sql, command);
                }
            }
        }

        /// <summary>
        /// The delete key matches the insert key: TAKAFUL_TYPE, RECORD_TYPE and ENDORSEMENT_NO
        /// are filtered as well, so only this endorsement's rows are cleared.
        /// </summary>
        public void DeleteProfessionIncomeSource(SaveDataModel record, OracleCommand command)
        {
            string clientCode = EscapeSql(GetColumnValue(record, "CLIENT_CODE"));

            string infoId = EscapeSql(GetColumnValue(record, "INFO_ID"));

            string sql = "delete from IL_PROF_INCOME_SOURCE_T ";
            // The nine shared key columns are combined with client and INFO_ID, then narrowed
            // further by three more columns from the record.
            sql += GetPkWhereCondition(record);
            sql += " and CLIENT_CODE='" + clientCode + "' and INFO_ID='" + infoId + "' ";
            sql += " and TAKAFUL_TYPE='" + EscapeSql(GetColumnValue(record, "TAKAFUL_TYPE")) + "' ";
            sql += " and RECORD_TYPE='" + EscapeSql(GetColumnValue(record, "RECORD_TYPE")) + "' ";
            sql += " and ENDORSEMENT_NO='" + EscapeSql(GetColumnValue(record, "ENDORSEMENT_NO")) + "' ";
            DB.ExecuteDML(sql, command);
        }

        public int GetMaximumIncomeSourceSrNo(SaveDataModel record, OracleCommand command)
        {
            string clientCode = EscapeSql(GetColumnValue(record, "CLIENT_CODE"));

            string infoId = EscapeSql(GetColumnValue(record, "INFO_ID"));

            // NVL turns an empty match into 0, so the first serial number returned is 1.
            string sql = "select " + DBSyntax.NVL + "(MAX(SERIAL_NO), 0) from IL_PROF_INCOME_SOURCE_T ";
            // Unlike the delete, this does not filter by TAKAFUL_TYPE, RECORD_TYPE or
            // ENDORSEMENT_NO, so serials are counted across all of them.
            sql += GetPkWhereCondition(record);
            sql += " and CLIENT_CODE='" + clientCode + "' ";
            sql += " and INFO_ID='" + infoId + "' ";
            
            int maxSerialNo = Convert.ToInt32(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());

            return maxSerialNo + 1;
        }

        /// <summary>
        /// The text starts with " where", so callers append further conditions with " and ". Every
        /// value is compared as a quoted string, and nulls become empty strings.
        /// </summary>
        public string GetPkWhereCondition(SaveDataModel record)
        {
            string sql = " where ORG_ID='" + EscapeSql(GetColumnValue(record, "ORG_ID")) + "' ";
            sql += " and BRANCH_ID='" + EscapeSql(GetColumnValue(record, "BRANCH_ID")) + "' ";
            sql += " and MAIN_PRODUCT_CODE='" + EscapeSql(GetColumnValue(record, "MAIN_PRODUCT_CODE")) + "' ";
            sql += " and SUB_PRODUCT_CODE='" + EscapeSql(GetColumnValue(record, "SUB_PRODUCT_CODE")) + "' ";
            sql += " and DOCUMENT_NO='" + EscapeSql(GetColumnValue(record, "DOCUMENT_NO")) + "' ";
            sql += " and DOCUMENT_YEAR='" + EscapeSql(GetColumnValue(record, "DOCUMENT_YEAR")) + "' ";
            sql += " and DOCUMENT_TYPE='" + EscapeSql(GetColumnValue(record, "DOCUMENT_TYPE")) + "' ";
            sql += " and APPLICATION_ID='" + EscapeSql(GetColumnValue(record, "APPLICATION_ID")) + "' ";
            sql += " and ISSUE_COUNT='" + EscapeSql(GetColumnValue(record, "ISSUE_COUNT")) + "' ";

            return sql;
        }

        /// <summary>
        /// These are the twelve key columns for the insert; their order must match GetPkVals.
        /// </summary>
        public string GetPkCols()
        {
            string cols = "ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID";
            return cols;
        }

        /// <summary>
        /// Builds the twelve quoted, comma-separated key values in GetPkCols order, escaping each
        /// one first so that nulls become empty strings.
        /// </summary>
        public string GetPkVals(SaveDataModel record)
        {
            string[] fieldValues = new string[]{
                GetColumnValue(record,"ORG_ID"),
                GetColumnValue(record,"BRANCH_ID"),
                GetColumnValue(record,"MAIN_PRODUCT_CODE"),
                GetColumnValue(record,"SUB_PRODUCT_CODE"),
                GetColumnValue(record,"TAKAFUL_TYPE"),
                GetColumnValue(record,"DOCUMENT_TYPE"),
                GetColumnValue(record,"DOCUMENT_NO"),
                GetColumnValue(record,"RECORD_TYPE"),
                GetColumnValue(record,"DOCUMENT_YEAR"),
                GetColumnValue(record,"ISSUE_COUNT"),
                GetColumnValue(record,"ENDORSEMENT_NO"),
                GetColumnValue(record,"APPLICATION_ID")
            };
            for (int i = 0; i < fieldValues.Length; i++)
                fieldValues[i] = EscapeSql(fieldValues[i]);

            string vals = "'" + fieldValues[0] + "','" + fieldValues[1] + "','" + fieldValues[2] + "','" + fieldValues[3] + "','" + fieldValues[4] + "','" + fieldValues[5] + "','" + fieldValues[6] + "','" + fieldValues[7] +
                "' , '" + fieldValues[8] + "' ,'" + fieldValues[9] + "' , '" + fieldValues[10] + "' ,'" + fieldValues[11] + "' ";

            return vals;
        }

        public void LogNonFinancialChange(SaveDataModel record, OracleCommand command)
        {
            string endorsementNo = GetColumnValue(record, "ENDORSEMENT_NO");

            // Only endorsement numbers greater than zero lead to logging.
            if (ConversionExtensions.ToInt32(endorsementNo) > 0)
            {
                ILAS.ILNonFinancialLoggerService loggerService = new ILAS.ILNonFinancialLoggerService();

                Dictionary<string, string> masterTablePk = new Dictionary<string, string>();
                // The logger receives the master table, the fact that its rows are keyed by
                // INFO_ID with this record's value, and the label "Change in Occupation".
                masterTablePk.Add("PkField", "INFO_ID");
                masterTablePk.Add("PkValue", GetColumnValue(record, "INFO_ID"));

                string masterTable = "IL_DOC_CLIENT_PROF_INFO_T";
                string columnDescription = "Change in Occupation";
                loggerService.CompareDocumentsAndLogNonFinancialChangeIntoDb(masterTable, columnDescription, masterTablePk, record, command);
            }
        }

        /// <summary>
        /// Turns null into an empty string and doubles single quotes, so a'b becomes a''b inside a
        /// quoted SQL literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
