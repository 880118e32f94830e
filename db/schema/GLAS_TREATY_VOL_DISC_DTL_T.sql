-- GLAS_TREATY_VOL_DISC_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs, DBServiceTreatyChild.cs, InsuredCalculationService.NetRates.cs
create table glas_treaty_vol_disc_dtl_t (
    org_id                numeric,
    active                varchar,
    benefit_type_code     numeric,
    discount_code         numeric,
    discount_detail_code  varchar,
    discount_new          varchar,
    discount_renewal      varchar,
    treaty_code           numeric,
    treaty_detail_code    numeric
);
