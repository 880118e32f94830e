-- Outgoing SMS queue (001 ZealMessageUtility.InsertSMSData, UpdateMessageStatusSMS).
create table sms_messages_t (
    message_id       numeric,
    message_text     varchar,
    mobile_no        varchar,
    status_id        numeric,
    retry_count      numeric,
    reason           varchar,
    ref_no           varchar,
    hold_tag         varchar,
    group_code       numeric,
    category_code    numeric,
    event_code       numeric,
    template_id      numeric,
    other_lang_tag   varchar,
    attachment_path  varchar,
    org_id           numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    effective_date   timestamp(0),
    -- columns the rest of the code names (generated from its SQL)
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    rejected_by       varchar,
    reject_date       timestamp(0),
    reject_tag        varchar
);
