-- GL_SUBLEDGER_ACC_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs, DBServiceSubLedgerChild.cs, DBServiceSubLedgerDetailChild.cs, BulkKnockoffPaymentService.cs and 1 more
create table gl_subledger_acc_detail_t (
    org_id                numeric,
    cnic                  varchar,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    entity_type           varchar,
    filer_type            varchar,
    gstn                  varchar,
    ntn                   varchar,
    payment_mode          varchar,
    sl_code               varchar,
    sl_sr_no              numeric,
    sl_type               varchar,
    sstn                  varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
