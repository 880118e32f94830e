-- IL_PR_UPLOAD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.BulkPRAndChecks.cs
create table il_pr_upload_t (
    record_id   numeric,
    org_id      numeric,
    application_id  varchar,
    bank_account  varchar,
    branch_id   numeric,
    bulk_pr_id  numeric,
    clear_comments  varchar,
    clear_tag   varchar,
    drawn_bank  varchar,
    drawn_branch  varchar,
    error_message  varchar,
    instrument_date  timestamp(0),
    instrument_number  varchar,
    instrument_type  varchar,
    policy_no   varchar,
    pr_date     timestamp(0),
    regular_amount  numeric,
    remarks     varchar,
    topup_amount  numeric,
    created_by  varchar,
    creation_date  timestamp(0)
);
