-- IL_MONEY_TRANSFER_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ILMoneyTransferService.cs
create table il_money_transfer_header_t (
    org_id                    numeric,
    branch_id                 numeric,
    locked_by_user_name       varchar,
    lock_flag                 varchar,
    money_transfer_desc       varchar,
    money_transfer_id         varchar,
    posted_user_name          varchar,
    post_date                 timestamp(0),
    post_flag                 varchar,
    request_date              timestamp(0),
    transfer_date             timestamp(0),
    transfer_reason           numeric,
    transfer_to_adhoc_amount  numeric,
    transfer_to_doc_no        varchar,
    transfer_to_reg_amount    numeric,
    creation_date             timestamp(0),
    created_by                varchar,
    last_updated_by           varchar,
    last_update_date          timestamp(0)
);
