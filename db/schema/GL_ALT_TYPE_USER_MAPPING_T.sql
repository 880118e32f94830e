-- GL_ALT_TYPE_USER_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.cs, AlterationTypeService.cs
create table gl_alt_type_user_mapping_t (
    org_id           numeric,
    application_id   varchar,
    alteration_type  varchar,
    userid           numeric
);
