-- One row per Web API call wrapped by 001 RestApiHandler (InsertAPIUsageHistory, GetTotalHitsOnApi).
create table sm_api_usage_hist_t (
    serial_no         numeric,
    api_url           varchar,
    input_parameters  varchar,
    ip_address        varchar,
    other_info        varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    active            varchar,
    call_type         varchar
);
