-- IL_UND_PROCESS_TYPE_QUESTION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, QuestionnaireService.cs
create table il_und_process_type_question_t (
    org_id           numeric,
    display_order    numeric,
    process_type_id  numeric,
    question_id      numeric,
    question_type    varchar
);
