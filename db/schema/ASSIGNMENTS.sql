-- ASSIGNMENTS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AttendanceReport.rdlc.aspx.cs, ReportForWebFormChildFinalSettlementProcess.cs, HRMSLetterPage.aspx.cs, Salary.aspx.cs and 21 more
create table assignments (
    org_id             numeric,
    assignmentid       varchar,
    datefrom           timestamp(0),
    dateto             timestamp(0),
    employeefunction   varchar,
    employeeid         varchar,
    employeenumber     varchar,
    gradeid            varchar,
    locationid         varchar,
    organizationid     numeric,
    payrollcalanderid  numeric,
    persontype         numeric,
    positionid         varchar,
    positiontitle      varchar,
    shiftid            varchar,
    status             varchar,
    supervisorname     varchar,
    supervisorno       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
