-- ANNOUNCEMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AnnouncementAndMappingService.cs
create table announcement_t (
    org_id             numeric,
    application_id     varchar,
    announcement_id    varchar,
    announcement_name  varchar,
    date_from          timestamp(0),
    date_to            timestamp(0),
    description        varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
