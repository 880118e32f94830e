-- GLAS_TREATY_BENF_FORMULA_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs
create table glas_treaty_benf_formula_t (
    org_id              numeric,
    active              varchar,
    benefit_code        numeric,
    formula_code        varchar,
    treaty_code         numeric,
    treaty_detail_code  numeric
);
