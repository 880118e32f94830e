-- IL_SUB_PROD_COMM_SETUPHD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1ProductionBonusSetupService.cs, AgtLv1SalaryValidSetupService.cs, ProductionCommisionProcessService.cs, CommonParamsGLASService.RatesAndLoadings.cs and 3 more
-- Placed here from unqualified use in joins (table not certain): PMD_TERM
create table il_sub_prod_comm_setuphd_t (
    org_id                numeric,
    channel_id            numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    header_id             numeric,
    main_product_code     numeric,
    model_id              numeric,
    persistency_basis     varchar,
    pmd_term              numeric,
    sub_product_code      numeric,
    term_wise_tag         varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
