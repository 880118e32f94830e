-- LMS_COURSE_TEAM_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: LMSCertificate.aspx.cs, CommonParamsLMSService.cs, ZealUploadUtilityService.LossTypesAndLMS.cs, HCMMobileAppService.cs
create table lms_course_team_t (
    org_id             numeric,
    course_id          numeric,
    end_date           timestamp(0),
    extension_days     numeric,
    is_admin           varchar,
    joining_date       timestamp(0),
    last_access_date   timestamp(0),
    max_quiz_attempts  numeric,
    person_id          numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
