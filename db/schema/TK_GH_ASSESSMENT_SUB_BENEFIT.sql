-- TK_GH_ASSESSMENT_SUB_BENEFIT: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.InsuredBenefits.cs
create table tk_gh_assessment_sub_benefit (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    approved_amount   numeric,
    assessment_id     numeric,
    benefit_code      numeric,
    claim_amount      numeric,
    claim_no          varchar,
    claim_year        varchar,
    sub_benefit_code  numeric,
    sub_product_code  numeric,
    total_days        numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
