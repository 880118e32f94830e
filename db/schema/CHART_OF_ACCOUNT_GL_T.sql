-- CHART_OF_ACCOUNT_GL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AdviceInquery.aspx.cs, GLReportViewer.aspx.cs, CommonParamsGLASService.cs, CommonParamsGLService.cs and 13 more
create table chart_of_account_gl_t (
    org_id                numeric,
    auto_tag              varchar,
    coa_active            varchar,
    coa_code              varchar,
    coa_desc              varchar,
    coa_level             numeric,
    coa_nature            varchar,
    coa_sub_nature        varchar,
    coa_type              varchar,
    knockoff_tag          varchar,
    sl_mandatory_tag      varchar,
    voucher_date_orignal  timestamp(0),
    voucher_no            numeric,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0),
    vertical_parent       varchar
);
