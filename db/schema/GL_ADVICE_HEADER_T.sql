-- GL_ADVICE_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AdviceInquery.aspx.cs, KnockOffReportViewer.aspx.cs, CommonParamsGLService.cs and 18 more
create table gl_advice_header_t (
    org_id                   numeric,
    branch_id                numeric,
    advice_amount            numeric,
    advice_date              timestamp(0),
    advice_description       varchar,
    advice_no                varchar,
    advice_status            varchar,
    advice_type              varchar,
    approval_date            timestamp(0),
    approved_by              varchar,
    canceled_by              varchar,
    cancel_date              timestamp(0),
    commission_batch_number  varchar,
    doc_ref_no               varchar,
    exclude_tag              varchar,
    fiscal_year              varchar,
    matrix_id                varchar,
    reversed_tag             varchar,
    verified_by              varchar,
    verified_date            timestamp(0),
    voucher_ref_no           varchar,
    created_by               varchar,
    creation_date            timestamp(0),
    last_updated_by          varchar,
    last_update_date         timestamp(0)
);
