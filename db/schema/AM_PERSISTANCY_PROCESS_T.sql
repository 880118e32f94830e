-- AM_PERSISTANCY_PROCESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PersistancyCalculationProcessService.cs
create table am_persistancy_process_t (
    org_id            numeric,
    agent_id          numeric,
    as_at_date        timestamp(0),
    channel_id        numeric,
    lock_flag         varchar,
    model_id          numeric,
    partner_id        numeric,
    posted_by         varchar,
    posted_date       timestamp(0),
    post_flag         varchar,
    process_date      timestamp(0),
    process_id        numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
