-- TK_CLAIM_SETT_BNF_DIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.InvestigatorsAndPayments.cs, DBServiceChildClaimDistSettlement.cs, DBServiceChildClaimProcessing.cs
create table tk_claim_sett_bnf_dist_t (
    org_id            numeric,
    branch_id         numeric,
    benefit_amount    numeric,
    benefit_code      numeric,
    claim_no          varchar,
    settlement_id     numeric,
    sub_product_code  numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
