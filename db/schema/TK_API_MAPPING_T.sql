-- TK_API_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PMDService.cs
create table tk_api_mapping_t (
    api_value      numeric,
    mapping_type   varchar,
    takaful_value  numeric
);
