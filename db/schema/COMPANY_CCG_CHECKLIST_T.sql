-- COMPANY_CCG_CHECKLIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: QuestionFormService.cs
create table company_ccg_checklist_t (
    answer          varchar,
    company_cik     varchar,
    company_symbol  varchar,
    fin_quarter     varchar,
    fin_year        varchar,
    question_id     numeric,
    created_by      varchar,
    creation_date   timestamp(0)
);
