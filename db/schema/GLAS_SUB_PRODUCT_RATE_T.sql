-- GLAS_SUB_PRODUCT_RATE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs
create table glas_sub_product_rate_t (
    org_id             numeric,
    main_product_code  numeric,
    no_of_years        numeric,
    rate               numeric,
    sub_product_code   numeric,
    type_id            numeric
);
