-- PF_QUESTION_FORM_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: QuestionFormMappingService.cs
create table pf_question_form_mapping_t (
    attachment_by_user  varchar,
    display_order       numeric,
    form_id             numeric,
    question_id         numeric,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
