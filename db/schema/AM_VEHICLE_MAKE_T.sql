-- AM_VEHICLE_MAKE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table am_vehicle_make_t (
    org_id      numeric,
    make_id     numeric,
    make_name   varchar
);
