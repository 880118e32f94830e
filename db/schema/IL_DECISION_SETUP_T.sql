-- IL_DECISION_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPMDPostingService.cs, ADNTPSS.aspx.cs, BulkGBAPSS.aspx.cs, CheckList.aspx.cs and 34 more
create table il_decision_setup_t (
    org_id                 numeric,
    allow_deci_uw_pending  varchar,
    decision_code          numeric,
    decision_desc          varchar,
    status_code            numeric,
    active                 varchar,
    benefit_status         varchar,
    manual_code            varchar,
    created_by             varchar,
    creation_date          timestamp(0)
);
