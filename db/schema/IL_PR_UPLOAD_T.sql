-- IL_PR_UPLOAD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: SolreLor.26.cs
create table il_pr_upload_t (
    record_id   numeric
);
