-- IL_DOC_CLIENT_EMP_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs
create table il_doc_client_emp_hist_t (
    account_desc   varchar,
    account_id     varchar,
    account_type   varchar,
    account_url    varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
