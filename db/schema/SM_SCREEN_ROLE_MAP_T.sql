-- SM_SCREEN_ROLE_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ILScreenSetup.cs
create table sm_screen_role_map_t (
    org_id      numeric,
    role_id     numeric,
    screen_id   numeric
);
