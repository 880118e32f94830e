-- SM_SCREEN_SUB_VIEW_FIELDS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, CommonParamsILASService.cs, ILScreenSetup.cs
create table sm_screen_sub_view_fields_t (
    org_id         numeric,
    active_tag     varchar,
    display_order  numeric,
    field_id       varchar,
    screen_id      numeric,
    sub_view_id    numeric,
    view_id        numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
