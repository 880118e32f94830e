-- SM_MANDATORY_FIELDS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBService.cs, CommonParamsILASService.cs, CommonParamsService.cs, DocHeaderUtilityILAS.MandatoryFieldsAndRiders.cs and 2 more
create table sm_mandatory_fields_t (
    org_id        numeric,
    container_id  varchar,
    field_id      varchar,
    field_label   varchar,
    table_name    varchar,
    visible       varchar
);
