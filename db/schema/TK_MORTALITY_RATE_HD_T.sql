-- TK_MORTALITY_RATE_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.RidersAndRates.cs
create table tk_mortality_rate_hd_t (
    org_id      numeric,
    rate_code   numeric,
    rate_name   varchar,
    effective_start_date  timestamp(0),
    effective_end_date  timestamp(0),
    created_by  varchar,
    creation_date  timestamp(0)
);
