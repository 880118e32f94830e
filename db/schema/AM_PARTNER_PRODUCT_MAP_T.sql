-- AM_PARTNER_PRODUCT_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProducts.cs, CommonParamsILASService.cs
create table am_partner_product_map_t (
    org_id      numeric,
    active      varchar,
    partner_id  numeric,
    product_id  numeric
);
