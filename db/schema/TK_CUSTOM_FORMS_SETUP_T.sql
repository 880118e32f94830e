-- TK_CUSTOM_FORMS_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildBusinessClassCountryMapping.cs, TravelPolicyService.cs
create table tk_custom_forms_setup_t (
    org_id          numeric,
    b_class_code    varchar,
    form_desc       varchar,
    form_id         numeric,
    sub_class_code  varchar
);
