/*
 * Keeps at most one partner per organisation flagged with IS_PARTNER '0', checked before both
 * insert and update. Both hooks go through CheckForIsPartner, which queries only when the incoming
 * row carries '0' and counts the stored rows with that flag.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.WelneLix.Models;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPartnerSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForIsPartner(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForIsPartner(record, command, true);
        }
        public void CheckForIsPartner(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            string IsPartner = GetColumnValue(record, "IS_PARTNER");
            if (IsPartner == "0")
            {
                string Query = "select count(*) from AM_PARTNER_T WHERE ORG_ID=:p0 AND IS_PARTNER='0'";
                // On update the row being edited is excluded by PARTNER_ID; otherwise an unchanged
                // '0' row would count itself and always fail.
                if (UpdateMode)
                    Query = Query + " and PARTNER_ID <> :p1";
                int PartnerCount;
                using (OracleCommand cmd = command.Connection.CreateCommand())
                {
                    cmd.BindByName = true;
                    cmd.CommandText = Query;
                    // A null ORG_ID binds as DBNull and matches no row, so the count is 0 and the
                    // save passes.
                    cmd.Parameters.Add(new OracleParameter("p0", OracleDbType.Varchar2, (object)GetColumnValue(record, "ORG_ID") ?? DBNull.Value, ParameterDirection.Input));
                    if (UpdateMode)
                        cmd.Parameters.Add(new OracleParameter("p1", OracleDbType.Varchar2, (object)GetColumnValue(record, "PARTNER_ID") ?? DBNull.Value, ParameterDirection.Input));
                    PartnerCount = Convert.ToInt32(cmd.ExecuteScalar().ToString());
                }
                // Any existing '0' row blocks the save; rows with other IS_PARTNER values are
                // never counted.
                if (PartnerCount >= 1)
                {
                    throw new CustomException("Only one partner can be set to no ");
                }
            }
        }
    }
}
