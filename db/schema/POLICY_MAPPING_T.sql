-- POLICY_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PlanMappingService.cs
create table policy_mapping_t (
    org_id                numeric,
    grades                varchar,
    policy_attachment_id  varchar,
    positions             varchar,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0),
    locations            varchar,
    organizations        varchar,
    payrollids           varchar
);
