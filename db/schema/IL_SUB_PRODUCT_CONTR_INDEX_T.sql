-- IL_SUB_PRODUCT_CONTR_INDEX_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs, CommonParamsILASService.cs, ProductSetupService.cs, ZealUploadUtilityService.IndexationAndTreaty.cs and 1 more
create table il_sub_product_contr_index_t (
    org_id                numeric,
    contribution_rate_id  numeric,
    index_rate            numeric,
    index_rate_desc       varchar,
    main_product_code     numeric,
    sub_product_code      numeric,
    created_by            varchar,
    creation_date         timestamp(0)
);
