-- LMS_COURSE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: LMSCertificate.aspx.cs, CommonParamsLMSService.cs, HCMMobileAppService.cs
create table lms_course_t (
    org_id              numeric,
    branding            varchar,
    course_access_type  varchar,
    course_code         varchar,
    course_end_date     timestamp(0),
    course_id           numeric,
    course_name         varchar,
    description         varchar,
    extension_allowed   varchar,
    learning_outcomes   varchar,
    published_date      timestamp(0),
    publish_by          varchar,
    publish_tag         varchar,
    self_enroll_enable  varchar,
    unpublish_by        varchar,
    unpublish_date      timestamp(0),
    unpublish_tag       varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
