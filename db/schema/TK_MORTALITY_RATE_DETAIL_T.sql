-- TK_MORTALITY_RATE_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.RidersAndRates.cs
create table tk_mortality_rate_detail_t (
    org_id      numeric
);
