-- TK_CLAIM_BENEFITS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegisterPivotGrid.aspx.cs, ClaimDischargeRe.aspx.cs, ClaimPaymentProcessingEvaluation.aspx.cs, ClaimProcessingReport.aspx.cs and 29 more
create table tk_claim_benefits_t (
    org_id                       numeric,
    branch_id                    numeric,
    application_id               numeric,
    additional_payment           varchar,
    advice_reference_no          varchar,
    benefit_code                 numeric,
    claim_amount                 numeric,
    claim_benefit_status         varchar,
    claim_no                     varchar,
    claim_year                   varchar,
    excess_amount                numeric,
    intimation_amount            numeric,
    manual_tag                   varchar,
    quota_intimation_amount      numeric,
    quota_share_amount           numeric,
    retention_claim_amount       numeric,
    retention_intimation_amount  numeric,
    rev_advice_reference_no      varchar,
    sub_product_code             numeric,
    sum_insured                  numeric,
    treaty_code                  varchar,
    created_by                   varchar,
    creation_date                timestamp(0)
);
