/*
 * Returns LM_HIERARCHY_T rows whose org_id matches model.o, with display columns added. These are
 * the leave type name, the position name, the employee as "number- first middle last", and the
 * hierarchy type description from the parameter setup tables.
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
    public class HierarchyTypeService
    {

        #region GetGridData
        public DataTable GetGridData(CommonParamsDataModelForPost model)
        {

                String QueryBuilder = "select lt.NAME AS LeaveType,p.POSITIONNAME AS POSITION_NAME, c.DESCRIPTION AS HIERARCHY_TYPE_DESC, a.EMPLOYEENUMBER || '- ' || a.FirstName || ' ' || a.MiddleName || ' ' || a.LastName EMPLOYEE_FULLNAME,tk.* from LM_HIERARCHY_T tk ";
                 QueryBuilder += "left join LM_LEAVETYPE_T lt on lt.LEAVETYPE_ID=tk.LEAVE_TYPE ";
                QueryBuilder += "left join Employee a on a.EMPLOYEEID=tk.EMPLOYEE_NAME ";
                QueryBuilder += "left join Position p on p.POSITIONID=tk.POSITION ";
                QueryBuilder += "left join GEN_PARAM_SETUPHD_T b on tk.ORG_ID=b.ORG_ID ";
                // The description row must match the hierarchy type by ABBREVIATION and belong to
                // the same org, application and setup as header b.
                QueryBuilder += "left join GEN_PARAM_SETUP_DTL_T c ON tk.HIERARCHY_TYPE = c.ABBREVIATION ";
                QueryBuilder += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
                // Because the SETUP_NAME test sits in the WHERE clause, rows come back only when
                // the org has a header named 'Hierarchy Type', and each such header yields its own
                // copy of a row.
                QueryBuilder += "where tk.org_id='"+ ("" + model.o).Replace("'", "''") + "'and b.SETUP_NAME='Hierarchy Type' ";
                return DB.ExecuteQuery(QueryBuilder);
            
        }
        #endregion
    }
}
