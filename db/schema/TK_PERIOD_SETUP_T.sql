-- Freeze dates per org/branch/application (AppSelection.SetSessionValues reads them when a branch is chosen).
create table tk_period_setup_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     numeric,
    undwt_freeze_tag   varchar,
    undwt_freeze_date  timestamp(0),
    claim_freeze_tag   varchar,
    claim_freeze_date  timestamp(0),
    -- columns the rest of the code names (generated from its SQL)
    claim_status       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    fiscal_year        varchar,
    from_date          timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0),
    periond_number     numeric,
    start_period       varchar,
    status             varchar,
    to_date            timestamp(0),
    undwt_status       varchar
);
