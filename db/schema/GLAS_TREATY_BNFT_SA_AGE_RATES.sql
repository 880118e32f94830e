-- GLAS_TREATY_BNFT_SA_AGE_RATES: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs, DBServiceChildSAAgeWiseSlab.cs, InsuredCalculationService.NetRates.cs
create table glas_treaty_bnft_sa_age_rates (
    org_id              numeric,
    active              varchar,
    age_from            numeric,
    age_to              numeric,
    benefit_code        numeric,
    gender              varchar,
    mortality_rate      numeric,
    rate                numeric,
    rate_code           numeric,
    rate_sa_code        varchar,
    smoker_type         varchar,
    treaty_code         numeric,
    treaty_detail_code  numeric,
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
