-- TK_RIDER_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.RidersAndRates.cs
create table tk_rider_setup_t (
    org_id      numeric,
    code        numeric,
    description  varchar,
    rate        varchar,
    rate_type   varchar,
    active      varchar,
    created_by  varchar,
    creation_date  timestamp(0)
);
