-- TK_CLAIM_VALID_CHECKLIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.ClaimBenefits.cs
create table tk_claim_valid_checklist_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    checklist_code    varchar,
    claim_no          varchar,
    claim_year        varchar,
    sub_product_code  numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
