-- AM_PERSIST_PROCESS_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PersistancyCalculationProcessService.cs
create table am_persist_process_detail_t (
    org_id                        numeric,
    agent_id                      numeric,
    channel_id                    numeric,
    contribution_pers_percentage  numeric,
    due_contribution              numeric,
    model_id                      numeric,
    paid_count                    numeric,
    partner_id                    numeric,
    persistency_percentage        numeric,
    persistency_year              numeric,
    process_id                    numeric,
    process_year                  numeric,
    renewed_contribution          numeric,
    total_count                   numeric,
    created_by                    varchar,
    creation_date                 timestamp(0)
);
