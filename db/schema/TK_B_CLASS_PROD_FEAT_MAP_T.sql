-- TK_B_CLASS_PROD_FEAT_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildTakafulRateSetupProducts.cs
create table tk_b_class_prod_feat_map_t (
    b_class_code   varchar,
    company_code   varchar,
    feature_code   varchar,
    product_code   varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
