-- IL_PRODUCTION_COMM_PROCESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PersistancyCalculationProcessService.cs, ProductionCommisionProcessService.cs, ProductionCommissionInquiryService.cs
create table il_production_comm_process_t (
    org_id              numeric,
    agent_id            numeric,
    channel_id          numeric,
    level_id            numeric,
    lock_flag           varchar,
    master_ref_no       varchar,
    model_id            numeric,
    multi_channels      varchar,
    multi_models        varchar,
    multi_sub_product   varchar,
    partner_id          numeric,
    persistency_type    varchar,
    posted_by           varchar,
    posted_date         timestamp(0),
    post_flag           varchar,
    process_date_from   timestamp(0),
    process_date_to     timestamp(0),
    process_id          numeric,
    production_partner  varchar,
    production_type     varchar,
    sub_product_code    numeric,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
