-- TK_COST_CENTER_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AdviceInquery.aspx.cs, GLReportViewer.aspx.cs, CommonParamsGLService.cs, DocumentEntryService.cs and 13 more
create table tk_cost_center_setup_t (
    org_id                   numeric,
    active                   varchar,
    auto_tag                 varchar,
    cost_center_code         varchar,
    cost_center_description  varchar,
    created_by               varchar,
    creation_date            timestamp(0)
);
