-- GLAS_FORMULA_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs
create table glas_formula_setup_t (
    org_id        numeric,
    active        varchar,
    formula_code  varchar,
    formula_desc  varchar
);
