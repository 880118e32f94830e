-- TK_CLAIM_ASSESSMENT_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, ClaimProcessingService.ClaimSettlement.cs, ClaimProcessingService.Posting.cs, ClaimProcessingService.ClaimBenefits.cs and 1 more
create table tk_claim_assessment_history_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    assessment_id      numeric,
    assessment_status  varchar,
    benefit_code       numeric,
    claim_no           varchar,
    claim_year         varchar,
    code               numeric,
    description        varchar,
    sub_product_code   numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
