-- GLAS_TREATY_BENEFIT_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProducts.cs, CommonParamsGLASService.RatesAndLoadings.cs, InsuredCalculationService.NetRates.cs, DocAllocationService.Rates.cs
create table glas_treaty_benefit_mapping_t (
    org_id               numeric,
    age_from             numeric,
    age_from_renewal     varchar,
    age_to               numeric,
    amount_limit_type    varchar,
    basic_benefit_tag    varchar,
    benefit_code         numeric,
    benefit_period_days  numeric,
    commission_rate      numeric,
    company_retention    numeric,
    fcl_tag              varchar,
    max_age_renewal      varchar,
    max_amount           numeric,
    min_amount           numeric,
    payment_basis        varchar,
    quota_share          numeric,
    quota_share_limit    numeric,
    rate_based_on        varchar,
    salary_percent       numeric,
    scheme_code          varchar,
    si_percent           numeric,
    treaty_code          numeric,
    treaty_detail_code   numeric,
    treaty_limit         numeric,
    waiting_period_days  numeric
);
