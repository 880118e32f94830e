-- AM_AGENT_LEVEL_CHANGE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, DemotionLetterRe.aspx.cs, PromotionLetterRe.aspx.cs, AgentLevelChangeProcessService.cs
-- Placed here from unqualified use in joins (table not certain): LOCK_FLAG
create table am_agent_level_change_t (
    org_id               numeric,
    agent_id             numeric,
    level_change_date    timestamp(0),
    level_change_id      numeric,
    level_change_reason  varchar,
    level_change_type    varchar,
    locked_by            varchar,
    locked_date          timestamp(0),
    lock_flag            varchar,
    posted_by            varchar,
    posted_date          timestamp(0),
    post_flag            varchar,
    creation_date        timestamp(0),
    created_by          varchar,
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
