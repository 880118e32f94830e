-- MESSAGE_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: MessageSetupService.cs, MessageTypeService.cs
create table message_type_setup_t (
    display_sequence   varchar,
    message_type_desc  varchar,
    message_type_id    varchar,
    use_in_setup       varchar,
    visible            varchar
);
