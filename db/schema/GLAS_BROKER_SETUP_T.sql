-- GLAS_BROKER_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs, CommonParamsGLASService.cs
create table glas_broker_setup_t (
    org_id       numeric,
    active       varchar,
    broker_code  varchar,
    description  varchar
);
