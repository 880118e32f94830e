-- LMS_MODULUE_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CourseService.cs
create table lms_modulue_type_t (
    org_id      numeric
);
