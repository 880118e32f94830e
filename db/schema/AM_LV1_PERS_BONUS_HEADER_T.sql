-- AM_LV1_PERS_BONUS_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1PersistencyBonusSetupService.cs
create table am_lv1_pers_bonus_header_t (
    org_id             numeric,
    agent_id           numeric,
    channel_id         numeric,
    from_date          timestamp(0),
    lock_flag          varchar,
    model_id           numeric,
    partner_branch_id  numeric,
    partner_id         numeric,
    persistency_type   varchar,
    posted_by          varchar,
    posted_date        timestamp(0),
    process_id         numeric,
    to_date            timestamp(0),
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
