-- Freeze dates per org/branch/application (AppSelection.SetSessionValues reads them when a branch is chosen).
create table tk_period_setup_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     numeric,
    undwt_freeze_tag   varchar,
    undwt_freeze_date  timestamp(0),
    claim_freeze_tag   varchar,
    claim_freeze_date  timestamp(0)
);
