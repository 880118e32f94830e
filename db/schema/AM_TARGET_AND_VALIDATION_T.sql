-- AM_TARGET_AND_VALIDATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildCompensationSetup.cs
create table am_target_and_validation_t (
    org_id          numeric,
    designation_id  numeric
);
