/*
 * Saves the beneficiaries of an illustration and checks whether a plan's benefit is allowed for
 * the insured's occupation, with two reads that return loading data as DataTables.
 * SaveIllustrationBeneficiary runs inside a transaction from TransactionHandler. It locks the
 * beneficiary table, then gives each beneficiary the next free numeric code and inserts it, all on
 * that transaction's command. CheckRatingfromOccupatioSetup reads the underwriting type for the
 * org, application, benefit and occupation. When that type is not S, it writes a row to
 * RIDER_VALIDATION_LOGS_T with the next serial number and then throws a CustomException.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.CyveNo
{
    public partial class IllustrationService
    {
        public ILBeneficiaryDataModel SaveIllustrationBeneficiary(ILBeneficiaryDataModel model)
        {
            TransactionHandler txHandler = new TransactionHandler();
            // The delegate receives the command that ExecuteTransaction supplies, and every
            // statement below runs on that one command.
            TransactionHandler.TransactionBody txBody = delegate (OracleCommand command)
            {
                // The exclusive lock stops other sessions from inserting between the max read and
                // the insert, so two concurrent saves cannot take the same code. Oracle holds this
                // lock until the transaction ends.
                DB.ExecuteDML("LOCK TABLE IL_DOC_BENEFICIARY_T IN EXCLUSIVE MODE", new OracleParameter[0], command);
                foreach (var Data in model.BasicInfo)
                {
                    // Codes are computed one row at a time. If the highest stored code is 7, the
                    // first beneficiary gets 8 and is inserted, so the next query returns 9. An
                    // empty table gives 1. to_number makes the query fail if any stored code is
                    // not numeric.
                    string query = "select nvl(max(to_number(BENEFICIARY_CODE)),0)+1 BENEFICIARY_CODE " +
                        " from IL_DOC_BENEFICIARY_T";
                    var Table = DB.ExecuteQuery(query.ToString(), command);
                    if (Table.Rows.Count > 0)
                    {
                        // The generated code is written back onto the item in model.BasicInfo, so
                        // the model returned to the caller carries every new code.
                        Data.BeneficiaryCode = Convert.ToInt32(Table.Rows[0][0]);
                    }
                    List<OracleParameter> Parameters = new List<OracleParameter>();
                    Parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                    Parameters.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                    Parameters.Add(new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode));
                    Parameters.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
                    Parameters.Add(new OracleParameter("TAKAFUL_TYPE", model.InsuType));
                    Parameters.Add(new OracleParameter("DOCUMENT_TYPE", model.DocumentType));
                    Parameters.Add(new OracleParameter("DOCUMENT_NO", model.DocumentNo));
                    Parameters.Add(new OracleParameter("RECORD_TYPE", model.RecordType));
                    Parameters.Add(new OracleParameter("DOCUMENT_YEAR", model.DocumentYear));
                    Parameters.Add(new OracleParameter("ISSUE_COUNT", model.IssueCount));
                    Parameters.Add(new OracleParameter("ENDORSEMENT_NO", model.EndorsementNo));

                    Parameters.Add(new OracleParameter("BENEFICIARY_CODE", Data.BeneficiaryCode));
                    Parameters.Add(new OracleParameter("APPLICATION_ID", model.ApplicationId));
                    Parameters.Add(new OracleParameter("BENEFICIARY_NAME", Data.BeneficiaryName));

                    Parameters.Add(new OracleParameter("PERCENTAGE", Data.Percentage));
                    Parameters.Add(new OracleParameter("AMOUNT", Data.Amount));
                    // Date fields arrive as text in the dd/MM/yyyy pattern and go through
                    // ToDateTime before they are bound.
                    Parameters.Add(new OracleParameter("DOB", Data.DOB.ToDateTime("dd/MM/yyyy")));
                    Parameters.Add(new OracleParameter("AGE", Data.Age));
                    Parameters.Add(new OracleParameter("CNIC_NO", Data.CNIC));
                    Parameters.Add(new OracleParameter("CNIC_ISSUE_DATE", Data.CNICIssueDate.ToDateTime("dd/MM/yyyy")));
                    Parameters.Add(new OracleParameter("CNIC_EXPIRY_DATE", Data.CNICExpiryDate.ToDateTime("dd/MM/yyyy")));

                    Parameters.Add(new OracleParameter("MOBILE_NO", Data.MobileNo));
                    Parameters.Add(new OracleParameter("BENEFICIARY_EMAIL", Data.BeneficiaryEmail));
                    Parameters.Add(new OracleParameter("GUARDIAN_NAME", Data.GuardianName));
                    Parameters.Add(new OracleParameter("GUARDIAN_DOB", Data.GuardianDOB.ToDateTime("dd/MM/yyyy")));
                    Parameters.Add(new OracleParameter("GUARDIAN_CNIC_NO", Data.GuardianCNIC));
                    Parameters.Add(new OracleParameter("GUARDIAN_CNIC_ISSUE_DATE", Data.GuardianCNICIssueDate.ToDateTime("dd/MM/yyyy")));
                    Parameters.Add(new OracleParameter("GUARDIAN_CNIC_EXPIRY_DATE", Data.GuardianCNICExpiryDate.ToDateTime("dd/MM/yyyy")));
                    Parameters.Add(new OracleParameter("GUARDIAN_MOBILE_NO", Data.GuardianMobileNo));
                    Parameters.Add(new OracleParameter("RELATION_CODE", Data.RelationCode));
                    Parameters.Add(new OracleParameter("IS_GUARDIAN", Data.IsGuardian));
                    Parameters.Add(new OracleParameter("GUARDIAN_RELATION_CODE", Data.GuardianRelationCode));

                    // The audit columns take the current user name and the server's local time at
                    // the moment of insert.
                    Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                    // The insert statement is built from this parameter list, and the same array
                    // is bound when it runs.
                    var strQry = DB.GetInsertQueryFromParam("IL_DOC_BENEFICIARY_T", Parameters.ToArray());
                    DB.ExecuteDML(strQry.ToString(), Parameters.ToArray(), command);
                }
            };
            txHandler.ExecuteTransaction(txBody);

            return model;
        }
        public IllustrationHeaderUtility IllustrationUtil = new IllustrationHeaderUtility();
        public DataTable GetMainPlanLoading(CommonParamsOrgDTO model)
        {
            DataTable Table = null;
            // model.p1 and model.p2 go through Convert.ToInt32, so a non-numeric value throws
            // before any query runs.
            OracleParameter[] sqlParams = {
                new OracleParameter("ORG_ID",model.o),
                new OracleParameter("APPLICATION_ID",model.a),
                new OracleParameter("BENEFIT_CODE",Convert.ToInt32(model.p1)),
                new OracleParameter("OCCUPATION_CODE",Convert.ToInt32(model.p2))
            };
            var strQuery = new StringBuilder("SELECT * FROM IL_OC_BENEFIT_MAPPING_T ");
            // The WHERE clause is derived from the four parameters, so a row must match the org,
            // application, benefit and occupation.
            strQuery.Append(DB.GetWhereFromParam(sqlParams));
            Table = DB.ExecuteQuery(strQuery.ToString(), sqlParams);
            if (Table.Rows.Count > 0)
            {
                return Table;
            }
            return Table;
        }
        public DataTable GetLoadingRateOfProduct(IllustrationHeaderDataModel model)
        {
            // The CASE turns each of the four LOADING_TYPE codes into a readable LOADING_DESC. Any
            // other code gives a null description because there is no ELSE.
            StringBuilder strQuery = new StringBuilder("SELECT a.LOADING_VALUE,a.LOADING_CONTRIBUTION_MODAL, ");
            strQuery.Append("CASE WHEN a.LOADING_TYPE = 'RT' THEN 'Extra Mortality' ");
            strQuery.Append("WHEN a.LOADING_TYPE = 'CTRY' THEN 'Residential Class' ");
            strQuery.Append("WHEN a.LOADING_TYPE = 'OC' THEN 'Occupational Class' ");
            strQuery.Append("WHEN a.LOADING_TYPE = 'AL' THEN 'Additional Loading' END LOADING_DESC FROM TK_ILL_POS_LOADING a ");
            // The filter is appended as SQL text that comes from the model, and the query runs
            // with no bound parameters.
            strQuery.Append(model.GetWhereCondWithAlias("a"));
            DataTable Table = DB.ExecuteQuery(strQuery.ToString());
            return Table;

        }
        public void CheckRatingfromOccupatioSetup(IllustrationHeaderDataModel model, OracleCommand command = null)
        {
            OracleParameter[] sqlParams = {
                new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("APPLICATION_ID",model.AppId),
                new OracleParameter("BENEFIT_CODE",Convert.ToInt32(model.BasicBenefitCode)),
                new OracleParameter("OCCUPATION_CODE",Convert.ToInt32(model.Occupation))
            };
            var strQuery = new StringBuilder("SELECT UNDERWRITING_TYPE FROM IL_OC_BENEFIT_MAPPING_T ");
            strQuery.Append(DB.GetWhereFromParam(sqlParams));

            DataTable Table = DB.ExecuteQuery(strQuery.ToString(), sqlParams, command);
            if (Table.Rows.Count > 0)
            {
                // Only the first mapping row is read. An underwriting type of S lets the method
                // return normally, and finding no mapping row also returns without logging or
                // throwing.
                bool ProceedToCheckLogs = Table.Rows[0][0].ToString() == "S";
                if (!ProceedToCheckLogs)
                {
                    // The next serial is the current maximum plus one, and nvl makes an empty log
                    // table start at 1. Max stays 0 only when no table or no row comes back.
                    var cmdText = new StringBuilder("select ").Append(DBSyntax.NVL).Append
                       ("(max(SERIAL_NO),0)+1 from RIDER_VALIDATION_LOGS_T ");
                    DataTable tblData = DB.ExecuteQuery(cmdText.ToString(), command);
                    int Max = 0;
                    if (tblData != null && tblData.Rows.Count > 0)
                    {
                        Max = Convert.ToInt32(tblData.Rows[0][0].ToString());
                    }
                    string Description = "No data found in Benefit Mapping with occupation code " + model.Occupation + " UNDERWRITING_TYPE is Standard '";
                    List<OracleParameter> Parameters = new List<OracleParameter>();
                    Parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
                    Parameters.Add(new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode));
                    Parameters.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
                    Parameters.Add(new OracleParameter("REF_NO", model.RefNo));
                    Parameters.Add(new OracleParameter("BENEFIT_CODE", model.BasicBenefitCode));
                    Parameters.Add(new OracleParameter("OCCUPATION_CODE", model.Occupation));
                    Parameters.Add(new OracleParameter("SERIAL_NO", Max));
                    Parameters.Add(new OracleParameter("DESCRIPTION", Description));
                    Parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    Parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    // The log row is inserted on the same command before the exception is thrown.
                    // Whether it persists depends on how the caller's transaction handles that
                    // exception.
                    DB.InsertRecord("RIDER_VALIDATION_LOGS_T", Parameters.ToArray(), command);
                    throw new CustomException("Benefit Not Allowed on Selected Occupation");
                }
            }

        }


    }
}
