-- LMS_COURSE_NOTE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs
create table lms_course_note_t (
    org_id      numeric,
    course_id   numeric,
    note_id          numeric,
    note_title       varchar,
    note_description varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
