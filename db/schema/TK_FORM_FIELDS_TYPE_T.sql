-- TK_FORM_FIELDS_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, CommonParamsService.cs
create table tk_form_fields_type_t (
    active           varchar,
    field_type_desc  varchar,
    field_type_id    varchar
);
