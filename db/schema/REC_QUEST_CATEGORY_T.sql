-- REC_QUEST_CATEGORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AssessmentService.cs
create table rec_quest_category_t (
    org_id         numeric,
    assessment_id  numeric,
    category_id    varchar,
    category_name  varchar,
    display_order  numeric,
    is_active      varchar,
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
