-- LT_REJECTION_CLAUSE_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.LossTypesAndLMS.cs
create table lt_rejection_clause_mapping_t (
    org_id          numeric,
    application_id  varchar
);
