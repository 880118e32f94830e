-- GL_VOUCHER_ATTACHMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: VoucherEntryService.cs
create table gl_voucher_attachment_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    attachment        varchar,
    attachment_no     numeric,
    description       varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    fiscal_year       varchar,
    issue_count       varchar,
    product_code      varchar,
    record_type       varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    voucher_no        numeric,
    voucher_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
