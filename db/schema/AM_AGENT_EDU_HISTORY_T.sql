-- AM_AGENT_EDU_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, CustomerApiService.AgentAndPMDDocuments.cs
create table am_agent_edu_history_t (
    org_id            numeric,
    agent_id          numeric,
    degree_name       varchar,
    education_id      numeric,
    education_type    varchar,
    institution_code  varchar,
    passing_gpa       numeric,
    passing_grade     varchar,
    passing_year      numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
