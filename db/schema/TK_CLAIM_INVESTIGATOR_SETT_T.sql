-- TK_CLAIM_INVESTIGATOR_SETT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildClaimProcessing.cs
create table tk_claim_investigator_sett_t (
    org_id            numeric,
    branch_id         numeric,
    claim_no          varchar,
    sub_product_code  numeric
);
