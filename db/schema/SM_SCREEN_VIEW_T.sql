-- SM_SCREEN_VIEW_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ILScreenSetup.cs
create table sm_screen_view_t (
    org_id            numeric,
    active_tag        varchar,
    screen_id         numeric,
    view_description  varchar,
    view_id           numeric
);
