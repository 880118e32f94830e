-- ENDEMPLOYMENT: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildFinalSettlementProcess.cs, HRMSLetterPage.aspx.cs, CommonParamsHRMSService.cs, DBServiceChildEndEmployment.cs and 1 more
create table endemployment (
    org_id           numeric,
    employeeid       varchar,
    endemploymentid  varchar,
    lastdate         timestamp(0),
    notifydate       timestamp(0),
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
