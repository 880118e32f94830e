-- COURIER_MESSAGES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealMessageHandler.cs, DocMessagingService.cs, ILRenewalInquiryService.cs
create table courier_messages_t (
    category_code      numeric,
    day_end_date       timestamp(0),
    event_code         numeric,
    group_code         numeric,
    hold_tag           varchar,
    message_id         numeric,
    ref_no             varchar,
    rpt_generated_tag  varchar,
    rpt_parameters     varchar,
    template_id        numeric,
    other_lang_tag     varchar,
    attachment_path    varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    effective_date     timestamp(0)
);
