-- AM_AGENT_REINSTATE_REASON_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentReinstationService.cs, CommonParamsGLASService.PendingMemberReport.cs
create table am_agent_reinstate_reason_t (
    org_id       numeric,
    code         numeric,
    description  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
