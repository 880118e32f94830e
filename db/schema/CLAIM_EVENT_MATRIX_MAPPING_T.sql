-- CLAIM_EVENT_MATRIX_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimUtilityService.cs
create table claim_event_matrix_mapping_t (
    org_id           numeric,
    annuity_tag      varchar,
    death_tag        varchar,
    event_id         numeric,
    execution_order  varchar,
    matrix_id        varchar
);
