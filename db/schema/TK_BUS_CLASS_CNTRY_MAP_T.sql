-- TK_BUS_CLASS_CNTRY_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildBusinessClassCountryMapping.cs
create table tk_bus_class_cntry_map_t (
    org_id         numeric,
    b_class_code   varchar,
    country_code   varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
