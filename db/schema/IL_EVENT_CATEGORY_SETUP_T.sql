-- IL_EVENT_CATEGORY_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table il_event_category_setup_t (
    org_id         numeric,
    category_code  numeric,
    description    varchar,
    group_code     numeric
);
