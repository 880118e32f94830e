-- PAYELEMENTS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildFinalSettlementProcess.cs, Salary.aspx.cs, SalaryCertificate.aspx.cs, CommonParamsHRMSService.cs and 5 more
create table payelements (
    org_id               numeric,
    classification       numeric,
    elementid            varchar,
    elementname          varchar,
    grosselement         numeric,
    overridevalue        varchar,
    processingperiority  varchar,
    recurringelement     varchar,
    reportingname        varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
