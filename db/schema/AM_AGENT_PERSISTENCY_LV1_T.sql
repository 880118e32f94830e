-- AM_AGENT_PERSISTENCY_LV1_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentSetupService.cs, AgtLv1PersistencyBonusSetupService.cs, AgtLv1ProductionBonusSetupService.cs, AgtLv1SalaryValidSetupService.cs and 2 more
create table am_agent_persistency_lv1_t (
    org_id                        numeric,
    agent_id                      numeric,
    contribution_pers_percentage  numeric,
    due_contribution              numeric,
    paid_count                    numeric,
    persistency_percentage        numeric,
    persistency_year              numeric,
    process_year                  numeric,
    renewed_contribution          numeric,
    total_count                   numeric,
    created_by                    varchar,
    creation_date                 timestamp(0)
);
