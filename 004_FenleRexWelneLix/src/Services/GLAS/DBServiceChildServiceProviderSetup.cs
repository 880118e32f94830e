/*
 * Before a service-provider row is saved, it gets a new SP_CODE from GetNewSPNo for its
 * organisation and an SP_REFERENCE_NO derived from that code, and both are written back onto the
 * record.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class DBServiceChildServiceProviderSetup : DBService
    {

        #region BeforeSave Event
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string orgid = GetColumnValue(record, "ORG_ID");
            string spcode = GetColumnValue(record, "SP_CODE");
            ServiceProviderDataModel serviceprovidermodel = new ServiceProviderDataModel();
            // ORG_ID must be numeric text: Convert.ToInt32 throws on other text and returns 0 for
            // null.
            serviceprovidermodel.OrgId = Convert.ToInt32(orgid);            
            serviceprovidermodel.SP_CODE = spcode;
            // The client's SP_CODE is overwritten; the new number goes into the reference
            // and back onto the record.
            serviceprovidermodel.SP_CODE = DocHeaderUtility.GetNewSPNo(serviceprovidermodel, command);
            // The reference is built after SP_CODE is replaced, so it follows the new code.
            string refNo = DocHeaderUtility.GetNewSPRef(serviceprovidermodel, "SP_REFERENCE_NO");
            SetColumnValue(record, "SP_CODE", serviceprovidermodel.SP_CODE);
            SetColumnValue(record, "SP_REFERENCE_NO", refNo);
        }
        #endregion BeforeSave Event

    }
}
