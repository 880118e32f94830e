-- AM_LEVEL_CHANGE_REASON_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentLevelChangeProcessService.cs, CommonParamsGLASService.AgentsAndProducts.cs
create table am_level_change_reason_t (
    org_id       numeric,
    code         numeric,
    description  varchar,
    reason_type  varchar
);
