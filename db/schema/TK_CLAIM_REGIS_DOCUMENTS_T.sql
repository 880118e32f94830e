-- TK_CLAIM_REGIS_DOCUMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegistrationService.cs, DBServiceChildClaimRegistration.cs
create table tk_claim_regis_documents_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    attachment_code   numeric,
    claim_no          varchar,
    claim_year        varchar,
    receive_date      timestamp(0),
    status            varchar,
    sub_product_code  numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
