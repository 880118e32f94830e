/*
 * Checks and fills in each insured person row (an employee's self row or a dependant) of a group
 * health document before it is written, and tidies linked rows afterwards. The save and update
 * hooks run the relation checks first: gender, spouse gender, marital status, child limit,
 * duplicate relation, and whether the employee's self row exists. They then copy folio number and
 * branch between the self row and the dependants that share its PERSONAL_ID. When the
 * ENDORSEMENT_NO is above zero, lookups use GetConditionForAlteration, so they see both O and P
 * record types. The delete hooks remove item data and then the rows, and deleting a self row
 * cascades to its dependants. Every query runs on the OracleCommand passed in by the caller.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Models.CyveNo;
namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Hook overrides on DBService for insured person rows; all state lives in the record and the
    /// database, and the class keeps no fields of its own.
    /// </summary>
    public class DBServiceChildGHInsuredPerson : DBService
    {

        /// <summary>
        /// The order matters here: the validations throw before anything is written, FOLIO_NO is
        /// set before the branch, and the branch is assigned three times, so the last assignment to
        /// find a self row wins.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            int OrgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));

            ValidateRelationGender(record, command);
            ValidateSpouseSelfGender(record, command);
            ValidateSpouseMaritalStatus(record, command);
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            // Only relation codes "3" and "4" are checked against the document's MAX_CHILD limit.
            if (RelationCode == "3" || RelationCode == "4")
            {
                ValidateMaxChild(record, command);
            }

            // ENDORSEMENT_NO is read as an integer, and any value above zero marks an alteration;
            // an empty value counts as no alteration here.
            bool isAlteration = GetColumnValue(record, "ENDORSEMENT_NO").ToInt32() > 0;
            if (isAlteration)
            {
                // On an alteration, a newly saved row always starts with ITEM_STATUS "N".
                // AfterUpdate later moves it between "N" and "U".
                SetColumnValue(record, "ITEM_STATUS", "N");
            }

            SetMaxFolioNo(record, command);

            // For the IHAS application, the branch first comes from the client's business unit,
            // which may create one. SetBranchId and GetEmployeeBuisenessBranch below can still
            // replace it for dependants.
            if (Convert.ToInt32(GetColumnValue(record, "APPLICATION_ID")) == ProjectGlobalValues.IHASAppId)
            {
                int clientBranch = GetClientBranch(record, command);
                SetColumnValue(record, "ITEM_BRANCH_ID", clientBranch.ToString());
            }

           
            // Runs after the IHAS branch assignment, so a dependant with a matching self row takes
            // the self row's ITEM_BRANCH_ID instead.
            SetBranchId(record, command);

            ValidateDuplicateRelationEntries(record, command);


            // Runs last among the branch steps, so when a self row exists under the plain document
            // key, its ITEM_BRANCH_ID overwrites what the earlier steps set.
            GetEmployeeBuisenessBranch(record, command);

            DependentToSelfValidation(record, command);
        }
        /// <summary>
        /// Copies ITEM_BRANCH_ID from the self row that has the same PERSONAL_ID, comparing
        /// case-insensitively. It always searches the plain document key, even on an alteration,
        /// and if no self row matches, the record keeps its current branch.
        /// </summary>
        public void GetEmployeeBuisenessBranch(SaveDataModel record, OracleCommand command)
        {
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");
            string OrgId = GetColumnValue(record, "ORG_ID");
            // The self relation code is set per organisation, so it is looked up instead of fixed.
            int relationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(OrgId, command);


            StringBuilder query = new StringBuilder();
            query.Append("SELECT ITEM_BRANCH_ID FROM GLAS_DOC_INSURED_ITEMS_T WHERE ");
            query.Append(PMDService.GetDocPK(record));
            query.Append("AND UPPER(PERSONAL_ID) = UPPER(:PERSONAL_ID) ");
            query.Append("AND RELATION_CODE=:RELATION_CODE");

            string str = query.ToString();

            OracleParameter[] array = new OracleParameter[2]
            {
                new OracleParameter("PERSONAL_ID", PersonalId),
                new OracleParameter("RELATION_CODE", relationCode)
            };
            // PERSONAL_ID and RELATION_CODE go in as bind parameters; only the document key is
            // text built into the query.
            DataTable dataTable = DB.ExecuteQuery(str, array, command);
            bool flag = dataTable.Rows.Count > 0;
            if (flag)
            {
                string strEmployeeBranchId = dataTable.Rows[0]["ITEM_BRANCH_ID"]?.ToString();
                SetColumnValue(record, "ITEM_BRANCH_ID", strEmployeeBranchId);
            }


        }
        /// <summary>
        /// Runs the same relation checks as BeforeSave but in a different order, and it sets no
        /// folio number and no alteration status. The dependant-to-self check runs before the
        /// duplicate check.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            int AppId = Convert.ToInt32(GetColumnValue(record, "APPLICATION_ID"));
            ValidateRelationGender(record, command);
            ValidateSpouseSelfGender(record, command);
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            if (RelationCode == "3" || RelationCode == "4")
            {
                ValidateMaxChild(record, command);
            }
            ValidateSpouseMaritalStatus(record, command);
            DependentToSelfValidation(record, command);
            ValidateDuplicateRelationEntries(record, command);

            if (AppId == ProjectGlobalValues.IHASAppId)
            {
                int clientBranch = GetClientBranch(record, command);
                SetColumnValue(record, "ITEM_BRANCH_ID", clientBranch.ToString());
            }

            SetBranchId(record, command);
           
        }

        /// <summary>
        /// Returns the business unit code for this organisation and the client code in
        /// record.custom_field1. If the pair has no row yet, it inserts one with the next free
        /// code.
        /// </summary>
        public int GetClientBranch(SaveDataModel record, OracleCommand command)
        {
            int busUnitCode = 0;

            string orgId = GetColumnValue(record, "ORG_ID");
            string clientCode = record.custom_field1;

            OracleParameter[] param = { 
                new OracleParameter("ORG_ID",orgId),
                new OracleParameter("CLIENT_CODE",clientCode),
            };
            // The WHERE clause is built from the parameter names, so the lookup matches ORG_ID and
            // CLIENT_CODE together.
            StringBuilder busunitQry = new StringBuilder("SELECT * FROM GLAS_CLIENT_BUS_UNIT_T").Append(DB.GetWhereFromParam(param));
            DataTable busunitDt = DB.ExecuteQuery(busunitQry.ToString(), param, command);
            if (busunitDt.Rows.Count > 0)
            {
                // When several rows match, only the first row's BUS_UNIT_CODE is used.
                busUnitCode = Convert.ToInt32(busunitDt.Rows[0]["BUS_UNIT_CODE"].ToString());
            }
            else
            {
                // NVL turns "no rows for this organisation" into 0. For example, no units gives 0
                // + 1 = 1, and existing codes 1, 2 and 4 give 4 + 1 = 5.
                busunitQry = new StringBuilder("select nvl(max(BUS_UNIT_CODE),0) from GLAS_CLIENT_BUS_UNIT_T where ORG_ID=:ORG_ID");
                busunitDt = DB.ExecuteQuery(busunitQry.ToString(), new OracleParameter[] {
                   new OracleParameter("ORG_ID",orgId),
                }, command);
                busUnitCode = Convert.ToInt32(busunitDt.Rows[0][0].ToString()) + 1;
                OracleParameter[] busunitInsQry = { new OracleParameter("ORG_ID",orgId),
                    new OracleParameter("CLIENT_CODE",clientCode),
                    new OracleParameter("BUS_UNIT_CODE",busUnitCode),
                    new OracleParameter("BUS_UNIT_DESC","Individual Health"),
                    new OracleParameter("ACTIVE","Y"),
                    new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                    new OracleParameter("CREATION_DATE",DBSyntax.GetSysdateObject()),
                };

                // The new unit is written on the caller's command, so it is part of the same save
                // as the insured row.
                DB.InsertRecord(TableName: "GLAS_CLIENT_BUS_UNIT_T", parameters: busunitInsQry, command: command);
            }
            return busUnitCode;
        }
        /// <summary>
        /// Any non-self row must have a self row with the same PERSONAL_ID in the document, or the
        /// save stops with an error. Self rows skip the check.
        /// </summary>
        public void DependentToSelfValidation(SaveDataModel record, OracleCommand command)
        {
            bool isAlteration = GetColumnValue(record, "ENDORSEMENT_NO").ToInt32() > 0;
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");
            string OrgId = GetColumnValue(record, "ORG_ID");
            int relationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(OrgId, command);

            if (RelationCode != relationCode.ToString())
            {
                // On an alteration, the count also covers the O and P record types, so a self row
                // from the earlier document still satisfies the check.
                string strQry = "select count(*) from GLAS_DOC_INSURED_ITEMS_T where ";
                if (isAlteration)
                    strQry += GetConditionForAlteration(record);
                else
                    strQry += PMDService.GetDocPK(record);

                // Values are quoted into the text, and EscapeSql doubles any single quote in
                // PERSONAL_ID. PERSONAL_ID is compared exactly here, while the branch and folio
                // lookups compare it case-insensitively.
                strQry += $" and RELATION_CODE='{relationCode}' and PERSONAL_ID='" + EscapeSql(PersonalId) + "' ";
                DataTable dt = DB.ExecuteQuery(strQry, command);
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) == 0)
                {
                    throw new CustomException("Self for Employee " + PersonalId + " not found.");
                }

            }

        }
        /// <summary>
        /// Used only for relations whose allow-multiple status is "N". Other rows for the same
        /// employee may not use that relation. Any other status, including empty, allows
        /// duplicates.
        /// </summary>
        public void ValidateDuplicateRelationEntries(SaveDataModel record, OracleCommand command)
        {
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            string OrgId = GetColumnValue(record, "ORG_ID");
            string Endorsement = GetColumnValue(record, "ENDORSEMENT_NO");
            bool isAlteration = Endorsement.ToInt32() > 0;
            string multipleAllowedStatus = DocHeaderUtility.GetRelationAllowMultipleStatus(OrgId, RelationCode, command);
            if (multipleAllowedStatus == "N")
            {
                string PersonalId = GetColumnValue(record, "PERSONAL_ID");
                string strQry = "select count(*) from GLAS_DOC_INSURED_ITEMS_T where ";
                if (isAlteration)
                    strQry += GetConditionForAlteration(record);
                else
                    strQry += PMDService.GetDocPK(record);

                // Excluding the row's own ITEM_NO keeps an update from counting the row against
                // itself. For example, updating item 5 ignores item 5 and fails only if another
                // item has the same relation and PERSONAL_ID.
                strQry += " and RELATION_CODE='" + EscapeSql(RelationCode) + "' and PERSONAL_ID='" + EscapeSql(PersonalId) + "' and item_no!='" + EscapeSql(GetColumnValue(record, "ITEM_NO")) + "' ";
                DataTable dt = DB.ExecuteQuery(strQry, command);

                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                {
                    throw new CustomException("The selected relation for Employee " + PersonalId + " is already present. Please select some other relation from Relation Dropdown.");
                }
            }
        }
        /// <summary>
        /// Works in both directions between the self row and its dependants. A dependant copies the
        /// self row's branch, and a self row that has a branch pushes it onto every dependant with
        /// the same PERSONAL_ID.
        /// </summary>
        public void SetBranchId(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            bool isAlteration = GetColumnValue(record, "ENDORSEMENT_NO").ToInt32() > 0;

            string selfRelationCode = GetColumnValue(record, "RELATION_CODE");
            int relationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(orgId, command);
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");

            StringBuilder query = new StringBuilder();
            // Despite its name, selfRelationCode holds the record's own relation code, and
            // relationCode holds the organisation's self code.
            if (selfRelationCode != relationCode.ToString())
            {
                query = new StringBuilder("SELECT ITEM_BRANCH_ID FROM GLAS_DOC_INSURED_ITEMS_T WHERE ");
                if (isAlteration)
                    query.Append(GetConditionForAlteration(record));
                else
                    query.Append(PMDService.GetDocPK(record));
                query.Append("AND UPPER(PERSONAL_ID) = UPPER('" + EscapeSql(PersonalId) + "') ");
                query.Append($"AND RELATION_CODE={relationCode}");

                DataTable dt = DB.ExecuteQuery(query.ToString(), command);
                if (dt.Rows.Count > 0)
                {
                    // If no self row is found, the dependant keeps whatever ITEM_BRANCH_ID it
                    // already had, including the IHAS value set earlier.
                    var strEmployeeBranchId = dt.Rows[0][0]?.ToString();
                    SetColumnValue(record, "ITEM_BRANCH_ID", strEmployeeBranchId);
                }

            }
            else
            {
                string EmployeeBranchId = GetColumnValue(record, "ITEM_BRANCH_ID");
                // A self row with an empty branch leaves its dependants' branches unchanged.
                if (!string.IsNullOrEmpty(EmployeeBranchId))
                {
                    query = new StringBuilder($"UPDATE GLAS_DOC_INSURED_ITEMS_T SET ITEM_BRANCH_ID='").Append(EscapeSql(EmployeeBranchId)).Append("'  WHERE ");
                    if (isAlteration)
                        query.Append(GetConditionForAlteration(record));
                    else
                        query.Append(PMDService.GetDocPK(record));
                    query.Append("AND UPPER(PERSONAL_ID) = UPPER('" + EscapeSql(PersonalId) + "') ");
                    // Matches every row for that employee except self rows, so all dependants get
                    // the self row's branch in one statement.
                    query.Append($"AND RELATION_CODE<>{relationCode}");

                    DB.ExecuteDML(query.ToString(), command);
                }
            }






        }
        /// <summary>
        /// Sets FOLIO_NO. A self row gets the next number after the highest self folio in the
        /// document, and a dependant copies the folio of its employee's self row.
        /// </summary>
        public void SetMaxFolioNo(SaveDataModel record, OracleCommand command)
        {
            string FolioNo = string.Empty;
            string query = string.Empty;
            string OrgId = GetColumnValue(record, "ORG_ID");
            bool isAlteration = GetColumnValue(record, "ENDORSEMENT_NO").ToInt32() > 0;
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            int relationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(OrgId, command);
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");
            StringBuilder Qry = new StringBuilder();
            if (RelationCode == relationCode.ToString())
            {
                // FOLIO_NO is converted to a number before MAX, so the order is numeric, not text.
                // For example, self folios "2", "10" and "9" give 10 + 1 = 11, and no self rows
                // give 0 + 1 = 1.
                Qry = new StringBuilder("select " + DBSyntax.IsNull("max(" + DBSyntax.GetStringAsNumber("FOLIO_NO") + ")", "0") + "+1  from GLAS_DOC_INSURED_ITEMS_T WHERE ");
                // The self branch always uses the plain document key, even on an alteration. Only
                // the dependant lookup widens to O and P record types.
                Qry.Append(PMDService.GetDocPK(record));
                Qry.Append($"AND RELATION_CODE={relationCode}");
            }
            else
            {
                Qry = new StringBuilder("SELECT FOLIO_NO FROM GLAS_DOC_INSURED_ITEMS_T WHERE ");
                if (isAlteration)
                    Qry.Append(GetConditionForAlteration(record));
                else
                    Qry.Append(PMDService.GetDocPK(record));
                Qry.Append("AND UPPER(PERSONAL_ID) = UPPER('" + EscapeSql(PersonalId) + "') ");
                Qry.Append($"AND RELATION_CODE={relationCode}");
            }
            query = Qry.ToString();

            DataTable dt2 = DB.ExecuteQuery(query, command);
            // The aggregate query always returns a row. The dependant query returns none when no
            // self row exists, and then FOLIO_NO is left unchanged.
            if (dt2.Rows.Count > 0)
            {
                FolioNo = dt2.Rows[0][0]?.ToString();
                SetColumnValue(record, "FOLIO_NO", FolioNo);
            }
        }
        /// <summary>
        /// Builds the document key without its record type and then allows both RECORD_TYPE 'O' and
        /// 'P'. During an alteration this lets a check or lookup see rows of both types.
        /// </summary>
        public string GetConditionForAlteration(SaveDataModel record)
        {
            string strCond = PMDService.GetDocPKWithoutRecordType(record);
            strCond = strCond + " and RECORD_TYPE IN ('O','P') ";

            return strCond;


        }
        /// <summary>
        /// After an insert, fills the document's dates and reference from TK_DOC_HEADER_T, then
        /// validates the effective date on alterations. For a dependant, it also validates that
        /// date against the employee's self row.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            InsuredCalculationService service = new InsuredCalculationService();
            DocumentHeaderModel docObj = DocHeaderUtility.GetDocObjForDBService(record);

            string strQry = "select to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE, to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE, GDH_DOC_REFERENCE_NO ";
            // GetOriginalWhereCond selects the header row, and its dates are formatted with the
            // shared DD_MM_YYYY pattern.
            strQry = strQry + " from TK_DOC_HEADER_T " + docObj.GetOriginalWhereCond;
            DataTable dtDate = DB.ExecuteQuery(strQry, command);
            if (dtDate.Rows.Count > 0)
            {
                docObj.CommDate = dtDate.Rows[0]["GDH_COMM_DATE"].ToString();
                docObj.ExpiryDate = dtDate.Rows[0]["GDH_EXPIRY_DATE"].ToString();
                docObj.RefNo = dtDate.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
            }
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            int relationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(docObj.OrgId.ToString(), command);
            string itemNo = GetColumnValue(record, "ITEM_NO");
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");

            if (docObj.IsAlteration)
            {
                string EffectiveDate = GetColumnValue(record, "EFFECTIVE_DATE");
                // EFFECTIVE_DATE must be text in the dd/MM/yyyy form, because the value is taken
                // from the parsed result directly.
                DateTime effectiveDate = EffectiveDate.ToDateTime("dd/MM/yyyy").Value;
                service.ValidateEffectiveDate(itemNo, effectiveDate, docObj);
                if (RelationCode != relationCode.ToString())
                {
                    service.ValidateDependentAndEmployeeEffectiveDate(itemNo, relationCode, PersonalId, effectiveDate, docObj, command);
                }
            }

        }
        /// <summary>
        /// After an update, checks the document with CheckForPosted, checks for a duplicate CNIC on
        /// rows with status "N" or no status, and on alterations revalidates effective dates and
        /// resets ITEM_STATUS.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModel docObj = DocHeaderUtility.GetDocObjForDBService(record);
            docObj.IssueDate = GetColumnValue(record, "GDH_ISSUE_DATE");
            DocHeaderUtility.CheckForPosted(docObj, command);
            InsuredCalculationService service = new InsuredCalculationService();

            string SumInsured = GetColumnValue(record, "SUM_INSURED");
            bool isDeleted = (!string.IsNullOrEmpty(SumInsured) && Convert.ToDouble(SumInsured) < 0);
            bool DELETED = (GetColumnValue(record, "ITEM_STATUS") == "D");
            bool EDITED = (GetColumnValue(record, "ITEM_STATUS") == "E");
            bool UNCHANGED = (GetColumnValue(record, "ITEM_STATUS") == "U");
            // An empty ITEM_STATUS counts as "N", so rows that never had a status still get the
            // duplicate CNIC check.
            bool NORMAL = (GetColumnValue(record, "ITEM_STATUS") == "N" || string.IsNullOrEmpty(GetColumnValue(record, "ITEM_STATUS")));
            string itemNo = GetColumnValue(record, "ITEM_NO");


            string strQry = "select to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE, to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE, GDH_DOC_REFERENCE_NO ";
            strQry = strQry + " from TK_DOC_HEADER_T " + docObj.GetOriginalWhereCond;
            DataTable dtDate = DB.ExecuteQuery(strQry, command);
            if (dtDate.Rows.Count > 0)
            {
                docObj.CommDate = dtDate.Rows[0]["GDH_COMM_DATE"].ToString();
                docObj.ExpiryDate = dtDate.Rows[0]["GDH_EXPIRY_DATE"].ToString();
                docObj.RefNo = dtDate.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();
            }

            if (NORMAL)
            {
                string cnicNo = GetColumnValue(record, "CNIC_NO");
                service.CheckForDuplicateCNIC(itemNo, cnicNo, docObj, command);
            }

            if (docObj.IsAlteration)
            {

                string EffectiveDate = GetColumnValue(record, "EFFECTIVE_DATE");
                DateTime effectiveDate = EffectiveDate.ToDateTime("dd/MM/yyyy").Value;
                service.ValidateEffectiveDate(itemNo, effectiveDate, docObj);
                string RelationCode = GetColumnValue(record, "RELATION_CODE");
                int relationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(docObj.OrgId.ToString(), command);
                string PersonalId = GetColumnValue(record, "PERSONAL_ID");
                if (RelationCode != relationCode.ToString())
                {
                    service.ValidateDependentAndEmployeeEffectiveDate(itemNo, relationCode, PersonalId, effectiveDate, docObj, command);
                }

                // An edited row ("E") is marked "U" once it has been saved on an alteration.
                if (EDITED)
                {
                    string Qry = @"Update GLAS_DOC_INSURED_ITEMS_T";
                    Qry += @" Set ";
                    Qry += @"  ITEM_STATUS = 'U' where ";
                    Qry += PMDService.GetDocPK(record) + " ANd ITEM_NO='" + EscapeSql(GetColumnValue(record, "ITEM_NO")) + "' ";
                    DB.ExecuteDML(Qry, command);
                }


                //User delete a alter/add case item again from client for 2nd alteration
                if (!DELETED && !EDITED && !UNCHANGED)
                {
                    string Qry = @"Update GLAS_DOC_INSURED_ITEMS_T";
                    Qry += @" Set ";
                    Qry += @"  ITEM_STATUS = 'N' where ";
                    Qry += PMDService.GetDocPK(record) + " ANd ITEM_NO='" + EscapeSql(GetColumnValue(record, "ITEM_NO")) + "' ";
                    DB.ExecuteDML(Qry, command);
                }

            }
        }
        /// <summary>
        /// Deletes the item's dependent data first, using the document key without record type and
        /// excluding RECORD_TYPE 'P'. It then deletes the insured rows that are neither 'P' nor
        /// 'O'.
        /// </summary>
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModel docObj = DocHeaderUtility.GetDocObjForDBService(record);
            string whereCond = docObj.GetWhereCondWihoutRecordType;
            whereCond = whereCond + " AND RECORD_TYPE<> 'P' ";
            // ITEM_NO is converted to an integer before it is added to the query, so it goes into
            // the text as a plain number.
            whereCond = whereCond + "AND ITEM_NO =" + GetColumnValue(record, "ITEM_NO").ToInt32();
            InsuredCalculationService insdservice = new InsuredCalculationService();
            insdservice.DeleteItemData(whereCond, command);
            // This adds to the condition already used above, so the delete matches rows whose
            // record type is neither P nor O.
            whereCond = whereCond + " AND RECORD_TYPE<> 'O' ";

            string strQry = "delete from GLAS_DOC_INSURED_ITEMS_T " + whereCond;
            DB.ExecuteDML(strQry, command);
        }
        /// <summary>
        /// When a self row is deleted, it also deletes item data and rows for every self and
        /// dependant row with the same PERSONAL_ID. Deleting a dependant does nothing more here.
        /// </summary>
        public override void AfterDelete(SaveDataModel record, OracleCommand command)
        {
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            string relationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(GetColumnValue(record, "ORG_ID"), command).ToString();
            if (RelationCode == relationCode)
            {
                DocumentHeaderModel docObj = DocHeaderUtility.GetDocObjForDBService(record);
                string whereCond = docObj.GetWhereCond;
                whereCond = whereCond + " AND UPPER(PERSONAL_ID)  =UPPER('" + EscapeSql(GetColumnValue(record, "PERSONAL_ID")) + "') ";

                DataTable dt = DocHeaderUtility.GetSelfAndDependants(whereCond, command);
                // Item data is cleared row by row before the single delete below removes the
                // insured rows. This order keeps the ITEM_NO values readable while the data is
                // being cleared.
                foreach (DataRow dr in dt.Rows)
                {
                    string itemNo = dr["ITEM_NO"].ToString();
                    InsuredCalculationService insdservice = new InsuredCalculationService();
                    insdservice.DeleteItemData(docObj.GetWhereCond + "AND ITEM_NO =" + itemNo, command);
                }
                string strQry = "delete from GLAS_DOC_INSURED_ITEMS_T " + whereCond;
                DB.ExecuteDML(strQry, command);
            }
        }


        /// <summary>
        /// Each relation may fix a gender for the organisation. If it does, the record's GENDER
        /// must match it exactly; if it does not, any gender is accepted.
        /// </summary>
        public void ValidateRelationGender(SaveDataModel record, OracleCommand command)
        {
            bool isAlteration = GetColumnValue(record, "ENDORSEMENT_NO").ToInt32() > 0;
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            string Gender = GetColumnValue(record, "GENDER");
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");
            string OrgId = GetColumnValue(record, "ORG_ID");
            string gender = DocHeaderUtility.GetRelationGender(OrgId, RelationCode, command);
            if (!string.IsNullOrEmpty(gender))
            {
                if (Gender != gender)
                {
                    throw new CustomException("Selected gender does not match with relation's gender " + gender);
                }
            }

        }
        /// <summary>
        /// For relation code "2" only, the record's GENDER must differ from the GENDER stored on
        /// the employee's self row.
        /// </summary>
        public void ValidateSpouseSelfGender(SaveDataModel record, OracleCommand command)
        {
            bool isAlteration = GetColumnValue(record, "ENDORSEMENT_NO").ToInt32() > 0;
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            string Gender = GetColumnValue(record, "GENDER");
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");
            string OrgId = GetColumnValue(record, "ORG_ID");
            int relationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(OrgId, command);
            if (RelationCode == "2")
            {
                string strQry = "select GENDER from GLAS_DOC_INSURED_ITEMS_T where ";
                if (isAlteration)
                    strQry += GetConditionForAlteration(record);
                else
                    strQry += PMDService.GetDocPK(record);

                strQry += $" and RELATION_CODE='{relationCode}' and PERSONAL_ID='" + EscapeSql(PersonalId) + "' ";
                DataTable dt = DB.ExecuteQuery(strQry, command);
                // Takes the first matching self row. The comparison is exact text, so stored and
                // entered gender codes must use the same form.
                string genderInDb = dt.Rows[0][0].ToString();
                if (Gender == genderInDb)
                {
                    throw new CustomException("Spouse and Self gender must be different");
                }

            }
        }
        /// <summary>
        /// Each relation may fix a marital status. If it does, the record's MARITAL_STATUS must
        /// match it exactly; if it does not, any status is accepted.
        /// </summary>
        public void ValidateSpouseMaritalStatus(SaveDataModel record, OracleCommand command)
        {
            bool isAlteration = GetColumnValue(record, "ENDORSEMENT_NO").ToInt32() > 0;
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            string MaritalStatus = GetColumnValue(record, "MARITAL_STATUS");
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");
            string OrgId = GetColumnValue(record, "ORG_ID");
            string maritalStatus = DocHeaderUtility.GetRelationMaritalStatus(OrgId, RelationCode, command);
            if (!string.IsNullOrEmpty(maritalStatus))
            {
                if (MaritalStatus != maritalStatus)
                {
                    throw new CustomException("Selected marital status does not match with relation's marital status " + maritalStatus);
                }
            }

        }
        /// <summary>
        /// Reads MAX_CHILD from the document header and counts the children already entered for the
        /// employee. A null MAX_CHILD means no limit applies.
        /// </summary>
        public void ValidateMaxChild(SaveDataModel record, OracleCommand command)
        {
            bool isAlteration = GetColumnValue(record, "ENDORSEMENT_NO").ToInt32() > 0;
            string RelationCode = GetColumnValue(record, "RELATION_CODE");
            string MaritalStatus = GetColumnValue(record, "MARITAL_STATUS");
            string PersonalId = GetColumnValue(record, "PERSONAL_ID");
            string OrgId = GetColumnValue(record, "ORG_ID");

            DocumentHeaderModel docObj = DocHeaderUtility.GetDocObjForDBService(record);
            string whr = docObj.GetWhereCond;
            // On an alteration, the header is found with the group health alteration condition,
            // not the plain document key.
            if (isAlteration)
                whr = DocHeaderUtility.GetGHConditionForAlteration(docObj);
            string strQry = "select MAX_CHILD from tk_doc_header_t " + whr;
            DataTable dt = DB.ExecuteQuery(strQry, command);
            object MaxChildObj = dt.Rows[0][0];
            if (MaxChildObj != DBNull.Value)
            {
                int maxChild = MaxChildObj.ToString().ToInt32();
                int enteredChild = DocHeaderUtility.GetEnteredChildCount(docObj, PersonalId, command);
                // The row being saved is added to the count. For example, a limit of 2 with two
                // children already entered gives 3, which is more than 2, so the save is rejected;
                // a limit of 2 with one entered gives 2, which is allowed.
                enteredChild = enteredChild + 1;
                if (enteredChild > maxChild)
                {
                    throw new CustomException(string.Format("Maximum children allowed: {0}", maxChild));
                }
            }

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; null stays
        /// null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

    }
}
