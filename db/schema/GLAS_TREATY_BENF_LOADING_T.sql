-- GLAS_TREATY_BENF_LOADING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs, InsuredCalculationService.NetRates.cs
create table glas_treaty_benf_loading_t (
    org_id              numeric,
    active              varchar,
    benefit_code        numeric,
    class_code          numeric,
    flat_amount         numeric,
    rate                numeric,
    treaty_code         numeric,
    treaty_detail_code  numeric
);
