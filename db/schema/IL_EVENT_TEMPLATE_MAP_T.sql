-- IL_EVENT_TEMPLATE_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DocMessagingService.cs
create table il_event_template_map_t (
    org_id                numeric,
    active                varchar,
    category_code         numeric,
    effective_days_after  varchar,
    event_code            numeric,
    group_code            numeric,
    template_code         varchar,
    template_code_email   numeric,
    template_code_sms     numeric
);
