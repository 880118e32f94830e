-- CLAIM_RETAKAFUL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.Assessments.cs, ClaimProcessingService.cs, ClaimRegistrationService.cs, DBServiceChildReTakaful.cs
create table claim_retakaful_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    benefit_code      numeric,
    claim_no          varchar,
    claim_year        varchar,
    retakaful_code    numeric,
    ri_claim_amount   numeric,
    ri_share          varchar,
    sub_product_code  numeric,
    treaty_code       varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
