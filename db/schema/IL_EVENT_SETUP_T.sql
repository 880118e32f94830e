-- IL_EVENT_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealMessageHandler.cs, CommonParamsService.cs, DocMessagingService.cs, SMSEmailInquiryService.cs
create table il_event_setup_t (
    org_id         numeric,
    category_code  numeric,
    description    varchar,
    event_code     numeric,
    group_code     numeric,
    release_tag    varchar,
    report_path    varchar
);
