-- SM_SCREEN_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ILScreenSetup.cs
create table sm_screen_header_t (
    org_id       numeric,
    active_tag   varchar,
    description  varchar,
    screen_id    numeric
);
