-- ILAS_SUB_PROD_COMM_SLABS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ProductionCommisionProcessService.cs
create table ilas_sub_prod_comm_slabs_t (
    org_id                numeric,
    adhoc_rate            numeric,
    comm_rate_id          numeric,
    main_product_code     numeric,
    maximum_contribution  numeric,
    minimum_contribution  numeric,
    regular_rate          numeric,
    sub_product_code      numeric
);
