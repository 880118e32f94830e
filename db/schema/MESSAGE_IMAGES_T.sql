-- MESSAGE_IMAGES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: MessageImageService.cs, MessageSetupService.cs
create table message_images_t (
    image_desc        varchar,
    image_id          numeric,
    image_location    varchar,
    message_id        numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
