-- GL_VOUCHER_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: GLReportViewer.aspx.cs, CommonParamsGLService.cs, CommonParamsService.cs, ZealUploadUtilityService.cs and 7 more
create table gl_voucher_type_t (
    org_id                numeric,
    active                varchar,
    auto_tag              varchar,
    print_audit_trail     varchar,
    target_voucher_type   varchar,
    voucher_description   varchar,
    voucher_payment_type  varchar,
    voucher_type          varchar,
    created_by            varchar,
    creation_date         timestamp(0)
);
