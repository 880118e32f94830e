-- TK_CLAIM_ATTACHMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.cs
create table tk_claim_attachment_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    attachment_code   numeric,
    claim_no          varchar,
    claim_year        varchar,
    sub_product_code  numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    file_path         varchar
);
