-- GLAS_PAYMENT_MODE_LOAD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs, ZealUploadUtilityService.RidersAndRates.cs
create table glas_payment_mode_load_t (
    org_id        numeric,
    flat_amount   numeric,
    loading_rate  numeric,
    payment_mode  varchar,
    created_by    varchar,
    creation_date  timestamp(0)
);
