-- ILAS_SUB_PROD_COMM_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ProductionCommisionProcessService.cs, CommonParamsGLASService.SubProducts.cs, CommonParamsGLASService.RatesAndLoadings.cs, CommonParamsILASService.cs and 3 more
create table ilas_sub_prod_comm_setup_t (
    org_id                       numeric,
    bus_credit_adhoc             numeric,
    bus_credit_regular           numeric,
    channel_model                numeric,
    commission_nature            varchar,
    commission_type              varchar,
    comm_rate_id                 numeric,
    designation_level            numeric,
    designation_model            varchar,
    distributin_channel          numeric,
    effective_start_date         timestamp(0),
    header_id                    numeric,
    jump_tag                     varchar,
    jump_tag_adhoc               varchar,
    jump_tag_bus_credit_adhoc    varchar,
    jump_tag_bus_credit_regular  varchar,
    main_product_code            numeric,
    policy_term                  numeric,
    rate                         numeric,
    rate_topup                   numeric,
    sub_product_code             numeric,
    created_by                   varchar,
    creation_date                timestamp(0)
);
