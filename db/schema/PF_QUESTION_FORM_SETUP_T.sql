-- PF_QUESTION_FORM_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: QuestionFormMappingService.cs, QuestionFormSetupService.cs
create table pf_question_form_setup_t (
    active            varchar,
    app_id            numeric,
    form_desc         varchar,
    form_id           numeric,
    form_type         varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
