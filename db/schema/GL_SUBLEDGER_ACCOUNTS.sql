-- GL_SUBLEDGER_ACCOUNTS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AdviceInquery.aspx.cs, GLReportViewer.aspx.cs, CommonParamsGLASService.TreatyRates.cs and 19 more
create table gl_subledger_accounts (
    org_id            numeric,
    active            varchar,
    auto_tag          varchar,
    sl_code           varchar,
    sl_desc           varchar,
    sl_type           varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
