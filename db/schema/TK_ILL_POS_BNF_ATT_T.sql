-- TK_ILL_POS_BNF_ATT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: IllustrationHeaderUtility.cs
create table tk_ill_pos_bnf_att_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_year      varchar,
    issue_count        varchar,
    main_product_code  numeric,
    sub_product_code   numeric,
    serial_no          numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
