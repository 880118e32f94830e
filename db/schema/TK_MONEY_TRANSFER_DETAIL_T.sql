-- TK_MONEY_TRANSFER_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: GLMoneyTransferService.cs
create table tk_money_transfer_detail_t (
    org_id                numeric,
    branch_id             numeric,
    money_transfer_id     varchar,
    transfer_from_doc_no  varchar,
    transfer_from_amount  numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
