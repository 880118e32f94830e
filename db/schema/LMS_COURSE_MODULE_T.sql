-- LMS_COURSE_MODULE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, DBServiceChildCourseModule.cs, DBServiceChildCourseModuleMain.cs, HCMMobileAppService.cs
create table lms_course_module_t (
    org_id                  numeric,
    batch_no                numeric,
    course_id               numeric,
    duration                numeric,
    duration_type           varchar,
    embedded_video_url      varchar,
    modulelockdate          timestamp(0),
    module_attachment_path  varchar,
    module_id               numeric,
    module_lock             varchar,
    module_main_id          varchar,
    module_name             varchar,
    module_type             varchar,
    module_url_attachment   varchar,
    parent_module           numeric,
    percentage              numeric,
    quizz_id                numeric,
    creation_date           timestamp(0),
    created_by       varchar,
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
