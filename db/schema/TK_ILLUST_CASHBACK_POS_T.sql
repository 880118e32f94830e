-- TK_ILLUST_CASHBACK_POS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: IllustrationService.cs
create table tk_illust_cashback_pos_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    cashback_amount    numeric,
    cashback_percent   numeric,
    document_no        varchar,
    document_year      varchar,
    issue_count        varchar,
    main_product_code  numeric,
    policy_year        numeric,
    sub_product_code   numeric
);
