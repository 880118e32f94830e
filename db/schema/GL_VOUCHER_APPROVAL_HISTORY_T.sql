-- GL_VOUCHER_APPROVAL_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: GLService.cs, VoucherEntryService.cs, VoucherHeaderUtility.cs
create table gl_voucher_approval_history_t (
    org_id           numeric,
    branch_id        numeric,
    action           varchar,
    action_by        varchar,
    action_comments  varchar,
    action_date      timestamp(0),
    action_type      varchar,
    fiscal_year      varchar,
    s_no             numeric,
    voucher_no       numeric,
    voucher_type     varchar
);
