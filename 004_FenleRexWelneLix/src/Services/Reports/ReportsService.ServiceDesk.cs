/*
 * Builds the SQL text for the service-desk reports of ReportsService from the filter values in a
 * ReportParamDataModel. GetTaskPercentageQuery summarises, per department and ISM, the share of
 * closed tickets that stayed within turnaround time, with a comparison to the same window one year
 * earlier. GetTaskCountQuery lists tickets one row each, with status, aging and whether turnaround
 * time was exceeded. Both builders pass model values through EscapeSqlLiteral before placing them
 * inside quoted literals. Each filter is appended to a WHERE clause before the following GROUP BY
 * or ORDER BY text, so the order of concatenation matters. Dialect-specific pieces such as NVL and
 * the current-date expression come from DBSyntax.
 */
using System;
using System.Data.Common;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// The returned statement nests three subqueries over closed tickets. CURRENT_YEAR and
        /// LAST_YEAR are joined on department name into DEPARTMENT. That result is then left-joined
        /// to CURRENT_YEAR_ISM, which splits the current window by department and ISM description.
        /// Each output row is one department/ISM pair, with the department-level percentages
        /// repeated on every row for that department.
        /// </summary>
        public string GetTaskPercentageQuery(ReportParamDataModel model)
        {
            // DepartmentName is compared with T.ISM_DEPARTMENT further down, and the value "0"
            // turns that filter off.
            string dep_id = EscapeSqlLiteral(model.DepartmentName);
            string dfrom = EscapeSqlLiteral(model.DateFrom);
            string dto = EscapeSqlLiteral(model.ToDate);
            // Membership is matched against IDH.DOC_REFERENCE_KEY in policyFilter. An empty string
            // or "0" leaves the filter out.
            string policy_no = EscapeSqlLiteral(model.Membership);
            // The ticket's document must be a header of the chosen membership; the three subqueries share the condition.
            string policyFilter = $"and EXISTS (SELECT 1 FROM IL_DOC_HEADER_T IDH WHERE IDH.ORG_ID = T.ORG_ID AND IDH.PARTNER_ID = T.PARTNER_ID AND IDH.PARTNER_BRANCH_ID = T.PARTNER_BRANCH_ID AND IDH.DOC_REFERENCE_NO = T.DOCUMENT_NO AND IDH.DOC_REFERENCE_KEY = '{policy_no}') ";
            // This is the upper bound of the creation-date window: the given end date when there
            // is one, otherwise the database's current date. The same expression is reused,
            // shifted back twelve months, for the last-year window.
            string scopeTill = !string.IsNullOrEmpty(dto) ? $"TO_DATE('{dto}' ,'{DateFormats.DD_MM_YYYY}')" : DBSyntax.GetSysdateSyntax() ?? "";

            // A ticket counts as within TAT when its whole-day age is not above the sub-type's
            // Turn_Around_Time, and a missing TAT counts as 0. For example, a ticket created and
            // closed on the same day has age 0 and counts as within. One closed two days later
            // against TAT 1 does not. The percentage is within*100/count rounded to 2 places, so 3
            // of 4 gives 75. NVL turns a missing last-year match into 0.
            var sQry = $@" SELECT DISTINCT
                                            DEPARTMENT.DEPARTMENT_NAME AS Department_Name, 
                                            {DBSyntax.NVL}(DEPARTMENT.CLOSED_PERC_CURRENT_YEAR,0) AS Department_Perct, 
                                            {DBSyntax.NVL}(DEPARTMENT.Closed_Perc_Last_year,0) AS Last_Year_Comparision, 
                                            CURRENT_YEAR_ISM.ISM_DESC AS ISM_NAME, 
                                            CURRENT_YEAR_ISM.TICKET_COUNT AS ISM_COUNT, 
                                            round((CURRENT_YEAR_ISM.within_tat_count * 100) / CURRENT_YEAR_ISM.TICKET_COUNT, 2)AS ISM_PERC
                                            
                                      FROM(
                                           SELECT
                                                
	                                            CURRENT_YEAR.DEPARTMENT_NAME,
	                                            round((sum(CURRENT_YEAR.within_tat_count) * 100) / sum(CURRENT_YEAR.TICKET_COUNT), 2) AS CLOSED_PERC_CURRENT_YEAR,
	                                            round((sum(LAST_YEAR.within_tat_count) * 100) / sum(LAST_YEAR.TICKET_COUNT), 2) AS Closed_Perc_Last_year
                                           FROM(
	                                            SELECT
                                                    
	                                            TRD.DEPT_NAME AS DEPARTMENT_NAME,
	                                            sum(CASE
                                                        WHEN (CASE WHEN 
                                                            T.TICKET_STATUS = 'C' THEN (trunc(T.CLOSED_AT) - trunc(T.Creation_Date))
                                                            ELSE (trunc({DBSyntax.GetSysdateSyntax()}) - trunc(T.Creation_Date)) END) > {DBSyntax.NVL}(TST.Turn_Around_Time, 0) THEN 0
                                                            ELSE 1
                                                           END) AS within_tat_count,
	                                            count (*) AS TICKET_COUNT
	                                            FROM
		                                                TICKET_T T
	                                            INNER JOIN 
                                                        TKT_RESPONSIBLE_DEPT_T TRD ON
		                                                (T.ORG_ID = TRD.ORG_ID
			                                            AND T.ISM_DEPARTMENT = TRD.DEPT_ID)
	                                                LEFT JOIN 
                                                        TICKET_SUB_TYPE_T TST ON
		                                                (TST.ORG_ID = T.ORG_ID
														AND TST.TICKET_TYPE_ID = T.TICKET_TYPE
														AND TST.TICKET_SUB_TYPE_ID = T.TICKET_SUB_TYPE)
                                                    
	                                                WHERE
                                                        T.TICKET_STATUS = 'C'
                                                       
	                                               AND trunc(T.Creation_Date) BETWEEN TO_DATE('{dfrom}' ,'{DateFormats.DD_MM_YYYY}') AND {scopeTill}";


            // The membership filter is added here, before the department filter and before GROUP
            // BY. Both conditions extend the WHERE clause of the CURRENT_YEAR subquery.
            if (policy_no != "")
            {
                if (policy_no != "0")
                {
                    sQry += policyFilter;
                }
            }
            // Any value other than "0" is appended, including an empty string. Leading "AND"
            // relies on the WHERE clause already holding the status and date conditions.
            if (dep_id != "0")
            {
                sQry += $"AND T.ISM_DEPARTMENT  = '{dep_id}' ";
            }
            // LAST_YEAR repeats the CURRENT_YEAR aggregation over a window moved back twelve
            // months with ADD_MONTHS. For example, 01-03-2024 to 31-03-2024 becomes 01-03-2023 to
            // 31-03-2023. It is a LEFT OUTER JOIN, so a department with no tickets last year still
            // appears, with a null last-year percentage.
            sQry += $@" GROUP BY
	                                                TRD.DEPT_NAME) CURRENT_YEAR
                                                LEFT OUTER JOIN (
		                                                SELECT
                                                        
		                                                TRD.DEPT_NAME AS DEPARTMENT_NAME,
		                                                sum(CASE
                                                            WHEN (CASE WHEN 
                                                            T.TICKET_STATUS = 'C' THEN (trunc(T.CLOSED_AT) - trunc(T.Creation_Date))
                                                            ELSE (trunc({DBSyntax.GetSysdateSyntax()}) - trunc(T.Creation_Date)) END) > {DBSyntax.NVL}(TST.Turn_Around_Time, 0) THEN 0
                                                            ELSE 1
                                                           END) AS within_tat_count,
		                                                count (*) AS TICKET_COUNT
	                                                 FROM
		                                                TICKET_T T
	                                                INNER JOIN 
                                                        TKT_RESPONSIBLE_DEPT_T TRD ON
		                                                (T.ORG_ID = TRD.ORG_ID
			                                            AND T.ISM_DEPARTMENT = TRD.DEPT_ID)
	                                                LEFT JOIN 
                                                        TICKET_SUB_TYPE_T TST ON
		                                                (TST.ORG_ID = T.ORG_ID
														AND TST.TICKET_TYPE_ID = T.TICKET_TYPE
														AND TST.TICKET_SUB_TYPE_ID = T.TICKET_SUB_TYPE)
                                                    
	                                                WHERE
		                                               T.TICKET_STATUS = 'C'
                                                       
                                                       AND trunc(T.Creation_Date) BETWEEN ADD_MONTHS(TO_DATE('{dfrom}', '{DateFormats.DD_MM_YYYY}'), -12) AND ADD_MONTHS({scopeTill},-12)";


            // The same membership and department filters are applied to the last-year window, so
            // both percentages describe the same population.
            if (policy_no != "")
            {
                if (policy_no != "0")
                {
                    sQry += policyFilter;
                }
            }
            if (dep_id != "0")
            {
                sQry += $"AND T.ISM_DEPARTMENT  = '{dep_id}'";
            }
            // CURRENT_YEAR_ISM joins the responsible department with a LEFT JOIN. Tickets without
            // a department row get a null DEPARTMENT_NAME, so they fail the later equality join to
            // DEPARTMENT and add nothing. The extra join to TKT_RESP_DEPT_ISM_T supplies the ISM
            // description that this subquery also groups by.
            sQry += $@" GROUP BY
		                                                TRD.DEPT_NAME) LAST_YEAR ON
	                                                    CURRENT_YEAR.department_name = LAST_YEAR.department_name
                                                        
                                                GROUP BY
	                                                CURRENT_YEAR.DEPARTMENT_NAME) DEPARTMENT LEFT OUTER JOIN 
	
	                                                (SELECT
		                                                TRD.DEPT_NAME AS DEPARTMENT_NAME,
		                                                TRDI.ISM_DESC AS ISM_DESC,
                                                        
		                                                sum(CASE
                                                            WHEN (CASE WHEN 
                                                            T.TICKET_STATUS = 'C' THEN (trunc(T.CLOSED_AT) - trunc(T.Creation_Date))
                                                            ELSE (trunc({DBSyntax.GetSysdateSyntax()}) - trunc(T.Creation_Date)) END) > {DBSyntax.NVL}(TST.Turn_Around_Time, 0) THEN 0
                                                            ELSE 1
                                                           END) AS within_tat_count,
		                                                count (*) AS TICKET_COUNT
	                                                FROM
		                                                TICKET_T T
	                                                LEFT JOIN  
                                                        TKT_RESPONSIBLE_DEPT_T TRD ON
		                                                (T.ORG_ID = TRD.ORG_ID
			                                            AND T.ISM_DEPARTMENT = TRD.DEPT_ID)
	                                                LEFT JOIN 
                                                        TICKET_SUB_TYPE_T TST ON
		                                                (TST.ORG_ID = T.ORG_ID
														AND TST.TICKET_TYPE_ID = T.TICKET_TYPE
														AND TST.TICKET_SUB_TYPE_ID = T.TICKET_SUB_TYPE)
			
	                                                LEFT JOIN
                                                        TKT_RESP_DEPT_ISM_T TRDI ON 
	                                                    (T.org_id = TRDI.org_id
		                                                AND T.ISM_DEPARTMENT = TRDI.Dept_id
		                                                AND T.ISM = TRDI.ISM_CODE)
                                                    
		
	                                                WHERE
                                                        T.TICKET_STATUS = 'C'
                                                        
		                                                AND trunc(T.Creation_Date) BETWEEN TO_DATE('{dfrom}' ,'{DateFormats.DD_MM_YYYY}') AND {scopeTill}";


            // The filters are repeated a third time, so the ISM breakdown covers the same tickets
            // as the department totals.
            if (policy_no != "")
            {
                if (policy_no != "0")
                {
                    sQry += policyFilter;
                }
            }
            if (dep_id != "0")
            {
                sQry += $"AND T.ISM_DEPARTMENT  = '{dep_id}'";
            }
            // The final ON clause matches by department name only. Every ISM group of a department
            // lines up with that department's totals, and a department with no ISM rows still
            // yields one row with null ISM columns.
            sQry += $@" GROUP BY
		                                                TRD.DEPT_NAME,
		                                                TRDI.ISM_DESC
                                                        ) CURRENT_YEAR_ISM ON DEPARTMENT.DEPARTMENT_NAME = CURRENT_YEAR_ISM.DEPARTMENT_NAME ";

            return sQry;
        }       

        public string GetBillDetailQuery(ReportParamDataModel model)
        {
            string turn_around = model.TurnAroundTime;
            string channel_name = model.ChannelName;
            string taskStatus = model.TaskStatus;
            string dfrom = model.DateFrom;
            string dto = model.ToDate;


            string sQry = $@" ";

            return sQry;

        }      

        /// <summary>
        /// This produces a ticket-level listing, with optional filters for status, TAT outcome,
        /// channel, department and policy, always bounded by a creation-date range. The filter text
        /// is appended after the fixed WHERE clause, and the date range is always added last,
        /// because the ORDER BY clause is attached only to it.
        /// </summary>
        public string GetTaskCountQuery(ReportParamDataModel model)
        {
            string dep_id = EscapeSqlLiteral(model.DepartmentName);
            string policy_no = EscapeSqlLiteral(model.policies);
            string turn_around = EscapeSqlLiteral(model.TurnAroundTime);
            string channel_name = EscapeSqlLiteral(model.ChannelName);
            string taskStatus = EscapeSqlLiteral(model.TaskStatus);
            string dfrom = EscapeSqlLiteral(model.DateFrom);
            string dto = EscapeSqlLiteral(model.ToDate);


			// Aging is the number of days from creation to closing, or to the current date while
			// CLOSED_AT is null. Task_Out_of_TAT is 'Yes' when aging exceeds NVL(TAT,0). For
			// example, created on the 1st, closed on the 5th, with TAT 3 gives aging 4 and 'Yes'.
			// The WHERE clause keeps only the update row with the highest TICKET_UPDATE_ID for the
			// ticket and document, or the null row when there are none, so Task_Update_Date shows
			// the latest update.
			var sQry = $@"  SELECT DISTINCT
                                           ADC.CHANNEL_ID,
										   ADC.CHANNEL_NAME,
                                           T.DOCUMENT_NO AS Membership_No,
                                           T.Ticket_ID AS Task_ID,
                                           t.TICKET_REF_NO ,
                                           CASE
                                                WHEN T.Ticket_Status = 'C' THEN 'Closed'
                                                WHEN T.Ticket_Status = 'O' THEN 'On Hold'
                                                WHEN T.Ticket_Status = 'I' THEN 'Initiated'
                                                Else 'Open' END AS Task_Status,                                       
                                           TRD.Dept_Name AS Department_Name,
                                           trunc(T.Creation_Date),
                                           {DBSyntax.NVL}(to_char(trunc(T.Creation_Date), 'mm'), 0),
                                           {DBSyntax.NVL}(to_char(trunc(T.Creation_Date), 'dd'), 0),
                                           to_char(T.Creation_Date, 'DD-Mon-YYYY HH24:MI:SS') AS Task_Logged_Date,
                                           to_char(HTU.Creation_Date, 'DD-Mon-YYYY HH24:MI:SS') AS Task_Update_Date,
                                           to_char(T.CLOSED_AT, 'DD-Mon-YYYY HH24:MI:SS') AS Task_Closed_Date,
                                           CASE 
                                                WHEN trunc(T.CLOSED_AT) IS NOT NULL THEN (trunc(T.CLOSED_AT) - trunc(T.Creation_Date))
	                                       ELSE (trunc({DBSyntax.GetSysdateSyntax()}) - trunc(T.Creation_Date)) END AS Aging,
                                           CASE
		                                        WHEN (CASE WHEN 
	                                                        trunc(T.CLOSED_AT) IS NOT NULL THEN (trunc(T.CLOSED_AT) - trunc(T.Creation_Date))
	                                            ELSE (trunc({DBSyntax.GetSysdateSyntax()}) - trunc(T.Creation_Date)) END) > {DBSyntax.NVL}(TST.Turn_Around_Time, 0) THEN 'Yes'
		                                   ELSE 'No'
	                                       END AS Task_Out_of_TAT,
                                           {DBSyntax.NVL}(TST.Turn_Around_Time,0) AS TAT
                                           --TRD.DEPT_ID,
                                           --TST.TICKET_SUB_TYPE_ID,
                                           --T.TICKET_DETAIL,
                                           --TT.Ticket_Type_Description,
                                           --HTU.Ticket_Update_ID
                                            
                                     FROM
                                        TICKET_T T 
                                        LEFT JOIN
                                            TKT_RESPONSIBLE_DEPT_T TRD 
                                            ON (T.ORG_ID = TRD.ORG_ID AND T.ISM_DEPARTMENT = TRD.DEPT_ID) 
                                        LEFT JOIN
                                            TICKET_TYPE_T TT 
                                            ON (TRD.ORG_ID = TT.ORG_ID AND 
                                            T.TICKET_TYPE = TT.TICKET_TYPE_ID) 
                                        LEFT JOIN
                                            TICKET_SUB_TYPE_T TST 
                                            ON (T.ORG_ID = TST.ORG_ID 
                                            AND T.TICKET_TYPE = TST.TICKET_TYPE_ID
                                            and T.TICKET_SUB_TYPE = TST.TICKET_SUB_TYPE_ID) 
                                        LEFT JOIN
                                            HCM_TICKET_UPDATE_T HTU 
                                            ON (T.ORG_ID = HTU.ORG_ID 
                                            AND T.TICKET_ID =  HTU.TICKET_ID
                                            and t.document_no = HTU.document_no)
                                        LEFT JOIN IL_DOC_HEADER_T IDH ON
		                                    (IDH.ORG_ID = T.ORG_ID
                                            AND IDH.PARTNER_ID = T.PARTNER_ID
			                                AND IDH.PARTNER_BRANCH_ID = T.PARTNER_BRANCH_ID
			                                AND IDH.DOC_REFERENCE_NO = T.DOCUMENT_NO)
		                                LEFT JOIN 
                                            AM_DISTRIBUTION_CHANNEL_T ADC 
                                            ON (ADC.ORG_ID = IDH.ORG_ID
                                            AND ADC.CHANNEL_ID = IDH.CHANNEL_ID)
      
                                    WHERE  (HTU.TICKET_UPDATE_ID is null or HTU.TICKET_UPDATE_ID=(SELECT MAX(SQ.TICKET_UPDATE_ID) FROM HCM_TICKET_UPDATE_T SQ WHERE SQ.ORG_ID=T.ORG_ID AND SQ.TICKET_ID=T.TICKET_ID AND SQ.DOCUMENT_NO = T.DOCUMENT_NO)) ";
            // Select-list aliases cannot be used in WHERE, so the status CASE is repeated and
            // compared with the label itself. For example, "On Hold" matches T.Ticket_Status 'O'.
            // Empty input or "All" adds no condition.
            if (!string.IsNullOrEmpty(taskStatus))
            {
                if (taskStatus != "All")
                {
					sQry = sQry + "AND (CASE WHEN T.Ticket_Status = 'C' THEN 'Closed' WHEN T.Ticket_Status = 'O' THEN 'On Hold' WHEN T.Ticket_Status = 'I' THEN 'Initiated' ELSE 'Open' END) = '" + taskStatus + "' ";
                }
            }
            // The out-of-TAT CASE is repeated here for the same alias reason, and the value must
            // be 'Yes' or 'No' to match a row. Empty input or "-1" adds no condition.
            if (!string.IsNullOrEmpty(turn_around))
            {
                if (turn_around != "-1")
                {
					sQry = sQry + "AND (CASE WHEN (CASE WHEN trunc(T.CLOSED_AT) IS NOT NULL THEN (trunc(T.CLOSED_AT) - trunc(T.Creation_Date)) ELSE (trunc(" + DBSyntax.GetSysdateSyntax() + ") - trunc(T.Creation_Date)) END) > " + DBSyntax.NVL + "(TST.Turn_Around_Time, 0) THEN 'Yes' ELSE 'No' END) = '" + turn_around + "' ";
                }
            }
            // The channel value is compared with ADC.CHANNEL_ID, not with the channel name. Empty
            // input or "0" adds no condition.
            if (!string.IsNullOrEmpty(channel_name))
            {
                if (channel_name != "0")
                {
                    sQry = sQry + "AND ADC.CHANNEL_ID = '" + channel_name + "' ";
                }
            }
            // The department filter is skipped only for "0". Empty input is still appended as a
            // condition.
            if (dep_id != "0") sQry = sQry + "AND T.ISM_DEPARTMENT ='" + dep_id + "' ";
            // The policies value is compared with IDH.DOC_REFERENCE_NO, whereas the percentage
            // report compares Membership with DOC_REFERENCE_KEY. Empty input or "0" adds no
            // condition.
            if (!string.IsNullOrEmpty(policy_no))
            {
                if (policy_no != "0")
                {
                    sQry += $"and IDH.DOC_REFERENCE_NO = '{policy_no}' ";
                }
            }
			// The date range is appended last, after every optional filter. The next line
			// completes its upper bound.
			sQry = sQry + "AND trunc(T.Creation_Date) BETWEEN TO_DATE('" + dfrom + "' ,'" + DateFormats.DD_MM_YYYY + "') AND ";
            // With an end date, the bound is that date in the DateFormats.DD_MM_YYYY pattern, and
            // rows are sorted by creation month and then day. to_number makes month 10 sort after
            // 9 rather than after 1. Without an end date, the bound is the current-date expression
            // and no ORDER BY is added.
            sQry = sQry + (!string.IsNullOrEmpty(dto) ? " TO_DATE('" + dto + "' ,'" + DateFormats.DD_MM_YYYY + "')\r\n\r\n                ORDER BY to_number(" + DBSyntax.NVL + "(to_char(trunc(T.Creation_Date), 'mm'), 0)), to_number(" + DBSyntax.NVL + "(to_char(trunc(T.Creation_Date), 'dd'), 0)) " : DBSyntax.GetSysdateSyntax() ?? "");

            return sQry;

        }      

        /// <summary>
        /// Doubles every single quote, so that O'Neil becomes O''Neil and SQL reads it as one quote
        /// inside the literal. A null input stays null because of the ?. operator.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
