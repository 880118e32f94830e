-- LMS_COURSE_RQUEST_ENROLL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs
create table lms_course_rquest_enroll_t (
    org_id      numeric,
    course_id   numeric,
    person_id   numeric,
    created_by  varchar,
    creation_date  timestamp(0)
);
