-- SM_RESTRICTIONS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ListOfRoleWithPermissionAndRestrictionDetailsRe.aspx.cs, CommonParamsService.cs
create table sm_restrictions_t (
    application_id    varchar,
    active            varchar,
    restriction_desc  varchar,
    restriction_id    numeric,
    restriction_type  varchar
);
