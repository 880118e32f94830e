-- IL_TRANS_TYPE_STATUS_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table il_trans_type_status_map_t (
    org_id       numeric,
    status_code  numeric,
    type_code    numeric
);
