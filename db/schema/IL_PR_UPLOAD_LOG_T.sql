-- IL_PR_UPLOAD_LOG_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.ILASReceipts.cs, ProvisionalReceiptILService.cs
create table il_pr_upload_log_t (
    org_id         numeric,
    error_message  varchar,
    policy_no      varchar,
    pr_date        timestamp(0),
    record_id      numeric,
    creation_date  timestamp(0),
    bank_account   varchar,
    clear_comments  varchar,
    clear_tag      varchar,
    drawn_bank     varchar,
    drawn_branch   varchar,
    instrument_date  timestamp(0),
    instrument_number  varchar,
    instrument_type  varchar,
    regular_amount  numeric,
    remarks        varchar,
    topup_amount   numeric,
    created_by     varchar
);
