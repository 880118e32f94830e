-- GLAS_SUB_PROD_BENEFIT_RATES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs, DBServiceChildSubProductBenefitRates.cs, ProductSetupService.cs, ZealUploadUtilityService.SubProductBenefitRates.cs and 1 more
create table glas_sub_prod_benefit_rates_t (
    org_id             numeric,
    active             varchar,
    age_from           numeric,
    age_to             numeric,
    benefit_code       numeric,
    class_code         numeric,
    flat_amount        numeric,
    gender             varchar,
    main_product_code  numeric,
    mortality_rate     numeric,
    rate               numeric,
    rate_code          numeric,
    smoker_type        varchar,
    sub_product_code   numeric,
    sum_insured_from   numeric,
    sum_insured_to     numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
