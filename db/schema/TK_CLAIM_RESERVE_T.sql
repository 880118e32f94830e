-- TK_CLAIM_RESERVE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.Posting.cs, ClaimUtilityService.cs, DBServiceChildClaimDistReserve.cs, DBServiceChildClaimProcessing.cs and 1 more
create table tk_claim_reserve_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    assessment_id     numeric,
    benefit_code      numeric,
    claim_no          varchar,
    post_by           varchar,
    post_date         timestamp(0),
    post_tag          varchar,
    reserve_amount    numeric,
    reserve_date      timestamp(0),
    reserve_id        numeric,
    reserve_type      varchar,
    sub_product_code  numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
