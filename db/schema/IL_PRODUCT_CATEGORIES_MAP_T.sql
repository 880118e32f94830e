-- IL_PRODUCT_CATEGORIES_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, DBServiceChildProductMapping.cs, MobileApplicationService.cs
create table il_product_categories_map_t (
    org_id             numeric,
    category_code      numeric,
    main_product_code  numeric,
    product_id         numeric,
    sub_product_code   numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
