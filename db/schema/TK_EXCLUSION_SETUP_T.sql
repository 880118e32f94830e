-- TK_EXCLUSION_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, BulkGBAPSS.aspx.cs, CheckList.aspx.cs, ReportForWebFormChildPSS.cs and 9 more
create table tk_exclusion_setup_t (
    org_id          numeric,
    ex_code         numeric,
    ex_desc         varchar,
    ex_text_policy  varchar,
    active          varchar,
    ex_text_quotation  varchar,
    print_order     varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
