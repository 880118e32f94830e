-- BULK_PR_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPRUploadService.cs
create table bulk_pr_hd_t (
    org_id        numeric,
    bulk_pr_id    numeric,
    created_at    varchar,
    process_date  timestamp(0),
    remarks       varchar,
    created_by    varchar
);
