-- USER_PROJECT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, ProjectReportViewer.aspx.cs
create table user_project_t (
    org_id              numeric,
    project_category    varchar,
    project_desc        varchar,
    project_end_date    timestamp(0),
    project_id          numeric,
    project_name        varchar,
    project_start_date  timestamp(0),
    project_type        varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
