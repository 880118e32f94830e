-- EMAIL_TEMPLATES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, ZealMessageHandler.cs, CommonParamsService.cs, CommonService.cs and 1 more
create table email_templates_t (
    org_id                    numeric,
    application_id            varchar,
    template_body             varchar,
    template_body_other_lang  varchar,
    template_id               numeric,
    template_name             varchar,
    template_subject          varchar,
    template_type_id          varchar,
    created_by                varchar,
    creation_date             timestamp(0),
    last_updated_by           varchar,
    last_update_date          timestamp(0)
);
