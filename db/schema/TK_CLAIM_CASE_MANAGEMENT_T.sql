-- TK_CLAIM_CASE_MANAGEMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimManagementSheet.aspx.cs
create table tk_claim_case_management_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    claim_no          varchar,
    claim_year        varchar,
    comments          varchar,
    sub_product_code  numeric
);
