-- DOC_REF_FORMAT_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.ChecklistsAndStatuses.cs
create table doc_ref_format_hd_t (
    org_id      numeric,
    app_id      numeric,
    active      varchar,
    code        varchar,
    description  varchar,
    created_by  varchar,
    creation_date  timestamp(0)
);
