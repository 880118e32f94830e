-- SM_SCREEN_SUB_VIEW_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ILScreenSetup.cs
create table sm_screen_sub_view_t (
    org_id            numeric,
    active_tag        varchar,
    container_id      varchar,
    screen_id         numeric,
    sub_view_id       numeric,
    table_name        varchar,
    view_description  varchar,
    view_id           numeric
);
