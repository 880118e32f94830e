-- LMS_LEARNER_COURSE_FEEDBACK: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs
create table lms_learner_course_feedback (
    org_id             numeric,
    comments           varchar,
    course_id          numeric,
    feedback_id        numeric,
    person_id          numeric,
    submission_status  varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
