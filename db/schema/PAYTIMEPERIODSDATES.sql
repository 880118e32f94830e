-- PAYTIMEPERIODSDATES: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildFinalSettlementProcess.cs, SalaryCertificate.aspx.cs, CommonParamsHRMSService.cs, AssignBulkElementsService.cs and 6 more
create table paytimeperiodsdates (
    org_id             numeric,
    elementsetid       numeric,
    enddate            timestamp(0),
    payperiodsdatesid  numeric,
    payrollcalanderid  numeric,
    payrollrunstatus   numeric,
    periodname         varchar,
    periodnumber       numeric,
    periodtype         numeric,
    publishsalary      numeric,
    startdate          timestamp(0),
    status             varchar,
    year               numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
