/*
 * Writes provisional receipt detail rows to PROVISIONAL_RECEIPT_DETAIL_T in an Oracle database and
 * updates the receipt header and the document header tables, all through the DB helper inherited
 * from DBService. InsertInReceiptDetail reads the header and its details from JSON held in a save
 * record and runs on the caller's OracleCommand. The other methods take a
 * ProvisionalReceiptHeaderModel that is already built and call DB without a command. Organisation
 * and branch always come from the header, and detail-level values come from each entry of Details.
 * Row numbers come from a MAX query that runs once before the loop and is then counted up in
 * memory.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
namespace FenleRex.WelneLix.Services.CyveNo
{
    /// <summary>
    /// Binds most values as Oracle parameters. The org, branch and receipt numbers in the MAX
    /// lookups and the clearance date are placed straight into the SQL text instead.
    /// </summary>
    public class DBServiceChildProvisionalReceipt : DBService
    {

        public object Session { get; private set; }
        public void InsertInReceiptDetail(SaveDataModel record, OracleCommand command)
        {
            // custom_field1 must hold the header serialised as JSON with Details filled in,
            // because the loop below reads objHeader.Details directly.
            ProvisionalReceiptHeaderModel objHeader = Newtonsoft.Json.JsonConvert.DeserializeObject<ProvisionalReceiptHeaderModel>(record.custom_field1);
            ProvisionalReceiptDetailModel[] ObjDETAILMODEL = objHeader.Details;
          // The starting counter is the highest RECEIPT_NO for this org and branch, read as a
          // number, or 0 when nvl finds no rows. It runs on the caller's command, which is the
          // same command object the inserts use.
          string  strMaxRefNo = @"SELECT nvl(MAX(to_number(RECEIPT_NO)),0) FROM PROVISIONAL_RECEIPT_DETAIL_T  where ORG_ID= '" + objHeader.ORG_ID.ToString() + "' and BRANCH_ID='" + objHeader.BRANCH_ID.ToString() + "'";
            DataTable refNo_table = DB.ExecuteQuery(strMaxRefNo, command);
            // int.Parse needs the value to fit in Int32, so a stored maximum above that range
            // throws OverflowException.
            int REFNO = int.Parse(refNo_table.Rows[0][0].ToString());

            foreach (ProvisionalReceiptDetailModel detail in ObjDETAILMODEL)
            {
                // The counter is incremented before use. With a stored maximum of 41 and three
                // details, the rows get S_NO 42, 43 and 44.
                REFNO = REFNO + 1;
                string Query = "insert into PROVISIONAL_RECEIPT_DETAIL_T ( ";
                Query += "S_NO ";
                Query += ",ORG_ID ";
                Query += ",BRANCH_ID ";
                Query += ",DOCUMENT_NO ";
                Query += ",DOCUMENT_TYPE ";
                Query += ",ENDORSEMENT_NO ";
                Query += ",GDH_DOC_REFERENCE_NO ";
                Query += ",RECEIVED_AMOUNT ";
                Query += ",ISSUE_COUNT ";
                Query += ",RECEIPT_NO ";
                Query += ",GDH_GROSS_PREMIUM ";
                Query += ",ADVANCE_AMOUNT)  ";
                Query += " values (  ";
                Query += ":S_NO  ";
                Query += ",:ORG_ID  ";
                Query += ",:BRANCH_ID  ";
                Query += ",:DOCUMENT_NO  ";
                Query += ",:DOCUMENT_TYPE  ";
                Query += ",:ENDORSEMENT_NO  ";
                Query += ",:GDH_DOC_REFERENCE_NO  ";
                Query += ",:RECEIVED_AMOUNT  ";
                Query += ",:ISSUE_COUNT  ";
                // The comma after :RECEIPT_NO ends this fragment instead of starting the next one,
                // which yields the same SQL text.
                Query += ",:RECEIPT_NO,  ";
                Query += ":GDH_GROSS_PREMIUM  ";
                Query += ",:ADVANCE_AMOUNT  ";
                Query += ")";

                // Keep this array in the same order as the placeholders, because ODP.NET binds by
                // position unless BindByName is set on the command. RECEIPT_NO for every row is
                // record.MaxValue, not a value from the JSON.
                OracleParameter[] parameters = { new OracleParameter("S_NO", REFNO),
                                                 new OracleParameter("ORG_ID", objHeader.ORG_ID),
                                                 new OracleParameter("BRANCH_ID", objHeader.BRANCH_ID),
                                                 new OracleParameter("DOCUMENT_NO", detail.DOCUMENT_NO),
                                                 new OracleParameter("DOCUMENT_TYPE", detail.DOCUMENT_TYPE),
                                                 new OracleParameter("ENDORSEMENT_NO", detail.ENDORSEMENT_NO.ToString()),
                                                 new OracleParameter("GDH_DOC_REFERENCE_NO", detail.GDH_DOC_REFERENCE_NO),
                                                 new OracleParameter("RECEIVED_AMOUNT", detail.RECEIVED_AMOUNT),
                                                 new OracleParameter("ISSUE_COUNT", detail.ISSUE_COUNT.ToString()),
                                                 new OracleParameter("RECEIPT_NO", record.MaxValue),
                                                 new OracleParameter("GDH_GROSS_PREMIUM", detail.GDH_GROSS_PREMIUM),
                                                 new OracleParameter("ADVANCE_AMOUNT", detail.ADVANCE_AMOUNT)};

                // Passing command keeps each insert on the same command object as the MAX lookup
                // above.
                DB.ExecuteDML(Query, parameters, command);
            }
        }

        /// <summary>
        /// Adds the header's details to a receipt and numbers S_NO within that RECEIPT_NO, not
        /// across the whole org and branch.
        /// </summary>
        public void SaveProvisonalReceiptDetail(ProvisionalReceiptHeaderModel record)
        {
            // Gets the highest S_NO already stored under this RECEIPT_NO, or 0 if there is none.
            // RECEIPT_NO is written into the SQL unquoted, so its text must read as a number.
            string strMaxRefNo = @"select to_number(nvl(max(S_NO),0)) from provisional_receipt_detail_t  where org_id= '" + record.ORG_ID.ToString() + "' and branch_id='" + record.BRANCH_ID.ToString() + "' AND RECEIPT_NO=" + record.RECEIPT_NO.ToString();
            DataTable s_no_table = DB.ExecuteQuery(strMaxRefNo);

            int SNO = int.Parse(s_no_table.Rows[0][0].ToString());
            // The counter is incremented here and again after each insert. With a stored maximum
            // of 3 and two details, the new rows get 4 and 5, and SNO ends at 6 without being
            // used.
            SNO = SNO + 1;

            // An empty Details array inserts nothing, though the lookup above has already run. A
            // null Details throws NullReferenceException here.
            foreach (ProvisionalReceiptDetailModel detail in record.Details)
            {
                string Query = "insert into PROVISIONAL_RECEIPT_DETAIL_T ( ";
                Query += "S_NO ";
                Query += ",ORG_ID ";
                Query += ",BRANCH_ID ";
                Query += ",DOCUMENT_NO ";
                Query += ",DOCUMENT_TYPE ";
                Query += ",ENDORSEMENT_NO ";
                Query += ",GDH_DOC_REFERENCE_NO ";
                Query += ",RECEIVED_AMOUNT ";
                Query += ",ISSUE_COUNT ";
                Query += ",RECEIPT_NO ";
                Query += ",GDH_GROSS_PREMIUM ";
                Query += ",ADVANCE_AMOUNT)  ";
                Query += " values (  ";
                Query += ":S_NO  ";
                Query += ",:ORG_ID  ";
                Query += ",:BRANCH_ID  ";
                Query += ",:DOCUMENT_NO  ";
                Query += ",:DOCUMENT_TYPE  ";
                Query += ",:ENDORSEMENT_NO  ";
                Query += ",:GDH_DOC_REFERENCE_NO  ";
                Query += ",:RECEIVED_AMOUNT  ";
                Query += ",:ISSUE_COUNT  ";
                Query += ",:RECEIPT_NO,  ";
                Query += ":GDH_GROSS_PREMIUM  ";
                Query += ",:ADVANCE_AMOUNT  ";
                Query += ")";

                OracleParameter[] parameters = { new OracleParameter("S_NO", SNO),
                                                 new OracleParameter("ORG_ID", record.ORG_ID),
                                                 new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                                 new OracleParameter("DOCUMENT_NO", detail.DOCUMENT_NO),
                                                 new OracleParameter("DOCUMENT_TYPE", detail.DOCUMENT_TYPE),
                                                 new OracleParameter("ENDORSEMENT_NO", detail.ENDORSEMENT_NO.ToString()),
                                                 new OracleParameter("GDH_DOC_REFERENCE_NO", detail.GDH_DOC_REFERENCE_NO),
                                                 new OracleParameter("RECEIVED_AMOUNT", detail.RECEIVED_AMOUNT),
                                                 new OracleParameter("ISSUE_COUNT", detail.ISSUE_COUNT.ToString()),
                                                 new OracleParameter("RECEIPT_NO", record.RECEIPT_NO),
                                                 new OracleParameter("GDH_GROSS_PREMIUM", detail.GDH_GROSS_PREMIUM),
                                                 new OracleParameter("ADVANCE_AMOUNT", detail.ADVANCE_AMOUNT)};

                 // No command is passed here, unlike in InsertInReceiptDetail, so these inserts go
                 // through DB's overload that takes no command.
                 DB.ExecuteDML(Query, parameters);
                
                SNO = SNO + 1;
            }


        }


        /// <summary>
        /// Empty override, so this class adds no work after a save.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {

        }

        /// <summary>
        /// Empty override, so nothing runs here before an update.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {

        }


        /// <summary>
        /// Writes the clearance fields to the receipt header. Only when the receipt is cleared does
        /// it also copy each detail's amount onto the matching document header row.
        /// </summary>
        public void UpdateDocHeaderT(ProvisionalReceiptHeaderModel record)
        {
            // This is an exact, case-sensitive comparison, so "clear" or "Clear " goes to the else
            // branch and leaves TK_DOC_HEADER_T untouched.
            if (record.STATUS == "Clear")
            {
                foreach (ProvisionalReceiptDetailModel detail in record.Details)
                {
                    string Query_UPDATE_GDH = "UPDATE TK_DOC_HEADER_T SET  ";
                    Query_UPDATE_GDH = Query_UPDATE_GDH + "ADVANCE_AMOUNT=:ADVANCE_AMOUNT  ";
                    Query_UPDATE_GDH = Query_UPDATE_GDH + "where ORG_ID=:ORG_ID  ";
                    Query_UPDATE_GDH = Query_UPDATE_GDH + "and BRANCH_ID=:BRANCH_ID  ";
                    Query_UPDATE_GDH = Query_UPDATE_GDH + "AND GDH_DOC_REFERENCE_NO=:GDH_DOC_REFERENCE_NO  ";
                    Query_UPDATE_GDH = Query_UPDATE_GDH + "AND DOCUMENT_TYPE=:DOCUMENT_TYPE  ";

                    // The detail's RECEIVED_AMOUNT replaces ADVANCE_AMOUNT instead of adding to
                    // it. If two details share the same reference and type, the later one in
                    // Details wins.
                    OracleParameter[] gdhParameters = { new OracleParameter("ADVANCE_AMOUNT", detail.RECEIVED_AMOUNT),
                                                        new OracleParameter("ORG_ID", record.ORG_ID),
                                                        new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                                        new OracleParameter("GDH_DOC_REFERENCE_NO", detail.GDH_DOC_REFERENCE_NO),
                                                        new OracleParameter("DOCUMENT_TYPE", detail.DOCUMENT_TYPE)};

                    DB.ExecuteDML(Query_UPDATE_GDH, gdhParameters);

                }
                string Query_UPDATE = "update PROVISIONAL_RECEIPT_HEADER_T SET ";
                // The date is spliced into the SQL text as returned by DBSyntax.GetStringAsDate,
                // with CLEARENCE_DATE read in DD_MM_YYYY form, while the remaining columns are
                // bound.
                Query_UPDATE = Query_UPDATE + "CLEARENCE_DATE=" + DBSyntax.GetStringAsDate(record.CLEARENCE_DATE, DateFormats.DD_MM_YYYY) + ",  ";
                Query_UPDATE = Query_UPDATE + "VOUCHER_TYPE=:VOUCHER_TYPE,  ";
                Query_UPDATE = Query_UPDATE + "STATUS=:STATUS ,";
                Query_UPDATE = Query_UPDATE + "REASON=:REASON ,";
                Query_UPDATE = Query_UPDATE + "COMMENTS=:COMMENTS  ";
                Query_UPDATE = Query_UPDATE + "where ORG_ID=:ORG_ID ";
                Query_UPDATE = Query_UPDATE + "and BRANCH_ID=:BRANCH_ID ";
                Query_UPDATE = Query_UPDATE + "and RECEIPT_NO=:RECEIPT_NO";

                // STATUS and REASON get a trailing space, so "Clear" is stored as "Clear ". A null
                // REASON becomes a single space, because C# concatenation treats null as an empty
                // string.
                OracleParameter[] parameters = { new OracleParameter("VOUCHER_TYPE", record.VOUCHER_TYPE),
                                                 new OracleParameter("STATUS", record.STATUS + " "),
                                                 new OracleParameter("REASON", record.REASON + " "),
                                                 new OracleParameter("COMMENTS", record.COMMENTS),
                                                 new OracleParameter("ORG_ID", record.ORG_ID),
                                                 new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                                 new OracleParameter("RECEIPT_NO", record.RECEIPT_NO)};

                DB.ExecuteDML(Query_UPDATE, parameters);
            }
            else
            {
                // Runs the same header update as the cleared branch, without the document header
                // changes.
                string Query_UPDATE = "update PROVISIONAL_RECEIPT_HEADER_T SET ";
                Query_UPDATE = Query_UPDATE + "CLEARENCE_DATE=" + DBSyntax.GetStringAsDate(record.CLEARENCE_DATE, DateFormats.DD_MM_YYYY) + ",  ";
                Query_UPDATE = Query_UPDATE + "VOUCHER_TYPE=:VOUCHER_TYPE,  ";
                Query_UPDATE = Query_UPDATE + "STATUS=:STATUS ,";
                Query_UPDATE = Query_UPDATE + "REASON=:REASON ,";
                Query_UPDATE = Query_UPDATE + "COMMENTS=:COMMENTS  ";
                Query_UPDATE = Query_UPDATE + "where ORG_ID=:ORG_ID ";
                Query_UPDATE = Query_UPDATE + "and BRANCH_ID=:BRANCH_ID ";
                Query_UPDATE = Query_UPDATE + "and RECEIPT_NO=:RECEIPT_NO";

                OracleParameter[] parameters = { new OracleParameter("VOUCHER_TYPE", record.VOUCHER_TYPE),
                                                 new OracleParameter("STATUS", record.STATUS + " "),
                                                 new OracleParameter("REASON", record.REASON + " "),
                                                 new OracleParameter("COMMENTS", record.COMMENTS),
                                                 new OracleParameter("ORG_ID", record.ORG_ID),
                                                 new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                                 new OracleParameter("RECEIPT_NO", record.RECEIPT_NO)};

                DB.ExecuteDML(Query_UPDATE, parameters);
            }
        }

        /// <summary>
        /// Overwrites RECEIVED_AMOUNT on existing detail rows. The WHERE clause leaves out
        /// RECEIPT_NO and S_NO, so every row in the org and branch with the same document number,
        /// type and reference gets the new amount.
        /// </summary>
        public void UpdateProvisonalReceiptDetail(ProvisionalReceiptHeaderModel record)
        {
            foreach (ProvisionalReceiptDetailModel detail in record.Details)
            {
                string Query = "UPDATE PROVISIONAL_RECEIPT_DETAIL_T SET  ";
                Query = Query + "RECEIVED_AMOUNT=:RECEIVED_AMOUNT  ";
                Query = Query + "where ORG_ID=:ORG_ID  ";
                Query = Query + "and BRANCH_ID=:BRANCH_ID  ";
                Query = Query + "AND DOCUMENT_NO=:DOCUMENT_NO  ";
                Query = Query + "AND DOCUMENT_TYPE=:DOCUMENT_TYPE  ";
                Query = Query + "AND GDH_DOC_REFERENCE_NO=:GDH_DOC_REFERENCE_NO  ";

                OracleParameter[] parameters = { new OracleParameter("RECEIVED_AMOUNT", detail.RECEIVED_AMOUNT),
                                                 new OracleParameter("ORG_ID", record.ORG_ID),
                                                 new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                                 new OracleParameter("DOCUMENT_NO", detail.DOCUMENT_NO),
                                                 new OracleParameter("DOCUMENT_TYPE", detail.DOCUMENT_TYPE),
                                                 new OracleParameter("GDH_DOC_REFERENCE_NO", detail.GDH_DOC_REFERENCE_NO)};

                // When a detail has no matching row, the UPDATE affects zero rows and the loop
                // moves on to the next detail.
                DB.ExecuteDML(Query, parameters);

            }
        }
        /// <summary>
        /// Deletes using only the first detail: org and branch come from the header, and type,
        /// reference and document number come from Details[0]. Any further entries are ignored, an
        /// empty array throws IndexOutOfRangeException, and every matching row is removed whatever
        /// its RECEIPT_NO.
        /// </summary>
        public void DeleteFromProvisionalReceiptDetail(ProvisionalReceiptHeaderModel record)
        {
            string Query = "delete from PROVISIONAL_RECEIPT_DETAIL_T  ";
            Query = Query + "where ORG_ID=:ORG_ID  ";
            Query = Query + "and BRANCH_ID=:BRANCH_ID  ";
            Query = Query + "and DOCUMENT_TYPE=:DOCUMENT_TYPE  ";
            Query = Query + "and GDH_DOC_REFERENCE_NO=:GDH_DOC_REFERENCE_NO  ";
            Query = Query + "AND DOCUMENT_NO=:DOCUMENT_NO";

            OracleParameter[] parameters = { new OracleParameter("ORG_ID", record.ORG_ID),
                                             new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                             new OracleParameter("DOCUMENT_TYPE", record.Details[0].DOCUMENT_TYPE),
                                             new OracleParameter("GDH_DOC_REFERENCE_NO", record.Details[0].GDH_DOC_REFERENCE_NO),
                                             new OracleParameter("DOCUMENT_NO", record.Details[0].DOCUMENT_NO)};

            DB.ExecuteDML(Query, parameters);


        }
    }

}
