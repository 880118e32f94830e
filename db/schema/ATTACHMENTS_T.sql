-- ATTACHMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AttachmentService.cs, CustomFormService.cs, FormTaskService.cs
create table attachments_t (
    active                varchar,
    attachment_desc       varchar,
    attachment_id         numeric,
    attachment_location   varchar,
    attachment_text       varchar,
    attachment_video_url  varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
