-- GL_VOUCHER_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, ClaimDischargeRe.aspx.cs, ClaimRegisterRe.aspx.cs, ClaimRegisterFinance.aspx.cs and 31 more
create table gl_voucher_header_t (
    org_id               numeric,
    branch_id            numeric,
    advice_no            varchar,
    approval_date        timestamp(0),
    approved_by          varchar,
    canceled_by          varchar,
    cancel_date          timestamp(0),
    doc_ref_no           varchar,
    exclude_tag          varchar,
    fiscal_year          varchar,
    manual_tag           varchar,
    matrix_id            varchar,
    reveral_date         timestamp(0),
    reversal_ref_vch_no  varchar,
    reversed_by          varchar,
    reversed_tag         varchar,
    verified_by          varchar,
    verified_date        timestamp(0),
    voucher_amount       numeric,
    voucher_date         timestamp(0),
    voucher_description  varchar,
    voucher_no           varchar,
    voucher_ref_no       varchar,
    voucher_status       varchar,
    voucher_type         varchar,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
