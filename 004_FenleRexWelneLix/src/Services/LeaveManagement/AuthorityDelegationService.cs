/*
 * Returns the LM_AUTH_DEL_T rows whose org_id matches model.o. Each row has its FROM_DATE and
 * TO_DATE as text in DateFormats.DD_MM_YYYY, and its from- and to-employees shown as "number-
 * first middle last".
 */
using DevExpress.Utils;
using DevExpress.Xpo.DB;
using DevExpress.XtraGrid;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.Models.LMS;
using FenleRex.WelneLix.Services.LMS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.LeaveManagement
{
    public class AuthorityDelegationService
    {

        #region GetGridData
        public DataTable GetGridData(CommonParamsDataModelForPost model)
        {

            String QueryBuilder = "select to_char(tk.FROM_DATE,'"+ DateFormats.DD_MM_YYYY + "') as FROM_DATE,to_char(tk.TO_DATE,'" + DateFormats.DD_MM_YYYY + "') as TO_DATE ,a.EMPLOYEENUMBER || '- ' || a.FirstName || ' ' || a.MiddleName || ' ' || a.LastName FRM_EMP_FULLNAME,ab.EMPLOYEENUMBER || '- ' || ab.FirstName || ' ' || ab.MiddleName || ' ' || ab.LastName TO_EMP_FULLNAME, tk.* from LM_AUTH_DEL_T tk ";
            // The left joins keep a delegation row even when its employee is not found. The name
            // column then holds only the separators, because Oracle treats null as empty in ||.
            QueryBuilder += "left join Employee a on a.EMPLOYEEID=tk.FROM_EMP ";
            QueryBuilder += "left join Employee ab on ab.EMPLOYEEID=tk.TO_EMP ";
            // Single quotes in model.o are doubled so the value stays inside one SQL string
            // literal.
            QueryBuilder += "where tk.org_id='" + ("" + model.o).Replace("'", "''") + "'  ";
            return DB.ExecuteQuery(QueryBuilder);

        }
        #endregion
    }
}
