-- DOC_PRINTING_SUB_PRODUCT_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProducts.cs, CommonParamsILASService.cs
create table doc_printing_sub_product_map_t (
    org_id                numeric,
    application_id        varchar,
    doc_printing_code     varchar,
    main_product_code     numeric,
    sub_product_code      numeric,
    sub_product_map_code  varchar
);
