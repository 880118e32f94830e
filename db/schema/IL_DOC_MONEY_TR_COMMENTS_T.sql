-- IL_DOC_MONEY_TR_COMMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ILMoneyTransferService.cs
create table il_doc_money_tr_comments_t (
    org_id             numeric,
    branch_id          numeric,
    comments           varchar,
    money_transfer_id  varchar,
    serial_no          numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
