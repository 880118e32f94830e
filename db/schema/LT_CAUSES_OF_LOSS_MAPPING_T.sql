-- LT_CAUSES_OF_LOSS_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, ZealUploadUtilityService.LossTypesAndLMS.cs
create table lt_causes_of_loss_mapping_t (
    org_id              numeric,
    application_id      varchar,
    cause_of_loss_code  varchar,
    description         varchar,
    loss_type_code      varchar,
    short_name          varchar
);
