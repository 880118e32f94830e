/*
 * Loads the rows of an uploaded table into GL_VOUCHER_DETAIL_T. One method handles a single
 * voucher whose key arrives beside the table. The other handles many vouchers whose keys sit in
 * the first five columns of each row. Both follow the same path: unless appending, delete the
 * existing detail lines for the key or keys, then read each row's cells by fixed position and wrap
 * them in named Oracle parameters. Each row is then inserted through DB.GetInsertQueryFromParam
 * and ExecuteQuery. Every delete and insert goes through the caller's OracleCommand, and the
 * shared RowCounter field is set to the 1-based row position before each row's cells are read.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Web;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {

        /// <summary>
        /// Writes every row of dt as a detail line of one voucher. The voucher key comes from
        /// ExtraUploadValues, or from OrgId plus defaults when ExtraUploadValues carries nothing.
        /// When AppendRecords is false, the key's existing lines are deleted once before any
        /// insert, even if dt has no rows.
        /// </summary>
        public void SingleUploadVoucherEntryDetail(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // Without extra values, these defaults stand: the branch is "0" and the voucher type,
            // number and fiscal year are empty strings, so the delete and inserts use those
            // values.
            string BranchId = "0";
            string VoucherType = "";
            string VoucherNo = "";
            string VoucherDate = "";
            string FiscalYear = "";
        

            // The value "0" is handled like an empty one, so the OrgId argument and the defaults
            // above are kept.
            if (!String.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                // The parts are taken by position: OrgId, BranchId, VoucherNo, VoucherType,
                // FiscalYear. Number comes before type here, unlike the parameter order below. The
                // string must hold at least five comma-separated parts, or indexing past the
                // array's end throws. Extra parts are ignored, and no part is trimmed.
                string[] fileUploadValues = ExtraUploadValues.Split(',');
        

                OrgId = fileUploadValues[0];
                BranchId = fileUploadValues[1];
                VoucherNo = fileUploadValues[2];
                VoucherType = fileUploadValues[3];
                FiscalYear = fileUploadValues[4];
            }

                        if (!AppendRecords)
            {
                // These five names form the key passed to DB.DeleteRecord. They match the first
                // five parameters of every insert below, so a replace removes exactly the lines
                // this method would write for the key.
                OracleParameter[] parameters = { new OracleParameter("ORG_ID",OrgId) 
                                                 ,new OracleParameter("BRANCH_ID",BranchId)
                                                 ,new OracleParameter("VOUCHER_TYPE",VoucherType) 
                                                 ,new OracleParameter("VOUCHER_NO",VoucherNo) 
                                                 ,new OracleParameter("FISCAL_YEAR",FiscalYear)

                                                    };
                DB.DeleteRecord("GL_VOUCHER_DETAIL_T", parameters, command);
            
            }


            int row = 0;

            // Each row becomes one insert, with no check between rows. An exception thrown
            // part-way leaves earlier rows already executed on the command.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The en-US culture fixes how INSTRUMENT_DATE text is parsed, month before day,
                // whatever the server's own culture.
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                row++;
                  // RowCounter is set before the row's cells are read, so when parsing or the
                  // insert throws it still holds the 1-based number of the failing row. For
                  // example, the third row gives i = 2 and RowCounter = 3.
                  RowCounter = (i + 1);
                // Cells are read by position, not by column name: columns 0 to 30, so dt needs at
                // least 31 columns. Each cell is turned into text and trimmed, and a DBNull cell
                // becomes an empty string.
                string DETAIL_SER_NO = dt.Rows[i][0].ToString().Trim(); 
                string COST_CENTER_CODE = dt.Rows[i][1].ToString().Trim(); 
                string ROW_DESCRIPTION = dt.Rows[i][2].ToString().Trim();  
                string COA_CODE = dt.Rows[i][3].ToString().Trim();  
                // A blank or whitespace-only amount becomes "0". A nonblank one is passed as read,
                // without trimming. Only the two base-currency amounts get this default; the
                // foreign amounts and exchange rate stay empty when blank.
                string DEBIT_BASE_CURR = !string.IsNullOrEmpty(dt.Rows[i][4].ToString().Trim()) ? dt.Rows[i][4].ToString() : "0";  
                string CREDIT_BASE_CURR = !string.IsNullOrEmpty(dt.Rows[i][5].ToString().Trim()) ? dt.Rows[i][5].ToString() : "0";  
                string CURRENCY_CODE = dt.Rows[i][6].ToString().Trim();   
                string EXCHANGE_RATE= dt.Rows[i][7].ToString().Trim(); 
                string DEBIT_FOREIGN_CURR = dt.Rows[i][8].ToString().Trim();  
                string CREDIT_FOREIGN_CURR = dt.Rows[i][9].ToString().Trim();  
                string INSTRUMENT_TYPE = dt.Rows[i][10].ToString().Trim(); 
                // The date stays null when the cell is blank, so a null value is bound. Text that
                // Convert.ToDateTime cannot parse under en-US throws a FormatException, which
                // stops the upload at this row.
                DateTime? INSTRUMENT_DATE = null;
                if (!string.IsNullOrEmpty(dt.Rows[i][11].ToString().Trim()))
                {
                    INSTRUMENT_DATE= Convert.ToDateTime(dt.Rows[i][11].ToString().Trim(), provider);
                }
                string INSTRUMENT_NUMBER = dt.Rows[i][12].ToString().Trim();  
                string INSTRUMENT_NARRATION = dt.Rows[i][13].ToString().Trim();  
                string MANUAL_TAG = dt.Rows[i][14].ToString().Trim();  
                string TAX_DETAIL_CODE = dt.Rows[i][15].ToString().Trim();  
                string REF_DTL_NO = dt.Rows[i][16].ToString().Trim();  
               string DRAWN_ON = dt.Rows[i][17].ToString().Trim(); 
                string CHEQUE_NO = dt.Rows[i][18].ToString().Trim();
                string KNOCKOFF_REF = dt.Rows[i][19].ToString().Trim();
                string POLICY_YEAR = dt.Rows[i][20].ToString().Trim(); 
                string POLICY_NO = dt.Rows[i][21].ToString().Trim(); 
                string ENDORSEMENT_NO = dt.Rows[i][22].ToString().Trim();
                string CLAIM_NO = dt.Rows[i][23].ToString().Trim(); 
                string BU = dt.Rows[i][24].ToString().Trim(); 
                string LOB = dt.Rows[i][25].ToString().Trim(); 
                string LOCATION = dt.Rows[i][26].ToString().Trim(); 
                string EMPLOYEE = dt.Rows[i][27].ToString().Trim(); 
                string CHANNEL = dt.Rows[i][28].ToString().Trim(); 
                string AGENT = dt.Rows[i][29].ToString().Trim(); 
                string OFFSET_COA_CODE = dt.Rows[i][30].ToString().Trim();


                // The list order is the order handed to the query builder and the executor. Both
                // receive arrays built from this same list, so any parameter added here appears in
                // both the statement and its bindings.
                var parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID",OrgId));
                parameters.Add(new OracleParameter("BRANCH_ID",BranchId));
                parameters.Add(new OracleParameter("VOUCHER_TYPE",VoucherType));
                parameters.Add(new OracleParameter("FISCAL_YEAR",FiscalYear));
                parameters.Add(new OracleParameter("VOUCHER_NO",VoucherNo));
                parameters.Add(new OracleParameter("DETAIL_SR_NO",DETAIL_SER_NO));
                parameters.Add(new OracleParameter("COST_CENTER_CODE",COST_CENTER_CODE));
                parameters.Add(new OracleParameter("ROW_DESCRIPTION",ROW_DESCRIPTION));
                parameters.Add(new OracleParameter("COA_CODE",COA_CODE));
                parameters.Add(new OracleParameter("DEBIT_BASE_CURR",DEBIT_BASE_CURR));
                parameters.Add(new OracleParameter("CREDIT_BASE_CURR",CREDIT_BASE_CURR));
                parameters.Add(new OracleParameter("CURRENCY_CODE",CURRENCY_CODE));
                parameters.Add(new OracleParameter("EXCHANGE_RATE",EXCHANGE_RATE));
                parameters.Add(new OracleParameter("DEBIT_FOREIGN_CURR",DEBIT_FOREIGN_CURR));
                parameters.Add(new OracleParameter("CREDIT_FOREIGN_CURR",CREDIT_FOREIGN_CURR));
                parameters.Add(new OracleParameter("INSTRUMENT_TYPE",INSTRUMENT_TYPE));
                parameters.Add(new OracleParameter("INSTRUMENT_DATE",INSTRUMENT_DATE));
                parameters.Add(new OracleParameter("INSTRUMENT_NUMBER",INSTRUMENT_NUMBER));
                parameters.Add(new OracleParameter("INSTRUMENT_NARRATION",INSTRUMENT_NARRATION));
                parameters.Add(new OracleParameter("MANUAL_TAG",MANUAL_TAG));
                parameters.Add(new OracleParameter("TAX_DETAIL_CODE",TAX_DETAIL_CODE));
                parameters.Add(new OracleParameter("REF_DTL_NO",REF_DTL_NO));
                parameters.Add(new OracleParameter("DRAWN_ON",DRAWN_ON));
                parameters.Add(new OracleParameter("CHEQUE_NO",CHEQUE_NO));
                parameters.Add(new OracleParameter("KNOCKOFF_REF",KNOCKOFF_REF));
                parameters.Add(new OracleParameter("POLICY_YEAR",POLICY_YEAR));
                parameters.Add(new OracleParameter("POLICY_NO",POLICY_NO));
                parameters.Add(new OracleParameter("ENDORSEMENT_NO",ENDORSEMENT_NO));
                parameters.Add(new OracleParameter("CLAIM_NO",CLAIM_NO));
                parameters.Add(new OracleParameter("BU",BU));
                parameters.Add(new OracleParameter("LOB",LOB));
                parameters.Add(new OracleParameter("LOCATION",LOCATION));
                parameters.Add(new OracleParameter("EMPLOYEE",EMPLOYEE));
                parameters.Add(new OracleParameter("CHANNEL",CHANNEL));
                parameters.Add(new OracleParameter("AGENT",AGENT));
                parameters.Add(new OracleParameter("OFFSET_COA_CODE",OFFSET_COA_CODE));
                // The audit values are taken per row. CREATION_DATE is read from the local clock
                // on each pass, so rows of one upload can carry slightly different times.
                parameters.Add(new OracleParameter("CREATED_BY",UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE",DateTime.Now));
                
                // The insert text is built from the parameter array, then run with those
                // parameters on the caller's command.
                string query = DB.GetInsertQueryFromParam("GL_VOUCHER_DETAIL_T", parameters.ToArray());
                ExecuteQuery(query.ToString(),parameters.ToArray(),command);
                
            }

        }

        /// <summary>
        /// Writes every row of dt as a detail line, with each row carrying its own voucher key.
        /// Because every statement uses the key read from the row, one table can hold lines for
        /// several vouchers. When AppendRecords is false, existing lines are removed for each
        /// distinct key before any insert.
        /// </summary>
        public void BulkUploadVoucherEntryDetail(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // These values are overwritten from each row before any statement uses them.
            string BranchId = "0";
            string VoucherType = "";
            string VoucherNo = "";
            string VoucherDate = "";
            string FiscalYear = "";

            // In replace mode the key of every row is deleted before any insert, so each voucher
            // named in the table loses its old lines.
            for (int d = 0; !AppendRecords && d < dt.Rows.Count; d++)
            {
                // Key columns by position: 0 org, 1 branch, 2 voucher type, 3 fiscal year, 4
                // voucher number. The single-voucher method puts number before type in its comma
                // string, so the two layouts differ. Rows that share a key repeat the delete;
                // since all deletes run before any insert, the repeats remove nothing this call
                // wrote.
                OrgId = dt.Rows[d][0].ToString().Trim();
                BranchId = dt.Rows[d][1].ToString().Trim();
                VoucherNo = dt.Rows[d][4].ToString().Trim();
                VoucherType = dt.Rows[d][2].ToString().Trim();
                FiscalYear = dt.Rows[d][3].ToString().Trim();

                // Same five-part key as the inserts below, so a replaced voucher loses only lines
                // under that exact org, branch, type, number and fiscal year.
                OracleParameter[] parameters = { new OracleParameter("ORG_ID",OrgId)
                                                 ,new OracleParameter("BRANCH_ID",BranchId)
                                                 ,new OracleParameter("VOUCHER_TYPE",VoucherType)
                                                 ,new OracleParameter("VOUCHER_NO",VoucherNo)
                                                 ,new OracleParameter("FISCAL_YEAR",FiscalYear)
                                                    };
                DB.DeleteRecord("GL_VOUCHER_DETAIL_T", parameters, command);

            }


            int row = 0;

            // Same row handling as the single-voucher method, except every cell sits five columns
            // further right because the key occupies columns 0 to 4. dt needs at least 36 columns.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                row++;
                  // Holds the 1-based row position before any cell is read, so it names the
                  // failing row if reading or inserting throws.
                  RowCounter = (i + 1);

                // The key is reread for this row, so each insert carries its own row's key and
                // never one left over from an earlier row.
                OrgId = dt.Rows[i][0].ToString().Trim();
                BranchId = dt.Rows[i][1].ToString().Trim();
                VoucherNo = dt.Rows[i][4].ToString().Trim();
                VoucherType = dt.Rows[i][2].ToString().Trim();
                FiscalYear = dt.Rows[i][3].ToString().Trim();
                string DETAIL_SR_NO = dt.Rows[i][5].ToString().Trim();
                string COST_CENTER_CODE = dt.Rows[i][6].ToString().Trim();
                string ROW_DESCRIPTION = dt.Rows[i][7].ToString().Trim();
                string COA_CODE = dt.Rows[i][8].ToString().Trim();
                // A blank amount becomes "0"; a nonblank one passes untrimmed, as in the
                // single-voucher method.
                string DEBIT_BASE_CURR = !string.IsNullOrEmpty(dt.Rows[i][9].ToString().Trim()) ? dt.Rows[i][9].ToString() : "0";
                string CREDIT_BASE_CURR = !string.IsNullOrEmpty(dt.Rows[i][10].ToString().Trim()) ? dt.Rows[i][10].ToString() : "0";
                string CURRENCY_CODE = dt.Rows[i][11].ToString().Trim();
                string EXCHANGE_RATE = dt.Rows[i][12].ToString().Trim();
                string DEBIT_FOREIGN_CURR = dt.Rows[i][13].ToString().Trim();
                string CREDIT_FOREIGN_CURR = dt.Rows[i][14].ToString().Trim();
                string INSTRUMENT_TYPE = dt.Rows[i][15].ToString().Trim();
                DateTime? INSTRUMENT_DATE = null;
                // A blank cell leaves the date null. Otherwise the text is parsed month-first
                // under en-US, and text that cannot be parsed throws at this row.
                if (!string.IsNullOrEmpty(dt.Rows[i][16].ToString().Trim()))
                {
                    INSTRUMENT_DATE = Convert.ToDateTime(dt.Rows[i][16].ToString().Trim(), provider);
                }
                string INSTRUMENT_NUMBER = dt.Rows[i][17].ToString().Trim();
                string INSTRUMENT_NARRATION = dt.Rows[i][18].ToString().Trim();
                string MANUAL_TAG = dt.Rows[i][19].ToString().Trim();
                string TAX_DETAIL_CODE = dt.Rows[i][20].ToString().Trim();
                string REF_DTL_NO = dt.Rows[i][21].ToString().Trim();
                string DRAWN_ON = dt.Rows[i][22].ToString().Trim();
                string CHEQUE_NO = dt.Rows[i][23].ToString().Trim();
                string KNOCKOFF_REF = dt.Rows[i][24].ToString().Trim();
                string POLICY_YEAR = dt.Rows[i][25].ToString().Trim();
                string POLICY_NO = dt.Rows[i][26].ToString().Trim();
                string ENDORSEMENT_NO = dt.Rows[i][27].ToString().Trim();
                string CLAIM_NO = dt.Rows[i][28].ToString().Trim();
                string BU = dt.Rows[i][29].ToString().Trim();
                string LOB = dt.Rows[i][30].ToString().Trim();
                string LOCATION = dt.Rows[i][31].ToString().Trim();
                string EMPLOYEE = dt.Rows[i][32].ToString().Trim();
                string CHANNEL = dt.Rows[i][33].ToString().Trim();
                string AGENT = dt.Rows[i][34].ToString().Trim();
                string OFFSET_COA_CODE = dt.Rows[i][35].ToString().Trim();

                // The parameter names and order match the single-voucher method, so both methods
                // build the same column list for GL_VOUCHER_DETAIL_T.
                var parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("BRANCH_ID", BranchId));
                parameters.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                parameters.Add(new OracleParameter("FISCAL_YEAR", FiscalYear));
                parameters.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                parameters.Add(new OracleParameter("DETAIL_SR_NO", DETAIL_SR_NO));
                parameters.Add(new OracleParameter("COST_CENTER_CODE", COST_CENTER_CODE));
                parameters.Add(new OracleParameter("ROW_DESCRIPTION", ROW_DESCRIPTION));
                parameters.Add(new OracleParameter("COA_CODE", COA_CODE));
                parameters.Add(new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR));
                parameters.Add(new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR));
                parameters.Add(new OracleParameter("CURRENCY_CODE", CURRENCY_CODE));
                parameters.Add(new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE));
                parameters.Add(new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR));
                parameters.Add(new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR));
                parameters.Add(new OracleParameter("INSTRUMENT_TYPE", INSTRUMENT_TYPE));
                parameters.Add(new OracleParameter("INSTRUMENT_DATE", INSTRUMENT_DATE));
                parameters.Add(new OracleParameter("INSTRUMENT_NUMBER", INSTRUMENT_NUMBER));
                parameters.Add(new OracleParameter("INSTRUMENT_NARRATION", INSTRUMENT_NARRATION));
                parameters.Add(new OracleParameter("MANUAL_TAG", MANUAL_TAG));
                parameters.Add(new OracleParameter("TAX_DETAIL_CODE", TAX_DETAIL_CODE));
                parameters.Add(new OracleParameter("REF_DTL_NO", REF_DTL_NO));
                parameters.Add(new OracleParameter("DRAWN_ON", DRAWN_ON));
                parameters.Add(new OracleParameter("CHEQUE_NO", CHEQUE_NO));
                parameters.Add(new OracleParameter("KNOCKOFF_REF", KNOCKOFF_REF));
                parameters.Add(new OracleParameter("POLICY_YEAR", POLICY_YEAR));
                parameters.Add(new OracleParameter("POLICY_NO", POLICY_NO));
                parameters.Add(new OracleParameter("ENDORSEMENT_NO", ENDORSEMENT_NO));
                parameters.Add(new OracleParameter("CLAIM_NO", CLAIM_NO));
                parameters.Add(new OracleParameter("BU", BU));
                parameters.Add(new OracleParameter("LOB", LOB));
                parameters.Add(new OracleParameter("LOCATION", LOCATION));
                parameters.Add(new OracleParameter("EMPLOYEE", EMPLOYEE));
                parameters.Add(new OracleParameter("CHANNEL", CHANNEL));
                parameters.Add(new OracleParameter("AGENT", AGENT));
                parameters.Add(new OracleParameter("OFFSET_COA_CODE", OFFSET_COA_CODE));
                // The user name and clock are read once per row, as in the single-voucher method.
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                // Each insert runs on the caller's command right after it is built, so rows are
                // written one at a time in table order.
                string query = DB.GetInsertQueryFromParam("GL_VOUCHER_DETAIL_T", parameters.ToArray());
                ExecuteQuery(query.ToString(), parameters.ToArray(), command);

            }

        }

    }
}
