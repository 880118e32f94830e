-- LM_HIERARCHY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildLeaveHierarchy.cs, HierarchyTypeService.cs, LeaveRequestService.cs
create table lm_hierarchy_t (
    org_id              numeric,
    employee_name       varchar,
    hierarchy_id        varchar,
    hierarchy_mode      varchar,
    hierarchy_sequence  numeric,
    hierarchy_type      varchar,
    h_level             numeric,
    leave_type          varchar,
    position            varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
