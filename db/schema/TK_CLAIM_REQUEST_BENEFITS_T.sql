-- TK_CLAIM_REQUEST_BENEFITS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegistrationService.cs, DBServiceChildClaimRegistration.cs
create table tk_claim_request_benefits_t (
    org_id                numeric,
    branch_id             numeric,
    application_id        varchar,
    benefit_code          numeric,
    claim_no              varchar,
    claim_year            varchar,
    initial_claim_amount  numeric,
    manual_tag            varchar,
    percentage            numeric,
    scheme_list           varchar,
    sub_product_code      numeric,
    created_by            varchar,
    creation_date         timestamp(0)
);
