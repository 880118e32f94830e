/*
 * Reads lookup values from Oracle and creates policy documents. The lookups cover the mortality
 * chart, API value mappings, and the department, branch and sub-product short codes. A group of
 * static helpers builds SQL WHERE and join fragments from the document key columns returned by
 * DocHeaderUtility.GetPKCols. CreatePolicy first validates the header. Then, inside one
 * TransactionHandler transaction, it draws a document number and reference and inserts the header
 * row followed by product, product detail, item and action rows. Every one of those rows repeats
 * the same document key columns. The lookups pass their inputs as bind parameters, while the key
 * helpers write column values straight into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Services.GLAS;
using System.Globalization;

namespace FenleRex.WelneLix.Services.CyveNo
{
    public class PMDService
    {
        /// <summary>
        /// Runs stored procedure get_mortality_chart_p for the org and chart type; its rows come
        /// back through the output ref cursor parameter prc and are returned as a DataTable by
        /// DB.ExecuteSP.
        /// </summary>
        public DataTable GetMortalityChart(string org, string chart_type)
        {
            var Proc_Name = "get_mortality_chart_p";

            OracleParameter[] spParams = {
                new OracleParameter("@p_org_id", org),
                new OracleParameter("@p_type", chart_type),
                new OracleParameter("prc", OracleDbType.RefCursor, ParameterDirection.Output)
            };

            return DB.ExecuteSP(Proc_Name, spParams, "select");
        }

        /// <summary>
        /// Converts an API-side value into the stored TAKAFUL_VALUE for one mapping type. If no row
        /// matches it raises a CustomException naming both inputs; if several rows match, the first
        /// row returned is used.
        /// </summary>
        public string GetMappingValue(string MappingType, string ApiValue)
        {
            string query = "select TAKAFUL_VALUE from TK_API_MAPPING_T where MAPPING_TYPE=:MAPPING_TYPE and API_VALUE=:API_VALUE ";
            OracleParameter[] sqlParams = {
                new OracleParameter("MAPPING_TYPE", MappingType),
                new OracleParameter("API_VALUE", ApiValue)
            };
            DataTable Tbl = DB.ExecuteQuery(query, sqlParams);
            if (Tbl.Rows.Count == 0)
            {
                throw new CustomException("Mapping Value Not Found for Api Parameter: " + MappingType + " and value: " + ApiValue);
            }
            else
            {
                return Tbl.Rows[0][0].ToString();
            }
        }

        /// <summary>
        /// Returns DEPT_SHORT_CODE for the org and department. A matching row must exist, because
        /// row 0 is read without the empty-result check that GetMappingValue makes.
        /// </summary>
        public string GetDeptShortCode(string Org, string Deptcode)
        {
            string query = "select DEPT_SHORT_CODE from TK_DEPARTMENT_SETUP_T where ORG_ID=:ORG_ID and DEPT_ID=:DEPT_ID ";
            OracleParameter[] sqlParams = {
                new OracleParameter("ORG_ID", Org),
                new OracleParameter("DEPT_ID", Deptcode)
            };
            return DB.ExecuteQuery(query, sqlParams).Rows[0][0].ToString();
        }

        /// <summary>
        /// Same lookup pattern for the branch short code, which GetRefNo uses as its fourth
        /// segment; a matching row must exist.
        /// </summary>
        public string GetBranchShortCode(string Org, string BranchCode)
        {
            string query = "select BRANCH_SHORT_CODE from TK_BRANCH_SETUP_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID ";
            OracleParameter[] sqlParams = {
                new OracleParameter("ORG_ID", Org),
                new OracleParameter("BRANCH_ID", BranchCode)
            };
            return DB.ExecuteQuery(query, sqlParams).Rows[0][0].ToString();
        }

        public void CheckForMandatoryValues(DocumentHeaderModel model)
        {
            DocHeaderUtility.CheckForMandatoryValues(model);
        }

        public static string GetDocPK(SaveDataModel record)
        {
            return GetDocPK(record, null);
        }
        /// <summary>
        /// Builds a key fragment such as " ORG_ID='1'    and DOCUMENT_NO='O''B'   " from the
        /// record's key columns. With alias "h", each column becomes h.ORG_ID and so on; a null
        /// alias leaves columns unqualified.
        /// </summary>
        public static string GetDocPK(SaveDataModel record, string alias)
        {
            DBService dbService = new DBService();
            StringBuilder whereClause = new StringBuilder(" ");
            var PK = DocHeaderUtility.GetPKCols();
            int i = 0;
            foreach (var col in PK)
            {
                if (i > 0) whereClause.Append(" and ");
                // Concatenating with "" turns a null column value into an empty string, and single
                // quotes are doubled so the value stays inside its SQL literal.
                if (alias == null) whereClause.Append(col + "='").Append((dbService.GetColumnValue(record, col) + "").Replace("'", "''")).Append("'   ");
                else whereClause.Append(alias + ".").Append(col).Append("='").Append((dbService.GetColumnValue(record, col) + "").Replace("'", "''")).Append("'   ");
                i++;
            }
            return whereClause.ToString();
        }
        /// <summary>
        /// Same fragment as GetDocPK without an alias, except that RECORD_TYPE is removed from the
        /// key column list, so it matches every record type of one document.
        /// </summary>
        public static string GetDocPKWithoutRecordType(SaveDataModel record)
        {
            DBService dbService = new DBService();
            StringBuilder whereClause = new StringBuilder(" ");
            var PK = DocHeaderUtility.GetPKCols();
            PK.Remove("RECORD_TYPE");
            int i = 0;
            foreach (var col in PK)
            {
                if (i > 0) whereClause.Append(" and ");
                whereClause.Append(col + "='").Append((dbService.GetColumnValue(record, col) + "").Replace("'", "''")).Append("'   ");
                i++;
            }
            return whereClause.ToString();
        }

        /// <summary>
        /// Builds a join condition between two aliases over every key column, for example "
        /// a.ORG_ID = b.ORG_ID and a.DOCUMENT_NO = b.DOCUMENT_NO".
        /// </summary>
        public static string GetRelativeCond(string alias1, string alias2)
        {
            StringBuilder whereClause = new StringBuilder(" ");
            var PK = DocHeaderUtility.GetPKCols();
            int i = 0;
            foreach (var col in PK)
            {
                if (i > 0) whereClause.Append(" and ");
                whereClause.Append(alias1).Append(".").Append(col).Append(" = ").Append(alias2).Append(".").Append(col);
                i++;
            }
            return whereClause.ToString();
        }


        /// <summary>
        /// Unlike GetDocPK, the result begins with the keyword where, and each value is taken by
        /// column name from a DataRow and written between single quotes.
        /// </summary>
        public static string GetDocWhere(DataRow row)
        {
            string whereClause = " where ";
            var PK = DocHeaderUtility.GetPKCols();
            int i = 0;
            foreach (var col in PK)
            {
                if (i > 0) whereClause += " and ";
                whereClause += " " + col + " ='" + row[col] + "' ";
                i++;
            }
            return whereClause;
        }

        /// <summary>
        /// Builds a reference shaped as sub-product short description / DocType / Year / branch
        /// short code / month abbreviation / DocNo; each lookup inside it issues its own query.
        /// </summary>
        public string GetRefNo(DocumentHeaderModel model)
        {
            // The issue date is required because the month segment is taken from it.
            if (string.IsNullOrEmpty(model.IssueDate))
            {
                throw new CustomException("Issue Date not found... ");
            }
            var ci = CultureInfo.InvariantCulture;
            // The date is parsed using the global input date format, lowercased; .Value needs a
            // parsed result and throws if the conversion produced none.
            var da = ConversionExtensions.ToDateTime(model.IssueDate, PelnoLor.GetGlobalInputDateFormat().ToLower());
            // "MMM" is formatted with the current thread culture, because the InvariantCulture
            // held in ci is not passed here.
            var monthName = da.Value.ToString("MMM");
            return GetSubProductDescription(model.SubProductCode) + "/" + model.DocType + "/" + model.Year + "/" + this.GetBranchShortCode(model.OrgId.ToString(), model.BranchId.ToString()) + "/" + monthName + "/" + model.DocNo;
        }
        public string GetSubProductDescription(string SubProductCode)
        {
            string query = "select SHORT_DESC from GLAS_SUB_PRODUCT_SETUP_T where SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ";
            OracleParameter[] sqlParams = {
                new OracleParameter("SUB_PRODUCT_CODE", SubProductCode)
            };
            // Spaces are stripped so the description fits one reference segment; for example
            // "Marine Cargo" becomes "MarineCargo".
            return DB.ExecuteQuery(query, sqlParams).Rows[0][0].ToString().Replace(" ", "");
        }

        /// <summary>
        /// Inserts a complete policy document in one transaction and returns the reference number
        /// assigned inside it.
        /// </summary>
        public string CreatePolicy(DocumentHeaderModel model)
        {
            // Validation runs before the transaction starts, so a rejected header never reaches
            // the document-number step.
            CheckForMandatoryValues(model);
            TransactionHandler txHandler = new TransactionHandler();

            // Every statement in this body runs on the command that ExecuteTransaction supplies,
            // so all inserts belong to that one transaction.
            TransactionHandler.TransactionBody txBody = delegate (OracleCommand command)
            {
                // Each inserted row's DOCUMENT_NO reads model.DocNo, so the number is assigned
                // before any insert.
                model.DocNo = DocHeaderUtility.GetNewDocNo(model, command);
                model.RefNo = DocHeaderUtility.GetRefNo(model, DocHeaderUtility.DocNoKey, command);
                SaveDataModel record = new SaveDataModel();
                // Columns and Values pair by position, 19 of each; reordering one array without
                // the other shifts values into the wrong columns.
                record.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "DOCUMENT_NO", "RECORD_TYPE", "DOCUMENT_YEAR", "GDH_DOC_REFERENCE_NO", "PPS_PARTY_CODE", "PPS_FOLIO_CODE", "GDH_ISSUE_DATE", "GDH_COMM_DATE", "GDH_EXPIRY_DATE", "GDH_SUM_INSURED", "GDH_GROSS_PREMIUM", "GDH_NET_PREMIUM", "GDH_POLICYCHARGES" };
                record.Values = new string[] { model.OrgId.ToString(), model.BranchId.ToString(), model.MainProductCode, model.SubProductCode, model.InsuType, model.DocType, model.DocNo, model.RecordType, model.Year, model.RefNo, model.PartyCode, model.FolioCode, model.IssueDate, model.CommDate, model.ExpiryDate, model.SumInsured.ToString(), model.GrossPremium.ToString(), model.NetPremium.ToString(), model.PolicyCharges.ToString() };
                // The comma-separated datefields list tells PrepareInsertQuery which of these
                // columns hold dates.
                record.datefields = "GDH_ISSUE_DATE,GDH_COMM_DATE,GDH_EXPIRY_DATE";
                record.TableName = "TK_DOC_HEADER_T";
                string query = new DBService().PrepareInsertQuery(record);
                DB.ExecuteDML(query, command);
                // A fresh SaveDataModel is created so the header's datefields do not carry over to
                // the product row.
                record = new SaveDataModel();
                record.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "DOCUMENT_NO", "RECORD_TYPE", "DOCUMENT_YEAR", "PPR_PROD_CODE" };
                record.Values = new string[] { model.OrgId.ToString(), model.BranchId.ToString(), model.MainProductCode, model.SubProductCode, model.InsuType, model.DocType, model.DocNo, model.RecordType, model.Year, model.Product.ProductCode };
                record.TableName = "GI_GU_PR_PRODUCT";
                query = new DBService().PrepareInsertQuery(record);
                DB.ExecuteDML(query, command);
                record = new SaveDataModel();
                // Columns are set once for all detail rows; each loop pass only replaces Values
                // and reuses the same record.
                record.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "DOCUMENT_NO", "RECORD_TYPE", "DOCUMENT_YEAR", "PPR_PROD_CODE", "PPR_TYPE", "SERIAL_NO", "PPR_TARIFFCODE", "PPR_RATE", "PPR_FLAT_AMOUNT" };
                foreach (var pd in model.Product.ProductDetails)
                {
                    record.Values = new string[] { model.OrgId.ToString(), model.BranchId.ToString(), model.MainProductCode, model.SubProductCode, model.InsuType, model.DocType, model.DocNo, model.RecordType, model.Year, model.Product.ProductCode, pd.ProductType, pd.SNo.ToString(), pd.TariffCode, pd.Rate.ToString(), pd.FlatAmount.ToString() };
                    record.TableName = "GI_GU_PR_PRODUCTDTL";
                    query = new DBService().PrepareInsertQuery(record);
                    DB.ExecuteDML(query, command);
                }
                // Each item produces two rows, an item header row and an item detail row, both
                // keyed by the document columns plus GIH_ITEMNO.
                foreach (var item in model.Items)
                {
                    record = new SaveDataModel();
                    record.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "DOCUMENT_NO", "RECORD_TYPE", "DOCUMENT_YEAR", "GIH_ITEMNO", "GIH_ITEM_DESC", "GIH_SUM_INSURED", "GIH_BASIC_PREMIUM", "GIH_GROSS_PREMIUM" };
                    record.Values = new string[] { model.OrgId.ToString(), model.BranchId.ToString(), model.MainProductCode, model.SubProductCode, model.InsuType, model.DocType, model.DocNo, model.RecordType, model.Year, item.ItemNo.ToString(), item.ItemDesc, item.SumInsured.ToString(), item.BasicPremium.ToString(), item.GrossPremium.ToString() };
                    record.TableName = "GI_GU_IH_ITEM_HEADER";
                    query = new DBService().PrepareInsertQuery(record);
                    DB.ExecuteDML(query, command);
                    record = new SaveDataModel();
                    record.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "DOCUMENT_NO", "RECORD_TYPE", "DOCUMENT_YEAR", "GIH_ITEMNO", "PVC_CODE", "VOYAGE_FROM", "VOYAGE_TO", "BILL_OF_LADING", "PTM_CODE" };
                    // Null voyage and bill-of-lading fields are sent as empty strings; VOYAGE_FROM
                    // and VOYAGE_TO are then marked as dates.
                    record.Values = new string[] { model.OrgId.ToString(), model.BranchId.ToString(), model.MainProductCode, model.SubProductCode, model.InsuType, model.DocType, model.DocNo, model.RecordType, model.Year, item.ItemNo.ToString(), item.ItemDetails.VesselCode, item.ItemDetails.VoyagFrom ?? "", item.ItemDetails.VoyagTo ?? "", item.ItemDetails.BillOfLadingNo ?? "", item.ItemDetails.TransportMode };
                    record.datefields = "VOYAGE_FROM,VOYAGE_TO";
                    record.TableName = "GI_GU_IH_ITEM_DETAIL";
                    query = new DBService().PrepareInsertQuery(record);
                    DB.ExecuteDML(query, command);
                }
                foreach (var ai in model.PerilsAndOtherItems)
                {
                    record = new SaveDataModel();
                    record.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "DOCUMENT_NO", "RECORD_TYPE", "DOCUMENT_YEAR", "GIH_ITEMNO", "GAC_ACTION_TYPE", "GAC_ACTION_CODE", "GAC_RATE", "GAC_FLAT_AMOUNT", "GAC_AMOUNT" };
                    // A null ItemNo or ActionCode is stored as an empty string rather than left
                    // null.
                    record.Values = new string[] { model.OrgId.ToString(), model.BranchId.ToString(), model.MainProductCode, model.SubProductCode, model.InsuType, model.DocType, model.DocNo, model.RecordType, model.Year, ai.ItemNo ?? "", ai.ActionType, ai.ActionCode ?? "", ai.Rate.ToString(), ai.FlatAmount.ToString(), ai.Amount.ToString() };
                    record.TableName = "GI_GU_AC_ACTIONDTL";
                    query = new DBService().PrepareInsertQuery(record);
                    DB.ExecuteDML(query, command);
                }
            };
            txHandler.ExecuteTransaction(txBody);
            // RefNo is read only after ExecuteTransaction returns, because it is assigned inside
            // the transaction body.
            return model.RefNo;
        }
    }
}
