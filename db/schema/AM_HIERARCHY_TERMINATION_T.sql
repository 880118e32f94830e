-- AM_HIERARCHY_TERMINATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentTerminationService.cs
create table am_hierarchy_termination_t (
    org_id                  numeric,
    agent_id                numeric,
    channel_id              numeric,
    model_id                numeric,
    new_supervisor_id       numeric,
    partner_id              numeric,
    previous_supervisor_id  numeric,
    record_id               numeric,
    created_by              varchar,
    creation_date           timestamp(0)
);
