-- SM_APPLICATION_LOB_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildApplicationLOBMapping.cs, InsuredItemsUploadService.cs, DocHeaderUtilityILAS.PersonalInfoAndLoadings.cs
create table sm_application_lob_map_t (
    org_id          numeric,
    application_id  varchar,
    lob             varchar,
    created_by      varchar,
    creation_date   timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
