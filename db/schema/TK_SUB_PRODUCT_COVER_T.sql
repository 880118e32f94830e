-- TK_SUB_PRODUCT_COVER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, CommonParamsILASService.cs, DBServiceChildMultipleCovers.cs, ProductSetupService.cs and 3 more
create table tk_sub_product_cover_t (
    org_id            numeric,
    age_from          numeric,
    age_to            numeric,
    cover_code        varchar,
    default_tag       varchar,
    sub_product_code  numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
