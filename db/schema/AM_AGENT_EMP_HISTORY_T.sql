-- AM_AGENT_EMP_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, CustomerApiService.AgentAndPMDDocuments.cs
create table am_agent_emp_history_t (
    org_id             numeric,
    agent_id           numeric,
    designation        varchar,
    employer_name      varchar,
    employment_id      numeric,
    from_date          timestamp(0),
    reason_of_leaving  varchar,
    to_date            timestamp(0),
    created_by         varchar,
    creation_date      timestamp(0)
);
