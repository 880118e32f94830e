-- TYPES_OF_LETTER_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs
create table types_of_letter_setup_t (
    org_id      numeric,
    type_id     numeric,
    type_name   varchar
);
