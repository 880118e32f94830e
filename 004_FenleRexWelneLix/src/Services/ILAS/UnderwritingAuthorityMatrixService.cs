/*
 * Reads and writes underwriting authority limits kept in IL_UNDWT_AUTH_MATRIXDTL_T, plus a history
 * table and a header table joined to role setup. Each reader puts its filter values into an array
 * of Oracle parameters, turns them into a WHERE clause with DB.GetWhereFromParam, and returns the
 * rows from DB.ExecuteQuery as a DataTable. SaveMatrix is the only method here that writes, and
 * all its steps run inside one transaction body. It closes the user's open rows for the authority
 * type, may retire the edited serial, then inserts the new batch as ACTIVE='Y' under a fresh
 * serial number. Rows with 'Y' feed the matrix and score lists; rows set to 'N' feed the history
 * list.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Holds no fields, so every method gets all of its filter values from the model passed in and
    /// keeps nothing between calls.
    /// </summary>
    public class UnderwritingAuthorityMatrixService
    {
        /// <summary>
        /// Returns the current limits for one organisation, application, authority type and user,
        /// one row per distinct combination of the selected columns. The ACTIVE filter is added as
        /// literal text rather than as a parameter.
        /// </summary>
        public DataTable GetUnderwritingMatrix(UnderwritingAuthorityMatrixDataModel model)
        {
            var param = new[] {

                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID", model.AppId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_TYPE", model.AuthorityType),
                new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME", model.Username)

            };

            var sbQuery = new StringBuilder("SELECT ");

            // DISTINCT works across all the selected columns, not SERIAL_NO alone. Rows from one
            // save share a serial number, so they collapse only when their dates, TSAR and score
            // range are also equal.
            sbQuery.Append("distinct SERIAL_NO");
            sbQuery.Append(", to_char(EFFECTIVE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_START_DATE");
            sbQuery.Append(", USERNAME, TSAR, SCORE_FROM, SCORE_TO ");
            // The ACTIVE filter below keeps only 'Y' rows, so ACTIVE_DESC reads 'Yes' in every row
            // this query returns.
            sbQuery.Append(", case when ACTIVE='Y' then 'Yes' else 'No' end as ACTIVE_DESC");
            sbQuery.Append(",ACTIVE");

            sbQuery.Append(", to_char(EFFECTIVE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_END_DATE ");


            sbQuery.Append("FROM IL_UNDWT_AUTH_MATRIXDTL_T ");
            sbQuery.Append(DB.GetWhereFromParam(param));
            // This text starts with "and", so it must follow a clause that GetWhereFromParam has
            // already opened with WHERE and at least one condition.
            sbQuery.Append(" and ACTIVE = 'Y'  ");

            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

        /// <summary>
        /// Gives the same columns as GetUnderwritingMatrix, but ACTIVE = 'Y' is sent as a fifth
        /// parameter, so GetWhereFromParam builds that condition along with the others. No text is
        /// appended after the clause.
        /// </summary>
        public DataTable GetUnderwritingMatrixScore(UnderwritingAuthorityMatrixDataModel model)
        {
            var param = new[] {

                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID", model.AppId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_TYPE", model.AuthorityType),
                new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME", model.Username),
                new Oracle.ManagedDataAccess.Client.OracleParameter("ACTIVE", 'Y')

            };

            var sbQuery = new StringBuilder("SELECT ");

            sbQuery.Append("distinct SERIAL_NO");
            sbQuery.Append(", to_char(EFFECTIVE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_START_DATE");
            sbQuery.Append(", USERNAME, TSAR, SCORE_FROM, SCORE_TO ");
            sbQuery.Append(", case when ACTIVE='Y' then 'Yes' else 'No' end as ACTIVE_DESC");
            sbQuery.Append(",ACTIVE");

            sbQuery.Append(", to_char(EFFECTIVE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_END_DATE ");


            sbQuery.Append("FROM IL_UNDWT_AUTH_MATRIXDTL_T ");
            sbQuery.Append(DB.GetWhereFromParam(param));

            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

        /// <summary>
        /// Lists retired rows (ACTIVE = 'N') for an organisation, application and user across every
        /// authority type, because AUTHORITY_TYPE is not among the filters. It adds the loading
        /// type, limit and audit columns that the active lists leave out.
        /// </summary>
        public DataTable GetUnderwritingMatrixHistory(UnderwritingAuthorityMatrixDataModel model)
        {
            var param = new[]{
                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID",model.AppId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME",model.Username)

            };

            var sbQuery = new StringBuilder("SELECT ");

            sbQuery.Append(" SERIAL_NO");
            sbQuery.Append(", to_char(EFFECTIVE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_START_DATE");
            sbQuery.Append(",to_char(EFFECTIVE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_END_DATE");
            sbQuery.Append(" ,USERNAME , TSAR, SCORE_FROM, SCORE_TO ");
            // Maps stored loading codes to display labels. The CASE has no ELSE, so a code outside
            // these four comes back as NULL in LOADING_TYPE.
            sbQuery.Append(",CASE LOADING_TYPE ");
            sbQuery.Append(" WHEN 'RT' THEN 'Extra Mortality' ");
            sbQuery.Append(" WHEN 'CTRY' THEN 'Residential Class' ");
            sbQuery.Append(" WHEN 'OC' THEN 'Occupational Class' ");
            sbQuery.Append(" WHEN 'AL' THEN 'Additional Loading' END LOADING_TYPE ");

            sbQuery.Append(", AUTHORITY_LIMIT");
            sbQuery.Append(",LAST_UPDATED_BY,to_char(LAST_UPDATE_DATE,'yyyy/mm/dd hh:mi:ss') LAST_UPDATE_DATE ");
            sbQuery.Append(" FROM IL_UNDWT_AUTH_MATRIXDTL_T ");
            sbQuery.Append(DB.GetWhereFromParam(param));
            // SaveMatrix writes 'N' when it closes or replaces rows, so this filter picks up
            // exactly what the save logic has retired.
            sbQuery.Append(" and ACTIVE = 'N' ");

            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

        /// <summary>
        /// Returns every column of the rows under one serial number for the given keys, whether
        /// active or not. It is a single save batch, because SaveMatrix gives each inserted row of
        /// a call the same SERIAL_NO.
        /// </summary>
        public DataTable GetSavedMatrix(UnderwritingAuthorityMatrixDataModel model)
        {
            var param = new[]{
                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID",model.AppId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME",model.Username),
                new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_TYPE",model.AuthorityType),
                new Oracle.ManagedDataAccess.Client.OracleParameter("SERIAL_NO",model.SerialNo)

            };

            var sbQuery = new StringBuilder("SELECT * FROM IL_UNDWT_AUTH_MATRIXDTL_T ");
            sbQuery.Append(DB.GetWhereFromParam(param));


            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

        /// <summary>
        /// Reads the separate history table by organisation, application, user and serial number.
        /// Unlike GetSavedMatrix, AUTHORITY_TYPE is not part of the filter.
        /// </summary>
        public DataTable GetSavedMatrixHistory(UnderwritingAuthorityMatrixDataModel model)
        {
            var param = new[]{
                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID",model.AppId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME",model.Username),
                new Oracle.ManagedDataAccess.Client.OracleParameter("SERIAL_NO",model.SerialNo)

            };

            var sbQuery = new StringBuilder("SELECT * FROM IL_UNDWT_AUTH_MATRIX_HIST_T ");
            sbQuery.Append(DB.GetWhereFromParam(param));


            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

        /// <summary>
        /// Saves a batch of loadings as one new matrix version. Only the first element's
        /// organisation, application, user, authority type, UpdateMode and SerialNo drive the
        /// serial lookup, the closing of old rows and the update step. Every element becomes one
        /// inserted row.
        /// </summary>
        public void SaveMatrix(UnderwritingAuthorityMatrixDataModel[] Loadings)
        {
            TransactionHandler objHandler = new TransactionHandler();
            // Every query and DML call below is given the command passed into this delegate, so
            // they run on whatever connection and transaction ExecuteTransaction provides. Nothing
            // runs until the handler invokes the body.
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                // This is SQL text for the database's current date, spliced directly into
                // statements rather than bound, so each statement uses the database clock.
                string sysdate = DBSyntax.GetSysdateSyntax();

                StringBuilder sbQuery = new StringBuilder("");
                // Mandatory Validations
                if (Loadings.Length == 0)
                {
                    // The check sits inside the transaction body, so the exception is thrown
                    // before any SQL runs. A null array would already fail here on Length.
                    throw new CustomException("Please select atleast one Loading");
                }

                foreach (var l in Loadings)
                {
                    // One element with a zero limit rejects the whole batch before anything is
                    // written.
                    if (l.AuthorityLimit == 0)
                    {
                        throw new CustomException("Please select a valid limit against selected loading.");
                    }
                }



                //get serial number for the new loadings
                int NewLoadingSerialNo = 0;
                // The first element stands for the batch in the key filters below. For example,
                // the serial lookup uses its user even if later elements carry a different one.
                var Loading = Loadings[0];
                //serial no check
                var paramTemp = new[]{
                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", Loading.OrgId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID",Loading.AppId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME",Loading.Username)
                };
                // The serial number is counted per organisation, application and user across all
                // authority types. For example, with existing serials 1..3 the result is 4, and
                // with no rows NVL turns the null max into 0, giving 1.
                sbQuery = new StringBuilder("select " + DBSyntax.NVL + "(max(SERIAL_NO),0)+1 from IL_UNDWT_AUTH_MATRIXDTL_T ");
                sbQuery.Append(DB.GetWhereFromParam(paramTemp));
                sbQuery.Append(" ");
                // An aggregate with no GROUP BY always yields exactly one row, so Rows[0][0] is
                // present even when the table holds no matching rows.
                NewLoadingSerialNo = Convert.ToInt32(DB.ExecuteQuery(sbQuery.ToString(), paramTemp, command).Rows[0][0].ToString());




                var param1 = new[]{
                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", Loading.OrgId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID",Loading.AppId),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME",Loading.Username),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_TYPE",Loading.AuthorityType)
                };
                sbQuery = new StringBuilder("Select * from  IL_UNDWT_AUTH_MATRIXDTL_T ");
                sbQuery.Append(DB.GetWhereFromParam(param1));
                // Open rows are those with no end date. Rows inserted by this method never set
                // EFFECTIVE_END_DATE, so the previous save's batch is what this finds.
                sbQuery.Append(" AND EFFECTIVE_END_DATE IS NULL");
                DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), param1, command);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        //update end date

                        var param = new[]{
                         new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", dt.Rows[i]["ORG_ID"]),
                         new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID",dt.Rows[i]["APPLICATION_ID"]),
                         new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME",dt.Rows[i]["USERNAME"]),
                         new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_TYPE",dt.Rows[i]["AUTHORITY_TYPE"])
                       };
                        // The filter comes from the found row's four key columns, not its serial
                        // number. Every row sharing those keys is stamped with today's end date
                        // and ACTIVE='N', and since all found rows share the same keys, each pass
                        // issues the same statement.
                        sbQuery = new StringBuilder("update IL_UNDWT_AUTH_MATRIXDTL_T set  EFFECTIVE_END_DATE=")
                        .Append(sysdate)
                        .Append(", ACTIVE='N'");
                        sbQuery.Append(DB.GetWhereFromParam(param));
                        sbQuery.Append(" ");

                        DB.ExecuteDML(sbQuery.ToString(), param, command);


                    }



                }



                // Runs after the closing loop, which may already have retired this serial. This
                // step also records who made the change and when, and it runs even when no open
                // rows were found.
                if (Loading.UpdateMode == true)
                {
                    var param = new[]{
                             new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", Loading.OrgId),
                             new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID",Loading.AppId),
                             new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME",Loading.Username),
                             new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_TYPE",Loading.AuthorityType),
                             new Oracle.ManagedDataAccess.Client.OracleParameter("SERIAL_NO",Loading.SerialNo)

                                  };
                    // Only this statement sets LAST_UPDATED_BY and LAST_UPDATE_DATE; the closing
                    // loop above leaves them unchanged.
                    sbQuery = new StringBuilder("update IL_UNDWT_AUTH_MATRIXDTL_T set ACTIVE='N', EFFECTIVE_END_DATE=")
                    .Append(sysdate)
                    .Append(" ,LAST_UPDATED_BY=:LAST_UPDATED_BY")
                    .Append(" ,LAST_UPDATE_DATE=").Append(sysdate)
                    .Append(" ");
                    sbQuery.Append(DB.GetWhereFromParam(param));
                    sbQuery.Append(" ");

                    // LAST_UPDATED_BY is placed ahead of the key parameters because its
                    // placeholder comes before the WHERE placeholders in the text. That order
                    // matters if the command binds parameters by position. A null user name is
                    // sent as DBNull.
                    var updateParam = new[] {
                        new Oracle.ManagedDataAccess.Client.OracleParameter("LAST_UPDATED_BY", (object)UserGlobals.GetUserName() ?? DBNull.Value)
                    }.Concat(param).ToArray();

                    DB.ExecuteDML(sbQuery.ToString(), updateParam, command);
                }

                // Each loading becomes one row. No end date is written, so these rows are what the
                // next save finds as open and closes.
                foreach (var l in Loadings)
                {

                    sbQuery = new StringBuilder("insert into IL_UNDWT_AUTH_MATRIXDTL_T (");
                    sbQuery.Append("ORG_ID");
                    sbQuery.Append(",USERNAME");
                    sbQuery.Append(",AUTHORITY_TYPE");
                    sbQuery.Append(",SERIAL_NO");
                    sbQuery.Append(",APPLICATION_ID");
                    sbQuery.Append(",ACTIVE");
                    sbQuery.Append(",LOADING_TYPE");
                    sbQuery.Append(",AUTHORITY_LIMIT");
                    sbQuery.Append(",TSAR");
                    sbQuery.Append(",SCORE_FROM");
                    sbQuery.Append(",SCORE_TO");
                    sbQuery.Append(",EFFECTIVE_START_DATE");
                    sbQuery.Append(",CREATION_DATE");
                    sbQuery.Append(",CREATED_BY");
                    sbQuery.Append(") values (");
                    sbQuery.Append(" :ORG_ID");
                    sbQuery.Append(", :USERNAME");
                    sbQuery.Append(", :AUTHORITY_TYPE");
                    sbQuery.Append(", :SERIAL_NO");
                    sbQuery.Append(", :APPLICATION_ID");
                    // ACTIVE is set as a literal 'Y', so new rows show up at once in
                    // GetUnderwritingMatrix and GetUnderwritingMatrixScore.
                    sbQuery.Append(", 'Y'");
                    sbQuery.Append(", :LOADING_TYPE");
                    sbQuery.Append(", :AUTHORITY_LIMIT");
                    sbQuery.Append(", :TSAR");
                    sbQuery.Append(", :SCORE_FROM");
                    sbQuery.Append(", :SCORE_TO");
                    sbQuery.Append(", ").Append(sysdate);
                    sbQuery.Append(", ").Append(sysdate);
                    sbQuery.Append(", :CREATED_BY");
                    sbQuery.Append(")");

                    // AUTHORITY_TYPE comes from the first element for every row, while
                    // organisation, user and application come from each element itself. SERIAL_NO
                    // is the single value computed above, so the whole batch shares one serial.
                    var insertParam = new[]{
                        new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", (object)l.OrgId ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("USERNAME", (object)l.Username ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_TYPE", (object)Loading.AuthorityType ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("SERIAL_NO", NewLoadingSerialNo),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID", (object)l.AppId ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("LOADING_TYPE", (object)l.LoadingType ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_LIMIT", (object)l.AuthorityLimit ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("TSAR", (object)l.TSAR ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("SCORE_FROM", (object)l.SCORE_FROM ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("SCORE_TO", (object)l.SCORE_TO ?? DBNull.Value),
                        new Oracle.ManagedDataAccess.Client.OracleParameter("CREATED_BY", (object)UserGlobals.GetUserName() ?? DBNull.Value)
                    };

                    DB.ExecuteDML(sbQuery.ToString(), insertParam, command);
                }
            });

            // Up to this call the body has only been built. The CustomException validations above
            // therefore fire only once the handler runs the body.
            objHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Lists the header entries for one organisation and authority type. An entry is either a
        /// role or a single user, told apart by RECORD_TYPE.
        /// </summary>
        public DataTable GetUnderWritingMatrixSetup(UnderwritingAuthorityMatrixDataModel model)
        {
            var param = new[]
            {
                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("AUTHORITY_TYPE", model.AuthorityType)
            };

            // USERNAME holds a role id as text for role entries, so the join casts ROLE_ID to
            // VARCHAR. For example, RECORD_TYPE 'R' with USERNAME '5' shows role 5's ROLE_DESC as
            // USERNAME. The LEFT join keeps user entries, whose role columns come back NULL.
            var sbQuery = new StringBuilder("SELECT HDT.ORG_ID, HDT.APPLICATION_ID,CASE WHEN HDT.RECORD_TYPE = 'R' THEN RS.ROLE_DESC ELSE HDT.USERNAME END AS USERNAME,HDT.ACTIVE,RS.ROLE_DESC,RS.ROLE_ID,CASE WHEN HDT.RECORD_TYPE = 'R' THEN 'ROLE' WHEN HDT.RECORD_TYPE = 'U' THEN 'USER' END AS RECORD_TYPE_DISP,HDT.RECORD_TYPE,HDT.AUTHORITY_TYPE FROM IL_UNDWT_AUTH_MATRIXHD_T HDT LEFT OUTER JOIN SM_ROLE_SETUP_T RS ON CAST(RS.ROLE_ID AS VARCHAR(255)) = HDT.USERNAME");

            // This WHERE is written out by hand instead of using GetWhereFromParam, so the
            // placeholders here must match the parameter names in the array above.
            sbQuery.Append(" WHERE HDT.ORG_ID=:ORG_ID and HDT.AUTHORITY_TYPE=:AUTHORITY_TYPE ");


            return DB.ExecuteQuery(sbQuery.ToString(), param);
        }

    }
}
