-- INV_ORDERENTRY_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: INVCommonService.cs
create table inv_orderentry_setup_t (
    org_id            numeric,
    application_id    varchar,
    order_date        timestamp(0),
    order_no          numeric,
    price             varchar,
    quantity          varchar,
    trade_type        varchar,
    transaction_type  varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
