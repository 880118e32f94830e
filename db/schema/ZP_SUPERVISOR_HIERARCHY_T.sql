-- ZP_SUPERVISOR_HIERARCHY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, DBServiceChildSupervisorHierarchy.cs
create table zp_supervisor_hierarchy_t (
    org_id                numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    supervisor_id         varchar,
    user_id               varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
