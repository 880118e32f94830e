-- TK_CLAIM_RESERVE_BEN_DIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimUtilityService.cs, DBServiceChildClaimDistReserve.cs, DBServiceChildClaimProcessing.cs, DBServiceChildClaimReserve.cs
create table tk_claim_reserve_ben_dist_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    benefit_amount    numeric,
    benefit_code      numeric,
    claim_no          varchar,
    reserve_dist_id   numeric,
    reserve_id        numeric,
    sub_product_code  numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
