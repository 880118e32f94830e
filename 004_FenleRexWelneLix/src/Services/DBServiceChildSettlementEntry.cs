/*
 * Validates settlement entries before and after they are written. Before insert and update, it
 * requires that the request date is not later than the settlement date. It also allows the
 * full-surrender-with-lapse type only when the policy document has one of two lapse statuses.
 * Before update it may set ZAKAT_EXCEMPTION to 'Y'. After insert or update it loads the settlement
 * through SettlementEntryILService.GetDocObj and runs ValidateSettlement.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSettlementEntry : DBService
    {
        public void CheckDate(SaveDataModel record, OracleCommand command)
        {
            string settDate = GetColumnValue(record, "SETT_DATE");
            string reqDate = GetColumnValue(record, "REQUEST_DATE");

            // Both dates must be in dd/MM/yyyy format. .Value throws InvalidOperationException if
            // ToDateTime yields no value.
            DateTime oSettDate = settDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime oReqDate = reqDate.ToDateTime("dd/MM/yyyy").Value;

            // Equal dates pass. For example, a request on 05/03/2024 with settlement on 05/03/2024
            // is accepted, while a settlement one day earlier is rejected.
            if(oSettDate < oReqDate)
            {
                throw new CustomException("Request Date must be Less than or equal to Settlement Date");
            }
        }

        public void ValidateSettlementLapsed(SaveDataModel record, OracleCommand command)
        {
            int settType = 0;
            string PMDRefKey = GetColumnValue(record, "PMD_REF_NO_KEY");
            string SETT_TYPE = GetColumnValue(record, "SETT_TYPE");
            // An empty SETT_TYPE leaves settType at 0, which skips the lapse check.
            if (!string.IsNullOrEmpty(SETT_TYPE)) settType = Convert.ToInt32(SETT_TYPE);

            var docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(PMDRefKey);
            // Only DocType is taken from the first lookup. The document that is checked is the one
            // returned for issue count one with "O".
            docObj = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(PMDRefKey, "O", docObj.DocType, command, null);
            if(settType==ProjectGlobalValues.SETTLEMENT_TYPE_FULL_SURRENDER_WITH_LAPSE ) //was before allowed for all policies, now required only for lapsed. hence this condition.
            {
                if(docObj.DocStatus != ProjectGlobalValues.DOC_STATUS_LAPSE_CHARGED 
                    && (docObj.DocStatus != ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT) )
                {
                    throw new CustomException("This Settlement Type is allowed only for Lapsed Policies.");
                }
            }
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckDate(record,command);
            ValidateSettlementLapsed(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckDate(record,command);
            ValidateSettlementLapsed(record, command);

            SettlementEntryILDataModel model = new SettlementEntryILDataModel();

            model.ORG_ID = Convert.ToInt32(GetColumnValue(record,"ORG_ID"));
            model.BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID"));
            model.SETT_NO = Convert.ToInt32(GetColumnValue(record,"SETT_NO"));
            model.SETT_TYPE = Convert.ToInt32(GetColumnValue(record, "SETT_TYPE"));

            // The flag is read from a model holding ORG_ID, BRANCH_ID, SETT_NO and SETT_TYPE, and
            // the column is set before the update is written.
            if (model.IsPartialSurrenderAdhocToPMDSuspense) SetColumnValue(record, "ZAKAT_EXCEMPTION", "Y");
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            SettlementEntryILDataModel model = new SettlementEntryILDataModel();

            model.ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            model.BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID"));
            // On insert, the settlement number is taken from record.MaxValue rather than from the
            // record's SETT_NO column.
            model.SETT_NO = Convert.ToInt32(record.MaxValue);

            model = SettlementEntryILService.GetDocObj(model, command);
            var oSettLement = new SettlementEntryILService();
            // This uses the ValidateSettlement overload that takes a bool, while AfterUpdate
            // passes the command instead.
            oSettLement.ValidateSettlement(model, true);
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            SettlementEntryILDataModel model = new SettlementEntryILDataModel();

            model.ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            model.BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID"));
            model.SETT_NO = Convert.ToInt32(GetColumnValue(record, "SETT_NO"));

            model = SettlementEntryILService.GetDocObj(model, command);

            var oSettLement = new SettlementEntryILService();
            oSettLement.ValidateSettlement(model, command);
        }
    }
}
