/*
 * Stores and reads the setup for custom forms in Oracle: form definitions, field definitions, the
 * mapping that places fields on a form with order, flags and effective dates, and the attachment
 * links for each form field. Save and SaveField insert when the record's id is zero, take the next
 * id as max plus one and write it back onto the record, and update the existing row otherwise.
 * Most statements are built as SQL text, with text values passed through SqlText, and run by
 * DB.ExecuteDML or DB.ExecuteQuery; DeleteAssField, GetSavedFields and GetHistory pass
 * OracleParameter values instead. The inserts and updates in SaveField, Save, SaveFields and
 * UpdateFields stamp the user from GetLoginUser and the database date expression from DBSyntax.
 */
using System;
using System.Data;
using FenleRex.WelneLix.Models.OnBoarding;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class CustomFormService
    {
        /// <summary>
        /// Returns the name from UserGlobals; the save methods use it to fill CREATED_BY and
        /// LAST_UPDATED_BY.
        /// </summary>
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each quote, so it's
        /// becomes it''s; null becomes an empty string, which the callers write as '' and Oracle
        /// stores as null.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        #region DELETE RECORD
        public void DeleteAssField(CustomFormField[] records)
        {
            TransactionHandler zealTransaction = new TransactionHandler();

            // TransactionHandler supplies the command, and every delete uses that same command, so
            // all of them run within the one ExecuteTransaction call below.
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                foreach (CustomFormField record in records)
                {
                    // Each record contributes only its FIELD_ID as the parameter handed to
                    // DB.DeleteRecord.
                    OracleParameter[] param = 
                    {
                             new OracleParameter("FIELD_ID", record.FIELD_ID)
                    };

                    DB.DeleteRecord("HCM.CUSTOM_FORMS_FIELDS_T", param, command);
                }
            };

            zealTransaction.ExecuteTransaction(transactionBody);
        }
        #endregion

        #region SAVE SETUP FIELD
        public void SaveField(CustomFormField record)
        {
            string sShtSysDate = DBSyntax.GetSysdateSyntax();
            string sysDate = DBSyntax.GetSysdate();
            string strQry = "";

            // A zero FIELD_ID marks a new field. The next id is max plus one: 1 for an empty
            // table, because nvl turns the null max into 0, or 8 when the highest id is 7. The id
            // is written back onto record, so the caller holds it after the call.
            if (record.FIELD_ID == 0)
            {
                strQry = ("select nvl(max(FIELD_ID),0)+1 from HCM.CUSTOM_FORMS_FIELDS_T ");

                record.FIELD_ID = Convert.ToInt32(DB.ExecuteQuery(strQry).Rows[0][0].ToString());


                strQry = "insert into HCM.CUSTOM_FORMS_FIELDS_T (FIELD_ID,FIELD_DESC,ACTIVE,FIELD_TYPE,VALUE_SET_ID,CREATED_BY,CREATION_DATE) ";
                // Numeric ids are written quoted and left to Oracle to convert; sShtSysDate goes
                // in unquoted because it is a date expression, not a literal.
                strQry += " values ('" + record.FIELD_ID.ToString() + "','" + SqlText(record.FIELD_DESC) + "','" + SqlText(record.ACTIVE) + "','" + SqlText(record.FIELD_TYPE) + "','" + record.VALUE_SET_ID.ToString() + "','" + SqlText(GetLoginUser()) + "'," + sShtSysDate + ") ";

                DB.ExecuteDML(strQry);
            }
            else
            {
                // A non-zero id updates the existing row and sets the LAST_UPDATED columns,
                // leaving CREATED_BY and CREATION_DATE as they were.
                strQry = "update HCM.CUSTOM_FORMS_FIELDS_T set FIELD_DESC='" + SqlText(record.FIELD_DESC) + "' ";
                strQry += ",FIELD_TYPE='" + SqlText(record.FIELD_TYPE) + "'";
                strQry += ",VALUE_SET_ID='" + record.VALUE_SET_ID.ToString() + "'";
                strQry += ",ACTIVE='" + SqlText(record.ACTIVE) + "'";
                strQry += ",LAST_UPDATED_BY='" + SqlText(GetLoginUser()) + "'";
                strQry += ",LAST_UPDATE_DATE=" + sShtSysDate + " ";
                strQry += " where FIELD_ID='" + record.FIELD_ID.ToString() + "' ";

                DB.ExecuteDML(strQry);
            }
        }

        #endregion

        #region SAVE SETUP FORM
        public void Save(CustomForm record)
        {
            string sShtSysDate = DBSyntax.GetSysdateSyntax();
            string sysDate = DBSyntax.GetSysdate();
            string strQry = "";

            // Same id scheme as SaveField, applied to FORM_ID in the setup table.
            if (record.FORM_ID == 0)
            {
                strQry = ("select nvl(max(FORM_ID),0)+1 from HCM.CUSTOM_FORMS_SETUP_T ");

                record.FORM_ID = Convert.ToInt32(DB.ExecuteQuery(strQry).Rows[0][0].ToString());


                strQry = "insert into HCM.CUSTOM_FORMS_SETUP_T (FORM_ID,FORM_DESC,ACTIVE,FORM_TYPE,CREATED_BY,CREATION_DATE) ";
                strQry += " values ('" + record.FORM_ID.ToString() + "','" + SqlText(record.FORM_DESC) + "','" + SqlText(record.ACTIVE) + "','" + SqlText(record.FORM_TYPE) + "','" + SqlText(GetLoginUser()) + "'," + sShtSysDate + ") ";

                DB.ExecuteDML(strQry);
            }
            else
            {
                // Overwrites description, active flag and type for the form whose id is given, and
                // stamps the updating user and date.
                strQry = "update HCM.CUSTOM_FORMS_SETUP_T set FORM_DESC='" + SqlText(record.FORM_DESC) + "' ";
                strQry += ",ACTIVE='" + SqlText(record.ACTIVE) + "'";
                strQry += ",FORM_TYPE='" + SqlText(record.FORM_TYPE) + "'";
                strQry += ",LAST_UPDATED_BY='" + SqlText(GetLoginUser()) + "'";
                strQry += ",LAST_UPDATE_DATE=" + sShtSysDate + " ";
                strQry += " where FORM_ID='" + record.FORM_ID.ToString() + "' ";

                DB.ExecuteDML(strQry);
            }
        }

        #endregion

        #region SAVE FORM FIELD CONFIGURATION
        public void SaveFields(CustomFormField[] records)
        {
            string sShtSysDate = DBSyntax.GetSysdateSyntax();
            string sysDate = DBSyntax.GetSysdate();
            // A null or empty array writes nothing.
            if (records != null)
                if (records.Length > 0)
                {
                    foreach (CustomFormField record in records)
                    {
                        // Blank or whitespace-only dates become SQL null. Other dates are parsed
                        // by to_date with the DD_MM_YYYY pattern, the same pattern GetFormFields
                        // and GetSavedFields use to format them, so the text round-trips.
                        string sEffectiveStartDate = null;
                        if (record.EFFECTIVE_START_DATE != null && record.EFFECTIVE_START_DATE.Trim().Length > 0)
                            sEffectiveStartDate = "to_date('" + SqlText(record.EFFECTIVE_START_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";
                        string sEffectiveEndDate = null;
                        if (record.EFFECTIVE_END_DATE != null && record.EFFECTIVE_END_DATE.Trim().Length > 0)
                            sEffectiveEndDate = "to_date('" + SqlText(record.EFFECTIVE_END_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";

                        string strQry = "insert into HCM.CUSTOM_FORM_FIELDS_MAPPING_T (FORM_ID,FIELD_ID,FIELD_TYPE,VALUE_SET_ID,ORDER_SEQUENCE,ADMIN_USE_ONLY,EFFECTIVE_START_DATE,EFFECTIVE_END_DATE,CREATED_BY,CREATION_DATE,ATTACHMENT_BY_USER,ADMIN_EDITABLE,FIELD_MANDATORY)";
                        // VALUE_SET_ID and ORDER_SEQUENCE go in unquoted, and a null VALUE_SET_ID
                        // becomes the keyword null. Each record is inserted by its own ExecuteDML
                        // call.
                        strQry += " values ('" + record.FORM_ID.ToString() + "','" + record.FIELD_ID.ToString() + "','" + SqlText(record.FIELD_TYPE) + "'," + (record.VALUE_SET_ID != null ? record.VALUE_SET_ID.ToString() : "null") + "," + record.ORDER_SEQUENCE.ToString() + ",'" + SqlText(record.ADMIN_USE_ONLY) + "'," + (sEffectiveStartDate != null ? sEffectiveStartDate : "null") + "," + (sEffectiveEndDate != null ? sEffectiveEndDate : "null") + ",'" + SqlText(GetLoginUser()) + "'," + sShtSysDate + ",'" + SqlText(record.ATTACHMENT_BY_USER) + "','" + SqlText(record.ADMIN_EDITABLE) + "','" + SqlText(record.FIELD_MANDATORY) + "') ";
                        DB.ExecuteDML(strQry);
                    }
                }
        }
        #endregion

        #region UPDATE FORM FIELDS
        public void UpdateFields(CustomFormField[] records)
        {
            string sShtSysDate = DBSyntax.GetSysdateSyntax();
            string sysDate = DBSyntax.GetSysdate();

            if (records != null)
                if (records.Length > 0)
                {
                    // Each row is found by its FORM_ID and FIELD_ID pair. Every listed mapping
                    // column is overwritten, so a blank date in the record clears the stored date.
                    foreach (CustomFormField record in records)
                    {
                        string sEffectiveStartDate = null;
                        if (record.EFFECTIVE_START_DATE != null && record.EFFECTIVE_START_DATE.Trim().Length > 0)
                            sEffectiveStartDate = "to_date('" + SqlText(record.EFFECTIVE_START_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";
                        string sEffectiveEndDate = null;
                        if (record.EFFECTIVE_END_DATE != null && record.EFFECTIVE_END_DATE.Trim().Length > 0)
                            sEffectiveEndDate = "to_date('" + SqlText(record.EFFECTIVE_END_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";

                        string strQry = "update HCM.CUSTOM_FORM_FIELDS_MAPPING_T set FIELD_TYPE='" + SqlText(record.FIELD_TYPE) + "'";
                        strQry += ", VALUE_SET_ID='" + record.VALUE_SET_ID.ToString() + "'";
                        strQry += ", ORDER_SEQUENCE='" + record.ORDER_SEQUENCE.ToString() + "'";
                        strQry += ", ADMIN_USE_ONLY='" + SqlText(record.ADMIN_USE_ONLY) + "'";
                        strQry += ", EFFECTIVE_START_DATE=" + (sEffectiveStartDate != null ? sEffectiveStartDate : "null");
                        strQry += ", EFFECTIVE_END_DATE=" + (sEffectiveEndDate != null ? sEffectiveEndDate : "null");
                        strQry += ", LAST_UPDATED_BY='" + SqlText(GetLoginUser()) + "'";
                        strQry += ", LAST_UPDATE_DATE=" + sShtSysDate;
                        strQry += ", ATTACHMENT_BY_USER='" + SqlText(record.ATTACHMENT_BY_USER) + "'";
                        strQry += ", ADMIN_EDITABLE='" + SqlText(record.ADMIN_EDITABLE) + "'";
                        strQry += ", FIELD_MANDATORY='" + SqlText(record.FIELD_MANDATORY) + "'";
                        strQry += " where FORM_ID='" + record.FORM_ID.ToString() + "' and FIELD_ID='" + record.FIELD_ID.ToString() + "' ";
                        DB.ExecuteDML(strQry);
                    }
                }
        }
        #endregion

        #region DELETE FORM FIELD CONFIGURATION
        /// <summary>
        /// Removes every mapping row for the form, while Delete below removes only the row for one
        /// form and field pair; the form and field definitions stay in their own tables.
        /// </summary>
        public void DeleteAll(int FormId)
        {
            string strQry = "delete from HCM.CUSTOM_FORM_FIELDS_MAPPING_T where FORM_ID='" + FormId.ToString() + "' ";
            DB.ExecuteDML(strQry);
        }

        public void Delete(CustomFormField record)
        {
            string strQry = "delete from HCM.CUSTOM_FORM_FIELDS_MAPPING_T where FORM_ID='" + record.FORM_ID.ToString() + "' and FIELD_ID='" + record.FIELD_ID.ToString() + "' ";
            DB.ExecuteDML(strQry);
        }
        #endregion


        #region GET FORM DATA
        public DataTable GetFormFields(int FormId)
        {
            // Inner joins keep only fields that are mapped to this form and exist in the field
            // table; nvl turns a null FIELD_TYPE into 6 and a null ADMIN_USE_ONLY into 'N'.
            string strQry = "select a.FORM_ID, a.FORM_DESC,b.FIELD_ID,c.FIELD_DESC, nvl(b.FIELD_TYPE ,6) FIELD_TYPE, a.FORM_TYPE, b.VALUE_SET_ID ";
            strQry += ",b.ORDER_SEQUENCE,nvl(b.ADMIN_USE_ONLY,'N') ADMIN_USE_ONLY,to_char(EFFECTIVE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_START_DATE,to_char(EFFECTIVE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_END_DATE,ADMIN_EDITABLE ";
            strQry += " ,ATTACHMENT_BY_USER,FIELD_MANDATORY";
            strQry += " from HCM.CUSTOM_FORMS_SETUP_T a, HCM.CUSTOM_FORM_FIELDS_MAPPING_T b, HCM.CUSTOM_FORMS_FIELDS_T c ";
            strQry += " where a.FORM_ID = b.FORM_ID and b.FIELD_ID = c.FIELD_ID ";
            strQry += " and a.FORM_ID = '" + FormId.ToString() + "' ";
            strQry += " order by b.DISPLAY_ORDER ";
            return DB.ExecuteQuery(strQry);
        }


        /// <summary>
        /// Returns one row per attachment link for the form and field, ordered by ATTACHMENT_ID;
        /// GetFieldAttachments reduces these rows to ids.
        /// </summary>
        public DataTable GetAttachments(int FormId, int FieldId)
        {
            string sQry = "select * from HCM.FORM_FIELD_ATTACHMENTS_T where FORM_ID='" + FormId.ToString() + "' and FIELD_ID='" + FieldId.ToString() + "' order by ATTACHMENT_ID";
            return DB.ExecuteQuery(sQry);
        }


        /// <summary>
        /// The inner join with ATTACHMENTS_T adds the text, video URL and description, so a link
        /// whose ATTACHMENT_ID has no row there is left out. Ordering by field, then attachment,
        /// groups the rows per field.
        /// </summary>
        public DataTable GetAttachments(int FormId)
        {
            string sQry = "select ";
            sQry += " a.FORM_ID,a.FIELD_ID,a.ATTACHMENT_ID,b.ATTACHMENT_TEXT, b.ATTACHMENT_VIDEO_URL,b.ATTACHMENT_DESC ";
            sQry += " from HCM.FORM_FIELD_ATTACHMENTS_T a, HCM.ATTACHMENTS_T b where a.ATTACHMENT_ID = b.ATTACHMENT_ID ";
            sQry += " and a.FORM_ID='" + FormId.ToString() + "' order by a.FORM_ID, a.FIELD_ID, a.ATTACHMENT_ID";
            return DB.ExecuteQuery(sQry);
        }

        public int[] GetFieldAttachments(int FormId, int FieldId)
        {
            DataTable dtRes = GetAttachments(FormId, FieldId);
            // The ids come out in the query's ATTACHMENT_ID order, and a query with no rows gives
            // an empty array.
            int[] intRes = new int[dtRes.Rows.Count];
            for (int i = 0; i < dtRes.Rows.Count; i++)
            {
                intRes[i] = Convert.ToInt32(dtRes.Rows[i]["ATTACHMENT_ID"].ToString());
            }
            return intRes;
        }
        #endregion

        #region SAVE ATTACHMENTS
        public void SaveAttachment(CustomFormField[] records)
        {
            // For each record, the existing links for its form and field are deleted before one
            // link is inserted, so the pair ends with only that record's ATTACHMENT_ID. If two
            // records share a pair, only the later one remains.
            foreach (CustomFormField record in records)
            {
                string sQry = "delete from HCM.FORM_FIELD_ATTACHMENTS_T where FORM_ID='" + record.FORM_ID.ToString() + "' and FIELD_ID='" + record.FIELD_ID.ToString() + "' ";
                DB.ExecuteDML(sQry);

                sQry = "insert into HCM.FORM_FIELD_ATTACHMENTS_T (FORM_ID,FIELD_ID,ATTACHMENT_ID) values ";
                sQry += "('" + record.FORM_ID.ToString() + "', '" + record.FIELD_ID.ToString() + "', '" + record.ATTACHMENT_ID.ToString() + "')";
                DB.ExecuteDML(sQry);
            }
        }
        #endregion

        #region DOWLOAD CUSTOM FORM DATA
        public void DownloadCustomFormData(int FormNo, string FilePath, string FileName)
        {
            // The left outer join keeps mapped fields that have no VALUE_SETS_T row and gives them
            // a null VALUE_SET_DESC.
            string sQry = "select a.FIELD_DESC, b.FIELD_TYPE, b.VALUE_SET_ID ";
            sQry += " , vset.VALUE_SET_DESC, b.ADMIN_USE_ONLY,b.FIELD_MANDATORY ";
            sQry += " from HCM.CUSTOM_FORMS_FIELDS_T a, HCM.CUSTOM_FORM_FIELDS_MAPPING_T b   ";
            sQry += " left outer join HCM.VALUE_SETS_T vset on (vset.VALUE_SET_ID = b.VALUE_SET_ID)    ";
            sQry += " where a.FIELD_ID = b.FIELD_ID and b.FORM_ID= '" + FormNo.ToString() + "' ";
            sQry += " order by ORDER_SEQUENCE ";
            DataTable dtFormFld = DB.ExecuteQuery(sQry);

            //CREATE A NEW TABLE
            DataTable dtHdr = new DataTable();
            // Adds one column per field, in ORDER_SEQUENCE order and named by FIELD_DESC; a
            // repeated description would make Columns.Add throw DuplicateNameException.
            foreach (DataRow dr in dtFormFld.Rows)
            {
                string ColNam = dr["FIELD_DESC"].ToString();
                dtHdr.Columns.Add(ColNam);
            }
        }
        #endregion

        #region GET CORN DATA

        public DataTable GetCustomFormData(Models.CommonParamsDataModel model)
        {

            // Selects only active forms (ACTIVE = '1') for the model's org and product codes,
            // ordered by id.
            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder("select FORM_ID,FORM_DESC from IL_CUSTOM_FORMS_SETUP_T where ACTIVE='1' and ORG_ID='" + SqlText(model.OrgId) + "' and MAIN_PRODUCT_CODE='" + SqlText(model.MainProductCode) + "' and SUB_PRODUCT_CODE='" + SqlText(model.SubProductCode) + "' order by FORM_ID");
            return DB.ExecuteQuery(strQryBuilder.ToString());
        }
        public DataSet GetCustomFormFieldsData(Models.CommonParamsDataModel model)
        {
            DataSet ds = new DataSet();

            // Applies the same filters to the field table, ordered by DISPLAY_ORDER. The result is
            // named Fields so callers can find it by name in the set.
            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder("select FORM_ID,FIELD_ID,FIELD_DESC,FIELD_TYPE,VALUESET_ID,DISPLAY_ORDER,FIELD_DB_NAME from IL_CUSTOM_FORMS_FIELDS_T ");
            strQryBuilder.Append(" where ACTIVE='1' and ORG_ID='" + SqlText(model.OrgId) + "' and MAIN_PRODUCT_CODE='" + SqlText(model.MainProductCode) + "' and SUB_PRODUCT_CODE='" + SqlText(model.SubProductCode) + "' order by DISPLAY_ORDER");
            DataTable dt = DB.ExecuteQuery(strQryBuilder.ToString());
            dt.TableName = "Fields";
            ds.Tables.Add(dt);

            // Each name adds one more table to the set, named after it by GetGeneralParameter. The
            // names must stay distinct, because DataSet.Tables.Add rejects a duplicate table name.
            string[] sListPicker = new string[] { "AVAILABILTY_OF_FAMILY_AT_HOME_OPTION", "COVER_OPTION", "EMPOLYEMENT_STATUS_OPTION", "EXTERNAL_WALL_OPTION", "HOME_ROOF_OPTION", "INSURANCE_OPTION", "NO_OF_BEDROOM_OPTION", "NO_OF_PERSONS_OPTION", "PART_OF_HOME_USED_FOR_BUSINESS_OPTION", "PAYMENT_OPTION", "PROPERTY_TYPE_OPTION", "RECORD_CLAIM_OPTION", "ROOF_FLAT_OPTION", "TITLE_OPTION", "Yes/No" };
            foreach (string sTable in sListPicker)
                ds.Tables.Add(GetGeneralParameter(sTable));

            return ds;
        }

        public DataTable GetGeneralParameter(string SetupName)
        {
            // Only SetupName comes from the caller; the org id and app id are fixed here. The
            // returned table is renamed to the setup name so it can be found in a DataSet.
            Models.CommonParamsDataModel model = new Models.CommonParamsDataModel();
            model.OrgId = 5;
            model.AppId = CalvoVio.ProjectGlobalValues.GlobalParameterAppId;
            model.SetupName = SetupName;
            DataTable dt = new CommonParamsService().GetFromGeneralParameter(model);
            dt.TableName = SetupName;
            return dt;
        }
        public DataTable GetValueSetValueData()
        {
            // Returns the values of every active value set in one table; callers separate them by
            // VALUESET_ID.
            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder("select VALUESET_ID,VALUE_ID,VALUE_DESC from pf_valueset_values_t where ACTIVE='Y' order by VALUE_DESC ");
            return DB.ExecuteQuery(strQryBuilder.ToString());
        }
        /// <summary>
        /// GetForms and GetCustomForms read the same rows, ordered by FORM_ID here and by FORM_DESC
        /// there.
        /// </summary>
        public DataTable GetForms()
        {
            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder("select * from HCM.CUSTOM_FORMS_SETUP_T order by FORM_ID ");
            return DB.ExecuteQuery(strQryBuilder.ToString());
        }
        public DataTable GetFields()
        {
            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder(" select * from HCM.CUSTOM_FORMS_FIELDS_T order by FIELD_DESC ");
            return DB.ExecuteQuery(strQryBuilder.ToString());
        }
        public DataTable GetSavedFields(Models.CommonParamsDataModel model)
        {
            // The form id is bound as :FORM_ID. Dates come back as DD_MM_YYYY text, the same
            // format SaveFields and UpdateFields parse.
            OracleParameter[] param =
                    {
                            new OracleParameter("FORM_ID", model.FormId)                            
                     };

            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder("select FIELD_ID,ORDER_SEQUENCE,ADMIN_USE_ONLY ,to_char(EFFECTIVE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_START_DATE,to_char(EFFECTIVE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_END_DATE");
            strQryBuilder.Append(" ,ATTACHMENT_BY_USER,ADMIN_EDITABLE ,FIELD_MANDATORY,VALUE_SET_ID,FIELD_TYPE ");
            strQryBuilder.Append(" from HCM.CUSTOM_FORM_FIELDS_MAPPING_T ");
            strQryBuilder.Append(" Where FORM_ID=:FORM_ID order by ORDER_SEQUENCE");
            return DB.ExecuteQuery(strQryBuilder.ToString(), param);
        }

        /// <summary>
        /// Unlike the overload above, this one takes no form, reads the task type table and skips
        /// the listed TASK_TYPE_ID values.
        /// </summary>
        public DataTable GetSavedFields()
        {
            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder("select * from HCM.TASK_TYPE_SETUP_T where TASK_TYPE_ID not in (5,8,11,12) order by TASK_TYPE_DESC ");
            return DB.ExecuteQuery(strQryBuilder.ToString());
        }
        public DataTable GetHistory(Models.CommonParamsDataModel model)
        {
            // The parameters are listed in the order their placeholders appear, because ODP.NET
            // binds by position unless BindByName is set.
            OracleParameter[] param = {
                                         new OracleParameter("EMPLOYEE_ID", model.EmployeeID),
                                         new OracleParameter("FORM_ID", model.FormId)
                                      };
            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder("SELECT U.USERNAME RETURN_BY,A.UPDATE_ID,TO_CHAR(A.SUBMIT_DATE,'")
            .Append(DateFormats.DD_MON_YYYY_DASH).Append("')AS SUBMIT_DATE,TO_CHAR(A.RETURN_DATE,'")
            .Append(DateFormats.DD_MON_YYYY_DASH).Append("')AS RETURN_DATE,A.RETURN_REASON ");
            // The left join keeps history rows whose RETURN_BY has no match in SM_USERS_T;
            // RETURN_BY is then null.
            strQryBuilder.Append(" FROM EMPLOYEE_FORM_HISTORY_T A LEFT JOIN SM_USERS_T U ON(A.RETURN_BY=U.USERID) WHERE EMPLOYEE_ID=:EMPLOYEE_ID AND FORM_ID=:FORM_ID ");
            return DB.ExecuteQuery(strQryBuilder.ToString(), param);
        }
        public DataTable GetCustomForms()
        {
            System.Text.StringBuilder strQryBuilder = new System.Text.StringBuilder("select * from HCM.CUSTOM_FORMS_SETUP_T order by FORM_DESC ");
            return DB.ExecuteQuery(strQryBuilder.ToString());
        }
        #endregion

    }
}
