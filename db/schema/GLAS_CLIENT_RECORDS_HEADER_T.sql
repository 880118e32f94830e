-- GLAS_CLIENT_RECORDS_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DBServiceChildClientSetupEffectiveFrom.cs, ClientSetupService.cs
create table glas_client_records_header_t (
    org_id                numeric,
    client_code           numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    header_id             numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
