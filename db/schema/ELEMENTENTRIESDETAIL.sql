-- ELEMENTENTRIESDETAIL: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildFinalSettlementProcess.cs, Salary.aspx.cs, SalaryCertificate.aspx.cs, CommonParamsHRMSService.cs and 5 more
create table elemententriesdetail (
    org_id                  numeric,
    arrearperiod            varchar,
    attribute1              numeric,
    attribute12             varchar,
    attribute13             numeric,
    attribute14             numeric,
    attribute15             numeric,
    attribute2              numeric,
    comments                varchar,
    elemententriesdetailid  numeric,
    elementid               varchar,
    elementsetid            numeric,
    elementvalue            numeric,
    employeeid              varchar,
    enddate                 timestamp(0),
    overwritevalue          numeric,
    payperiodsdatesid       varchar,
    payrollcalanderid       varchar,
    payvalue                numeric,
    processedflag           numeric,
    created_by              varchar,
    creation_date           timestamp(0),
    last_updated_by         varchar,
    last_update_date        timestamp(0)
);
