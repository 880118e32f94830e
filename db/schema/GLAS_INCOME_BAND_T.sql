-- GLAS_INCOME_BAND_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, ZealUploadUtilityService.BenefitsFundsCountries.cs
create table glas_income_band_t (
    org_id      numeric,
    active      varchar,
    band_code   numeric,
    band_desc   varchar,
    max_income  varchar,
    min_income  varchar,
    created_by  varchar,
    creation_date  timestamp(0)
);
