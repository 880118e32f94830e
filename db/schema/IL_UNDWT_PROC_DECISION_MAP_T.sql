-- IL_UNDWT_PROC_DECISION_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, CommonParamsILASService.cs
create table il_undwt_proc_decision_map_t (
    org_id           numeric,
    decision_code    numeric,
    process_type_id  numeric
);
