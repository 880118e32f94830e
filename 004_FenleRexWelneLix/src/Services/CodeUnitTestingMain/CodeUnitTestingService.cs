/*
 * Runs stored test cases against the database and records how each run went. RunTest(int) reads a
 * test's JSON input from UNIT_TESTING_T and parses it. RunTest(int, input) finds the static
 * builder method named by the test row through reflection and calls it to get a TestCaseMethod
 * delegate. The three-argument RunTest invokes that delegate and then calls InsertHistory with
 * "success", or with "error" and the exception message. InsertHistory appends a history row and
 * stamps the master row, using a database date cached on the service instance.
 * DocAllocationServiceTests supplies the builders; each one loads a document and calls one
 * DocAllocationService method inside a TransactionHandler transaction.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.CodeUnitTestingMain
{
    public class CodeUnitTestingService
    {
        public delegate object TestCaseMethod();
        private static Dictionary<int, TestCaseMethod> TestCases { get; set; }
        /// <summary>
        /// Holds the database date text once it has been read; later calls on the same instance
        /// return this value instead of querying again.
        /// </summary>
        private string _Sysdate = null;
        public string GetSysdate(OracleCommand command)
        {
            // Split(' ')[0] keeps only the text before the first space of the date string that
            // DBSyntax.GetSysdate returns.
            if (_Sysdate == null)
                _Sysdate = DBSyntax.GetSysdate(command).Split(' ')[0];

            return _Sysdate;
        }

        private DateTime? _SysdateObject = null;
        public DateTime GetSysdateObject(OracleCommand command)
        {
            // Read once per instance. InsertHistory calls this twice, and the second call reuses
            // the first value, so the history CREATION_DATE and the master LAST_RUN_DATE get the
            // same date.
            if (!_SysdateObject.HasValue)
                _SysdateObject = DBSyntax.GetSysdateObject(command);

            return _SysdateObject.Value;
        }

        public DataTable GetUnitTestingLookUp()
        {

            var prompt = new StringBuilder(" SELECT  ");
            prompt.Append(" ORG_ID,TEST_ID,TEST_NAME,CLASS_NAME,MODULE_NAME,LAST_RUN_DATE,LAST_RUN_STATUS,API_PATH,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE from UNIT_TESTING_T order by TEST_ID desc ");
            // Returns every test row, highest TEST_ID first, with no filter on ORG_ID.
            return DB.ExecuteQuery(prompt.ToString());
        }

        /// <summary>
        /// Entry point when only the test ID is known: the input comes from the VALID_INPUT column
        /// stored for that test.
        /// </summary>
        public void RunTest(int TestId)
        {
            var TableName = new StringBuilder("UNIT_TESTING_T");
            var Columns = new StringBuilder("VALID_INPUT");
            var whereClause = new StringBuilder(" Where TEST_ID ='" + TestId.ToString() + "' ORDER BY TEST_ID ");

            var getInput = new StringBuilder("select ").Append(Columns).Append(" from ").Append(TableName).Append(" ").Append(whereClause);
            DataTable result = DB.ExecuteQuery(getInput.ToString());

            // Takes the first column of the first row; if no row has this TEST_ID, Rows[0] throws
            // before anything is run or recorded.
            string inputValues = result.Rows[0][0].ToString();
            // The stored JSON may hold its quotes as the &quot; entity, and these must become real
            // double quotes before Json.NET can parse the text.
            inputValues = inputValues.Replace("&quot;","\"");

            var model = JsonConvert.DeserializeObject<CodeUnitTestingDataModel>(inputValues);
            var testModel = new CodeUnitTestingInputModel()
            {
                input = model
            };

            RunTest(TestId, testModel);
        }

        public void RunTest(int TestId, CodeUnitTestingInputModel test_input)
        {
            // The stored test names its case: CLASS_NAME a class of this namespace (such as
            // DocAllocationServiceTests), TEST_NAME its method that makes the case from the input
            // (such as DeleteDataTest).
            DataRow test = DB.ExecuteQuery("select CLASS_NAME, TEST_NAME from UNIT_TESTING_T where TEST_ID = :TEST_ID", new OracleParameter[] { new OracleParameter("TEST_ID", TestId) }).Rows[0];
            // The reflected method must be static, because it is invoked with a null target, and
            // it must take the input model and return a TestCaseMethod. Calling it only builds the
            // delegate; nothing is tested yet. A class or method name that does not resolve throws
            // here, outside the try block of the next overload, so no history row is written for
            // that failure.
            TestCaseMethod TestMethod = (TestCaseMethod)Type.GetType(GetType().Namespace + "." + test["CLASS_NAME"]).GetMethod(test["TEST_NAME"].ToString()).Invoke(null, new object[] { test_input });

            RunTest(TestId, test_input, TestMethod);
        }
        /// <summary>
        /// Callers that already hold a delegate can use this overload directly, skipping the
        /// database lookup of the class and method names. The delegate's return value is ignored;
        /// only whether it throws decides the status.
        /// </summary>
        public void RunTest(int TestId, CodeUnitTestingInputModel test_input, TestCaseMethod TestMethod)
        {

            try
            {
                // Invoke TestCase
                TestMethod.Invoke();

                // Save Test History
                InsertHistory(TestId, test_input);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                // The command is null, so the history insert runs outside any transaction that the
                // failed case used.
                InsertHistory(TestId, test_input, null, "error", ex.Message);
            }
        }
        /// <summary>
        /// When command is null, every query and write here runs without a shared command. The
        /// status defaults to "success" and the message to null, so a passing run stores no
        /// message.
        /// </summary>
        public void InsertHistory(int TestId, CodeUnitTestingInputModel test_input, OracleCommand command = null, string test_status = "success",string error_message =null)
        {
            // Insert Test History
            var get_last_serial_no = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from UNIT_TESTING_HISTORY_T ");
            // The next serial number is the current maximum plus one, with 0 standing in when the
            // table is empty. For example, an empty table gives 1, and a maximum of 7 gives 8.
            int last_serial_no = Convert.ToInt32(DB.ExecuteQuery(get_last_serial_no.ToString(), command).Rows[0][0].ToString());

            var inertCols = new List<OracleParameter>();
            inertCols.Add(new OracleParameter("SERIAL_NO", last_serial_no));
            inertCols.Add(new OracleParameter("TEST_ID", TestId));
            // The whole input model is stored as JSON, so the history row records exactly what the
            // case ran with.
            inertCols.Add(new OracleParameter("GIVEN_INPUT", JsonConvert.SerializeObject(test_input)));
            inertCols.Add(new OracleParameter("TEST_STATUS", test_status));
            inertCols.Add(new OracleParameter("STATUS_MESSAGE", error_message));
            inertCols.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            inertCols.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
            DB.InsertRecord("UNIT_TESTING_HISTORY_T", inertCols.ToArray(), command);

            // Update Test Master
            DB.UpdateRecord("UNIT_TESTING_T", new OracleParameter[]{
                new OracleParameter("LAST_RUN_STATUS", test_status),
                new OracleParameter("LAST_RUN_DATE", GetSysdateObject(command)),
            }, new OracleParameter[] {
                new OracleParameter("TEST_ID", TestId)
            }, command);
        }
        public static void PrepareTestCases()
        {
        }
    }

    /// <summary>
    /// Builders for test cases, looked up by name through CLASS_NAME and TEST_NAME. Each builder
    /// returns a delegate that captures test_input and does its work only when invoked.
    /// </summary>
    public class DocAllocationServiceTests
    {
        public static CodeUnitTestingService.TestCaseMethod DeleteDataTest(CodeUnitTestingInputModel test_input)
        {
            // When invoked, this loads the document named by the input's reference key, record
            // type and doc type, resolves it with GetDocOnIssueCountOne, validates it, and deletes
            // its allocation data with the transaction's command.
            CodeUnitTestingService.TestCaseMethod TestMethod = delegate ()
                {
                    DocAllocationService ServiceAllocation = new DocAllocationService();
                    TransactionHandler transactionHandler = new TransactionHandler();
                    TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
                    {
                        CodeUnitTestingDataModel model = test_input.input;
                        DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, null, false, true, false, false, null);

                        doc = doc.GetDocOnIssueCountOne(command);
                        DocHeaderUtilityILAS.ValidateDocInputValues(doc);

                        ServiceAllocation.DeleteData(doc, false, command);

                        return;
                    };

                    // The body runs on the command that the handler supplies. "success" is
                    // returned only if this call returns normally; any exception that leaves it
                    // reaches the catch block in RunTest.
                    transactionHandler.ExecuteTransactionWithRollBack(transactionBody);
                    return "success";
                };

            return TestMethod;
        }

        public static CodeUnitTestingService.TestCaseMethod GetTotalCashValueTest(CodeUnitTestingInputModel test_input)
        {
            CodeUnitTestingService.TestCaseMethod TestMethod = delegate ()
                {
                    DocAllocationService ServiceAllocation = new DocAllocationService();
                    TransactionHandler transactionHandler = new TransactionHandler();
                    TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
                    {
                        CodeUnitTestingDataModel model = test_input.input;
                        DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, null, false, true, false, false, null);

                        doc = doc.GetDocOnIssueCountOne(command);
                        DocHeaderUtilityILAS.ValidateDocInputValues(doc);

                        // The fund factor is one minus the offer spread, rounded to two places.
                        // For example, a spread of 0.05 gives 0.95, and a spread of 0.034 gives
                        // 0.966, which rounds to 0.97.
                        double FundFactor = Math.Round(1 - ServiceAllocation.GetOfferSpread(doc, command), 2);
                        CashValueDataModel result = ServiceAllocation.GetTotalCashValue(doc, FundFactor, command);

                        return;
                    };

                    transactionHandler.ExecuteTransactionWithRollBack(transactionBody);
                    return "success";
                };

            return TestMethod;
        }

        public static CodeUnitTestingService.TestCaseMethod RefreshAllocationDataTest(CodeUnitTestingInputModel test_input)
        {
            CodeUnitTestingService.TestCaseMethod TestMethod = delegate ()
                {
                    DocAllocationService ServiceAllocation = new DocAllocationService();
                    TransactionHandler transactionHandler = new TransactionHandler();
                    TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
                    {
                        CodeUnitTestingDataModel model = test_input.input;
                        DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, null, false, true, false, false, null);

                        doc = doc.GetDocOnIssueCountOne(command);
                        DocHeaderUtilityILAS.ValidateDocInputValues(doc);

                        // Same steps and the same DeleteData call as DeleteDataTest.
                        ServiceAllocation.DeleteData(doc, false, command);
                        return;
                    };

                    transactionHandler.ExecuteTransactionWithRollBack(transactionBody);
                    return "success";
                };

            return TestMethod;
        }

        public static CodeUnitTestingService.TestCaseMethod RunProcessDayEndTest(CodeUnitTestingInputModel test_input)
        {
            CodeUnitTestingService.TestCaseMethod TestMethod = delegate ()
                {
                    DocAllocationService ServiceAllocation = new DocAllocationService();
                    TransactionHandler transactionHandler = new TransactionHandler();
                    TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
                    {
                        CodeUnitTestingDataModel model = test_input.input;
                        DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, null, false, true, false, false, null);

                        doc = doc.GetDocOnIssueCountOne(command);
                        DocHeaderUtilityILAS.ValidateDocInputValues(doc);

                        // Unlike the other cases, no command is passed here. The date is the local
                        // machine's current date formatted as dd/MM/yyyy, not the cached database
                        // date.
                        ServiceAllocation.RunProcessDayEnd(doc.OrgId, doc.BranchId, doc.AppId, "WTA", DateTime.Now.ToString("dd/MM/yyyy"),doc );
                        return;
                    };

                    transactionHandler.ExecuteTransactionWithRollBack(transactionBody);
                    return "success";
                };

            return TestMethod;
        }

        public static CodeUnitTestingService.TestCaseMethod UpdateDecisionOnRidersTest(CodeUnitTestingInputModel test_input) 
        { 
            CodeUnitTestingService.TestCaseMethod TestMethod = delegate ()
                {
                    DocAllocationService ServiceAllocation = new DocAllocationService();
                    TransactionHandler transactionHandler = new TransactionHandler();
                    TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
                    {
                        CodeUnitTestingDataModel model = test_input.input;
                        DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, null, false, true, false, false, null);

                        doc = doc.GetDocOnIssueCountOne(command);
                        DocHeaderUtilityILAS.ValidateDocInputValues(doc);

                        // Calls UpdateDecisionOnMainPlan with the resolved document and the
                        // transaction's command.
                        ServiceAllocation.UpdateDecisionOnMainPlan(doc, command);
                        return;
                    };

                    transactionHandler.ExecuteTransactionWithRollBack(transactionBody);
                    return "success";
                };

            return TestMethod;
        }
    }
}
