-- GLAS_SUB_PROD_REFUND_PREM_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, DBServiceChildPremium.cs
create table glas_sub_prod_refund_prem_hd_t (
    org_id                numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    hd_code               numeric,
    main_product_code     numeric,
    remarks               varchar,
    sub_product_code      numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
