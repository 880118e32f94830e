-- AM_SALARY_VALID_IMPACT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs, DBServiceChildAgentCompensationSetup.cs
create table am_salary_valid_impact_t (
    org_id           numeric,
    channel_id       numeric,
    designation_id   numeric,
    impact           varchar,
    impact_category  varchar,
    model_id         numeric,
    number_from      varchar,
    number_to        varchar,
    policy_id        numeric,
    record_id        numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
