-- POLICY_ATTACHMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PlanMappingService.cs
create table policy_attachment_t (
    org_id                numeric,
    application_id        varchar,
    date_from             timestamp(0),
    date_to               timestamp(0),
    policy_attachment_id  varchar,
    policy_name           varchar,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
