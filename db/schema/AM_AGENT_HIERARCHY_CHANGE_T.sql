-- AM_AGENT_HIERARCHY_CHANGE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ChangeOfReportingLineLetter.aspx.cs, AgentChangeHierarcgyService.cs
-- Placed here from unqualified use in joins (table not certain): LOCK_FLAG
create table am_agent_hierarchy_change_t (
    org_id         numeric,
    agent_id       numeric,
    change_date    timestamp(0),
    change_id      numeric,
    change_reason  varchar,
    lock_flag      varchar,
    posted_by      varchar,
    posted_date    timestamp(0),
    post_flag      varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0),
    locked_by        varchar,
    locked_date      timestamp(0)
);
