-- IL_DOC_ATT_MONEY_TR_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ILMoneyTransferService.cs
create table il_doc_att_money_tr_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    attachment_code    numeric,
    attachment_desc    varchar,
    attachment_type    varchar,
    document_for       varchar,
    file_path          varchar,
    money_transfer_id  varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
