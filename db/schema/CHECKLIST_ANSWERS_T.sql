-- CHECKLIST_ANSWERS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, ApplicationFormVELMEBEX.aspx.cs, CheckList.aspx.cs, ReportForWebFormChildProposal.cs and 8 more
create table checklist_answers_t (
    org_id            numeric,
    answer            varchar,
    checklist_key     varchar,
    question_id       numeric,
    remarks           varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
