-- ZP_PROJECT_TEAM_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, DBServiceChildProjectTeam.cs, DBServiceChildUserProjectSetup.cs
create table zp_project_team_t (
    org_id         numeric,
    project_id     numeric,
    team_id        numeric,
    user_id        varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
