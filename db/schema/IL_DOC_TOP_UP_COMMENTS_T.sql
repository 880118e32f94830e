-- IL_DOC_TOP_UP_COMMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TopUpRequestService.cs
create table il_doc_top_up_comments_t (
    org_id         numeric,
    branch_id      numeric,
    comments       varchar,
    serial_no      numeric,
    top_up_id      numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
