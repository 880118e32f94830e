/*
 * Records policy knock-offs, which apply received amounts against policy installments, and raises
 * a ledger voucher for them. SavePolicyKnockOffDetail, DeleteFromPolicyKnockOffDetail and
 * UpdateKnockOffPolicyDetail maintain the POLICY_KNOCKOFF_DETAIL_T rows, each in its own
 * TransactionHandler body. UpdateDocHeaderTandDocCommision then spreads each row's RECEIVED_AMOUNT
 * over the document, installment and commission tables and finally calls
 * CreatePolicyKnockoffVoucher on the same command. The voucher builder reads the detail rows back,
 * loads each document and installment, and assembles lines through the row helpers, which all
 * start from GetDetailRow and attach sub-ledger lines through GetSubDetailRow. A positive received
 * amount is posted one way, and a negative one is mirrored on the opposite side using absolute
 * values.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.GLApp;
using System.Web.Configuration;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using System.Runtime;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Operations;
 
namespace FenleRex.WelneLix.Services.KnockOffPolicy
{
    /// <summary>
    /// Every query goes through DB.ExecuteQuery or DB.ExecuteDML with an OracleCommand. Methods
    /// that take a command as a parameter run on the caller's command, which is how
    /// CreatePolicyKnockoffVoucher shares the command opened by UpdateDocHeaderTandDocCommision.
    /// </summary>
    public class KnockOffPolicyService : DBService
    {
        private OracleCommand command = new OracleCommand();
        /// <summary>
        /// Appends every entry of record.Details as a new detail row under the header's ORG_ID,
        /// BRANCH_ID and KNOCKOFF_NO, numbering the rows after the highest S_NO already stored for
        /// that knock-off. RECEIVED_AMOUNT is not among the inserted columns;
        /// UpdateKnockOffPolicyDetail fills it later.
        /// </summary>
        public void SavePolicyKnockOffDetail(PolicyKnockOffHeader record)
        {
            TransactionHandler transaction = new TransactionHandler();

            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command) {
                    // NVL turns the max of no rows into 0, so a new knock-off's rows get S_NO 1, 2
                    // and so on. If S_NO 1 to 3 already exist, max is 3 and two new details become
                    // 4 and 5.
                    string sql = "select to_number(" + DordaTia.Utils.DBSyntax.NVL + "(max(S_NO),0)) from POLICY_KNOCKOFF_DETAIL_T  ";
                    sql += " where org_id= '" + record.ORG_ID.ToString() + "'  ";
                    sql += " and branch_id='" + record.BRANCH_ID.ToString() + "'  ";
                    sql += " AND KNOCKOFF_NO=" + record.KNOCKOFF_NO.ToString();
                    // An aggregate without GROUP BY always yields exactly one row, so Rows[0][0]
                    // exists even when the knock-off has no details yet.
                    DataTable dataTable = DB.ExecuteQuery(sql, command);
                    int maxSno = int.Parse(dataTable.Rows[0][0].ToString());
                    maxSno++;
                    foreach (PolicyKnockOffDetailModel row in record.Details)
                    {
                        string sql2 = "insert into POLICY_KNOCKOFF_DETAIL_T ( ";
                        sql2 += "S_NO ";
                        sql2 += ",ORG_ID ";
                        sql2 += ",BRANCH_ID ";
                        sql2 += ",DOCUMENT_NO ";
                        sql2 += ",DOCUMENT_TYPE ";
                        sql2 += ",ENDORSEMENT_NO ";
                        sql2 += ",GDH_DOC_REFERENCE_NO ";
                        sql2 += ",ISSUE_COUNT ";
                        sql2 += ",ITEM_BRANCH_ID ";
                        sql2 += ",CLIENT_CODE ";
                        sql2 += ",KNOCKOFF_NO ";
                        sql2 += ",GDH_GROSS_PREMIUM ";
                        sql2 += ",KNOCKOFF_AMOUNT ";
                        sql2 += ",ADVANCE_AMOUNT  ";
                        sql2 += ",INSTALLMENT_NO  ";
                        sql2 += ",DUE_DATE  ";
                        sql2 += " ) values (  ";
                        // Numeric values are written as quoted literals and left to Oracle to
                        // convert. Only the text fields pass through EscapeSql.
                        sql2 += "'" + maxSno.ToString() + "'  ";
                        sql2 += ",'" + record.ORG_ID.ToString() + "'  ";
                        sql2 += ",'" + record.BRANCH_ID.ToString() + "'  ";
                        sql2 += ",'" + EscapeSql(row.DOCUMENT_NO) + "'  ";
                        sql2 += ",'" + EscapeSql(row.DOCUMENT_TYPE) + "'  ";
                        sql2 += ",'" + row.ENDORSEMENT_NO.ToString() + "'  ";
                        sql2 += ",'" + EscapeSql(row.GDH_DOC_REFERENCE_NO) + "'  ";
                        sql2 += ",'" + row.ISSUE_COUNT.ToString() + "'  ";
                        sql2 += ",'" + row.ITEM_BRANCH_ID.ToString() + "'  ";
                        sql2 += ",'" + EscapeSql(row.CLIENT_CODE) + "'  ";
                        sql2 += ",'" + record.KNOCKOFF_NO.ToString() + "'  ";
                        sql2 += ",'" + row.GDH_GROSS_PREMIUM.ToString() + "'  ";
                        sql2 += ",'" + row.KNOCKOFF_AMOUNT.ToString() + "'  ";
                        sql2 += ",'" + row.ADVANCE_AMOUNT.ToString() + "'  ";
                        sql2 += ",'" + row.INSTALLMENT_NO.ToString() + "'  ";
                        // DUE_DATE is text and must match the DD_MM_YYYY pattern handed to
                        // to_date, or Oracle rejects the insert.
                        sql2 += " ,to_date('" + EscapeSql(row.DUE_DATE) + "','" + DateFormats.DD_MM_YYYY + "')  ";
                        sql2 += ")";
                        DB.ExecuteDML(sql2, command);

                        // Incremented after each insert, so the rows of one call get consecutive
                        // serial numbers in the order of record.Details.
                        maxSno++;
                    }
                

            });
            // Nothing runs until ExecuteTransaction invokes the body and hands it the command that
            // every statement above uses.
            transaction.ExecuteTransaction(body);
        }
        /// <summary>
        /// Removes the detail rows of one document installment from the knock-off. Only Details[0]
        /// supplies the document keys, so later entries are ignored. An empty Details fails on the
        /// index inside the body, before any SQL runs.
        /// </summary>
        public void DeleteFromPolicyKnockOffDetail(PolicyKnockOffHeader record)
        {
            TransactionHandler transaction = new TransactionHandler();

            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command) {
                string sql = "delete from POLICY_KNOCKOFF_DETAIL_T  ";
                sql += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                sql += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                sql += "and KNOCKOFF_NO=" + record.KNOCKOFF_NO.ToString() + "  ";
                sql += "and DOCUMENT_TYPE='" + EscapeSql(record.Details[0].DOCUMENT_TYPE) + "'  ";
                sql += "and GDH_DOC_REFERENCE_NO='" + EscapeSql(record.Details[0].GDH_DOC_REFERENCE_NO) + "'  ";
                sql += "AND DOCUMENT_NO='" + EscapeSql(record.Details[0].DOCUMENT_NO) + "'  ";
                sql += "AND ITEM_BRANCH_ID=" + record.Details[0].ITEM_BRANCH_ID.ToString();
                sql += "AND INSTALLMENT_NO=" + record.Details[0].INSTALLMENT_NO.ToString();
                DB.ExecuteDML(sql, command);
            });
            transaction.ExecuteTransaction(body);
        }
       

        /// <summary>
        /// Writes RECEIVED_AMOUNT, the updating user and the database sysdate onto each existing
        /// detail row. It issues one UPDATE per entry in Details, matched on the knock-off key plus
        /// document number, type, reference, item branch and installment. These amounts are what
        /// CreatePolicyKnockoffVoucher later reads back.
        /// </summary>
        public void UpdateKnockOffPolicyDetail(PolicyKnockOffHeader record)
        {
            TransactionHandler transaction = new TransactionHandler();

            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command) {
                foreach (var row in record.Details)
                {
                    string sql = "UPDATE POLICY_KNOCKOFF_DETAIL_T SET  ";
                    sql += " RECEIVED_AMOUNT=" + row.RECEIVED_AMOUNT.ToString() + " , ";
                    sql += " LAST_UPDATED_BY='" + EscapeSql(row.LAST_UPDATED_BY) + "' , ";
                    sql += " LAST_UPDATE_DATE=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + " ";
                    sql += " where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                    sql += " and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                    sql += " AND KNOCKOFF_NO='" + record.KNOCKOFF_NO.ToString() + "'  ";
                    sql += " AND DOCUMENT_NO='" + EscapeSql(row.DOCUMENT_NO) + "'  ";
                    sql += " AND DOCUMENT_TYPE='" + EscapeSql(row.DOCUMENT_TYPE) + "'  ";
                    sql += " AND GDH_DOC_REFERENCE_NO='" + EscapeSql(row.GDH_DOC_REFERENCE_NO) + "'  ";
                    sql += " and ITEM_BRANCH_ID=" + row.ITEM_BRANCH_ID.ToString() + "  ";
                    sql += " AND INSTALLMENT_NO='" + row.INSTALLMENT_NO.ToString() + "'  ";
                     
                    DB.ExecuteDML(sql, command);
                }


            });
            transaction.ExecuteTransaction(body);
        }

        /// <summary>
        /// Loads one installment of an item branch for the given document, combining the document's
        /// own WHERE clause with SERIAL_NO and item_branch_id, and runs on the caller's command. A
        /// field that is NULL in the row keeps the model's default. When no row matches, the new
        /// model is returned as constructed.
        /// </summary>
        public WelneLix.Models.GLAS.DocInstallmentDataModel GetInstallmentInfo(int itemBranchId,  int InstallmentNo, 
             WelneLix.Models.CyveNo.DocumentHeaderModel docHeader, OracleCommand command)
        {
            // GROSS_CONT_AFTER_DISC is OSF plus PTF less DISCOUNT_WITH_NO_WAKALA, with each NULL
            // read as 0; for OSF 300, PTF 700 and discount 50 it is 950. The row helpers divide by
            // this figure to share a receipt between OSF and PTF.
            string STRSQL = " select SERIAL_NO, to_char(DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') DUE_DATE, GROSS_CONTRIBUTION, ( NVL(OSF,0) +  NVL( PTF,0) - nvl(DISCOUNT_WITH_NO_WAKALA,0)) GROSS_CONT_AFTER_DISC,SPECIAL_DISCOUNT ";
            STRSQL += " ,DISCOUNT_WITH_NO_WAKALA , WAKALA_AMOUNT, QUOTA_SHARE_CONTRIBUTION, OSF, PTF , RECEIVED_AMOUNT";
            STRSQL += " from GLAS_DOC_ITEM_BRANCH_INSTMT_T ";
            STRSQL += docHeader.GetWhereCond + " and SERIAL_NO='" + InstallmentNo.ToString() + "'  and item_branch_id= " + itemBranchId.ToString();


            WelneLix.Models.GLAS.DocInstallmentDataModel installment = new WelneLix.Models.GLAS.DocInstallmentDataModel();
            DataTable table_Object = DB.ExecuteQuery(STRSQL,command);

            // Only the first matching row is read.
            if (table_Object.Rows.Count > 0)
            {
                DataRow row = table_Object.Rows[0];
                if (row["SERIAL_NO"] != DBNull.Value) installment.SERIAL_NO = Convert.ToInt32(row["SERIAL_NO"].ToString());
                if (row["DUE_DATE"] != DBNull.Value) installment.DUE_DATE = row["DUE_DATE"].ToString();
                if (row["GROSS_CONTRIBUTION"] != DBNull.Value) installment.GROSS_CONTRIBUTION = Convert.ToDouble(row["GROSS_CONTRIBUTION"].ToString());
                if (row["RECEIVED_AMOUNT"] != DBNull.Value) installment.RECEIVED_AMOUNT = Convert.ToDouble(row["RECEIVED_AMOUNT"].ToString());
                if (row["WAKALA_AMOUNT"] != DBNull.Value) installment.WAKALA_AMOUNT = Convert.ToDouble(row["WAKALA_AMOUNT"].ToString());
                if (row["QUOTA_SHARE_CONTRIBUTION"] != DBNull.Value) installment.QUOTA_SHARE_CONTRIBUTION = Convert.ToDouble(row["QUOTA_SHARE_CONTRIBUTION"].ToString());
                if (row["OSF"] != DBNull.Value) installment.OSF = Convert.ToDouble(row["OSF"].ToString());
                if (row["PTF"] != DBNull.Value) installment.PTF = Convert.ToDouble(row["PTF"].ToString());
                if (row["GROSS_CONT_AFTER_DISC"] != DBNull.Value) installment.GROSS_AFTER_DISCOUNT = Convert.ToDouble(row["GROSS_CONT_AFTER_DISC"].ToString());
                if (row["SPECIAL_DISCOUNT"] != DBNull.Value) installment.DISCOUNT = Convert.ToDouble(row["SPECIAL_DISCOUNT"].ToString());
                if (row["DISCOUNT_WITH_NO_WAKALA"] != DBNull.Value) installment.DISCOUNT_WITH_NO_WAKALA = Convert.ToDouble(row["DISCOUNT_WITH_NO_WAKALA"].ToString());


            }
            
            // Rejects the installment when more has been received than its net gross, comparing
            // magnitudes so that negative figures are treated alike. A net of 950 with 1000
            // received throws; 950 with 950 received passes.
            if (Math.Abs(installment.GROSS_AFTER_DISCOUNT) < System.Math.Abs(installment.RECEIVED_AMOUNT))
            {
                throw new DordaTia.Utils.CustomException("Complete Knockoff on this document already done." + docHeader.RefNo);
            }
            return installment;
        }
        /// <summary>
        /// Returns one entry per AGENT_CODE for the document's installment, with commission_rate
        /// and COMM_PERCENT_SHARE each summed over that agent's cycle rows and NULLs counted as 0.
        /// An empty list means no commission rows, and the voucher then gets no commission lines
        /// for that installment.
        /// </summary>
        public List<CommmisionCycleProcessDetailModel> GetCommissionCycle(int InstallmentNo, WelneLix.Models.CyveNo.DocumentHeaderModel docHeader, OracleCommand command)
        {
            string STRSQL = " select AGENT_CODE,sum("+  DordaTia.Utils.DBSyntax.NVL  +"(commission_rate,0)) COMMISSION_RATE,sum(" + DordaTia.Utils.DBSyntax.NVL + "(COMM_PERCENT_SHARE ,0))  COMM_PERCENT_SHARE  ";
            STRSQL += " from GLAS_DOC_COMMISSION_CYCLE_T a  ";
            STRSQL += docHeader.GetWhereCond + " and installment_no='"+ InstallmentNo.ToString()+"' ";
            STRSQL += " group by AGENT_CODE ";

            List<CommmisionCycleProcessDetailModel> Comm_details = new List<CommmisionCycleProcessDetailModel>();
            DataTable table_Object = DB.ExecuteQuery(STRSQL,command);
            if (table_Object.Rows.Count > 0)
            {

                foreach (DataRow row in table_Object.Rows)
                {
                    CommmisionCycleProcessDetailModel comm_detail = new CommmisionCycleProcessDetailModel();


                    if (row["AGENT_CODE"] != DBNull.Value) comm_detail.AGENT_CODE =row["AGENT_CODE"].ToString();
                    if (row["COMMISSION_RATE"] != DBNull.Value) comm_detail.COMMISSION_RATE= Convert.ToDouble(row["COMMISSION_RATE"].ToString());
                    if (row["COMM_PERCENT_SHARE"] != DBNull.Value) comm_detail.COMM_PERCENT_SHARE = System.Convert.ToDouble(row["COMM_PERCENT_SHARE"].ToString());
                    Comm_details.Add(comm_detail);
                }
                

            }
             
            return Comm_details;
        }

        /// <summary>
        /// Starts every voucher row by filling the description, account, cost centre, currency,
        /// exchange rate, document reference and analysis dimensions from docHeader, leaving all
        /// amounts to the caller. It throws a CustomException when the agent, business unit, line
        /// of business or cost centre is empty, so one incomplete document stops the whole voucher.
        /// </summary>
        VoucherDetailModel GetDetailRow(DocumentHeaderModel docHeader,  string GlCodePolicySuspense, string CurrencyCode, string ExchangeRate)
        {
            VoucherDetailModel Row = new VoucherDetailModel();
            Row.ROW_DESCRIPTION = docHeader.ItemBranchName;
            if (String.IsNullOrEmpty(docHeader.Dimensions.AGENT)) throw new CustomException("Primary Agent not Found on Document No. " + docHeader.RefNo);
            if(String.IsNullOrEmpty(docHeader.Dimensions.BU)) throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
            if (String.IsNullOrEmpty(docHeader.Dimensions.LOB)) throw new CustomException("Dimension Line of Business not Found in Application Setup ");
            if (String.IsNullOrEmpty(docHeader.CostCenterCode)) throw new CustomException("Cost Center Not Found on Document No. " + docHeader.RefNo);
            
            Row.COA_CODE = GlCodePolicySuspense;
            Row.COST_CENTER_CODE = docHeader.CostCenterCode;

            Row.CURRENCY_CODE = CurrencyCode;
            // ExchangeRate arrives as text, and float.Parse throws on text that isn't a number.
            // CreatePolicyKnockoffVoucher passes "1".
            Row.EXCHANGE_RATE = float.Parse(ExchangeRate);

            Row.DOCUMENT_REFERENCE = docHeader.RefNo;

            Row.POLICY_YEAR = docHeader.Dimensions.POLICY_YEAR;
            Row.POLICY_NO = docHeader.Dimensions.POLICY_NO;
            Row.ENDORSEMENT_NO= docHeader.Dimensions.ENDORSEMENT_NO;
            Row.BU = docHeader.Dimensions.BU;
            Row.LOB = docHeader.Dimensions.LOB;
            Row.LOCATION = docHeader.Dimensions.LOCATION;
            Row.AGENT = docHeader.Dimensions.AGENT;
            Row.CHANNEL = docHeader.Dimensions.CHANNEL;

            return Row;
        }
        /// <summary>
        /// Builds the single sub-ledger line attached to a row by copying the row's account, cost
        /// centre, currency, reference, rate and amounts, then adding the sub-ledger type and code.
        /// The amounts are doubles copied at call time, so a later change to the row's amounts does
        /// not reach the sub-line; each helper therefore sets its amounts before calling this.
        /// </summary>
        VoucherSubDetailModel GetSubDetailRow(VoucherDetailModel detail, string SL_Type, string SL_Code)
        {
            VoucherSubDetailModel SubRow = new VoucherSubDetailModel();
            SubRow.COST_CENTER_CODE = detail.COST_CENTER_CODE;
            SubRow.COA_CODE = detail.COA_CODE;
            SubRow.CURRENCY_CODE = detail.CURRENCY_CODE;

            SubRow.SL_TYPE = SL_Type;
            SubRow.SL_CODE = SL_Code;
            SubRow.SL_DESCRIPTION = detail.ROW_DESCRIPTION;
            SubRow.DOCUMENT_REFERENCE = detail.DOCUMENT_REFERENCE;

            SubRow.DEBIT_BASE_CURR = detail.DEBIT_BASE_CURR;
            SubRow.CREDIT_BASE_CURR = detail.CREDIT_BASE_CURR;

            SubRow.EXCHANGE_RATE = detail.EXCHANGE_RATE;
            SubRow.DEBIT_FOREIGN_CURR = detail.DEBIT_FOREIGN_CURR;
            SubRow.CREDIT_FOREIGN_CURR = detail.CREDIT_FOREIGN_CURR;
            return SubRow;
        }
        

        /// <summary>
        /// Shares the receipt to the PTF account in the proportion PTF / GROSS_AFTER_DISCOUNT,
        /// rounded to 2 places; receiving 500 against a PTF of 700 and a net of 1000 credits 350. A
        /// negative receipt uses absolute values and posts the same share as a debit. Foreign
        /// amounts are the base amount times the exchange rate, rounded again.
        /// </summary>
        public VoucherDetailModel GetPTFRow(string GlCodeGroupLifeOSF, string CurrencyCode, string ExchangeRate, double ReceivedAmount, string SubLedgerType, string SubLedgerCode,  
                                                    DocInstallmentDataModel Installment, DocumentHeaderModel docHeader)
        {
            VoucherDetailModel Row = GetDetailRow(docHeader, GlCodeGroupLifeOSF, CurrencyCode, ExchangeRate);
            if (ReceivedAmount >= 0)
            {
                Row.CREDIT_BASE_CURR = DordaTia.Utils.RoundingExtensions.Round((ReceivedAmount * Installment.PTF) / Installment.GROSS_AFTER_DISCOUNT, 2);
                Row.CREDIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2); 
            }
            else
            {
                Row.DEBIT_BASE_CURR = DordaTia.Utils.RoundingExtensions.Round((System.Math.Abs(ReceivedAmount) * System.Math.Abs(Installment.PTF)) / System.Math.Abs(Installment.GROSS_AFTER_DISCOUNT), 2);
                Row.DEBIT_FOREIGN_CURR= DordaTia.Utils.RoundingExtensions.Round(Row.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
            }
             
            VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
            VoucherSubDetailModel SubRow = GetSubDetailRow(Row, SubLedgerType, SubLedgerCode);
             subDetails[0] = SubRow;
            Row.SubDetails = subDetails;
            return Row;
        }
        /// <summary>
        /// Copies the PTF row's amounts onto the payable account on the same side: a credit for a
        /// receipt and a debit for a reversal. It must therefore be given the PTF row after any
        /// adjustment. Unlike most helpers, it attaches no sub-ledger line.
        /// </summary>
        public VoucherDetailModel GetPTFPayableRow(string GlCodeGroupLifeOSFPayable, string CurrencyCode, string ExchangeRate, double ReceivedAmount, string SubLedgerType, string SubLedgerCode,
                                                VoucherDetailModel detail_PTF, DocumentHeaderModel docHeader)
        {
            VoucherDetailModel Row = GetDetailRow(docHeader, GlCodeGroupLifeOSFPayable, CurrencyCode, ExchangeRate);
             
            if (ReceivedAmount >= 0)
            {
                Row.CREDIT_BASE_CURR = detail_PTF.CREDIT_BASE_CURR;
                Row.CREDIT_FOREIGN_CURR = detail_PTF.CREDIT_FOREIGN_CURR;
            }
            else
            {
                Row.DEBIT_BASE_CURR = detail_PTF.DEBIT_BASE_CURR;
                Row.DEBIT_FOREIGN_CURR = detail_PTF.DEBIT_FOREIGN_CURR;
            }

            return Row;
        }
        /// <summary>
        /// Computes one agent's commission as the rate percent of the absolute receipt times the
        /// share percent, rounded to 2 places. A rate of 10, a receipt of 1000 and a share of 50
        /// give 10 * 1000 / 100 * 0.5 = 50. A receipt debits this amount and a reversal credits it,
        /// with the other side set to 0.
        /// </summary>
        public VoucherDetailModel GetCommProvRow(string GLCodeCommProv, string CurrencyCode, string ExchangeRate, double ReceivedAmount, string SubledgerTypeAgent,
                                                   CommmisionCycleProcessDetailModel comm_data, DocumentHeaderModel docHeader)
        {
            VoucherDetailModel Row = GetDetailRow(docHeader, GLCodeCommProv, CurrencyCode, ExchangeRate);
            
            double comm_amount = DordaTia.Utils.RoundingExtensions.Round(comm_data.COMMISSION_RATE * System.Math.Abs(ReceivedAmount) / 100 * (comm_data.COMM_PERCENT_SHARE / 100), 2);
            if (ReceivedAmount >= 0)
            {
                Row.DEBIT_BASE_CURR = comm_amount;
                Row.DEBIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                Row.CREDIT_BASE_CURR = 0;
                Row.CREDIT_FOREIGN_CURR = 0;
            }
            else
            {
                Row.DEBIT_BASE_CURR = 0;
                Row.DEBIT_FOREIGN_CURR = 0;
                Row.CREDIT_BASE_CURR = comm_amount;
                Row.CREDIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
            }
            
            VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
            VoucherSubDetailModel SubRow = GetSubDetailRow(Row, SubledgerTypeAgent, comm_data.AGENT_CODE);
            subDetails[0] = SubRow;
            Row.SubDetails = subDetails;
            return Row;
        }
        /// <summary>
        /// Uses the same commission figure as GetCommProvRow but on the opposite side, a credit for
        /// a receipt and a debit for a reversal. Each agent's provision and payable lines therefore
        /// carry equal amounts on opposite sides.
        /// </summary>
        public VoucherDetailModel GetCommPayableRow(string GLCodeCommPayable, string CurrencyCode, string ExchangeRate, double ReceivedAmount, string SubledgerTypeAgent,
                                                   CommmisionCycleProcessDetailModel comm_data, DocumentHeaderModel docHeader)
        {
            VoucherDetailModel Row = GetDetailRow(docHeader, GLCodeCommPayable, CurrencyCode, ExchangeRate);
            double comm_amount = DordaTia.Utils.RoundingExtensions.Round(comm_data.COMMISSION_RATE * System.Math.Abs(ReceivedAmount) / 100 * (comm_data.COMM_PERCENT_SHARE / 100), 2);
                
            if (ReceivedAmount >= 0)
            {
                Row.DEBIT_BASE_CURR = 0;
                Row.DEBIT_FOREIGN_CURR = 0;

                Row.CREDIT_BASE_CURR = comm_amount;
                Row.CREDIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
            }
            else
            {
                Row.DEBIT_BASE_CURR = comm_amount;
                Row.DEBIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                Row.CREDIT_BASE_CURR = 0;
                Row.CREDIT_FOREIGN_CURR = 0;
            }

            VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
            VoucherSubDetailModel SubRow = GetSubDetailRow(Row, SubledgerTypeAgent, comm_data.AGENT_CODE);
            subDetails[0] = SubRow;
            Row.SubDetails = subDetails;
            return Row;
        }
        /// <summary>
        /// Posts the PTF row's amount on the opposite side of the receivable account. The PTF
        /// credit becomes a debit here for a receipt, and the PTF debit becomes a credit for a
        /// reversal. No sub-ledger line is attached.
        /// </summary>
        public VoucherDetailModel GetPTFReceivableRow(string GlCodeGroupLifePTFReceivable, string CurrencyCode, string ExchangeRate, double ReceivedAmount, string SubLedgerType, string SubLedgerCode,
                                                VoucherDetailModel detail_PTF, DocumentHeaderModel docHeader)
        {
            VoucherDetailModel Row = GetDetailRow(docHeader, GlCodeGroupLifePTFReceivable, CurrencyCode, ExchangeRate);
            if (ReceivedAmount >= 0)
            {
                Row.DEBIT_BASE_CURR = detail_PTF.CREDIT_BASE_CURR;
                Row.DEBIT_FOREIGN_CURR = detail_PTF.CREDIT_FOREIGN_CURR;
            }
            else
            {
                Row.CREDIT_BASE_CURR = detail_PTF.DEBIT_BASE_CURR;
                Row.CREDIT_FOREIGN_CURR = detail_PTF.DEBIT_FOREIGN_CURR;
            }

            return Row;
        }
        /// <summary>
        /// Picks one of three cases. With a nonzero OSF, the OSF share of the receipt is credited,
        /// for example receipt 950, OSF 300 and net 950 credit 300. Otherwise, a nonzero
        /// DISCOUNT_WITH_NO_WAKALA is shared the same way but debited. With both zero, the row
        /// holds no amounts yet still gets a sub-ledger line.
        /// </summary>
        public VoucherDetailModel GetOSFRow(string GlCodeGroupLifeOSF, string CurrencyCode, string ExchangeRate, 
                                            double ReceivedAmount, string SubLedgerType, string SubLedgerCode, 
                                            DocInstallmentDataModel Installment, DocumentHeaderModel docHeader)
        {
            VoucherDetailModel Row = GetDetailRow(docHeader, GlCodeGroupLifeOSF, CurrencyCode, ExchangeRate);

            if (Installment.OSF != 0)
            {
                if (ReceivedAmount >= 0)
                {
                    Row.CREDIT_BASE_CURR = DordaTia.Utils.RoundingExtensions.Round((ReceivedAmount * Installment.OSF) / Installment.GROSS_AFTER_DISCOUNT, 2);
                    Row.CREDIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                }
                else
                {
                    Row.DEBIT_BASE_CURR = DordaTia.Utils.RoundingExtensions.Round((System.Math.Abs(ReceivedAmount) * System.Math.Abs(Installment.OSF)) / System.Math.Abs(Installment.GROSS_AFTER_DISCOUNT), 2);
                    Row.DEBIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                }
            }
            else if (Installment.DISCOUNT_WITH_NO_WAKALA != 0)
            {
                // The discount case flips the sides relative to the OSF case: a receipt debits and
                // a reversal credits.
                if (ReceivedAmount >= 0)
                {
                    Row.DEBIT_BASE_CURR = DordaTia.Utils.RoundingExtensions.Round((ReceivedAmount * Installment.DISCOUNT_WITH_NO_WAKALA) / Installment.GROSS_AFTER_DISCOUNT, 2);
                    Row.DEBIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                }
                else
                {
                    Row.CREDIT_BASE_CURR = DordaTia.Utils.RoundingExtensions.Round((System.Math.Abs(ReceivedAmount) * System.Math.Abs(Installment.DISCOUNT_WITH_NO_WAKALA)) / System.Math.Abs(Installment.GROSS_AFTER_DISCOUNT), 2);
                    Row.CREDIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                }
            }
            VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
            VoucherSubDetailModel SubRow = GetSubDetailRow(Row, SubLedgerType, SubLedgerCode);
            subDetails[0] = SubRow;
            Row.SubDetails = subDetails;
            return Row;
        }
        /// <summary>
        /// Posts the whole receipt, rounded to 2 places, to the policy suspense account: a debit
        /// for a receipt, or a credit of the absolute value for a reversal. KNOCKOFF_AMOUNT on the
        /// row records that same base amount.
        /// </summary>
        public VoucherDetailModel GetDocRow(string GlCodePolicySuspense, string CurrencyCode, string ExchangeRate,
                                            double ReceivedAmount, string SubLedgerType, string SubLedgerCode,
                                            DocumentHeaderModel docHeader)
        {
            VoucherDetailModel Row = GetDetailRow(docHeader,GlCodePolicySuspense, CurrencyCode, ExchangeRate);


            
            if (ReceivedAmount >= 0)
            {
                Row.DEBIT_BASE_CURR = DordaTia.Utils.RoundingExtensions.Round(ReceivedAmount, 2);
                Row.DEBIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                Row.KNOCKOFF_AMOUNT = Row.DEBIT_BASE_CURR;
            }
            else
            {
                Row.CREDIT_BASE_CURR = DordaTia.Utils.RoundingExtensions.Round(System.Math.Abs(ReceivedAmount), 2);
                Row.CREDIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(Row.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                Row.KNOCKOFF_AMOUNT = Row.CREDIT_BASE_CURR;
            }
            VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
            VoucherSubDetailModel SubRow = GetSubDetailRow(Row, SubLedgerType, SubLedgerCode);
            subDetails[0] = SubRow;
            Row.SubDetails = subDetails;
            return Row;
        }

        public VoucherHeaderModel CreatePolicyKnockoffVoucher(PolicyKnockOffHeader record, OracleCommand command)
        {



            string LocalCurrency = DordaTia.Utils.CacheManager.GetReserveWord("LOCAL_CURRENCY_CODE");
            string GlCodePolicySuspense =  DordaTia.Utils.CacheManager.GetReserveWord("GL_CODE_POLICY_SUSP");

            string GlCodeGroupLifePTF = DordaTia.Utils.CacheManager.GetReserveWord("GL_CODE_GRP_LIFE_PTF");
            string GlCodeGroupLifeOSF = DordaTia.Utils.CacheManager.GetReserveWord("GL_CODE_GRP_LIFE_OSF");
            string GlCodeGroupLifeOSFPayable = DordaTia.Utils.CacheManager.GetReserveWord("GL_CODE_GRP_LIFE_OSF_PAYABLE");
            string GlCodeGroupLifePTFReceivable = DordaTia.Utils.CacheManager.GetReserveWord("GL_CODE_GRP_LIFE_PTF_RECEIVABLE");

            string voucherType = DordaTia.Utils.CacheManager.GetReserveWord("VOUCHER_TYPE_KO");

            string SubledgerTypeClient = DordaTia.Utils.CacheManager.GetReserveWord("SL_TYPE_CLIENT");
            string SubledgerTypePolicy = DordaTia.Utils.CacheManager.GetReserveWord("SL_TYPE_POLICY");

            string GLCodeCommProv = DordaTia.Utils.CacheManager.GetReserveWord("GL_CODE_COMMISSION_PROV");
            string GLCodeCommPayable = DordaTia.Utils.CacheManager.GetReserveWord("GL_CODE_COMMISSION_PAYABLE");
            string SubledgerTypeAgent = DordaTia.Utils.CacheManager.GetReserveWord("SL_TYPE_AGENT");


            

            // The sysdate text is cut at its first space to keep only the date part. The voucher
            // date derived from it drives the period lookup, and that period is passed to
            // CheckForPeriodOpenFinancials before any header is built.
            String voucherDate = AdviceHeaderUtility.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, DordaTia.Utils.DBSyntax.GetSysdate(command).Split(' ')[0], command);
            PeriodSetupDataModel periodInfo = AdviceHeaderUtility.GetPeriodInfo(record.ORG_ID, record.BRANCH_ID, voucherDate, command);
            Services.GLAS.PeriodSetupService.CheckForPeriodOpenFinancials(periodInfo);


            VoucherHeaderModel vm = new VoucherHeaderModel()
            {
                ORG_ID = record.ORG_ID,
                BRANCH_ID = record.BRANCH_ID,
                VOUCHER_TYPE = voucherType,
                FISCAL_YEAR = periodInfo.FISCAL_YEAR
            };
            vm.VOUCHER_DATE = voucherDate;
            // VOUCHER_AMOUNT is taken from record.TOTAL_AMOUNT as given, not summed from the lines
            // built below.
            vm.VOUCHER_AMOUNT = record.TOTAL_AMOUNT;
            vm.VOUCHER_DESCRIPTION = "Received with thanks against Policy # " + record.POLICY + " through Knockoff id (" + record.KNOCKOFF_NO.ToString() + ") On " +   record.KNOCKOFF_DATE;
            vm.VOUCHER_STATUS = "A";

            vm.MANUAL_TAG = "N";
            vm.DOC_REF_NO = record.KNOCKOFF_NO.ToString();
            
            // Both numbering calls receive the whole header, so the org, branch, type, fiscal year
            // and date must be set before them.
            vm.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(vm, command);
            vm.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(vm, VoucherHeaderUtility.RefNoKey, command);
            vm.MATRIX_ID = "POLICY_KNOCKOFF";

            vm.CREATED_BY = UserGlobals.GetUserName();
            vm.VERIFIED_BY = UserGlobals.GetUserName();

            // With the left outer join, a detail row without a matching client business unit still
            // comes back. Its BUS_UNIT_DESC then reads as empty text and becomes the description
            // on every line for that row.
            string sql = " select a.*, bu.BUS_UNIT_DESC " +
             " from POLICY_KNOCKOFF_DETAIL_T a left outer join GLAS_CLIENT_BUS_UNIT_T bu on (a.client_code = bu.client_code and a.item_branch_id = BUS_UNIT_CODE ) ";
            sql += " where a.ORG_ID=" + record.ORG_ID.ToString() + " ";
            sql += " and a.BRANCH_ID=" + record.BRANCH_ID.ToString() + " ";
            sql += " and a.KNOCKOFF_NO=" + record.KNOCKOFF_NO.ToString();

            DataTable table_Object_PKD = DB.ExecuteQuery(sql, command);

            List<VoucherDetailModel> Rows = new List<VoucherDetailModel>();

            string CurrencyCode = LocalCurrency;
            string ExchangeRate = "1";
            // Despite their names, TotalOSF gathers the debit amounts and TotalPTF the credit
            // amounts of the rows listed in each branch below, summed over all detail rows.
            double TotalOSF = 0, TotalPTF = 0;
            for (int i = 0; i < table_Object_PKD.Rows.Count; i++)
            {
                DataRow rowPKD = table_Object_PKD.Rows[i];


                int OrgId = Convert.ToInt32(rowPKD["ORG_ID"].ToString());
                int BranchId = Convert.ToInt32(rowPKD["BRANCH_ID"].ToString());
                string RefNo = rowPKD["GDH_DOC_REFERENCE_NO"].ToString();
                int InstallmentNo = Convert.ToInt32(rowPKD["INSTALLMENT_NO"].ToString());
                int ItemBranchId = Convert.ToInt32(rowPKD["ITEM_BRANCH_ID"].ToString());
                double ReceivedAmount = Convert.ToDouble(rowPKD["RECEIVED_AMOUNT"].ToString());
                string ItemBranchName = rowPKD["BUS_UNIT_DESC"].ToString();
                // Loads the document header for record type "O" by the row's own reference. Its
                // WHERE clause and dimensions feed the installment and commission queries and
                // every voucher line.
                DocumentHeaderModel docHeader = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, RefNo, "O", command, false, 0);
                docHeader.ItemBranchName = ItemBranchName;

                // Throws when the installment is already over-received, which aborts the whole
                // voucher. When this is reached from UpdateDocHeaderTandDocCommision, the stored
                // received amount already includes this knock-off.
                DocInstallmentDataModel PolicyInstallment = GetInstallmentInfo(ItemBranchId, InstallmentNo,  docHeader, command);


                // The header's SL_TYPE and SL_CODE are overwritten for every detail row, so after
                // the loop they hold the last row's policy number.
                record.SL_TYPE = SubledgerTypePolicy;
                record.SL_CODE = docHeader.Dimensions.POLICY_NO;

                //rows for Debit Credit provisiing entry
                VoucherDetailModel row_Doc = GetDocRow(GlCodePolicySuspense, CurrencyCode, ExchangeRate, ReceivedAmount, record.SL_TYPE, record.SL_CODE, docHeader);
                VoucherDetailModel row_OSF = GetOSFRow(GlCodeGroupLifeOSF, CurrencyCode, ExchangeRate, ReceivedAmount, record.SL_TYPE, record.SL_CODE, PolicyInstallment, docHeader);
                VoucherDetailModel row_PTF = GetPTFRow(GlCodeGroupLifePTF, CurrencyCode, ExchangeRate, ReceivedAmount, record.SL_TYPE, record.SL_CODE, PolicyInstallment, docHeader);

                // The PTF amount is replaced by the receipt less the OSF amount, so the two always
                // add back to the receipt. A receipt of 950 with OSF 300, PTF 700 and discount 50
                // (net 950) gives OSF 300 and a proportional PTF of 700, which becomes 650. When
                // the OSF row has nothing on that side, as in the discount case, the proportional
                // PTF stays.
                if(ReceivedAmount >= 0 && row_OSF.CREDIT_BASE_CURR != 0)
                {
                    row_PTF.CREDIT_BASE_CURR = ReceivedAmount - row_OSF.CREDIT_BASE_CURR;
                    row_PTF.CREDIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(row_PTF.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                }
                else if(ReceivedAmount < 0 && row_OSF.DEBIT_BASE_CURR != 0)
                {
                    row_PTF.DEBIT_BASE_CURR = System.Math.Abs(ReceivedAmount) - row_OSF.DEBIT_BASE_CURR;
                    row_PTF.DEBIT_FOREIGN_CURR = DordaTia.Utils.RoundingExtensions.Round(row_PTF.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate), 2);
                }


                //rows for Debit Credit receivable entry
                VoucherDetailModel row_PTFReceivable = GetPTFReceivableRow(GlCodeGroupLifePTFReceivable, CurrencyCode, ExchangeRate, ReceivedAmount, record.SL_TYPE, record.SL_CODE, row_PTF, docHeader);
                // Receivable and payable lines are built from row_PTF after that adjustment, so
                // they carry the remainder figure.
                VoucherDetailModel row_PTFPayable = GetPTFPayableRow(GlCodeGroupLifeOSFPayable, CurrencyCode, ExchangeRate, ReceivedAmount, record.SL_TYPE, record.SL_CODE, row_PTF, docHeader);

                // Lines are added in this fixed order for each detail row, including an OSF line
                // whose amounts are all zero.
                Rows.Add(row_Doc);
                Rows.Add(row_OSF);
                Rows.Add(row_PTF);
                Rows.Add(row_PTFPayable);
                Rows.Add(row_PTFReceivable);
                
                // Commission lines are added per agent for this installment. A line whose debit
                // plus credit is 0, as with a zero rate or share, is left out of the voucher.
                List<CommmisionCycleProcessDetailModel> Commissions = GetCommissionCycle(InstallmentNo, docHeader, command);
                
                foreach (CommmisionCycleProcessDetailModel row_Comm in Commissions)
                {
                    VoucherDetailModel row_CommProv = GetCommProvRow(GLCodeCommProv, CurrencyCode, ExchangeRate, ReceivedAmount, SubledgerTypeAgent, row_Comm, docHeader);
                    VoucherDetailModel row_CommPayable = GetCommPayableRow(GLCodeCommPayable, CurrencyCode, ExchangeRate, ReceivedAmount, SubledgerTypeAgent, row_Comm, docHeader);
                    if(row_CommProv.DEBIT_BASE_CURR+row_CommProv.CREDIT_BASE_CURR != 0)
                    {
                        Rows.Add(row_CommProv);
                    }
                    if (row_CommPayable.DEBIT_BASE_CURR + row_CommPayable.CREDIT_BASE_CURR != 0)
                    {
                        Rows.Add(row_CommPayable);
                    }
                    
                    if (ReceivedAmount >= 0)
                    {
                        TotalOSF += row_CommProv.DEBIT_BASE_CURR;
                        TotalPTF += row_CommPayable.CREDIT_BASE_CURR;
                    }
                    else
                    {
                        TotalOSF += row_CommPayable.DEBIT_BASE_CURR;
                        TotalPTF += row_CommProv.CREDIT_BASE_CURR;
                    }
                }
                if (ReceivedAmount >= 0)
                {
                    TotalOSF = TotalOSF + row_Doc.DEBIT_BASE_CURR + row_PTFReceivable.DEBIT_BASE_CURR;
                    TotalPTF = TotalPTF + row_OSF.CREDIT_BASE_CURR + row_PTF.CREDIT_BASE_CURR + row_PTFPayable.CREDIT_BASE_CURR;
                }
                else
                {
                    TotalOSF = TotalOSF + row_OSF.DEBIT_BASE_CURR + row_PTF.DEBIT_BASE_CURR + row_PTFPayable.DEBIT_BASE_CURR;
                    TotalPTF = TotalPTF + row_Doc.CREDIT_BASE_CURR + row_PTFReceivable.CREDIT_BASE_CURR;
                }
            }

            // The lines of all detail rows go into one voucher. CreateVoucher saves it on the same
            // command, and the header is returned with its numbers filled.
            vm.Details = Rows.ToArray();
            VoucherHeaderUtility.CreateVoucher(vm, command, false);
            return vm;
        }

        /// <summary>
        /// Returns CONVERTED_POLICY_NO from the first header whose MASTER_REF_NO is the quotation
        /// and whose conert_proposal flag is 'Y'. When no such header exists, it returns the text
        /// "No". A NULL policy number comes back as empty text.
        /// </summary>
        public string GetQuotationStatus(string OrgId, string QuotationNo, OracleCommand command)
        {
            string sql = " select CONVERTED_POLICY_NO from TK_DOC_HEADER_T  ";
            sql += " where ORG_ID= '" + EscapeSql(OrgId) + "'  ";
            sql += " and MASTER_REF_NO= '" + EscapeSql(QuotationNo) + "'  ";
            sql += " and conert_proposal = 'Y'";
            DataTable dataTable = DB.ExecuteQuery(sql, command);
            if (dataTable.Rows.Count == 0)
            {
                return "No";
            }
            else return dataTable.Rows[0][0].ToString();
        }

        /// <summary>
        /// Looks up the COA_CODE of the account for one bank branch in the organisation and throws
        /// a CustomException when none exists. When several rows match, the first one returned is
        /// used.
        /// </summary>
        public string GetBankAccountGLCode(string OrgId, string BankCode, string BankBranchCode, OracleCommand command)
        {
            string sql = " select COA_CODE from GL_BANK_ACCOUNT_T where ORG_ID= '" + EscapeSql(OrgId) + "' and BANK_CODE= '" + EscapeSql(BankCode) + "' and BRANCH_CODE= '" + EscapeSql(BankBranchCode) + "'";
            DataTable dataTable = DB.ExecuteQuery(sql, command);
            if (dataTable.Rows.Count == 0)
            {
                throw new CustomException("Bank Account Not Found");
            }
            return dataTable.Rows[0][0].ToString();
        }

        /// <summary>
        /// Posts a knock-off in one TransactionHandler body. Each detail's RECEIVED_AMOUNT is added
        /// to the document header, installment, item-branch installment and commission cycle
        /// figures. The total is then taken off the policy's advance, the knock-off header is
        /// flagged as posted, and the voucher is built on the same command. NewVoucher stays null
        /// unless the body reaches CreatePolicyKnockoffVoucher.
        /// </summary>
        public VoucherHeaderModel UpdateDocHeaderTandDocCommision(PolicyKnockOffHeader record)
        {
            VoucherHeaderModel NewVoucher = null  ;
            TransactionHandler transaction = new TransactionHandler();

            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command) {
                double RECEIVED_AMOUNT = 0;
                DocumentHeaderModel docHeader = null ;
                string Policy = "";
                string STRSQL = "";
                // Each update adds to the stored figure with NVL(column,0)+amount rather than
                // setting it, so a NULL starts from 0 and repeated postings accumulate.
                foreach (var row in record.Details)
                {
                    docHeader = new InsuredItemsUploadService().GetDocObj(record.ORG_ID, record.BRANCH_ID, row.GDH_DOC_REFERENCE_NO, "O", command, false, 0);
                    // Policy keeps only the last row's POLICY_NO, while RECEIVED_AMOUNT sums all
                    // rows; the advance update after the loop uses both.
                    Policy = row.POLICY_NO;
                    RECEIVED_AMOUNT += row.RECEIVED_AMOUNT;


                     STRSQL = "UPDATE TK_DOC_HEADER_T SET  ";
                    STRSQL += "KNOCKOff_AMOUNT=" + DordaTia.Utils.DBSyntax.NVL + "(KNOCKOff_AMOUNT,0)+" + row.RECEIVED_AMOUNT.ToString() + ",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + "  ";
                    STRSQL += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                    STRSQL += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                    STRSQL += "and RECORD_TYPE='O'  ";
                    STRSQL += "AND GDH_DOC_REFERENCE_NO='" + EscapeSql(row.GDH_DOC_REFERENCE_NO) + "'  ";
                    STRSQL += "AND DOCUMENT_TYPE='" + EscapeSql(row.DOCUMENT_TYPE) + "'  ";
                    DB.ExecuteDML(STRSQL, command);
                    STRSQL = "UPDATE GLAS_DOC_INSTALLMENTS_T SET  ";
                    STRSQL += "received_amount=" + DordaTia.Utils.DBSyntax.NVL + "(received_amount,0)+" + row.RECEIVED_AMOUNT.ToString() + ",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + "  ";
                    // The installment updates reuse the WHERE clause of the document loaded by
                    // GetDocObj, narrowed to the installment serial and, for the item-branch
                    // table, to the item branch.
                    STRSQL += docHeader.GetWhereCond;
                    STRSQL += " AND SERIAL_NO='" + row.INSTALLMENT_NO.ToString() + "'  ";
                    DB.ExecuteDML(STRSQL, command);

                    STRSQL = "UPDATE GLAS_DOC_ITEM_BRANCH_INSTMT_T SET  ";
                    STRSQL += "received_amount=" + DordaTia.Utils.DBSyntax.NVL + "(received_amount,0)+" + row.RECEIVED_AMOUNT.ToString() + ",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + "  ";
                    STRSQL += docHeader.GetWhereCond;

                    STRSQL += " AND SERIAL_NO='" + row.INSTALLMENT_NO.ToString() + "' AND ITEM_BRANCH_ID= " + row.ITEM_BRANCH_ID.ToString();
                    DB.ExecuteDML(STRSQL, command);

                    // Every commission cycle row of this document installment, whatever its agent,
                    // gets the full received amount added to CONTRIBUTION_RECEIVED.
                    STRSQL = "update GLAS_DOC_COMMISSION_CYCLE_T SET ";
                    STRSQL += "CONTRIBUTION_RECEIVED=" + DordaTia.Utils.DBSyntax.NVL + "(CONTRIBUTION_RECEIVED,0)+" + row.RECEIVED_AMOUNT.ToString() + ",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + "  ";
                    STRSQL += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                    STRSQL += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                    STRSQL += "AND GDH_DOC_REFERENCE_NO='" + EscapeSql(row.GDH_DOC_REFERENCE_NO) + "'  ";
                    STRSQL += "AND INSTALLMENT_NO='" + row.INSTALLMENT_NO.ToString() + "'  ";
                    DB.ExecuteDML(STRSQL, command);
                }

                // The advance reduction targets the policy's base record (endorsement_no 0), not
                // the individual documents updated above. A negative total therefore increases the
                // advance.
                STRSQL = "UPDATE TK_DOC_HEADER_T SET  ";
                STRSQL += "ADVANCE_AMOUNT=" + DordaTia.Utils.DBSyntax.NVL + "(ADVANCE_AMOUNT,0) - " + RECEIVED_AMOUNT.ToString() + ",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + "  ";
                STRSQL += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                STRSQL += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                STRSQL += "and RECORD_TYPE='O'  ";
                STRSQL += "AND MASTER_REF_NO='" + EscapeSql(Policy) + "' and endorsement_no=0 ";
                DB.ExecuteDML(STRSQL, command);

                // POST_FLAG 'Y', together with the posting user and date, marks the knock-off as
                // posted before the voucher is created.
                STRSQL = "update POLICY_KNOCKOFF_HEADER_T SET ";
                STRSQL += "POST_FLAG='Y', ";
                STRSQL += "POSTED_DATE=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + ",  ";
                STRSQL += "POSTED_BY='" + UserGlobals.GetUserName() + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DordaTia.Utils.DBSyntax.GetSysdateSyntax() + "  ";
                STRSQL += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                STRSQL += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                STRSQL += "AND KNOCKOFF_NO='" + record.KNOCKOFF_NO.ToString() + "'  ";
                DB.ExecuteDML(STRSQL, command);

                // Runs last, on the same command, so the voucher reads the detail rows'
                // RECEIVED_AMOUNT and the installment totals as they stand after the updates
                // above.
                NewVoucher = CreatePolicyKnockoffVoucher(record, command);
            });
            transaction.ExecuteTransaction(body);
            return NewVoucher;
        }

        /// <summary>
        /// Sets LOCK_FLAG to 'N' on the knock-off header for the org, branch and knock-off number,
        /// in its own transaction body, and changes nothing else on the header.
        /// </summary>
        public void UnLockedKOPolicy(PolicyKnockOffHeader record)
        {
            TransactionHandler transaction = new TransactionHandler();

            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command) {
                

                string STRSQL = "update POLICY_KNOCKOFF_HEADER_T SET ";
                STRSQL += "LOCK_FLAG='N' ";
                STRSQL += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                STRSQL += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                STRSQL += "AND KNOCKOFF_NO='" + record.KNOCKOFF_NO.ToString() + "'  ";
                DB.ExecuteDML(STRSQL, command);

            });
            transaction.ExecuteTransaction(body);
        }

        /// <summary>
        /// Doubles every single quote so a text value fits inside a quoted SQL literal; it's
        /// becomes it''s. A null value becomes empty text.
        /// </summary>
        private static string EscapeSql(object value)
        {
            if (value == null) return "";
            return value.ToString().Replace("'", "''");
        }
    }
}   
