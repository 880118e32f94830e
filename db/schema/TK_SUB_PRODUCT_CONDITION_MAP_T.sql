-- TK_SUB_PRODUCT_CONDITION_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, CommonParamsGLASService.cs, DBServiceChildDocumentEntry.cs, PostingService.cs and 2 more
create table tk_sub_product_condition_map_t (
    org_id            numeric,
    cn_code           numeric,
    default_tag       varchar,
    sub_product_code  numeric,
    sub_product_id    numeric,
    ex_code           numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
