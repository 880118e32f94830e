-- GLAS_TREATY_BENEFIT_RATES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs, DBServiceChildAgeSlab.cs, DBServiceChildFlatAmountSlab.cs, DBServiceChildTreatySumInsuredRates.cs and 3 more
create table glas_treaty_benefit_rates_t (
    org_id              numeric,
    active              varchar,
    age_from            numeric,
    age_to              numeric,
    benefit_code        varchar,
    class_code          numeric,
    flat_amount         numeric,
    gender              varchar,
    mortality_rate      numeric,
    rate                numeric,
    rate_code           numeric,
    smoker_type         varchar,
    sum_insured_from    numeric,
    sum_insured_to      numeric,
    treaty_code         varchar,
    treaty_detail_code  varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
