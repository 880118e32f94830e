-- LMS_COURSE_FILE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs
create table lms_course_file_t (
    org_id            numeric,
    course_id         numeric,
    file_id           varchar,
    file_name         varchar,
    upload_person_id  numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
