-- TK_SUB_PRODUCT_EXCLUSION_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, ReportForWebFormChildPSS.cs, PSSGBA.aspx.cs, CommonParamsGLASService.AgentsAndProducts.cs and 5 more
create table tk_sub_product_exclusion_map_t (
    org_id          numeric,
    default_tag     varchar,
    ex_code         numeric,
    sub_product_id  numeric,
    created_by      varchar,
    creation_date   timestamp(0)
);
