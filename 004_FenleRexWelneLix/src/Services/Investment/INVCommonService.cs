/*
 * Builds Oracle SQL text for investment screens and runs it through the shared DB helper. It
 * covers lookups over TFC entries and payment schedules by date range, company and fund lists, and
 * inserts, updates and deletes of order rows. Caller-supplied values are quoted with SqlText
 * before concatenation; the integer order number in the delete is the exception. Current-date and
 * NVL pieces come from DBSyntax. Updates and deletes run inside a TransactionHandler body, while
 * inserts call DB.ExecuteDML directly, and each write returns a fixed message string rather than a
 * row count.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Text;
using System;
using System.Linq;
using System.Web;
using System.Net.Http;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Investment;

namespace FenleRex.WelneLix.Services.Investment
{
    public class INVCommonService
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal; for example, ab'c
        /// becomes ab''c.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public DataTable GetMaturityLookUp(CommonParamsDataModel model)
        {
            // BETWEEN includes both FromDate and ToDate. The dates arrive as quoted strings, so
            // their text must be in a form the database converts to a date.
            string SQL = "SELECT ORG_ID,Application_ID,Transaction_No,Company_Code,Issue_DATE,Total_Amount,Maturity_Date,Tenure,Interest_Type,Interest_Rate,Interest_Frequency,Principal_Redemption,Redemption_Frequency FROM INV_TFCEntry_T WHERE Maturity_Date BETWEEN '" + SqlText(model.FromDate) + "' AND '" + SqlText(model.ToDate) + "'";
            return DB.ExecuteQuery(SQL);
        }
        public DataTable GetTFCPaymentLookUp(CommonParamsDataModel model)
        {
            // Uses the same inclusive range filter as the maturity lookup, applied here to the
            // schedule's Due_DATE.
            string SQL = "SELECT ORG_ID,Application_ID,Transaction_No,Install_No,From_DATE,Due_DATE,Total_Amount,Principal_Redemption,Rate,Interest_MarkUp,WithHolding_Tax,Gross_Premium,Zakat,Posted FROM INV_TFCPayment_Schedule_T WHERE Due_DATE BETWEEN '" + SqlText(model.FromDate) + "' AND '" + SqlText(model.ToDate) + "'";
            return DB.ExecuteQuery(SQL);
        }

        public DataTable GetCompanyData()
        {
            string SQL = "select Company_Code,Company_Name from INV_ShareIssuing_Setup_T order by Company_Code";
            return DB.ExecuteQuery(SQL);
        }
        public DataTable GetCompany(CommonParamsDataModel model)
        {
            // Narrows the company list to the single code held in the model.
            string SQL = "select Company_Code,Company_Name from INV_ShareIssuing_Setup_T where COMPANY_CODE='" + SqlText(model.COMPANYCODE.ToString()) + "' ";
            return DB.ExecuteQuery(SQL);
        }


        public string SaveOrderDetails(CommonParamsDataModel record)
        {
            // SQL holds the database's current-date expression, which is appended unquoted as the
            // CREATION_DATE value.
            string SQL = DBSyntax.GetSysdateSyntax();
            // The next order number is the current maximum plus one, and NVL turns an empty
            // table's null max into 0. No rows gives 1, and a max of 41 gives 42.
            StringBuilder sql1 = new StringBuilder("select " + DBSyntax.NVL + "(max(Order_No),0)+1 from INV_OrderEntry_Setup_T");
            string OrderNo = DB.ExecuteQuery(sql1.ToString()).Rows[0][0].ToString();

            StringBuilder sql = new StringBuilder("insert into INV_OrderEntry_Setup_T ( Order_No,ORG_ID ,APPLICATION_ID");
            sql.Append(" ,Trade_Type, Transaction_Type ");
            sql.Append(" ,Quantity,Price,Order_Date,CREATED_BY,CREATION_DATE ");
            // The computed number is inserted as a quoted literal.
            sql.Append(" ) values ( '").Append(OrderNo).Append("',");

            sql.Append(" '").Append(SqlText(record.OrgId)).Append("',");
            sql.Append(" '").Append(SqlText(record.ApplicationId)).Append("'");
            sql.Append(", '").Append(SqlText(record.TradeType)).Append("'");
            sql.Append(", '").Append(SqlText(record.TransactionType)).Append("'");
            sql.Append(", '").Append(SqlText(record.Quantity)).Append("'");
            sql.Append(", '").Append(SqlText(record.Price)).Append("'");
            // OrderDate must be text in year/month/day order with slashes to match the
            // 'yyyy/mm/dd' mask.
            sql.Append(", TO_DATE('").Append(SqlText(record.OrderDate)).Append("', 'yyyy/mm/dd')");           
            sql.Append(", '").Append(SqlText(UserGlobals.GetUserName())).Append("'");
            sql.Append(", ").Append(SQL);
            

            sql.Append(") ");
            DB.ExecuteDML(sql.ToString());

            // This message is returned whenever ExecuteDML returns without throwing.
            return "Record Saved Successfully";
        }
        public string UpdateOrderDetails(CommonParamsDataModel record)
        {
            // The body receives the handler's OracleCommand and runs the update on it, so the
            // statement executes within ExecuteTransaction.
            TransactionHandler.TransactionBody DoTransaction = (OracleCommand command) =>
            {
                string SQL = DBSyntax.GetSysdateSyntax();

                string sql1 = " update INV_OrderEntry_Setup_T ";
                sql1 = sql1 + " set Trade_Type='" + SqlText(record.TradeType) + "'";
                sql1 = sql1 + " , Transaction_Type='" + SqlText(record.TransactionType) + "'";
                sql1 = sql1 + " , Quantity='" + SqlText(record.Quantity) + "'";
                sql1 = sql1 + " , Price='" + SqlText(record.Price) + "'";
                // Here OrderDate is read with a day/month/year mask, unlike the insert's
                // year/month/day.
                sql1 = sql1 + " , Order_Date=TO_DATE('" + SqlText(record.OrderDate) + "','DD/MM/YYYY')";
                sql1 = sql1 + " , LAST_UPDATED_BY='" + SqlText(UserGlobals.GetUserName()) + "'";
                sql1 = sql1 + " , LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax();
                // The row is identified by order number, application and organization together. If
                // none match, nothing changes and the success message is still returned.
                sql1 = sql1 + " where Order_No='" + SqlText(record.Order_No.ToString()) + "'";
                sql1 = sql1 + " and APPLICATION_ID='" + SqlText(record.ApplicationId.ToString()) + "'";
                sql1 = sql1 + " and ORG_ID='" + SqlText(record.OrgId.ToString()) + "'";
                DB.ExecuteDML(sql1, command);


            };
            TransactionHandler TransactionHandler = new TransactionHandler();
            TransactionHandler.ExecuteTransaction(DoTransaction);
            return "Record Updated Successfully";
        }
        public string DeleteOrderDetails(int orderNo, string ORG_ID)
        {
            TransactionHandler.TransactionBody DoTransaction = (OracleCommand command) =>
            {
                // orderNo is an int, so its text holds no quotes and is concatenated without
                // SqlText. Every row with that number in the organization is removed.
                string sql = "delete from INV_OrderEntry_Setup_T where Order_No='" + orderNo.ToString() + "' and ORG_ID=  '" + SqlText(ORG_ID) + "'";

                DB.ExecuteDML(sql, command);
            };
            TransactionHandler TransactionHandler = new TransactionHandler();
            TransactionHandler.ExecuteTransaction(DoTransaction);
            return "Record Deleted Successfully";
        }
        public DataTable GetAssetTypeData()
        {
            string SQL = "select ";
            // SORT_ID is the first character, a dash, then the whole id, because Oracle treats
            // substr position 0 as 1; for example, '12' gives '1-12'.
            SQL += " ASSET_TYPE_ID,ASSET_TYPE,PARENT_ASSET_TYPE_ID,ASSET_TYPE_LEVEL,ACTIVE,substr(ASSET_TYPE_ID,0,1)||'-'||substr(ASSET_TYPE_ID,0,length(ASSET_TYPE_ID)) SORT_ID ";
            // Only active types are returned, ordered by that same expression so that types group
            // by their leading character.
            SQL += " from PF_ASSET_TYPE_T where ACTIVE='1' order by substr(ASSET_TYPE_ID,0,1)||'-'||substr(ASSET_TYPE_ID,0,length(ASSET_TYPE_ID))";
            return DB.ExecuteQuery(SQL);
        }
        public DataTable GetFundKeysFiltered()
        {
            StringBuilder SQL = new StringBuilder();
            // Inside the subquery, FUND_KEY = FUND_KEY compares the inner column with itself,
            // which is true for every non-null key. Null keys are therefore dropped, so NOT IN
            // returns header funds not yet in MUTUAL_FUND_SETUP_T instead of nothing.
            SQL.Append("SELECT FUND_KEY, FUND_NAME FROM MF_ENTITY_HEADER_T WHERE FUND_KEY NOT IN (SELECT FUND_KEY FROM MUTUAL_FUND_SETUP_T WHERE FUND_KEY = FUND_KEY)");
            return DB.ExecuteQuery(SQL.ToString());
        }
        public DataTable GetFundKeysAll()
        {
            StringBuilder SQL = new StringBuilder();
            SQL.Append("SELECT FUND_KEY, FUND_NAME FROM MF_ENTITY_HEADER_T ");
            return DB.ExecuteQuery(SQL.ToString());
        }

        public DataTable GetPFPortfolioHeaderDataAll()
        {
            string SQL = "select FUND_ID,FUND_NAME from MUTUAL_FUND_SETUP_T ";
            return DB.ExecuteQuery(SQL);
        }




        public string SaveTicker(CommonParamsDataModel record)
        {
            string SQL = DBSyntax.GetSysdateSyntax();
            // Links a fund to a company code; the creation date uses the same unquoted
            // current-date expression as the order insert.
            StringBuilder sql = new StringBuilder("insert into MF_PORTFOLIO_HD_T ( ORG_ID ,MUTUAL_FUND_ID,Company_Code");
            sql.Append(" ,CREATED_BY,CREATION_DATE ");
            sql.Append(" ) values ( '").Append(SqlText(record.OrgId)).Append("',");
            sql.Append(" '").Append(SqlText(record.FUND_ID)).Append("',");
            sql.Append(" '").Append(SqlText(record.COMPANYCODE)).Append("'");
            sql.Append(", '").Append(SqlText(UserGlobals.GetUserName())).Append("'");
            sql.Append(", ").Append(SQL);
            sql.Append(") ");
            DB.ExecuteDML(sql.ToString());

            return "Record Saved Successfully";
        }
        public DataTable GetDetails()
        {
            // The left join keeps portfolio rows whose company code has no issuer row, with
            // COMPANY_NAME null.
            string SQL = "SELECT  a.Company_Code, b.COMPANY_NAME FROM MF_PORTFOLIO_HD_T a LEFT OUTER JOIN INV_ShareIssuing_Setup_T b ON a.Company_Code=b.Company_Code ";
            return DB.ExecuteQuery(SQL);
        }
        public DataTable GetOrderDetails()
        {
            string SQL = "SELECT  ORG_ID,TRANSACTION_TYPE, TRADE_TYPE, PRICE, QUANTITY FROM INV_OrderEntry_Setup_T ";
            return DB.ExecuteQuery(SQL);
        }


    }
}
