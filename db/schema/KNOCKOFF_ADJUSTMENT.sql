-- KNOCKOFF_ADJUSTMENT: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: KnockOffPaymentService.cs
create table knockoff_adjustment (
    org_id                numeric,
    branch_id             numeric,
    agent                 varchar,
    bu                    varchar,
    channel               varchar,
    claim_no              varchar,
    coa_code              varchar,
    cost_center_code      varchar,
    credit_base_curr      numeric,
    credit_foreign_curr   numeric,
    currency_code         varchar,
    debit_base_curr       numeric,
    debit_foreign_curr    numeric,
    employee              varchar,
    endorsement_no        varchar,
    exchange_rate         varchar,
    instrument_narration  varchar,
    knockoff_id           numeric,
    lob                   varchar,
    location              varchar,
    policy_no             varchar,
    policy_year           numeric,
    ref_sr_no             varchar,
    sr_no                 numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
